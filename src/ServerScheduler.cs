using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene singleton that runs tasks at times of the game server's clock. The server's time is asked once
/// at start; from then on the synchronized time moves with the game's real time, whatever the device
/// clock says. A task added under the id of a waiting one replaces it.
/// </summary>
public class ServerScheduler : MonoBehaviour
{
	private class Task
	{
		public string Id;
		public DateTime Time;
		public ActionDelegate Action;
	}

	private static ServerScheduler instance;

	private readonly List<Task> tasks = new List<Task>();
	private ActionDelegate onSynchronize;
	private bool synchronized;
	private DateTime serverTime;
	private float syncRealtime;

	public static ServerScheduler Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(ServerScheduler)) as ServerScheduler;
			}
			return instance;
		}
	}

	private void Start()
	{
		GameServerTime.Request(delegate(DateTime time)
		{
			serverTime = time;
			syncRealtime = Time.realtimeSinceStartup;
			synchronized = true;
			ActionDelegate actions = onSynchronize;
			onSynchronize = null;
			if(actions != null)
			{
				actions();
			}
		});
	}

	public bool IsTimeSynchronized()
	{
		return synchronized;
	}

	/// <summary>
	/// The server's time; the device's clock until the server has answered.
	/// </summary>
	public DateTime GetSynchronizedTime()
	{
		return synchronized ? serverTime.AddSeconds(Time.realtimeSinceStartup - syncRealtime) : DateTime.Now;
	}

	/// <summary>
	/// Runs the action now when the time is synchronized, otherwise as soon as it is.
	/// </summary>
	public void OnSynchronize(ActionDelegate action)
	{
		if(synchronized)
		{
			action();
		}
		else
		{
			onSynchronize += action;
		}
	}

	public void AddTask(string id, float delay, ActionDelegate action)
	{
		AddTask(id, GetSynchronizedTime().AddSeconds(delay), action);
	}

	public void AddTask(string id, DateTime time, ActionDelegate action)
	{
		tasks.RemoveAll(delegate(Task t) { return t.Id == id; });
		var task = new Task();
		task.Id = id;
		task.Time = time;
		task.Action = action;
		tasks.Add(task);
	}

	/// <summary>
	/// Once synchronized, runs the due tasks in the order they were added, after the frame's Updates,
	/// so what watches the time sees it come first.
	/// </summary>
	private void LateUpdate()
	{
		if(!synchronized)
		{
			return;
		}
		DateTime now = GetSynchronizedTime();
		foreach(Task task in tasks.ToArray())
		{
			if(tasks.Contains(task) && task.Time <= now)
			{
				tasks.Remove(task);
				task.Action();
			}
		}
	}
}
