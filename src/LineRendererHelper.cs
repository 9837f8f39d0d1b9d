using UnityEngine;

public static class LineRendererHelper {
	public delegate Vector3 GetPositionOnParameterDelegate(float t);

	/// <summary>
	/// Populate the line renderer using points.
	/// </summary>
	public static void Populate(LineRenderer lineRenderer, Vector3[] points)
	{
		// Vertex count is set to the array length first so every SetPosition index below stays in
		// range.
		lineRenderer.SetVertexCount(points.Length);
		for(int i = 0; i < points.Length; i++)
		{
			lineRenderer.SetPosition(i, points[i]);
		}
	}

	/// <summary>
	/// Generates points to draw the line renderer using the specified methods for calculating positions.
	/// </summary>
	/// <param name="lineRenderer">Line renderer.</param>
	/// <param name="pointsCount">Points count.</param>
	/// <param name="min">Minimum.</param>
	/// <param name="max">Maximum.</param>
	/// <param name="getPosition">Get Position.</param>
    public static void Populate(LineRenderer lineRenderer, int pointsCount, float min, float max, GetPositionOnParameterDelegate getPosition)
    {
        Populate(lineRenderer, pointsCount, Vector3.zero, min, max, getPosition);
    }

    /// <summary>
    /// Generates points to draw the line renderer using the specified methods for calculating positions.
    /// </summary>
    /// <param name="lineRenderer">Line renderer.</param>
    /// <param name="pointsCount">Points count.</param>
    /// <param name="shift">Shift to add to positions.</param>
    /// <param name="min">Minimum.</param>
    /// <param name="max">Maximum.</param>
    /// <param name="getPosition">Get Position.</param>
    public static void Populate(LineRenderer lineRenderer, int pointsCount, Vector3 shift, float min, float max, GetPositionOnParameterDelegate getPosition)
    {
        lineRenderer.SetVertexCount(pointsCount);
        // pointsCount - 1 intervals make the last sample land exactly on max: min 0, max 1, 5
        // points gives a step of 0.25 and t = 0, 0.25, 0.5, 0.75, 1. A count of 1 divides by zero,
        // so t becomes NaN or infinite.
        float step = (max - min) / (pointsCount - 1);
        Vector3[] points = new Vector3[pointsCount];
        for (int i = 0; i < pointsCount; i++)
        {
            float t = min + (i * step);
            // The shift is added after evaluation, so it moves the drawn line without changing the
            // parameter passed in.
            points[i] = getPosition(t) + shift;
        }
        Populate(lineRenderer, points);
    }

    /// <summary>
    /// Generates points to draw the line renderer using the specified NURBS.
    /// </summary>
    /// <param name="lineRenderer">Line renderer.</param>
    /// <param name="nurbs">NURBS.</param>
    /// <param name="pointsCount">Points count.</param>
    /// <param name="min">Min parameter value.</param>
    /// <param name="max">Max parameter value.</param>
    public static void Populate(LineRenderer lineRenderer, NurbsInterpolation3D nurbs, int pointsCount, float min = 0f, float max = 1f, bool normalize = false)
    {
        Populate(lineRenderer, nurbs, pointsCount, Vector3.zero, min, max, normalize);
    }

    /// <summary>
    /// Generates points to draw the line renderer using the specified NURBS.
    /// </summary>
    /// <param name="lineRenderer">Line renderer.</param>
    /// <param name="nurbs">NURBS.</param>
    /// <param name="pointsCount">Points count.</param>
    /// <param name="shift">Shift to add to positions.</param>
    /// <param name="min">Min parameter value.</param>
    /// <param name="max">Max parameter value.</param>
    public static MathFunction3D Populate(LineRenderer lineRenderer, NurbsInterpolation3D nurbs, int pointsCount, Vector3 shift, float min = 0f, float max = 1f, bool normalize = false)
    {
        // Keeps the requested count, which sets the normalizer's sampling resolution before
        // pointsCount is rescaled below.
        int parametrizeInto = pointsCount;
        // Scales the vertex count by the parameter span and keeps at least 2 so the step above
        // never divides by zero: 100 points over 0 to 0.25 gives 25 vertices.
        pointsCount = Mathf.CeilToInt(Mathf.Max(2, (max - min) * pointsCount));
        MathFunction3D function = nurbs;

        if (normalize)
        {
            // The normalizer always covers 0 to 1 whatever min and max are, so the line samples
            // only a slice of it when the range is narrower.
            function = new FunctionNormalizer3D(nurbs, 0f, 1f, parametrizeInto, parametrizeInto);
        }

        Populate(lineRenderer, pointsCount, shift, min, max, function.GetValue);

        // Returns the function actually sampled, the normalizer when one was built, so callers can
        // evaluate the same curve.
        return function;
    }
}
