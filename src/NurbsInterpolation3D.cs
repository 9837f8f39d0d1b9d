using System;
using UnityEngine;

/// <summary>
/// A NURBS curve over the control points for t in [0, 1], on a clamped uniform knot vector, so it starts at the
/// first control point and ends at the last. n is the degree (kept within 1..points-1); the inner control points
/// weigh w, the two end points 1.
/// </summary>
public class NurbsInterpolation3D : MathFunction3D
{
	private readonly Vector3[] points;
	private readonly float[] weights;
	private readonly float[] knots;
	private readonly int degree;

	public NurbsInterpolation3D(Vector3[] controlPoints, int n, float w)
	{
		points = controlPoints;
		int count = points.Length;
		degree = Math.Max(1, Math.Min(n, count - 1));
		weights = new float[count];
		for(int i = 0; i < count; i++)
		{
			weights[i] = i == 0 || i == count - 1 ? 1f : w;
		}
		knots = new float[count + degree + 1];
		for(int i = 0; i < knots.Length; i++)
		{
			knots[i] = Mathf.Clamp((float)(i - degree) / (count - degree), 0f, 1f);
		}
	}

	/// <summary>
	/// The point at t (clamped to [0, 1]), by de Boor's algorithm in homogeneous coordinates.
	/// </summary>
	public override Vector3 GetValue(float t)
	{
		t = Mathf.Clamp(t, 0f, 1f);
		int k = degree;
		while(k < points.Length - 1 && knots[k + 1] <= t)
		{
			k++;
		}
		var d = new Vector3[degree + 1];
		var dw = new float[degree + 1];
		for(int j = 0; j <= degree; j++)
		{
			int i = j + k - degree;
			d[j] = points[i] * weights[i];
			dw[j] = weights[i];
		}
		for(int r = 1; r <= degree; r++)
		{
			for(int j = degree; j >= r; j--)
			{
				int i = j + k - degree;
				float alpha = (t - knots[i]) / (knots[i + degree - r + 1] - knots[i]);
				d[j] = (1f - alpha) * d[j - 1] + alpha * d[j];
				dw[j] = (1f - alpha) * dw[j - 1] + alpha * dw[j];
			}
		}
		return d[degree] * (1f / dw[degree]);
	}
}
