using UnityEngine;

/// <summary>
/// PrefabComponentPool's twin that hands out the prefab's copies themselves: they wait inactive under root and
/// are activated and moved under popRoot on Pop.
/// </summary>
public class PrefabPool
{
	private readonly PrefabComponentPool<Transform> transforms;

	public PrefabPool(GameObject prefab, Transform root, Transform popRoot)
	{
		transforms = new PrefabComponentPool<Transform>(prefab, root, popRoot);
	}

	public GameObject Pop()
	{
		return transforms.Pop().gameObject;
	}

	public void Push(GameObject element)
	{
		transforms.Push(element.transform);
	}
}
