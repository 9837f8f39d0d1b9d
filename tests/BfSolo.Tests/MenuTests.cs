/*
 * Drives the menu system with simulated touches and key presses on a scene built in code. The
 * scene has a main manager with a camera, input, scheduler, transform, sound and loading
 * components, and three menus that each hold one button and a recording controller. The tests read
 * each controller's log to see which events reach the top menu and which fall through as uncaught.
 * They also check how load, unload, reload and top-menu notices follow menu switches, overlays and
 * the loading screen.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MenuTests : EngineTest
{
	/// <summary>
	/// A menu controller that writes down what it is told.
	/// </summary>
	private class RecordingMenu : MenuEventCallback
	{
		public readonly List<string> Log = new List<string>();

		public override void OnLoad() { Log.Add("load"); }
		public override void OnUnload() { Log.Add("unload"); }
		public override void OnReload() { Log.Add("reload"); }
		public override void OnBecomeTopMenu(string previous) { Log.Add("top after " + previous); }
		public override void OnUncaughtEvent(MenuEvent evt) { Log.Add("uncaught " + evt.Type); }

		/// <summary>
		/// Events whose SpecialValue is 4 are left out of the log, so the expected lists below hold
		/// only the other values.
		/// </summary>
		public override void OnMenuEvent(MenuElement element, MenuEvent evt)
		{
			if(evt.SpecialValue != 4)
			{
				Log.Add(element.name + " " + evt.SpecialValue);
			}
		}
	}

	private MainMenuManager manager;

	public MenuTests()
	{
		// Everything is added under an inactive root and activated at the end, so the components
		// start with the camera, services and menus already in place. The first frame lets them
		// finish starting.
		var root = new GameObject("Scene");
		root.SetActive(false);
		Camera camera = new GameObject("MenuCamera").AddComponent<Camera>();
		camera.orthographicSize = 6.4f;
		camera.transform.position = new Vector3(0f, 0f, -10f);
		camera.transform.parent = root.transform;
		foreach(System.Type t in new[] { typeof(InputManager), typeof(Scheduler), typeof(TransformManager), typeof(SoundManager), typeof(Loading) })
		{
			new GameObject(t.Name, t).transform.parent = root.transform;
		}
		root.GetComponentsInChildren<SoundManager>(true)[0].Clips = new[] { AudioClip.CreatePlaceholder("sfx_button") };
		root.GetComponentsInChildren<Loading>(true)[0].Executors = new LoadingExecutor[] { new GameObject("Invisible").AddComponent<InvisibleLoadingExecutor>() };
		manager = new GameObject("MainMenuManager").AddComponent<MainMenuManager>();
		manager.MenuCamera = camera;
		manager.transform.parent = root.transform;
		AddMenu("MenuA");
		AddMenu("MenuB");
		AddMenu("Overlay");
		root.SetActive(true);
		Host.RunFrame(0.02f);
	}

	private void AddMenu(string name)
	{
		var menu = new GameObject(name, typeof(MenuManager), typeof(RecordingMenu));
		menu.transform.parent = manager.transform;
		var button = new GameObject(name + "Button").AddComponent<Button>();
		button.transform.parent = menu.transform;
		// The touch box gives the button an area to hit. The tests expect taps at (360, 640) to
		// land on it and a tap at (360, 100) to miss.
		button.TouchBoxWidth = 2f;
	}

	private RecordingMenu Menu(string name)
	{
		return (RecordingMenu)manager.Menus[name].EventCallback;
	}

	/// <summary>
	/// Each touch change gets its own frame to be processed, so a tap is down, frame, up, frame.
	/// </summary>
	private static void Tap(Vector2 screen)
	{
		Host.TouchDown(0, screen);
		Host.RunFrame(0.02f);
		Host.TouchUp(0);
		Host.RunFrame(0.02f);
	}

	[Fact]
	public void TapOnAButtonReachesTheMenuAndBackIsUncaught()
	{
		manager.SetActiveMenu("MenuA");
		Menu("MenuA").Log.Clear();
		Tap(new Vector2(360f, 640f));
		// A full tap logs the values 0, 1 and 2 for the button, and the button's scale is back to
		// one afterwards.
		Assert.Equal(new[] { "MenuAButton 0", "MenuAButton 1", "MenuAButton 2" }, Menu("MenuA").Log);
		Assert.Equal(Vector3.one, manager.Menus["MenuA"].transform.Find("MenuAButton").localScale);

		Menu("MenuA").Log.Clear();
		Tap(new Vector2(360f, 100f));
		Host.PressKey(KeyCode.Escape);
		Host.RunFrame(0.02f);
		Assert.Equal(new[] { "uncaught Press", "uncaught Release", "uncaught Back" }, Menu("MenuA").Log);
	}

	[Fact]
	public void SlidingOffAButtonReleasesItWithoutAClick()
	{
		manager.SetActiveMenu("MenuA");
		Menu("MenuA").Log.Clear();
		Host.TouchDown(0, new Vector2(360f, 640f));
		Host.RunFrame(0.02f);
		Host.TouchMove(0, new Vector2(360f, 300f));
		Host.RunFrame(0.02f);
		Host.TouchUp(0);
		Host.RunFrame(0.02f);
		// Moving off the button before lifting logs only 0 and 1, and the release ends up
		// uncaught.
		Assert.Equal(new[] { "MenuAButton 0", "MenuAButton 1", "uncaught Release" }, Menu("MenuA").Log);
	}

	[Fact]
	public void NonactiveButtonIgnoresTapsAndProgressSetsTheAngle()
	{
		manager.SetActiveMenu("MenuA");
		Button button = manager.Menus["MenuA"].GetComponentInChildren<Button>();
		button.SetState(Button.State.Nonactive);
		Menu("MenuA").Log.Clear();
		Tap(new Vector2(360f, 640f));
		Assert.DoesNotContain("MenuAButton 2", Menu("MenuA").Log);

		var bar = new GameObject("Progress");
		bar.SetActive(false);
		bar.AddComponent<SpriteRenderer>().sharedMaterial = new Material(Shader.Find("Progress"));
		var progressButton = new GameObject("ProgressButton");
		progressButton.SetActive(false);
		Button withBar = progressButton.AddComponent<Button>();
		withBar.ProgresBar = bar;
		progressButton.SetActive(true);
		withBar.SetProgress(0.5f);
		// The bar starts inactive. Setting progress is expected to activate it and put 0 in the
		// material's _MaxAngle.
		Assert.Equal(0f, bar.GetComponent<Renderer>().material.GetFloat("_MaxAngle"), 4);
		Assert.True(bar.activeSelf);
	}

	[Fact]
	public void SetActiveAddAndCloseMenus()
	{
		manager.SetActiveMenu("MenuA");
		manager.SetActiveMenu("MenuB");
		// MenuA had no previous menu, so its notice ends with an empty name. Switching to MenuB
		// unloads MenuA and deactivates its object.
		Assert.Equal(new[] { "load", "top after ", "unload" }, Menu("MenuA").Log);
		Assert.Equal(new[] { "load", "top after MenuA" }, Menu("MenuB").Log);
		Assert.False(manager.Menus["MenuA"].gameObject.activeSelf);
		Assert.Equal("MenuA", manager.PreviousMenu);

		manager.AddActiveMenu("Overlay");
		Assert.True(manager.Menus["Overlay"].IsTopMenu);
		Assert.Equal(2, manager.ActiveMenusCount);
		// With the overlay on top, the tap is taken by the overlay's button and not by MenuB's
		// button below it.
		Tap(new Vector2(360f, 640f));
		Assert.Contains("OverlayButton 2", Menu("Overlay").Log);
		Assert.DoesNotContain("MenuBButton 2", Menu("MenuB").Log);

		manager.CloseMenu("Overlay");
		Assert.True(manager.Menus["MenuB"].IsTopMenu);
		Assert.Equal("top after Overlay", Menu("MenuB").Log[Menu("MenuB").Log.Count - 1]);
		manager.SetActiveMenu("MenuB");
		// Setting the menu that is already active reloads it instead of loading it again, while
		// returning to MenuA counts a second load.
		Assert.Equal("reload", Menu("MenuB").Log[Menu("MenuB").Log.Count - 1]);
		manager.SetActiveMenu("MenuA");
		Assert.Equal(2, manager.Menus["MenuA"].OnLoadedCounter);
	}

	[Fact]
	public void LoadingBlocksInputUntilEveryOwnerHides()
	{
		manager.SetActiveMenu("MenuA");
		object first = new object();
		object second = new object();
		Loading.Instance.Show(first, 0, null);
		Loading.Instance.Show(second, 0, "");
		Loading.Instance.Hide(first);
		Menu("MenuA").Log.Clear();
		// Input stays blocked while any owner that called Show has not yet hidden.
		Tap(new Vector2(360f, 640f));
		Assert.Empty(Menu("MenuA").Log);
		Loading.Instance.Hide(second);
		Tap(new Vector2(360f, 640f));
		Assert.Contains("MenuAButton 2", Menu("MenuA").Log);
	}
}
