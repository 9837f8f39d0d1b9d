using UnityEngine;

/// <summary>
/// PrefabComponentPool's twin that hands out the prefab's copies themselves: they wait inactive under root and
/// are activated and moved under popRoot on Pop.
/// </summary>
public class PrefabPool : AbstractPool<GameObject>
{
	private GameObject prefab;
	private Transform root;
	private Transform popRoot;

	public PrefabPool(GameObject prefab, Transform root, Transform popRoot)
	{
		this.prefab = prefab;
		this.root = root;
		this.popRoot = popRoot;
	}

	protected override GameObject CreateElement()
	{
		var go = GameObject.Instantiate(prefab) as GameObject;
		go.transform.parent = root;
		go.SetActive(false);
		go.name = prefab.name + "_" + CreatedCount;
		return go;
	}

	protected override void AfterPush(GameObject element)
	{
		element.transform.parent = root;
		element.SetActive(false);
	}

	protected override void BeforePop(GameObject element)
	{
		element.SetActive(true);
		if(popRoot != null)
		{
			element.transform.parent = popRoot;
		}
	}
}
