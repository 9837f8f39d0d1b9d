/*
 * Scene-wide singleton that holds named assets. On Awake it reads the asset version and lets the
 * sibling settings component register assets through AddAsset.
 */
using UnityEngine;
using System.Collections.Generic;

public class DynamicAssetsManager : MonoBehaviour
{	
	public static DynamicAssetsManager Instance { get;private set; }
	
	public string AssetsVersion { get; private set;}
	public ImmutableDictionary<string, DynamicAsset> Assets { get; private set; }
	public DynamicAssetsBundleManager BundleManager { get; private set; }
	
    private DynamicAssetsSettings settings;
    private Dictionary<string, DynamicAsset> assets; 
	
    public void Awake()
    {
		Instance = this;
        assets = new Dictionary<string, DynamicAsset>();
        Assets = new ImmutableDictionary<string, DynamicAsset>(assets);
        BundleManager = GetComponent<DynamicAssetsBundleManager>();
		settings = GetComponent<DynamicAssetsSettings>();
		// Requires a DynamicAssetsSettings subclass on the same GameObject. The dictionary is
		// created before InitializeAssets runs, so that call can already use AddAsset.
		AssetsVersion = settings.RetrieveAssetsVersion();
		settings.InitializeAssets();
    }
    
    public void AddAsset(DynamicAsset asset)
    {
    	// A duplicate name throws ArgumentException from Dictionary.Add.
    	assets.Add(asset.Name, asset);
    }
}
