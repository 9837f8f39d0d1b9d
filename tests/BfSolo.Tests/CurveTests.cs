/*
 * Checks the curve and screen-placement helpers against geometry that can be worked out by hand. A
 * NurbsHelper is given four control points and drawn after one frame. LineRendererHelper.Populate
 * samples a NurbsInterpolation3D both with and without even spacing by distance.
 * PositionHelper3D.FitToResolution3D moves a board so that its projected corners cover a given
 * part of the screen. Each test builds its objects on the empty scene that EngineTest provides and
 * advances time with Host.RunFrame.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CurveTests : EngineTest
{
	/// <summary>
	/// The arch is symmetric about x = 2, so the middle sample of any curve drawn through it lies
	/// on x = 2.
	/// </summary>
	private static readonly Vector3[] Arch = { new Vector3(0f, 0f, 0f), new Vector3(1f, 2f, 0f), new Vector3(3f, 2f, 0f), new Vector3(4f, 0f, 0f) };

	[Fact]
	public void NurbsHelperDrawsACurveFromTheFirstToTheLastControlPoint()
	{
		var go = new GameObject("Curve");
		// The object stays inactive until every field is set, so the helper first runs with its
		// full configuration.
		go.SetActive(false);
		var helper = go.AddComponent<NurbsHelper>();
		helper.NurbsRenderer = go.AddComponent<LineRenderer>();
		helper.points = new List<GameObject>();
		foreach(Vector3 p in Arch)
		{
			var point = new GameObject("Point");
			point.transform.position = p;
			helper.points.Add(point);
		}
		// With 11 samples over the whole curve, sample 5 is the one at the parameter midpoint.
		helper.PointsCount = 11;
		helper.N = 3;
		helper.W = 1f;
		go.SetActive(true);
		Host.RunFrame(0.02f);

		LineRenderer line = helper.NurbsRenderer;
		Assert.Equal(11, line.positionCount);
		AssertNear(Arch[0], line.GetPosition(0));
		AssertNear(Arch[3], line.GetPosition(10));
		// Cubic with one span and equal weights: the Bezier point (p0 + 3p1 + 3p2 + p3) / 8.
		AssertNear(new Vector3(2f, 1.5f, 0f), line.GetPosition(5));

		// Inner points of weight 0 leave the straight line between the ends.
		helper.W = 0f;
		// With the inner points ignored, moving the last point to (4, 4) makes the line run from
		// (0, 0) to (4, 4), and its midpoint is (2, 2).
		helper.points[3].transform.position = new Vector3(4f, 4f, 0f);
		Host.RunFrame(0.02f);
		AssertNear(new Vector3(2f, 2f, 0f), line.GetPosition(5));
	}

	[Fact]
	public void LineRendererHelperFillsTheLineWithEvenlySpacedSamples()
	{
		LineRenderer line = new GameObject("Line").AddComponent<LineRenderer>();
		var nurbs = new NurbsInterpolation3D(Arch, 3, 1f);
		var shift = new Vector3(0f, 0f, 1f);
		// The arguments are 40 samples, a shift added to every sample, the parameter range 0 to 1,
		// and normalizing turned on.
		MathFunction3D normalized = LineRendererHelper.Populate(line, nurbs, 40, shift, 0f, 1f, true);
		Assert.IsType<FunctionNormalizer3D>(normalized);
		Assert.Equal(40, line.positionCount);
		AssertNear(Arch[0] + shift, line.GetPosition(0));
		AssertNear(Arch[3] + shift, line.GetPosition(39));
		// The first gap is the reference; every later gap must be within 3% of it.
		float step = (line.GetPosition(1) - line.GetPosition(0)).magnitude;
		for(int i = 1; i < 39; i++)
		{
			Assert.InRange((line.GetPosition(i + 1) - line.GetPosition(i)).magnitude, step * 0.97f, step * 1.03f);
		}

		// Without normalizing, the parameter steps are even and the distances are not; half the range gives half the points.
		LineRendererHelper.Populate(line, nurbs, 40, 0f, 0.5f);
		// The last of the 20 samples falls on parameter 0.5, the Bezier midpoint (2, 1.5).
		Assert.Equal(20, line.positionCount);
		AssertNear(new Vector3(2f, 1.5f, 0f), line.GetPosition(19));
		// The curve's speed is 3(p1 - p0), about 6.7, at the start and about 4.5 at the middle, so
		// the first gap is roughly 1.49 times the last.
		Assert.True((line.GetPosition(1) - line.GetPosition(0)).magnitude > 1.3f * (line.GetPosition(19) - line.GetPosition(18)).magnitude);
	}

	[Fact]
	public void PositionHelper3DPlacesAnObjectToFillThePartOfTheScreenAtTheGivenPlace()
	{
		Camera camera = new GameObject("Camera").AddComponent<Camera>();
		camera.orthographic = false;
		var board = new GameObject("Board");
		board.transform.position = new Vector3(0f, 0f, 10f);
		var corners = new GameObject[4];
		for(int i = 0; i < 4; i++)
		{
			corners[i] = new GameObject("Corner");
			// Corners go top-left, top-right, bottom-right, bottom-left, so corners 0 and 2 are
			// opposite and their x gap is the board's width.
			corners[i].transform.position = new Vector3(i == 0 || i == 3 ? -1f : 1f, i < 2 ? 1f : -1f, 10f);
			corners[i].transform.parent = board.transform;
		}

		// The board should fill half the screen width, centred at a quarter of the width and three
		// quarters of the height.
		PositionHelper3D.FitToResolution3D(camera, board, 0.5f, corners, new Vector2(0.25f, 0.75f));

		Vector3 left = camera.WorldToScreenPoint(corners[0].transform.position);
		Vector3 right = camera.WorldToScreenPoint(corners[2].transform.position);
		Assert.Equal(0.5, (right.x - left.x) / Screen.width, 3);
		Vector3 centre = camera.WorldToScreenPoint(board.transform.position);
		Assert.Equal(0.25, centre.x / Screen.width, 3);
		Assert.Equal(0.75, centre.y / Screen.height, 3);
	}

	private static void AssertNear(Vector3 expected, Vector3 actual)
	{
		// On failure the message shows the actual coordinates.
		Assert.True((expected - actual).magnitude < 0.001f, actual.x + "," + actual.y + "," + actual.z);
	}
}
