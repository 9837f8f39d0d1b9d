/*
 * Shares Material instances between renderers by grouping them into named scopes.
 * AddMaterialCacheScope registers a scope with optional delegates: one filters objects, one
 * decides whether a cached material fits an object, and one fills a parameter table stored beside
 * each cached material. For each GameObject, CacheMaterial either swaps the renderer's
 * sharedMaterial for a suitable cached one or adds the object's own material to the cache. The
 * scope dictionary and the enable flag are instance state shared by these calls, and a scope must
 * be added before CacheMaterial does anything for it.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class TelralixRuntimeOptimizer
{
	/// <summary>
	/// CachedMaterials and CachedMaterialsParameters are parallel lists: the entry at index i of
	/// the parameters belongs to material i, and CacheMaterial only ever appends to both together.
	/// </summary>
	private class CacheMaterialScope
	{
	    public string scope;
        public MatchMaterialDelegate matchMaterial;
        public ShouldBeCachedDelegate shouldBeCached;
        public GenerateCachedMaterialParameters generateParameters;

		public List<Material> CachedMaterials = new List<Material>();
        public List<Hashtable> CachedMaterialsParameters = new List<Hashtable>();
	}

	/// <summary>
	/// Returning false excludes the object completely: its material is neither swapped nor cached.
	/// </summary>
	public delegate bool ShouldBeCachedDelegate(GameObject gameObject);
    /// <summary>
    /// Receives the object, a cached material with the same shader, and that material's parameter
    /// table; returning true lets the object use that material.
    /// </summary>
    public delegate bool MatchMaterialDelegate(GameObject gameObject, Material material, Hashtable parameters);
    /// <summary>
    /// Fills the empty Hashtable it is given, once, when a material first enters the cache.
    /// </summary>
    public delegate void GenerateCachedMaterialParameters(GameObject gameObject, Material material, Hashtable hashtable);

	/// <summary>
	/// When false, CacheMaterial returns at once; scopes and their cached lists are kept.
	/// </summary>
	private bool cachedMaterialsEnabled = true;
    private Dictionary<string, CacheMaterialScope> cachedMaterialsScopes = new Dictionary<string, CacheMaterialScope>();

    public bool CachedMaterialsEnabled
    {
        get
        {
            return this.cachedMaterialsEnabled;
        }
        set
        {
            this.cachedMaterialsEnabled = value;
        }
    }

	/// <summary>
	/// Adding a name that already exists replaces the scope, so its cached lists start over empty.
	/// </summary>
	public void AddMaterialCacheScope(string scope, MatchMaterialDelegate matchMaterial, ShouldBeCachedDelegate shouldBeCached, GenerateCachedMaterialParameters generateParameters)
	{
		if (this.cachedMaterialsScopes.ContainsKey(scope)) 
		{
			this.cachedMaterialsScopes.Remove(scope);
		}

		CacheMaterialScope materialScope = new CacheMaterialScope();
		materialScope.scope = scope;
		materialScope.matchMaterial = matchMaterial;
		materialScope.shouldBeCached = shouldBeCached;
		materialScope.generateParameters = generateParameters;

		this.cachedMaterialsScopes.Add(materialScope.scope, materialScope);
	}

	/// <summary>
	/// An unknown name does nothing; gc forces a full collection only when a scope was actually
	/// removed, and renderers already switched keep their assigned material.
	/// </summary>
	public void RemoveMaterialCacheScope(string scope, bool gc = false)
	{
		if (this.cachedMaterialsScopes.ContainsKey(scope)) 
		{
			this.cachedMaterialsScopes.Remove(scope);

            if (gc == true)
            {
                System.GC.Collect();
            }
		}
	}

	public void CacheMaterial(string scope, GameObject gameObject)
	{
		if (this.cachedMaterialsEnabled == false)
		{
			return;
		}

		if (this.cachedMaterialsScopes.ContainsKey(scope) == false)
		{
			return;
		}

		// Returns early when the object has no renderer, no shared material, or a material with a
		// null shader.
		Renderer renderer = gameObject.GetComponent<Renderer>();
		if (renderer == null || renderer.sharedMaterial == null || renderer.sharedMaterial.shader == null)
		{
			return;
		}

		CacheMaterialScope materialScope = this.cachedMaterialsScopes[scope];

		//ALREADY CACHED
		if (materialScope.CachedMaterials.Contains(renderer.sharedMaterial))
		{
			return;
		}

		//SHOULD CACHED
		if (materialScope.shouldBeCached != null && materialScope.shouldBeCached(gameObject) == false)
		{
			return;
		}

		//GENERATE MATERIAL
		Material cachedMaterial = null;
		// Searches in insertion order; the first cached material with the identical shader that
		// passes matchMaterial wins, or any same-shader material when matchMaterial is null.
		for (int i = 0; i < materialScope.CachedMaterials.Count; ++i)
		{
			if (renderer.sharedMaterial.shader == materialScope.CachedMaterials[i].shader)
			{
				if (materialScope.matchMaterial == null || materialScope.matchMaterial(gameObject, materialScope.CachedMaterials[i], materialScope.CachedMaterialsParameters[i]) == true)
				{
					cachedMaterial = materialScope.CachedMaterials[i];
					break;
				}
			}
		}

		// With no match, the object's own material becomes a new entry and its renderer is left
		// unchanged. Example: A and B share shader S and matchMaterial is null; caching A stores
		// A's material M1, then caching B finds M1 and sets B's sharedMaterial to M1.
		if (cachedMaterial == null)
		{
			Material material = gameObject.GetComponent<Renderer>().sharedMaterial;

			Hashtable parameters = new Hashtable();

			if (materialScope.generateParameters != null)
			{
				materialScope.generateParameters(gameObject, material, parameters);
			}

			// Both lists grow together so the index pairing used in the match loop above stays
			// aligned.
			materialScope.CachedMaterials.Add(material);
			materialScope.CachedMaterialsParameters.Add(parameters);
		}
		else 
		{
			// Only this renderer's sharedMaterial reference changes.
			renderer.sharedMaterial = cachedMaterial;
		}
	}
}
