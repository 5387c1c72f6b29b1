/*
 * Serializable enum naming the three axes X, Y and Z.
 */
using UnityEngine;

[System.Serializable]
public enum MegaBookAxis
{
    X,
    Y,
    Z,
}
