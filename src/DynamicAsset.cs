/// <summary>
/// An asset loaded at run time, registered by name in DynamicAssetsManager; subclasses pick its bundle
/// and default asset for a content version.
/// </summary>
public abstract class DynamicAsset
{
	public string Name { get; private set; }

	protected DynamicAsset(string name)
	{
		Name = name;
	}

	protected abstract string GetBundleName(string assetVersion);

	protected abstract string GetDefaultAssetName(string assetVersion);
}
