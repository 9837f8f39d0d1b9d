using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that has no MonoBehaviour, on a hidden scene object created on first use.
/// </summary>
public static class CoroutineHelper
{
	private class Runner : MonoBehaviour
	{
	}

	private static Runner runner;

	public static Coroutine StartCoroutine(IEnumerator routine)
	{
		if(runner == null)
		{
			runner = new GameObject("CoroutineHelper").AddComponent<Runner>();
		}
		return runner.StartCoroutine(routine);
	}

	/// <summary>
	/// Calls onFinish after the given seconds of game time.
	/// </summary>
	public static void Wait(float seconds, ActionDelegate onFinish)
	{
		StartCoroutine(WaitRoutine(seconds, onFinish));
	}

	private static IEnumerator WaitRoutine(float seconds, ActionDelegate onFinish)
	{
		yield return new WaitForSeconds(seconds);
		if(onFinish != null)
		{
			onFinish();
		}
	}
}
