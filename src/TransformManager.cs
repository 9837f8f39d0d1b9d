using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene singleton tween engine. Each AddTransform starts a list that runs its steps one after another
/// on the object, from the next frame on; lists run side by side, several on one object too.
/// </summary>
public class TransformManager : MonoBehaviour
{
	private class Group
	{
		public int Pending;
		public bool Closed;
		public ActionDelegate OnFinished;
	}

	private class TransformList
	{
		public int Id;
		public GameObject Object;
		public TransformExecutionDelegate Callback;
		public ITransform[] Steps;
		public int Index;
		public bool Begun;
		public bool StepBegun;
		public bool Done;
		public int AddedFrame;
		public Group Group;
	}

	private static TransformManager instance;

	/// <summary>
	/// The manager found in the scene.
	/// </summary>
	public static TransformManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(TransformManager)) as TransformManager;
			}
			return instance;
		}
	}

	private readonly List<TransformList> lists = new List<TransformList>();
	private readonly Stack<Group> groups = new Stack<Group>();
	private int lastId;

	public int AddTransform(GameObject obj, params ITransform[] transforms)
	{
		return AddTransform(obj, null, transforms);
	}

	/// <summary>
	/// Starts a list; callback gets OnListBegin, OnTransformBegin/End for each step, then OnListFinished,
	/// or OnTransformCancel when it is cancelled or its object is destroyed.
	/// </summary>
	public int AddTransform(GameObject obj, TransformExecutionDelegate callback, params ITransform[] transforms)
	{
		var list = new TransformList();
		list.Id = ++lastId;
		list.Object = obj;
		list.Callback = callback;
		list.Steps = transforms;
		list.AddedFrame = Time.frameCount;
		if(groups.Count > 0)
		{
			list.Group = groups.Peek();
			list.Group.Pending++;
		}
		lists.Add(list);
		return list.Id;
	}

	/// <summary>
	/// Stops the list where it is and fires OnTransformCancel; unknown or ended ids are ignored.
	/// </summary>
	public void Cancel(int id)
	{
		foreach(TransformList list in lists)
		{
			if(list.Id == id)
			{
				End(list, TransformEventType.OnTransformCancel);
				return;
			}
		}
	}

	/// <summary>
	/// The lists added from here to FinishGroup form a group.
	/// </summary>
	public void StartGroup()
	{
		groups.Push(new Group());
	}

	/// <summary>
	/// onGroupFinished runs once every list of the group has ended (at once if it has none).
	/// </summary>
	public void FinishGroup(ActionDelegate onGroupFinished)
	{
		Group group = groups.Pop();
		group.Closed = true;
		group.OnFinished = onGroupFinished;
		CheckGroup(group);
	}

	private void Update()
	{
		foreach(TransformList list in lists.ToArray())
		{
			if(list.Done || list.AddedFrame == Time.frameCount)
			{
				continue;
			}
			try
			{
				Advance(list, Time.deltaTime);
			}
			catch(Exception e)
			{
				Debug.LogException(e);
				End(list, TransformEventType.OnTransformCancel);
			}
		}
	}

	/// <summary>
	/// Runs the list for deltaTime; time left after a step's end goes to the next step.
	/// </summary>
	private void Advance(TransformList list, float deltaTime)
	{
		if(!list.Begun)
		{
			list.Begun = true;
			if(!Fire(list, null, TransformEventType.OnListBegin))
			{
				return;
			}
		}
		while(list.Index < list.Steps.Length)
		{
			if(list.Object == null)
			{
				End(list, TransformEventType.OnTransformCancel);
				return;
			}
			ITransform step = list.Steps[list.Index];
			if(!list.StepBegun)
			{
				list.StepBegun = true;
				step.Begin(list.Object);
				if(!Fire(list, step, TransformEventType.OnTransformBegin))
				{
					return;
				}
			}
			deltaTime = step.Advance(list.Object, deltaTime);
			if(deltaTime < 0f)
			{
				return;
			}
			list.Index++;
			list.StepBegun = false;
			if(!Fire(list, step, TransformEventType.OnTransformEnd))
			{
				return;
			}
		}
		End(list, TransformEventType.OnListFinished);
	}

	/// <summary>
	/// Calls the list's callback; false if the list ended meanwhile.
	/// </summary>
	private bool Fire(TransformList list, ITransform step, TransformEventType type)
	{
		if(list.Callback != null)
		{
			list.Callback(list.Id, list.Object, step, type);
		}
		return !list.Done;
	}

	private void End(TransformList list, TransformEventType type)
	{
		if(list.Done)
		{
			return;
		}
		list.Done = true;
		lists.Remove(list);
		try
		{
			Fire(list, type == TransformEventType.OnListFinished || list.Index >= list.Steps.Length ? null : list.Steps[list.Index], type);
		}
		finally
		{
			if(list.Group != null)
			{
				list.Group.Pending--;
				CheckGroup(list.Group);
			}
		}
	}

	private static void CheckGroup(Group group)
	{
		if(group.Closed && group.Pending == 0 && group.OnFinished != null)
		{
			ActionDelegate onFinished = group.OnFinished;
			group.OnFinished = null;
			onFinished();
		}
	}
}
