using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The table's default scrolling physics: rubber-band dragging past the bounds, the release velocity
/// from the last moves, and eased targets that slow down at the table's Acceleration.
/// </summary>
public static class DynamicTableStandardFunctions
{
	/// <summary>
	/// Moves of the last this many seconds before the release make the velocity.
	/// </summary>
	private const float VelocitySampleTime = 0.1f;

	/// <summary>
	/// 1 at the bound, falling as the position goes further out: half a visible size out gives 0.5.
	/// </summary>
	public static float StandardOutOfBoundsSwipeFactor(float currentPosition, float minPosition, float maxPosition, float visibleSize)
	{
		float outside = Mathf.Max(minPosition - currentPosition, currentPosition - maxPosition);
		return 1f / (1f + 2f * Mathf.Max(outside, 0f) / visibleSize);
	}

	/// <summary>
	/// The moves of the last VelocitySampleTime seconds over the time they took; zero when the finger rested.
	/// </summary>
	public static Vector2 StandardGetInitialVelocityAfterRelease(DynamicTable table, List<Vector2> moves, List<float> times)
	{
		if (times.Count == 0)
			return Vector2.zero;
		float end = times[times.Count - 1];
		float start = 0f;
		Vector2 sum = Vector2.zero;
		for (int i = times.Count - 1; i >= 0; i--)
		{
			if (times[i] < end - VelocitySampleTime)
			{
				start = times[i];
				break;
			}
			sum += moves[i];
		}
		return end > start ? sum * (1f / (end - start)) : Vector2.zero;
	}

	public static Vector2 TargetPositionWithoutConstraint(DynamicTable table, Vector2 position)
	{
		return position;
	}

	/// <summary>
	/// Glides to where the velocity would stop at the table's Acceleration, as the constraint moves that point.
	/// </summary>
	public static void StandardInitTargetAfterRelease(DynamicTable table, Vector2 initVelocity, DynamicTable.ConstraintTargetPositionDelegate constraint, out Vector2 targetPosition, out float targetTime, out DynamicTable.UpdateTargetDelegate updateTarget)
	{
		Vector3 velocity = initVelocity;
		Vector2 stop = table.Position + initVelocity * (0.5f * velocity.magnitude / table.Acceleration);
		StandardInitTargetToPosition(table, stop, constraint, out targetPosition, out targetTime, out updateTarget);
	}

	/// <summary>
	/// Back within the bounds in the table's OutOfBoundsReturnTime.
	/// </summary>
	public static void StandardInitTargetOutOfBounds(DynamicTable table, DynamicTable.ConstraintTargetPositionDelegate constraint, out Vector2 targetPosition, out float targetTime, out DynamicTable.UpdateTargetDelegate updateTarget)
	{
		targetPosition = constraint(table, table.Position);
		targetTime = table.OutOfBoundsReturnTime;
		updateTarget = EaseOut(table.Position, targetPosition, targetTime);
	}

	/// <summary>
	/// Slows down at the table's Acceleration and stops on the constrained position: a distance d takes
	/// sqrt(2 d / Acceleration) seconds.
	/// </summary>
	public static void StandardInitTargetToPosition(DynamicTable table, Vector2 position, DynamicTable.ConstraintTargetPositionDelegate constraint, out Vector2 targetPosition, out float targetTime, out DynamicTable.UpdateTargetDelegate updateTarget)
	{
		targetPosition = constraint(table, position);
		Vector3 distance = targetPosition - table.Position;
		targetTime = (float)System.Math.Sqrt(2f * distance.magnitude / table.Acceleration);
		updateTarget = EaseOut(table.Position, targetPosition, targetTime);
	}

	/// <summary>
	/// From start to end in time seconds under a constant deceleration.
	/// </summary>
	private static DynamicTable.UpdateTargetDelegate EaseOut(Vector2 start, Vector2 end, float time)
	{
		return (t) =>
		{
			float left = 1f - t / time;
			return start + (1f - left * left) * (end - start);
		};
	}
}
