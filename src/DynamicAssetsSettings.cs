/*
 * Subclasses supply the asset version string and optionally register assets.
 */
using UnityEngine;

public abstract class DynamicAssetsSettings : MonoBehaviour
{
	public abstract string RetrieveAssetsVersion();
	
	public virtual void InitializeAssets()
	{		
	}
}
