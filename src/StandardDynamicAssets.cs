/*
 * Maps an asset version to a bundle name and a default asset name, falling back to the constructor
 * defaults for versions that are not listed.
 */
using UnityEngine;
using System.Collections.Generic;

public class StandardDynamicAssets : DynamicAsset
{
	private string defaultBundleName;
	private string defaultAssetName;
	
	public StandardDynamicAssets(string name, string defaultBundleName, string defaultAssetName, params string[] p) : base(name) 
	{
		this.defaultBundleName = defaultBundleName;
		this.defaultAssetName = defaultAssetName;
		
		// p is read as triples (version, bundle, asset name). A trailing incomplete triple throws
		// IndexOutOfRangeException, and a repeated version throws ArgumentException.
		for (int i = 0; i < p.Length; i+=3)
		{
			var info = new AssetVersionInfo();
			info.bundleName = p[i + 1];
			info.defaultAssetName = p[i + 2];
			bundles.Add(p[i], info);
		}
	}
	
	/// <summary>
	/// The field initializer runs before the constructor body, so the loop above can fill it.
	/// </summary>
	private Dictionary<string, AssetVersionInfo> bundles = new Dictionary<string, AssetVersionInfo>();
	private class AssetVersionInfo
	{
		public string bundleName;
		public string defaultAssetName;
	}	
	
	protected override string GetBundleName(string assetVersion)
	{
		if (bundles.ContainsKey(assetVersion))
		{
			return bundles[assetVersion].bundleName;
		}
		return defaultBundleName;
	}
	
	protected override string GetDefaultAssetName(string assetVersion)
	{
		if (bundles.ContainsKey(assetVersion))
		{
			return bundles[assetVersion].defaultAssetName;
		}
		return defaultAssetName;
	}
}
