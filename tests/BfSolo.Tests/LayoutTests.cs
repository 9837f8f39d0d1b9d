/*
 * Checks the layout helpers against numbers worked out by hand. Sizes and pivot points are read
 * from a sprite's world box, which includes every parent scale, and from an orthographic camera's
 * view. AdjustElement then moves an element in world space so that one of its pivots lands on a
 * pivot of a target.
 */
using UnityEngine;
using Xunit;

public class LayoutTests : EngineTest
{
	[Fact]
	public void PositionAndSizeFollowTheWorldBoxOfASpriteAndTheViewOfACamera()
	{
		var parent = new GameObject("Parent");
		parent.transform.position = new Vector3(1f, 0f, 0f);
		parent.transform.localScale = new Vector3(2f, 2f, 1f);
		var sprite = new GameObject("Sprite", typeof(SpriteRenderer));
		sprite.GetComponent<SpriteRenderer>().size = new Vector2(1f, 0.5f);
		sprite.transform.SetParent(parent.transform, false);
		sprite.transform.localPosition = new Vector3(0f, 1f, 0f);
		sprite.transform.localScale = new Vector3(1f, 1.5f, 1f);
		// World box: centre (1, 2), size 2·(1, 0.75) = (2, 1.5).
		AssertNear(new Vector3(2f, 1.5f, 0f), sprite.GetSize());
		AssertNear(new Vector3(0f, 2f, 0f), sprite.GetPosition(PositionHelper.Left));
		AssertNear(new Vector3(1f, 2.75f, 0f), PositionHelper.GetPosition(sprite, PositionHelper.Top));
		// The pivot (1, 0, 0) gives the box's bottom-right corner: x = 1 + 1 = 2 and y = 2 - 0.75
		// = 1.25. So a pivot is a fraction of the box measured from its bottom-left corner.
		AssertNear(new Vector3(2f, 1.25f, 0f), sprite.GetPosition(new Vector3(1f, 0f, 0f)));

		Camera camera = new GameObject("Camera").AddComponent<Camera>();
		camera.orthographicSize = 5f;
		camera.transform.position = new Vector3(3f, 1f, -10f);
		// Orthographic size is half the view height, so the view is 10 tall and its width follows
		// the screen's aspect ratio. Left is then 3 - halfWidth, Bottom is 1 - 5 = -4, and z comes
		// out as 0.
		float halfWidth = 5f * Screen.width / Screen.height;
		AssertNear(new Vector3(2f * halfWidth, 10f, 0f), camera.GetSize());
		AssertNear(new Vector3(3f - halfWidth, 1f, 0f), PositionHelper.GetPosition(camera, PositionHelper.Left));
		AssertNear(new Vector3(3f, -4f, 0f), PositionHelper.GetPosition(camera, PositionHelper.Bottom));
	}

	[Fact]
	public void AdjustElementPutsThePivotOfTheElementOnThePivotOfTheTargetAlongTheGivenAxes()
	{
		var target = new GameObject("Target", typeof(SpriteRenderer));
		target.GetComponent<SpriteRenderer>().size = new Vector2(2f, 2f);
		var group = new GameObject("Group");
		group.transform.position = new Vector3(4f, 0f, 0f);
		group.transform.localScale = new Vector3(2f, 2f, 1f);
		var element = new GameObject("Element", typeof(SpriteRenderer));
		element.GetComponent<SpriteRenderer>().size = new Vector2(0.5f, 0.5f);
		element.transform.SetParent(group.transform, false);
		element.transform.localPosition = new Vector3(0.5f, 1.5f, 0f);

		// The element (world width 1, at (5, 3)) gets its left edge on the target's right edge, x = 1.
		PositionHelper.AdjustElement(element, PositionHelper.Left, target, PositionHelper.Right, Axis.X);
		AssertNear(new Vector3(1.5f, 3f, 0f), element.transform.position);

		// With no axes given, both X and Y move.
		PositionHelper.AdjustElement(element, PositionHelper.Bottom, target, PositionHelper.Top);
		// The Bottom and Top pivots sit at the horizontal centre, so x goes to the target's
		// centre, 0. With a world height of 1, putting the bottom on y = 1 puts the centre at 1.5.
		AssertNear(new Vector3(0f, 1.5f, 0f), element.transform.position);
	}

	private static void AssertNear(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 0.0001f, "expected " + expected.x + "," + expected.y + "," + expected.z + " got " + actual.x + "," + actual.y + "," + actual.z);
	}
}
