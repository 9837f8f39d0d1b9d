using System;
using UnityEngine;

/// <summary>
/// A curve re-parametrized by its length: equal steps of t in [min, max] give equal distances along it. The length
/// is measured over lengthSamples chords and tabulated at parameterSamples even steps.
/// </summary>
public class FunctionNormalizer3D : MathFunction3D
{
	private readonly MathFunction3D function;
	private readonly float min;
	private readonly float max;
	private readonly float[] parameters;

	public FunctionNormalizer3D(MathFunction3D function, float min, float max, int lengthSamples, int parameterSamples)
	{
		this.function = function;
		this.min = min;
		this.max = max;
		var lengths = new float[lengthSamples + 1];
		Vector3 previous = function.GetValue(min);
		for(int i = 1; i <= lengthSamples; i++)
		{
			Vector3 point = function.GetValue(min + (max - min) * i / lengthSamples);
			lengths[i] = lengths[i - 1] + (point - previous).magnitude;
			previous = point;
		}
		parameters = new float[parameterSamples + 1];
		int segment = 0;
		for(int j = 0; j <= parameterSamples; j++)
		{
			float length = lengths[lengthSamples] * j / parameterSamples;
			while(segment < lengthSamples - 1 && lengths[segment + 1] < length)
			{
				segment++;
			}
			float span = lengths[segment + 1] - lengths[segment];
			float part = span > 0f ? (length - lengths[segment]) / span : 0f;
			parameters[j] = min + (max - min) * (segment + part) / lengthSamples;
		}
	}

	public override Vector3 GetValue(float t)
	{
		float position = Mathf.Clamp((t - min) / (max - min), 0f, 1f) * (parameters.Length - 1);
		int j = Math.Min((int)position, parameters.Length - 2);
		return function.GetValue(Mathf.Lerp(parameters[j], parameters[j + 1], position - j));
	}
}
