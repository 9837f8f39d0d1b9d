using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene singleton that runs delayed, frame-scheduled and periodic tasks in its Update, on game time.
/// Ids start at 1 and are never reused, so an id that was never set (0) cancels nothing.
/// </summary>
public class Scheduler : MonoBehaviour
{
	private class Task
	{
		public int Id;
		public float DueTime;
		public int DueFrame;
		public float Period; // negative for a one-shot task
		public GameObject Owner;
		public bool HasOwner;
		public int AddedFrame;
		public ActionDelegate Action;
	}

	private static Scheduler instance;

	/// <summary>
	/// The scheduler found in the scene.
	/// </summary>
	public static Scheduler Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(Scheduler)) as Scheduler;
			}
			return instance;
		}
	}

	private readonly List<Task> tasks = new List<Task>();
	private int lastId;

	/// <summary>
	/// Runs the action once, delay seconds from now.
	/// </summary>
	public int AddTask(float delay, ActionDelegate action)
	{
		return Add(Time.time + delay, 0, -1f, null, action);
	}

	/// <summary>
	/// Like AddTask; the task is dropped if the owner is destroyed first, and CancelTasksFromOwner cancels it.
	/// </summary>
	public int AddTask(float delay, GameObject owner, ActionDelegate action)
	{
		return Add(Time.time + delay, 0, -1f, owner, action);
	}

	/// <summary>
	/// Runs the action once in the given frame counted from the next one (0 = the next frame).
	/// </summary>
	public int AddTaskAtFrame(int frame, ActionDelegate action)
	{
		return Add(0f, Time.frameCount + 1 + frame, -1f, null, action);
	}

	/// <summary>
	/// Runs the action every period seconds until the task is cancelled.
	/// </summary>
	public int AddPeriodicTask(float period, ActionDelegate action)
	{
		return Add(Time.time + period, 0, period, null, action);
	}

	public void CancelTask(int id)
	{
		tasks.RemoveAll(delegate(Task t) { return t.Id == id; });
	}

	public void CancelTasksFromOwner(GameObject owner)
	{
		tasks.RemoveAll(delegate(Task t) { return t.HasOwner && t.Owner == owner; });
	}

	private int Add(float dueTime, int dueFrame, float period, GameObject owner, ActionDelegate action)
	{
		var task = new Task();
		task.Id = ++lastId;
		task.DueTime = dueTime;
		task.DueFrame = dueFrame;
		task.Period = period;
		task.Owner = owner;
		task.HasOwner = !ReferenceEquals(owner, null);
		task.AddedFrame = Time.frameCount;
		task.Action = action;
		tasks.Add(task);
		return task.Id;
	}

	/// <summary>
	/// Runs the due tasks in the order they were added. A task never runs in the frame it was added.
	/// </summary>
	private void Update()
	{
		foreach(Task task in tasks.ToArray())
		{
			if(!tasks.Contains(task) || task.AddedFrame == Time.frameCount
				|| Time.time < task.DueTime - 0.0001f || Time.frameCount < task.DueFrame)
			{
				continue;
			}
			if(task.HasOwner && task.Owner == null)
			{
				tasks.Remove(task);
				continue;
			}
			if(task.Period >= 0f)
			{
				task.DueTime += task.Period;
				if(task.DueTime < Time.time)
				{
					task.DueTime = Time.time + task.Period;
				}
			}
			else
			{
				tasks.Remove(task);
			}
			try
			{
				task.Action();
			}
			catch(Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
