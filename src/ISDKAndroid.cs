/*
 * Interface with one parameterless method, SetupParam, for implementers to fill.
 */
using UnityEngine;

public interface ISDKAndroid
{
    void SetupParam();
}
