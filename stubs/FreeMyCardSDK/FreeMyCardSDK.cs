// Stands in for the FreeMyCard platform SDK's scene component (FreeMyCardSDK), which
// src/FreeMyCardSDKHelper.cs puts in the scene once. The platform is away here: the component
// is there and offers nothing.
using UnityEngine;

public class FreeMyCardSDK : MonoBehaviour
{
}
