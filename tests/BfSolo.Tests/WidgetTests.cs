/*
 * Builds a menu scene in code around a menu camera, together with input, scheduler, transform and
 * loading managers. One widget menu sits under it, and a recording callback logs that menu's
 * events. Tests drive it through the engine host's touch calls, where pixels map to world units as
 * x = (px − 360) / 100 and y = (py − 640) / 100. Each test adds its widgets before Start, which
 * activates the scene and makes the widget menu the active one. The asserts then read widget state
 * and the logged pairs of element name and event value.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The framework widgets in a menu, driven by touches. The menu camera shows 7.2 x 12.8 units,
/// 100 pixels a unit, with the world origin at the screen centre (360, 640).
/// </summary>
public class WidgetTests : EngineTest
{
	private class RecordingMenu : MenuEventCallback
	{
		public readonly List<string> Log = new List<string>();

		public override void OnMenuEvent(MenuElement element, MenuEvent evt)
		{
			// Events with SpecialValue 4 are left out, so the asserted logs hold only the other
			// values.
			if(evt.SpecialValue != 4)
			{
				Log.Add(element.name + " " + evt.SpecialValue);
			}
		}
	}

	private readonly GameObject root;
	private readonly MainMenuManager manager;
	private readonly GameObject menu;

	public WidgetTests()
	{
		root = new GameObject("Scene");
		// The root stays inactive until Start, so the widgets each test adds are in place before
		// any component awakes.
		root.SetActive(false);
		Camera camera = Add<Camera>("MenuCamera", root, new Vector3(0f, 0f, -10f));
		camera.orthographicSize = 6.4f;
		foreach(System.Type t in new[] { typeof(InputManager), typeof(Scheduler), typeof(TransformManager), typeof(Loading) })
		{
			new GameObject(t.Name, t).transform.parent = root.transform;
		}
		root.GetComponentsInChildren<Loading>(true)[0].Executors = new LoadingExecutor[] { new GameObject("Invisible").AddComponent<InvisibleLoadingExecutor>() };
		manager = Add<MainMenuManager>("MainMenuManager", root, Vector3.zero);
		manager.MenuCamera = camera;
		menu = new GameObject("Widgets", typeof(MenuManager), typeof(RecordingMenu));
		menu.transform.parent = manager.transform;
	}

	private static T Add<T>(string name, GameObject parent, Vector3 position) where T : Component
	{
		var obj = new GameObject(name);
		obj.transform.parent = parent.transform;
		obj.transform.position = position;
		return obj.AddComponent<T>();
	}

	/// <summary>
	/// Activates the scene, runs one frame for it to start, then switches to the widget menu. It
	/// returns the live log, so tests can clear it and read it again.
	/// </summary>
	private List<string> Start()
	{
		root.SetActive(true);
		Host.RunFrame(0.02f);
		manager.SetActiveMenu("Widgets");
		return menu.GetComponent<RecordingMenu>().Log;
	}

	/// <summary>
	/// Touches down at the first x on the screen's middle row (world y 0), moves through the
	/// remaining xs one frame each, releases, and then runs 0.5 s so any settling ends. Repeating
	/// an x holds the finger still for one frame.
	/// </summary>
	private static void Drag(params float[] xs)
	{
		Host.TouchDown(0, new Vector2(xs[0], 640f));
		Host.RunFrame(0.02f);
		for(int i = 1; i < xs.Length; i++)
		{
			Host.TouchMove(0, new Vector2(xs[i], 640f));
			Host.RunFrame(0.02f);
		}
		Host.TouchUp(0);
		Host.RunSeconds(0.5f, 0.02f);
	}

	private GameObject[] Items()
	{
		var items = new GameObject[3];
		for(int i = 0; i < items.Length; i++)
		{
			items[i] = new GameObject("Item" + i);
			items[i].transform.parent = root.transform;
		}
		return items;
	}

	private GameObject Plane()
	{
		// The plane sits at z 1, behind the widgets at z 0 as seen from the camera at z −10.
		return Add<SpriteRenderer>("Plane", root, new Vector3(0f, 0f, 1f)).gameObject;
	}

	[Fact]
	public void SliderFollowsTheMarkerSnapsOnReleaseAndIgnoresOtherTouches()
	{
		var slider = Add<Slider>("Slider", menu, Vector3.zero);
		slider.MinMarkerPosition = new GameObject("Min").transform;
		slider.MinMarkerPosition.position = new Vector3(-2f, 0f, -1f);
		slider.MaxMarkerPosition = new GameObject("Max").transform;
		slider.MaxMarkerPosition.position = new Vector3(2f, 0f, -1f);
		slider.Marker = Add<SliderMarker>("Marker", menu, Vector3.zero);
		slider.Marker.AttachedSlider = slider;
		slider.Text = Add<TextMesh>("Label", root, Vector3.zero).gameObject.AddComponent<TextMeshWrapper>();
		slider.MaxValue = 10f;
		slider.Constraint = SliderConstraint.IntegerOnly;
		Add<ProcedurallyAnimatedButton>("Other", menu, new Vector3(0f, -3f, 0f));
		List<string> log = Start();

		// Pixel 160 is world x −2, where the minimum marker sits.
		Host.TouchDown(0, new Vector2(160f, 640f));
		Host.RunFrame(0.02f);
		Host.TouchMove(0, new Vector2(390f, 640f));
		Host.RunFrame(0.02f);
		// Pixel 390 is world x 0.3. Along the −2 to 2 range that is (0.3 + 2) / 4 = 0.575 of the
		// maximum 10, so 5.75, shown rounded as 6 under IntegerOnly.
		Assert.Equal(5.75f, slider.Value, 3);
		Assert.Equal("6", slider.Text.Text);
		Host.TouchUp(0);
		Host.RunFrame(0.02f);
		// Release snaps the value to the integer 6, and the marker moves to −2 + 0.6 × 4 = 0.4.
		Assert.Equal(6f, slider.Value);
		Assert.Equal(new[] { "Slider 0", "Slider 2", "Slider 2", "Slider 2", "Slider 1" }, log);
		Assert.Equal(0.4f, slider.Marker.transform.position.x, 3);

		log.Clear();
		// Pixel y 340 is world y −3, which is on the other button, and the slider's value stays
		// unchanged.
		Host.TouchDown(0, new Vector2(360f, 340f));
		Host.RunFrame(0.02f);
		Host.TouchUp(0);
		Host.RunFrame(0.02f);
		Assert.Equal(new[] { "Other 0", "Other 1", "Other 2" }, log);
		Assert.Equal(6f, slider.Value);

		// Only the x of the world position counts: (0.9 + 2) / 4 × 10 = 7.25. The marker keeps the
		// markers' line at y 0 and z −1.
		slider.TrySetMarkerOnWorldPosition(new Vector3(0.9f, 3f, 0f));
		Assert.Equal(7.25f, slider.Value, 3);
		Assert.Equal("7", slider.Text.Text);
		Assert.True((new Vector3(0.9f, 0f, -1f) - slider.Marker.transform.position).magnitude < 1e-3f);
		// x 5 lies beyond the maximum marker, so the value clamps to 10.
		slider.TrySetMarkerOnWorldPosition(new Vector3(5f, 0f, 0f));
		Assert.Equal(10f, slider.Value);
	}

	[Fact]
	public void SwipeChooseAnimatesToAnElementAndJumps()
	{
		var swipe = Add<SwipeChoose>("Swipe", menu, Vector3.zero);
		swipe.ObjectsToChoose = Items();
		swipe.RenderPlane = Plane();
		swipe.RenderWorldRectangle = Add<MenuElement>("Rect", root, Vector3.zero);
		swipe.RenderWorldRectangle.TouchBoxWidth = 4f;
		List<string> log = Start();
		var texture = (RenderTexture)swipe.RenderPlane.GetComponent<Renderer>().sharedMaterial.mainTexture;
		// Starting the scene already renders into the plane's render texture.
		Assert.True(texture.rendered);

		bool done = false;
		// Index 5 is past the last of three items. The widget ends on element 2, passes through 1
		// at 0.3 s, and logs a single event only at the end.
		swipe.MoveToElement(5, delegate { done = true; });
		Host.RunSeconds(0.3f, 0.02f);
		Assert.Equal(1, swipe.ChoosenElement);
		Assert.Empty(log);
		Host.RunSeconds(0.2f, 0.02f);
		Assert.Equal(2, swipe.ChoosenElement);
		Assert.True(done);
		Assert.Equal(new[] { "Swipe 1" }, log);
		Assert.Equal(Vector3.zero, swipe.ObjectsToChoose[2].transform.position);

		// Discarding clears the rendered flag, so the later assert shows that the jump renders
		// again.
		texture.DiscardContents();
		swipe.MoveToElementImmediately(0);
		Assert.Equal(0, swipe.ChoosenElement);
		// Items sit 4 units apart, so with element 0 chosen, item 2 is at x 8.
		Assert.Equal(new Vector3(8f, 0f, 0f), swipe.ObjectsToChoose[2].transform.position);
		Assert.True(texture.rendered);
		// After the jump the menu camera has its scene position and size again.
		Assert.Equal(new Vector3(0f, 0f, -10f), manager.MenuCamera.transform.position);
		Assert.Equal(6.4f, manager.MenuCamera.orthographicSize);
	}

	/// <summary>
	/// The first carousel test shows that with Continuous set, stepping past Item2 wraps to Item0.
	/// </summary>
	private SwipeChoose2 Carousel(bool continuous)
	{
		var swipe = Add<SwipeChoose2>("Swipe", menu, Vector3.zero);
		swipe.ObjectList = Items();
		swipe.RenderPlane = Plane();
		swipe.RenderRectangle = Add<SwipeChooseRectangle>("Rect", root, Vector3.zero);
		swipe.RenderRectangle.TouchBoxWidth = 4f;
		swipe.TouchBoxWidth = 4f;
		swipe.Continuous = continuous;
		return swipe;
	}

	[Fact]
	public void SwipeChoose2FollowsDragsSnapsTapsAndWraps()
	{
		SwipeChoose2 swipe = Carousel(true);
		List<string> log = Start();
		// A 2.6-unit drag to the left, held still at the end, moves on to Item1 and logs value 2
		// and then value 1.
		Drag(360f, 100f, 100f);
		Assert.Equal("Item1", swipe.ChoosenElement.name);
		Assert.Equal(new[] { "Swipe 2", "Swipe 1" }, log);
		log.Clear();
		// Released while still moving, even a 0.3-unit drag steps one item.
		Drag(360f, 330f);
		Assert.Equal("Item2", swipe.ChoosenElement.name);
		Assert.Equal(new[] { "Swipe 1" }, log);
		// Held still at the end, a 1-unit drag snaps back and leaves the chosen item at the
		// origin.
		Drag(360f, 260f, 260f);
		Assert.Equal("Item2", swipe.ChoosenElement.name);
		Assert.Equal(Vector3.zero, swipe.ChoosenElement.transform.position);
		Drag(360f, 330f);
		Assert.Equal("Item0", swipe.ChoosenElement.name);
		log.Clear();
		// A tap with no movement keeps the choice but logs the same pair as a drag.
		Drag(360f);
		Assert.Equal("Item0", swipe.ChoosenElement.name);
		Assert.Equal(new[] { "Swipe 2", "Swipe 1" }, log);
	}

	[Fact]
	public void SwipeChoose2StepsOnSwipesOfItsDetector()
	{
		SwipeChoose2 swipe = Carousel(false);
		swipe.Periodic = false;
		swipe.Detector = Add<SwipeDetector>("Detector", menu, Vector3.zero);
		swipe.Detector.TouchBoxWidth = 4f;
		List<string> log = Start();
		Drag(360f, 200f);
		// Length is signed and in world units, so 160 pixels to the left is −1.6.
		Assert.Equal(-1.6f, swipe.Detector.Length, 3);
		Assert.Equal("Item1", swipe.ChoosenElement.name);
		// A 0.2-unit swipe is too short to count, so nothing changes and nothing is logged.
		Drag(360f, 340f);
		Assert.Equal("Item1", swipe.ChoosenElement.name);
		// A swipe to the right steps back to Item0. Each counted swipe logs the detector first and
		// then the carousel.
		Drag(300f, 500f);
		Assert.Equal("Item0", swipe.ChoosenElement.name);
		Assert.Equal(new[] { "Detector 1", "Swipe 1", "Detector 1", "Swipe 1" }, log);
	}

	[Fact]
	public void AnimatedMaskScrollsPulsesAndFadesIn()
	{
		var sprite = Add<SpriteRenderer>("Mask", root, Vector3.zero);
		sprite.sharedMaterial = new Material(Shader.Find("Mask"));
		var mask = sprite.gameObject.AddComponent<AnimatedMask>();
		mask.Direction = new Vector2(2f, 0f);
		mask.IntensityVelocity = 2f;
		mask.ColorVelocity = 0.05f;
		// With alpha animation off, the sprite stays opaque while the rest animates.
		mask.AnimateAlpha = false;
		Start();
		Host.RunSeconds(1.2f, 0.1f);
		Material material = sprite.sharedMaterial;
		Assert.Equal(0.22f, material.GetTextureOffset("_NoiseTex").x, 3);
		Assert.Equal(1.64f, material.GetFloat("_Intensity"), 3);
		Assert.Equal(0.35f, sprite.color.r, 3);
		Assert.Equal(0.65f, sprite.color.b, 3);
		Assert.Equal(1f, sprite.color.a);

		bool done = false;
		// With both times at 0.5, the sprite is transparent and the mask disabled at 0.4 s, partly
		// faded in at 0.8 s, and by 1.2 s opaque with the mask enabled and the callback run.
		mask.AnimateFromTransparent(0.5f, 0.5f, delegate { done = true; });
		Host.RunSeconds(0.4f, 0.1f);
		Assert.Equal(0f, sprite.color.a);
		Assert.False(mask.enabled);
		Host.RunSeconds(0.4f, 0.1f);
		Assert.InRange(sprite.color.a, 0.01f, 0.99f);
		Host.RunSeconds(0.4f, 0.1f);
		Assert.Equal(1f, sprite.color.a);
		Assert.True(done && mask.enabled);
	}

	[Fact]
	public void RenderTexturePoolGivesBackATextureOfTheSameSizeAndFormat()
	{
		// The bool picks the format: ARGB4444 when true, RGB565 when false.
		RenderTexture a = RenderTexturePool.Pop(61, 29, true);
		Assert.Equal(RenderTextureFormat.ARGB4444, a.format);
		RenderTexturePool.Push(a);
		// A pushed texture comes back for the same size and flag, while the other flag gets a
		// different texture.
		Assert.Same(a, RenderTexturePool.Pop(61, 29, true));
		RenderTexture b = RenderTexturePool.Pop(61, 29, false);
		Assert.NotSame(a, b);
		Assert.Equal(RenderTextureFormat.RGB565, b.format);
		int idle = RenderTexturePool.Count;
		RenderTexturePool.PushAndDestroy(b);
		// Unity's equality reports the destroyed texture as null. It was not added to the pool, so
		// the idle count is unchanged.
		Assert.True(b == null);
		Assert.Equal(idle, RenderTexturePool.Count);
	}
}
