/*
 * Holds three tables, one per touch phase, each mapping every InputLayer to a delegate that
 * subscribers extend with +=. Each frame Update sorts the touches into began, moved and ended
 * lists, and Send passes each non-empty list to every layer's delegate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the touches each frame and hands the presses that began, moved and ended to the delegates of
/// every input layer, in layer order. Nothing is handed on while Loading blocks input.
/// </summary>
public class InputManager : MonoBehaviour
{
	private static InputManager instance;

	/// <summary>
	/// Every InputLayer key is present from the start, set to null, so += on any layer's entry
	/// finds the key instead of throwing.
	/// </summary>
	public Dictionary<InputLayer, PressDelegate> delegateOnPressStarted = CreateLayers();
	public Dictionary<InputLayer, PressDelegate> delegateOnPressMoved = CreateLayers();
	public Dictionary<InputLayer, PressDelegate> delegateOnPressEnded = CreateLayers();

	public static InputManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(InputManager)) as InputManager;
			}
			return instance;
		}
	}

	private static Dictionary<InputLayer, PressDelegate> CreateLayers()
	{
		var layers = new Dictionary<InputLayer, PressDelegate>();
		foreach(InputLayer layer in Enum.GetValues(typeof(InputLayer)))
		{
			layers[layer] = null;
		}
		return layers;
	}

	public void Update()
	{
		if(Loading.IsBlocking)
		{
			return;
		}
		var began = new List<Press>();
		var moved = new List<Press>();
		var ended = new List<Press>();
		foreach(Touch touch in Input.touches)
		{
			var press = new Press();
			press.id = touch.fingerId;
			press.position = touch.position;
			// Stationary touches go into no list; a canceled touch counts as ended.
			if(touch.phase == TouchPhase.Began)
			{
				began.Add(press);
			}
			else if(touch.phase == TouchPhase.Moved)
			{
				moved.Add(press);
			}
			else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				ended.Add(press);
			}
		}
		Send(delegateOnPressStarted, began);
		Send(delegateOnPressMoved, moved);
		Send(delegateOnPressEnded, ended);
	}

	private static void Send(Dictionary<InputLayer, PressDelegate> layers, List<Press> presses)
	{
		// Handlers are never called with an empty batch.
		if(presses.Count == 0)
		{
			return;
		}
		// Loops over a copy of the keys, so handlers may change layer entries while it runs.
		foreach(InputLayer layer in new List<InputLayer>(layers.Keys))
		{
			PressDelegate handler = layers[layer];
			if(handler != null)
			{
				// Each handler gets a fresh array and cannot alter what the next one sees.
				handler(presses.ToArray());
			}
		}
	}
}
