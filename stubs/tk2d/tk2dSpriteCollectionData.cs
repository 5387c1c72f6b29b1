// Stand-in for the 2D Toolkit's tk2dSpriteCollectionData (named only by tk2dRuntime.ISpriteCollectionForceBuild).
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
}
