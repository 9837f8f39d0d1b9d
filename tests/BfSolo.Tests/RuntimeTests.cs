/*
 * Drives the scheduler, the transform manager with its groups and helpers, a 2D Bézier curve and a
 * coroutine wait through simulated frames, and asserts what has run or moved after each batch.
 * Each test builds the singleton component it needs on a new GameObject and later reaches it
 * through Instance, so the static calls use the object made in the test. Expected values follow
 * from frame counts: n frames of Frames are n × 0.1 s of game time.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RuntimeTests : EngineTest
{
	/// <summary>
	/// Each frame advances game time by 0.1 s, so Frames(4) moves it on by 0.4 s.
	/// </summary>
	private static void Frames(int count)
	{
		for(int i = 0; i < count; i++)
		{
			Host.RunFrame(0.1f);
		}
	}

	[Fact]
	public void SchedulerRunsDueTasksAndCancelsByIdAndOwner()
	{
		Scheduler s = new GameObject("Scheduler").AddComponent<Scheduler>();
		var owner = new GameObject("owner");
		var log = new List<string>();
		s.AddTask(0.3f, delegate { log.Add("delay"); });
		int tick = s.AddPeriodicTask(0.2f, delegate { log.Add("tick"); });
		int cancelled = s.AddTask(0.1f, delegate { log.Add("cancelled"); });
		s.AddTask(0.1f, owner, delegate { log.Add("owned"); });
		s.AddTaskAtFrame(1, delegate { log.Add("frame"); });
		s.CancelTask(cancelled);
		// The later asserts expect id 0 to cancel none of the remaining tasks.
		s.CancelTask(0);
		s.CancelTasksFromOwner(owner);
		Frames(1);
		// After 0.1 s nothing has run: both 0.1 s tasks were cancelled and the frame-1 task has
		// not run yet.
		Assert.Empty(log);
		Frames(3);
		// By 0.4 s the periodic task has fired at 0.2 and 0.4 and the delay at 0.3, with the
		// frame-numbered task expected just after the first tick.
		Assert.Equal(new[] { "tick", "frame", "delay", "tick" }, log);
		// Instance is the component created above, so cancelling the periodic id through it stops
		// any further ticks.
		Scheduler.Instance.CancelTask(tick);
		Frames(4);
		Assert.Equal(4, log.Count);
	}

	[Fact]
	public void SchedulerTaskCanCancelItselfAndAddTasksThatWaitTheirDelay()
	{
		Scheduler s = new GameObject("Scheduler").AddComponent<Scheduler>();
		var log = new List<string>();
		int self = 0;
		self = s.AddPeriodicTask(0.1f, delegate
		{
			log.Add("self");
			s.CancelTask(self);
			// A task added during a run, even one with zero delay, does not run in that same pass:
			// after the first frame only "self" is logged, and the periodic task never repeats.
			s.AddTask(0f, delegate { log.Add("added"); });
		});
		Frames(1);
		Assert.Equal(new[] { "self" }, log);
		Frames(3);
		Assert.Equal(new[] { "self", "added" }, log);
	}

	[Fact]
	public void TransformListRunsItsStepsInSequenceAlongTheEasing()
	{
		new GameObject("TransformManager").AddComponent<TransformManager>();
		var box = new GameObject("box");
		var events = new List<string>();
		ITransform move = new ST.LinearPositionTransformParam(new Vector3(2f, 0f, 0f), 0.4f, false, t => t * t);
		ITransform wait = new ST.Wait(0.2f);
		ITransform scale = new ST.LinearScaleTransformParam(3f * Vector3.one, 0.2f, null);
		TransformManager.Instance.AddTransform(box, (id, obj, step, type) =>
		{
			if(type == TransformEventType.OnTransformEnd || type == TransformEventType.OnListFinished)
			{
				events.Add(step == move ? "move" : step == wait ? "wait" : step == scale ? "scale" : type.ToString());
			}
		}, move, wait, scale);
		Frames(1);
		// One frame is a quarter of the move, which eases to 0.25² = 0.0625 of the 2-unit distance
		// and gives x = 0.125.
		Assert.Equal(0.125f, box.transform.position.x, 4);
		Frames(3);
		Assert.Equal(new Vector3(2f, 0f, 0f), box.transform.position);
		Assert.Equal(new[] { "move" }, events);
		Frames(2);
		// Frames 5 and 6 cover the 0.2 s wait, so the scale has not started yet.
		Assert.Equal(1f, box.transform.localScale.x, 4);
		Frames(1);
		// Halfway through the 0.2 s scale with no easing the value is linear: 1 + (3 − 1) × 0.5 =
		// 2.
		Assert.Equal(2f, box.transform.localScale.x, 4);
		Frames(1);
		Assert.Equal(3f * Vector3.one, box.transform.localScale);
		// The list-finished event matches none of the three steps, so the callback records the
		// event type's name.
		Assert.Equal(new[] { "move", "wait", "scale", "OnListFinished" }, events);
	}

	[Fact]
	public void CancelledTransformStopsWhereItIs()
	{
		new GameObject("TransformManager").AddComponent<TransformManager>();
		var box = new GameObject("box");
		bool finished = false;
		int id = TransformManagerHelper.MoveTo(box, new Vector3(0f, 1f, 0f), 1f, false, null, delegate { finished = true; });
		TransformEventType last = TransformEventType.OnListBegin;
		int other = TransformManager.Instance.AddTransform(box, (i, o, s, type) => { last = type; }, new ST.Wait(1f));
		Frames(2);
		TransformManager.Instance.Cancel(id);
		TransformManager.Instance.Cancel(other);
		Frames(10);
		// Two frames of a 1 s linear move reach y = 0.2, and cancelling leaves the box there
		// instead of jumping to y = 1.
		Assert.Equal(0.2f, box.transform.position.y, 4);
		Assert.False(finished);
		// The other list's last event is the cancel, with no end event after it.
		Assert.Equal(TransformEventType.OnTransformCancel, last);
	}

	[Fact]
	public void GroupCallsBackWhenAllItsListsHaveFinished()
	{
		new GameObject("TransformManager").AddComponent<TransformManager>();
		var box = new GameObject("box");
		int calls = 0;
		float value = 0f;
		// Lists added between StartGroup and FinishGroup belong to the group, including the one
		// AnimateFloat creates.
		TransformManager.Instance.StartGroup();
		TransformManager.Instance.AddTransform(box, new ST.LinearScaleTransformParam(Vector3.zero, 0.2f, null));
		TransformManagerHelper.AnimateFloat(0f, 1f, 0.4f, v => value = v);
		TransformManager.Instance.FinishGroup(delegate { calls++; });
		Frames(3);
		// At 0.3 s the 0.2 s scale is done but the 0.4 s float is not, so the group waits for it.
		Assert.Equal(0, calls);
		Frames(1);
		Assert.Equal(1f, value);
		Assert.Equal(1, calls);
		TransformManager.Instance.StartGroup();
		// An empty group has nothing to wait for, so it calls back at once inside FinishGroup.
		TransformManager.Instance.FinishGroup(delegate { calls++; });
		Assert.Equal(2, calls);
	}

	[Fact]
	public void BezierGivesThePointAtXEqualToT()
	{
		var bezier = new BezierIntepolation2D(new Vector2(0f, 0f), new Vector2(0.5f, 0.8f), new Vector2(0.9f, 0.96f), new Vector2(1f, 1f));
		// GetValue treats t as the x coordinate and returns the curve point with that x. These
		// control points bow the curve above the diagonal, so y is greater than x.
		Assert.Equal(0.3f, bezier.GetValue(0.3f).x, 4);
		Assert.True(bezier.GetValue(0.3f).y > 0.3f);
		Assert.Equal(1f, bezier.GetValue(1f).y);
	}

	[Fact]
	public void CoroutineHelperWaitCallsBackAfterTheTime()
	{
		bool done = false;
		CoroutineHelper.Wait(0.3f, delegate { done = true; });
		// 0.2 s is short of the 0.3 s wait, and the third frame reaches it.
		Frames(2);
		Assert.False(done);
		Frames(1);
		Assert.True(done);
	}
}
