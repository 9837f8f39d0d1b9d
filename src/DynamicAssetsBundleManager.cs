using UnityEngine;

/// <summary>
/// Scene component beside DynamicAssetsManager that the manager hands out as its BundleManager.
/// </summary>
public class DynamicAssetsBundleManager : MonoBehaviour
{
}
