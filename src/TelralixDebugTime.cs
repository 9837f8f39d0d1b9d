/*
 * Records real time since startup and the frame count alongside a caller-given local time.
 * Serialize packs all three as floats in a fixed order, and Deserialize reads them back in that
 * order, casting the frame to int.
 */
using UnityEngine;

public struct TelralixDebugTime
{
	public float GlobalTime;
	public float LocalTime;
	public int Frame;

	public TelralixDebugTime(float globalTime, float localTime, int frame)
	{
		GlobalTime = globalTime;
		LocalTime = localTime;
		Frame = frame;
	}

	public TelralixDebugTime(float localTime)
	{
		// Global time and frame are sampled at construction.
		GlobalTime = Time.realtimeSinceStartup;
		LocalTime = localTime;
		Frame = Time.frameCount;
	}

	public enum Type
	{
		Global,
		Local
	}

	public float GetTime(Type type)
	{
		if(type == Type.Global)
		{
			return GlobalTime;
		}
		else
		{
			return LocalTime;
		}
	}

	public string Serialize()
	{
		// The frame travels as a float, so counts above 16,777,216 may come back rounded.
		return StringEncoder.EncodeFloatArray(new float[] { GlobalTime, LocalTime, Frame });
	}

	public static TelralixDebugTime Deserialize(string serialized)
	{
		var values = StringEncoder.DecodeFloatArray(serialized);
		return new TelralixDebugTime(values[0], values[1], (int) values[2]);
	}
}
