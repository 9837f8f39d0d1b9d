using UnityEngine;

/// <summary>
/// A cubic Bézier curve used as an easing: GetValue(t) is the point of the curve whose x is t, so
/// GetValue(t).y is a function of t when x grows along the curve (p0.x = 0, p3.x = 1).
/// </summary>
public class BezierIntepolation2D
{
	private readonly Vector2 p0;
	private readonly Vector2 p1;
	private readonly Vector2 p2;
	private readonly Vector2 p3;

	public BezierIntepolation2D(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3)
	{
		this.p0 = p0;
		this.p1 = p1;
		this.p2 = p2;
		this.p3 = p3;
	}

	/// <summary>
	/// The point at x = t, found by bisection on the curve parameter; p0 or p3 outside p0.x..p3.x.
	/// </summary>
	public Vector2 GetValue(float t)
	{
		if(t <= p0.x)
		{
			return p0;
		}
		if(t >= p3.x)
		{
			return p3;
		}
		float low = 0f;
		float high = 1f;
		for(int i = 0; i < 30; i++)
		{
			float s = 0.5f * (low + high);
			if(Point(s).x < t)
			{
				low = s;
			}
			else
			{
				high = s;
			}
		}
		return Point(0.5f * (low + high));
	}

	private Vector2 Point(float s)
	{
		float r = 1f - s;
		return (r * r * r) * p0 + (3f * r * r * s) * p1 + (3f * r * s * s) * p2 + (s * s * s) * p3;
	}
}
