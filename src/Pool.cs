/*
 * Pools hand out elements with Pop and take them back with Push, reusing idle ones before creating
 * new ones. AbstractPool keeps the idle stack and calls BeforePop on each element handed out,
 * AfterPush on each one returned, and Delete on those leaving for good. Subclasses fill these
 * hooks with delegates or with Unity GameObject creation and parenting. PoolHelper uses any pool
 * to grow or shrink a list to a target length.
 */
using UnityEngine;
using System.Collections.Generic;

#region Pools

public abstract class AbstractPool <T> {
	/// <summary>
	/// Holds idle elements only; elements out on Pop are not tracked, so Clear cannot reach them.
	/// </summary>
	private List<T> unused = new List<T>();

	/// <summary>
	/// Counts every element CreateElement has made; Clear and PushAndDestroy do not lower it.
	/// </summary>
	public int CreatedCount
	{
		get;
		private set;
	}

	public AbstractPool() {
		CreatedCount = 0;
	}

	public void Clear()
	{
		foreach (var el in unused)
		{
			Delete(el);
		}
		unused.Clear();
	}

	public T Pop()
	{
		T newElement;
		if (unused.Count > 0) {
			// Takes the most recently pushed element, so reuse is last-in, first-out.
			newElement = unused[unused.Count - 1];
			unused.RemoveAt(unused.Count - 1);
		} else {
			// Incremented before CreateElement, so creation code sees 1 for the first element.
			++CreatedCount;
			newElement = CreateElement();
		}
		// Runs for reused and newly created elements alike.
		BeforePop(newElement);
		return newElement;
	}

	public void Push(T element)
	{
		AfterPush(element);
		unused.Add(element);
	}

	/// <summary>
	/// The idle elements, ready to be popped.
	/// </summary>
	public int Count
	{
		get { return unused.Count; }
	}

	/// <summary>
	/// Takes the element back and deletes it instead of keeping it for reuse.
	/// </summary>
	public void PushAndDestroy(T element)
	{
		AfterPush(element);
		Delete(element);
	}

	protected abstract T CreateElement();
	protected virtual void BeforePop(T element) {}
	protected virtual void AfterPush(T element) {}
	protected virtual void Delete(T element) {}
}

public class PoolAdapter <T> : AbstractPool <T> {
	public delegate void ActionDelegate<U>(U arg);
	public delegate U ActionCreateDelegate<U>();
		
	private ActionCreateDelegate<T> createElement;
	private ActionDelegate<T> beforePop;
	private ActionDelegate<T> afterPush;
	private ActionDelegate<T> delete;

	public PoolAdapter(ActionCreateDelegate<T> createElement, ActionDelegate<T> beforePop = null, ActionDelegate<T> afterPush = null, ActionDelegate<T> delete = null) : base()
	{
		this.createElement = createElement;
		this.beforePop = beforePop;
		this.afterPush = afterPush;
		this.delete = delete;
	}

	/// <summary>
	/// createElement is called without a null check, so it is required; the other three delegates
	/// are optional.
	/// </summary>
	protected override T CreateElement()
	{
		return createElement();
	}

	protected override void BeforePop(T element)
	{
		if (beforePop != null)
			beforePop(element);
	}

	protected override void AfterPush(T element)
	{
		if (afterPush != null)
			afterPush(element);
	}
	
	protected override void Delete(T element)
	{
		if (delete != null)
			delete(element);
	}
}

/// <summary>
/// Each element is a new empty GameObject under root carrying a TRealClass component, handed out
/// typed as TOutput.
/// </summary>
public class GameObjectWithScriptPool <TOutput, TRealClass> : AbstractPool <TOutput> where TOutput : Component where TRealClass:TOutput {
	private Transform root;

	public GameObjectWithScriptPool(Transform root) : base()
	{
		this.root = root;
	}

	protected override TOutput CreateElement()
	{
		return new GameObject() {transform = {parent = root}}.AddComponent<TRealClass>();
	}
	
	protected override void AfterPush(TOutput element)
	{
	}
}

public class GameObjectWithScriptPool<T> : AbstractPool <T> where T : Component {

	private Transform root;

	public GameObjectWithScriptPool(Transform root) : base()
	{
		this.root = root;
	}

	protected override T CreateElement()
	{
		return new GameObject() {transform = {parent = root}}.AddComponent<T>();
	}
	
	protected override void AfterPush(T element)
	{
		// Moves a returned element back under root.
		element.transform.parent = root;
	}
}

public class PrefabComponentPool<T> : AbstractPool <T> where T : Component {
	
	private GameObject original;
	private Transform root;
	private Transform popRoot;

	public PrefabComponentPool(GameObject original, Transform root, Transform popRoot = null) : base()
	{
		this.root = root;
		this.original = original;
		this.popRoot = popRoot;
	}
	
	protected override T CreateElement()
	{
		// Copies start inactive under root and are named from the prefab and CreatedCount, so the
		// first copy of Bullet becomes Bullet_1.
		var go = GameObject.Instantiate(original) as GameObject;
		go.transform.parent = root;
		go.SetActive(false);
		go.name = original.name + "_" + CreatedCount;
		return go.GetComponent<T>();
	}

	protected override void AfterPush(T element)
	{
        element.transform.parent = root;
        element.gameObject.SetActive(false);
	}

	protected override void BeforePop(T element)
	{
        // Activates the element and moves it to popRoot if one was given; AfterPush reverses both.
        element.gameObject.SetActive(true);
        if (popRoot != null)
        {
            element.transform.parent = popRoot;
        }
	}

	protected override void Delete(T element)
	{
		// Destroys the whole GameObject, not only the component.
		GameObject.Destroy(element.gameObject);
	}
}
#endregion

#region Pool helpers

public static class PoolHelper {
	
	public static void ResizeListWithPool<T>(ref List<T> list, AbstractPool<T> pool, int count)
	{
		// Brings the list to exactly count elements: surplus tail elements go back to the pool and
		// missing ones are popped from it.
		if (list.Count == count)
			return;
		if (list.Capacity < count)
			list.Capacity = count;
		
		// At most one of these is positive, and a negative one skips its loop: with 5 elements and
		// count 2, countToPush is 3 and countToPop is -3.
		int countToPush = list.Count - count;
		int countToPop = count - list.Count;
		
		for (int i = 0; i < countToPush; ++i)
		{
			// Pushes from the end backwards, indices 4, 3 and 2 in that example, before
			// RemoveRange drops those slots.
			pool.Push(list[list.Count - i - 1]);
		}
		if (countToPush > 0)
		{
			list.RemoveRange(list.Count - countToPush, countToPush);
		}
		for (int i = 0; i < countToPop; ++i)
		{
			list.Add(pool.Pop());
		}
	}
}

#endregion
