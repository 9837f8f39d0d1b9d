/*
 * Builds the game's scene tree from code and starts it. A root object is made inactive first. The
 * singletons, the cameras and MainMenuManager with one child object per menu are created under it
 * through SceneBuilder. Each Build method fills its controller's fields. The root is activated
 * only at the end, so every field is in place before the components start. Full-screen menus sit
 * side by side at x 0, 20, 40, 60, 80 and 100; overlay menus share x 0 and are moved nearer the
 * camera in z. MainMenu is then opened by name.
 */
using UnityEngine;
using S = SceneBuilder;

/// <summary>
/// What the game's scene held: the cameras, the singletons and MainMenuManager with one object per menu,
/// each with its controller and the elements its fields name, in placeholder art. Build makes it all,
/// starts it and opens MainMenu as the game does.
/// </summary>
public static class GameScene
{
	/// <summary>
	/// Each name becomes one placeholder AudioClip, and sound.Clips keeps this order: index i holds
	/// the clip for Clips[i].
	/// </summary>
	private static readonly string[] Clips = { "sfx_background", "sfx_button", "sfx_hit", "sfx_miss", "sfx_clock", "music_gameplay_layer_1" };

	public static void Build()
	{
		var root = new GameObject("Scene");
		// Everything below is added while the root is inactive. Per SceneBuilder's rule, Awake
		// therefore waits for the SetActive(true) at the end, after every field has been assigned.
		root.SetActive(false);
		Transform r = root.transform;

		Camera menuCamera = S.Object<Camera>("MenuCamera", r, 0f, 0f, -10f);
		// 6.4 is half of the 12.8-unit height of each menu's Frame sprite, made in Menu<T>.
		menuCamera.orthographicSize = 6.4f;

		S.Object<Scheduler>("Scheduler", r);
		S.Object<TransformManager>("TransformManager", r);
		S.Object<InputManager>("InputManager", r);
		S.Object<TelralixApplicationCallback>("TelralixApplicationCallback", r);
		Loading loading = S.Object<Loading>("Loading", r);
		// Loading gets a single executor, kept as its child object.
		loading.Executors = new LoadingExecutor[] { S.Object<InvisibleLoadingExecutor>("InvisibleLoading", loading.transform) };
		S.Object<UserInterface>("UserInterface", r);
		S.Object<BalanceInterface>("BalanceInterface", r);
		S.Object<LevelInterface>("LevelInterface", r);
		LanguageManager language = S.Object<LanguageManager>("LanguageManager", r);
		// The language initializer lives on the LanguageManager object itself rather than on a
		// child.
		language.Initializer = language.gameObject.AddComponent<BfSoloLanguageInitializer>();
		SoundManager sound = S.Object<SoundManager>("SoundManager", r);
		sound.Clips = new AudioClip[Clips.Length];
		for(int i = 0; i < Clips.Length; i++)
		{
			sound.Clips[i] = AudioClip.CreatePlaceholder(Clips[i]);
		}
		S.Object<ServerScheduler>("ServerScheduler", r);
		S.Object<InAppBillingAND>("InAppBillingAND", r);
		S.Object<FyberAdsPlugin>("FyberAdsPlugin", r);
		S.Object<PushNotificationManager>("PushNotificationManager", r);
		FontReplace fonts = S.Object<FontReplace>("FontReplace", r);
		fonts.TitanFont = S.Object<tk2dFontData>("TitanFont", fonts.transform);
		fonts.BariolFont = S.Object<tk2dFontData>("BariolFont", fonts.transform);

		// Commands.ScreenPoint reads MenuCamera to map every object that is not under a GameGrid
		// to the screen.
		MainMenuManager manager = S.Object<MainMenuManager>("MainMenuManager", r);
		manager.MenuCamera = menuCamera;
		Transform m = manager.transform;

		// TopMenuPart hangs from the root, not from the manager. At y 5.6 its 1.6-tall bar reaches
		// 5.6 + 0.8 = 6.4, the top of the 12.8-unit frame.
		TopMenuPart top = S.Object<TopMenuPart>("TopMenuPart", r, 0f, 5.6f, -1f);
		S.Sprite("TopBar", top.transform, 0f, 0f, 7.2f, 1.6f);
		// The gradient's local y of -1 puts it at 4.6 in the scene, under the bar.
		top.BottomGradient = S.Sprite("BottomGradient", top.transform, 0f, -1f, 7.2f, 0.4f);

		BuildMainMenu(m);
		// GameMenu also takes the root because its camera is placed under the root rather than
		// under the menu.
		BuildGameMenu(m, r);
		BuildTutorialMenu(m);
		BuildContinueMenu(m);
		BuildSummary(m);
		BuildOutOfLifeMenu(m);
		BuildShopMenu(m);
		BuildDailyRewardMenu(m);
		BuildTextMenu(m);
		BuildSocialMenu(m);
		BuildDialogWindow(m);

		// Activation must come before SetActiveMenu, because the menus' components only start once
		// the root is active.
		root.SetActive(true);
		// The name must match the object name passed to Menu<MainMenu> in BuildMainMenu.
		manager.SetActiveMenu("MainMenu");
	}

	/// <summary>
	/// The parts every BfSoloMenu animates: a frame and no floating objects unless given.
	/// </summary>
	private static T Menu<T>(string name, Transform parent, float x, float z, bool isMainMenu) where T : BfSoloMenu
	{
		// The y is always 0. The second number is the z, which overlay menus use to sit nearer the
		// camera at z -10.
		T menu = S.Menu<T>(name, parent, x, 0f, z);
		menu.IsMainMenu = isMainMenu;
		// The frame covers the whole 7.2 by 12.8 view and sits at z 1, behind the menu's other
		// parts.
		menu.FramePart = S.Sprite("Frame", menu.transform, 0f, 0f, 7.2f, 12.8f, 1f);
		// Empty arrays, not null, for menus that give no frame or floating objects.
		menu.FrameObjects = new GameObject[0];
		menu.FloatingObjects = new GameObject[0];
		return menu;
	}

	private static void BuildMainMenu(Transform m)
	{
		MainMenu menu = Menu<MainMenu>("MainMenu", m, 0f, 0f, true);
		Transform t = menu.transform;
		// Buttons groups every button except the logo, which stays directly under the menu.
		menu.Buttons = S.Object("Buttons", t, 0f, 0f);
		Transform b = menu.Buttons.transform;
		menu.LogoButton = S.Button<ProcedurallyAnimatedButton>("LogoButton", t, 0f, 3.5f, 5f, 2f);
		menu.PlayButton = S.Button<ProcedurallyAnimatedButton>("PlayButton", b, 0f, 0.5f, 3f, 1.2f);
		menu.ShopButton = S.Button<ProcedurallyAnimatedButton>("ShopButton", b, -1.5f, -1.2f);
		menu.RankingButton = S.Button<ProcedurallyAnimatedButton>("RankingButton", b, 1.5f, -1.2f);
		menu.InstructionsButton = S.Button<ProcedurallyAnimatedButton>("InstructionsButton", b, 0f, -2.6f);
		menu.CreditsButton = S.Button<ProcedurallyAnimatedButton>("CreditsButton", b, -2.6f, -5.6f, 1f, 1f);
		menu.SoundButton = S.Button<ProcedurallyAnimatedButton>("SoundButton", b, 2.6f, -5.6f, 1f, 1f);
		// Both sound icons share one spot 0.1 in front of the button. Which one shows is left to
		// MainMenu.
		menu.SoundEnabledIcon = S.Sprite("SoundEnabledIcon", menu.SoundButton.transform, 0f, 0f, 0.6f, 0.6f, -0.1f);
		menu.SoundDisabledIcon = S.Sprite("SoundDisabledIcon", menu.SoundButton.transform, 0f, 0f, 0.6f, 0.6f, -0.1f);
		menu.BestScoreIcon = S.Sprite("BestScoreIcon", t, -1f, 1.8f, 0.5f, 0.5f);
		menu.BestScoreText = S.Text("BestScoreText", t, 0f, 1.8f);
	}

	private static void BuildGameMenu(Transform m, Transform r)
	{
		// GameMenu lies 20 units right of MainMenu. Its camera at the same x is centred on it.
		GameMenu menu = Menu<GameMenu>("GameMenu", m, 20f, 0f, true);
		Transform t = menu.transform;
		Camera gameCamera = S.Object<Camera>("GameCamera", r, 20f, 0f, -10f);
		// Unlike the menu camera, this one uses perspective, so the tilted grid below shows depth.
		gameCamera.orthographic = false;
		gameCamera.fieldOfView = 53f;
		menu.GameCamera = gameCamera;
		// Commands.ScreenPoint sends every object under this GameGrid through GameCamera.
		menu.GridGraphic = S.Object<GameGrid>("GridGraphic", t, 0f, -1f, 0f);
		// Tilts the grid 20 degrees about the x axis, away from the flat menu plane.
		menu.GridGraphic.transform.localRotation = Quaternion.Euler(20f, 0f, 0f);
		menu.GuiPart = S.Object("GuiPart", t, 0f, 0f);
		Transform g = menu.GuiPart.transform;
		menu.TimerFreezerButton = S.Button("TimerFreezerButton", g, 2.8f, 4.3f, 1f, 1f);
		menu.TimerFreezerButton.ProgresBar = S.Sprite("FreezerProgress", menu.TimerFreezerButton.transform, 0f, 0f, 1f, 1f, -0.1f);
		// One 5-unit column with two 0.2 rows; its left edge at x -3 is also where TimerLeftMarker
		// is placed.
		GridTexture bar = S.Object<GridTexture>("TimerBar", g, -3f, 4.3f);
		bar.ColumnWidths = new float[] { 5f };
		bar.RowHeights = new System.Collections.Generic.List<float> { 0.2f, 0.2f };
		menu.Timer = S.Object<GameTimerProgress>("Timer", g, 0f, 0f);
		menu.Timer.Background = bar;
		menu.Timer.LeftMarker = S.Object("TimerLeftMarker", g, -3f, 4.3f);
		menu.ScoreIcon = S.Sprite("ScoreIcon", g, -1f, 5f, 0.5f, 0.5f);
		menu.BestScoreText = S.Text("GameBestScoreText", g, 0f, 5f);
		menu.ScoreText = S.Text("ScoreText", g, 0f, 3.6f);
		menu.LevelText = S.Text("LevelText", g, -2.4f, 3.6f);
		// LooseText hangs from the menu rather than GuiPart, at z -1 in front of it.
		menu.LooseText = S.Text("LooseText", t, 0f, 0f, "", -1f);
		menu.ActiveScoreTexts = new tk2dTextMesh[3];
		menu.NonactiveScoreTexts = new tk2dTextMesh[3];
		// Each active text and its inactive twin share one spot. For i = 0, 1, 2 the x is 1.2, 1.8
		// and 2.4, with labels x1 to x3.
		for(int i = 0; i < 3; i++)
		{
			menu.ActiveScoreTexts[i] = S.Text("Multiplier" + (i + 1), g, 1.2f + 0.6f * i, 3.6f, "x" + (i + 1));
			menu.NonactiveScoreTexts[i] = S.Text("MultiplierOff" + (i + 1), g, 1.2f + 0.6f * i, 3.6f, "x" + (i + 1));
		}
	}

	private static void BuildTutorialMenu(Transform m)
	{
		// Overlay at x 0 and z -2, two units in front of MainMenu.
		TutorialMenu menu = Menu<TutorialMenu>("TutorialMenu", m, 0f, -2f, false);
		Transform t = menu.transform;
		menu.TextBackground = S.Sprite("TutorialTextBackground", t, 0f, 2.9f, 6f, 3f, -0.3f);
		menu.TitleText = S.Text("TutorialTitleText", t, 0f, 3.9f);
		menu.DescriptionText = S.Text("TutorialDescriptionText", t, 0f, 2.9f);
		// The arrow fields hold GameObjects, so only the button's object is kept.
		menu.LeftArrow = S.Button("LeftArrow", t, -1.2f, 1.7f, 1f, 1f).gameObject;
		menu.RightArrow = S.Button("RightArrow", t, 1.2f, 1.7f, 1f, 1f).gameObject;
		menu.PlayButton = S.Button("TutorialPlayButton", t, 0f, -5f, 3f, 1.2f);
		// The five girls are stacked at one spot, which leaves the choice of which to show to
		// TutorialMenu.
		menu.Girls = new GameObject[5];
		for(int i = 0; i < menu.Girls.Length; i++)
		{
			menu.Girls[i] = S.Sprite("Girl" + i, t, -2.5f, -4f, 2f, 4f, -0.4f);
		}
		menu.Spot = S.Sprite("Spot", t, 0f, 0f, 2f, 2f, -0.2f);
		// Four small blank textures fill SpotTextures.
		menu.SpotTextures = new Texture2D[] { new Texture2D(4, 4), new Texture2D(4, 4), new Texture2D(4, 4), new Texture2D(4, 4) };
		menu.InfoArrow = S.Sprite("InfoArrow", t, 0f, 0f, 0.5f, 0.5f, -0.4f);
	}

	private static void BuildContinueMenu(Transform m)
	{
		ContinueMenu menu = Menu<ContinueMenu>("ContinueMenu", m, 0f, -2f, false);
		Transform t = menu.transform;
		menu.TimerText = S.Text("ContinueTimerText", t, 0f, 2f);
		menu.Progress = S.Sprite("ContinueProgress", t, 0f, 2f, 2f, 2f);
		menu.ContinueButton = S.Button<ProcedurallyAnimatedButton>("ContinueButton", t, 0f, 0f, 3f, 1f);
		// Both language parts overlap on the button, at its centre.
		menu.ContinueButtonEnglishPart = S.Object("ContinueButtonEnglishPart", menu.ContinueButton.transform, 0f, 0f);
		menu.ContinueButtonOtherLanguagePart = S.Object("ContinueButtonOtherLanguagePart", menu.ContinueButton.transform, 0f, 0f);
		menu.ContinueButtonBuy = S.Button<ProcedurallyAnimatedButton>("ContinueButtonBuy", t, 0f, -1.2f, 3f, 1f);
		// A ShopElement on the buy button gives it a price text like a shop row.
		menu.ContinueButtonBuy.gameObject.AddComponent<ShopElement>().PriceText = S.Text("ContinuePriceText", menu.ContinueButtonBuy.transform, 0f, 0f);
		menu.PlayVideoButton = S.Button("PlayVideoButton", t, 0f, -2.4f, 3f, 1f);
		menu.CloseButton = S.Button<ProcedurallyAnimatedButton>("ContinueCloseButton", t, 2.8f, 4.5f, 1f, 1f);
		menu.ContinuesLeftText = S.Text("ContinuesLeftText", t, 0f, -3.4f);
		menu.ScoreText = S.Text("ContinueScoreText", t, 0f, 4f);
		menu.BestScoreIcon = S.Sprite("ContinueBestScoreIcon", t, -1f, 3.4f, 0.5f, 0.5f);
		menu.BestScoreText = S.Text("ContinueBestScoreText", t, 0f, 3.4f);
		menu.LevelText = S.Text("ContinueLevelText", t, 0f, 4.6f);
		menu.LooseReasonText = S.Text("LooseReasonText", t, 0f, 5.2f);
	}

	private static void BuildSummary(Transform m)
	{
		Summary menu = Menu<Summary>("Summary", m, 40f, 0f, true);
		Transform t = menu.transform;
		menu.PlayButton = S.Button<ProcedurallyAnimatedButton>("PlayAgainButton", t, 0f, -3.6f, 3f, 1.2f);
		menu.MenuButton = S.Button<ProcedurallyAnimatedButton>("MenuButton", t, -2.6f, -5.6f, 1f, 1f);
		menu.ShopButton = S.Button<ProcedurallyAnimatedButton>("SummaryShopButton", t, -1.5f, -4.9f);
		menu.RankingButton = S.Button<ProcedurallyAnimatedButton>("SummaryRankingButton", t, 1.5f, -4.9f);
		menu.ShareButton = S.Button<ProcedurallyAnimatedButton>("ShareButton", t, 2.6f, -5.6f, 1f, 1f);
		menu.PointsText = S.Text("PointsText", t, 0f, 4f);
		// The icon and text are children of BestScorePart, so moving that part moves both.
		menu.BestScorePart = S.Object("BestScorePart", t, 0f, 3.2f);
		menu.BestScoreIcon = S.Sprite("SummaryBestScoreIcon", menu.BestScorePart.transform, -1f, 0f, 0.5f, 0.5f);
		menu.BestScoreText = S.Text("SummaryBestScoreText", menu.BestScorePart.transform, 0f, 0f);
		menu.LevelText = S.Text("SummaryLevelText", t, 0f, 4.6f);
		menu.StatsPart = S.Object("StatsPart", t, 0f, 2f);
		menu.ShipsSunkText = S.Text("ShipsSunkText", menu.StatsPart.transform, 0f, 0.5f);
		menu.HitsText = S.Text("HitsText", menu.StatsPart.transform, 0f, 0f);
		menu.TimeTakenText = S.Text("TimeTakenText", menu.StatsPart.transform, 0f, -0.5f);
		// Each logged and not-logged marker pair gives two positions for the same part.
		menu.ScoreLoggedPositionMarker = S.Object("ScoreLoggedPositionMarker", t, 0f, 3.2f);
		menu.ScoreNotLoggerPositionMarker = S.Object("ScoreNotLoggerPositionMarker", t, 0f, 2.8f);
		menu.StatsLoggedPositionMarker = S.Object("StatsLoggedPositionMarker", t, 0f, 2f);
		menu.StatsNotLoggedPositionMarker = S.Object("StatsNotLoggedPositionMarker", t, 0f, 1f);
		menu.PlayersRoot = S.Object("PlayersRoot", t, 0f, -0.5f);
		menu.Players = new SummaryPlayer[3];
		for(int i = 0; i < menu.Players.Length; i++)
		{
			// Rows go down from PlayersRoot in 0.8 steps: y 0, -0.8 and -1.6 locally.
			SummaryPlayer player = S.Object<SummaryPlayer>("Player" + i, menu.PlayersRoot.transform, 0f, -0.8f * i);
			player.Icon = S.Sprite("PlayerIcon" + i, player.transform, -3f, 0f, 0.6f, 0.6f);
			player.NameText = S.Text("PlayerName" + i, player.transform, -2.5f, 0f);
			player.ScoreText = S.Text("PlayerScore" + i, player.transform, 2.5f, 0f);
			player.BestScoreIcon = S.Sprite("PlayerBestScoreIcon" + i, player.transform, 1.5f, 0f, 0.4f, 0.4f);
			player.EmptyIconTexture = new Texture2D(4, 4);
			menu.Players[i] = player;
		}
		menu.LoadingPart = S.Object<SummaryLoading>("SummaryLoading", t, 0f, -1f);
		menu.LoadingPart.Wheel1 = S.Sprite("Wheel1", menu.LoadingPart.transform, 0f, 0f, 1f, 1f);
		menu.LoadingPart.Wheel2 = S.Sprite("Wheel2", menu.LoadingPart.transform, 0f, 0f, 0.6f, 0.6f);
	}

	private static void BuildOutOfLifeMenu(Transform m)
	{
		OutOfLifeMenu menu = Menu<OutOfLifeMenu>("OutOfLifeMenu", m, 0f, -2f, false);
		Transform t = menu.transform;
		menu.TimerText = S.Text("LifeTimerText", t, 0f, 2f);
		menu.Progress = S.Sprite("LifeProgress", t, 0f, 2f, 2f, 2f);
		menu.ContinueButton = S.Button<ProcedurallyAnimatedButton>("BuyLivesButton", t, 0f, 0f, 3f, 1f);
		menu.ContinueButton.gameObject.AddComponent<ShopElement>().PriceText = S.Text("LivesPriceText", menu.ContinueButton.transform, 0f, 0f);
		menu.PlayVideoButton = S.Button("LifeVideoButton", t, 0f, -1.2f, 3f, 1f);
		menu.CloseButton = S.Button<ProcedurallyAnimatedButton>("OutOfLifeCloseButton", t, 2.8f, 4.5f, 1f, 1f);
		menu.ScoreText = S.Text("OutOfLifeScoreText", t, 0f, 4f);
		menu.BestScoreIcon = S.Sprite("OutOfLifeBestScoreIcon", t, -1f, 3.4f, 0.5f, 0.5f);
		menu.BestScoreText = S.Text("OutOfLifeBestScoreText", t, 0f, 3.4f);
	}

	/// <summary>
	/// A shop row: a button of the type with the texts ShopElement fills.
	/// </summary>
	private static GameObject ShopRow(string name, Transform parent, ShopElementType type)
	{
		// All rows are made at the parent's origin; the DynamicTable they are handed to places
		// them.
		Button button = S.Button(name, parent, 0f, 0f, 6f, 1.4f);
		ShopElement element = button.gameObject.AddComponent<ShopElement>();
		element.Type = type;
		Transform t = button.transform;
		// The texts become children of the button, so they move with the row.
		element.ContinueCountText = S.Text(name + "Continues", t, -2f, 0f);
		element.LifeCountText = S.Text(name + "Lives", t, -1f, 0f);
		element.FreezerCountText = S.Text(name + "Freezers", t, 0f, 0f);
		element.DisableAdsText = S.Text(name + "AdsOff", t, 0f, -0.4f);
		element.PriceText = S.Text(name + "Price", t, 2f, 0f);
		// The object is returned rather than the button, because TableElements and VipButtonPrefab
		// hold GameObjects.
		return button.gameObject;
	}

	/// <summary>
	/// Scroll arrows lie over the table's rows, so they take the touches there.
	/// </summary>
	private static void Arrows(Button top, Button bottom)
	{
		// Added to the -0.2 z Button gives, each arrow ends at -0.7, nearer the camera than the
		// rows.
		top.transform.localPosition += new Vector3(0f, 0f, -0.5f);
		bottom.transform.localPosition += new Vector3(0f, 0f, -0.5f);
	}

	private static void BuildShopMenu(Transform m)
	{
		ShopMenu menu = Menu<ShopMenu>("ShopMenu", m, 60f, 0f, true);
		Transform t = menu.transform;
		// At z 0.5 the background lies behind the frame-level content.
		menu.Background = S.Sprite("ShopBackground", t, 0f, 0f, 7f, 10f, 0.5f);
		DynamicTable table = S.Object<DynamicTable>("ShopTable", t, -3f, 3.5f);
		table.VisiblePartWidth = 6f;
		table.VisiblePartHeight = 7.5f;
		menu.Table = table;
		// Rows are parked 100 units right of the menu, at x 160 in the scene, away from the view.
		Transform rows = S.Object("ShopRows", t, 100f, 0f).transform;
		// The order here is the order of the table's entries: a title, three shop rows, then the
		// VIP title.
		menu.TableElements = new GameObject[]
		{
			S.Text("ShopTitle", rows, 0f, 0f, "").gameObject,
			ShopRow("BuyContinues", rows, ShopElementType.Continue),
			ShopRow("BuyLives", rows, ShopElementType.Life),
			ShopRow("BuyFreezers", rows, ShopElementType.Freezer),
			S.Text("VipTitle", rows, 0f, 0f, "").gameObject
		};
		// The VIP row is kept inactive as a prefab, not placed in the table.
		GameObject vip = ShopRow("VipButton", rows, ShopElementType.Vip);
		vip.SetActive(false);
		menu.VipButtonPrefab = vip;
		menu.CloseButton = S.Button("ShopCloseButton", t, 2.8f, 5.6f, 1f, 1f);
		menu.TopArrow = S.Button("TopArrow", t, 0f, 4.1f, 1f, 0.6f);
		menu.BottomArrow = S.Button("BottomArrow", t, 0f, -4.4f, 1f, 0.6f);
		Arrows(menu.TopArrow, menu.BottomArrow);
		menu.DisableAdsTitleText = S.Text("DisableAdsTitleText", t, 0f, -5f);
		menu.DisableAdsMainText = S.Text("DisableAdsMainText", t, 0f, -5.5f);
	}

	private static DailyRewardItem RewardItem(string name, Transform parent, float x)
	{
		// The item component goes on the sprite object, and its text sits 0.8 below it.
		DailyRewardItem item = S.Sprite(name, parent, x, 0f, 1.2f, 1.2f).AddComponent<DailyRewardItem>();
		item.Text = S.Text(name + "Text", item.transform, 0f, -0.8f);
		return item;
	}

	private static void BuildDailyRewardMenu(Transform m)
	{
		DailyRewardMenu menu = Menu<DailyRewardMenu>("DailyRewardMenu", m, 80f, 0f, true);
		Transform t = menu.transform;
		menu.Background = S.Sprite("DailyRewardBackground", t, 0f, 0f, 6f, 6f, 0.5f);
		menu.TitleText = S.Text("DailyRewardTitleText", t, 0f, 2.5f);
		menu.DescriptionText = S.Text("DailyRewardDescriptionText", t, 0f, 1.8f);
		// Same layout as the game timer's bar: one 5-unit column of two 0.2 rows, with its marker
		// at its left edge.
		GridTexture bar = S.Object<GridTexture>("DailyRewardBar", t, -2.5f, 0.8f);
		bar.ColumnWidths = new float[] { 5f };
		bar.RowHeights = new System.Collections.Generic.List<float> { 0.2f, 0.2f };
		menu.ProgressBar = S.Object<GameTimerProgress>("DailyRewardProgress", t, 0f, 0f);
		menu.ProgressBar.Background = bar;
		menu.ProgressBar.LeftMarker = S.Object("DailyRewardLeftMarker", t, -2.5f, 0.8f);
		menu.ContinuesItem = RewardItem("ContinuesReward", t, -2f);
		menu.LifesItem = RewardItem("LivesReward", t, 0f);
		menu.TimeFreezerItem = RewardItem("FreezersReward", t, 2f);
		menu.ClaimButton = S.Button("ClaimButton", t, 0f, -2.2f, 3f, 1f);
	}

	private static void BuildTextMenu(Transform m)
	{
		TextMenu menu = Menu<TextMenu>("TextMenu", m, 100f, 0f, true);
		Transform t = menu.transform;
		DynamicTable table = S.Object<DynamicTable>("TextTable", t, -3f, 3.5f);
		table.VisiblePartWidth = 6f;
		table.VisiblePartHeight = 8f;
		menu.Table = table;
		// The page text's holder is parked 100 units right of the menu, away from the view.
		menu.Text = S.Text("PageText", S.Object("PageTextHolder", t, 100f, 0f).transform, 0f, 0f);
		menu.CloseButton = S.Button("TextCloseButton", t, 2.8f, 5.6f, 1f, 1f);
		menu.TopArrow = S.Button("TextTopArrow", t, 0f, 4.1f, 1f, 0.6f);
		menu.BottomArrow = S.Button("TextBottomArrow", t, 0f, -4.9f, 1f, 0.6f);
		Arrows(menu.TopArrow, menu.BottomArrow);
		menu.CreditsTopIcon = S.Sprite("CreditsTopIcon", t, 0f, 4.8f, 1f, 1f);
		menu.InfoTopIcon = S.Sprite("InfoTopIcon", t, 0f, 4.8f, 1f, 1f);
	}

	private static void BuildSocialMenu(Transform m)
	{
		SocialMenu menu = Menu<SocialMenu>("SocialMenu", m, 0f, -2f, false);
		Transform t = menu.transform;
		// The background is not stored in any field.
		S.Sprite("SocialBackground", t, 0f, 0f, 6f, 5f, 0.5f);
		menu.LeaderboardButton = S.Button("LeaderboardButton", t, 0f, 0.7f, 3f, 1f);
		menu.AchievementsButton = S.Button("AchievementsButton", t, 0f, -0.7f, 3f, 1f);
		menu.CloseButton = S.Button("SocialCloseButton", t, 2.5f, 2f, 1f, 1f);
	}

	private static void BuildDialogWindow(Transform m)
	{
		// At z -3 the dialog sits in front of the overlay menus at z -2.
		BfSoloDialogWindow menu = Menu<BfSoloDialogWindow>("BfSoloDialogWindow", m, 0f, -3f, false);
		Transform t = menu.transform;
		menu.Background = S.Sprite("DialogBackground", t, 0f, 0f, 6f, 4f, 0.5f);
		menu.Text1 = S.Text("DialogText1", t, 0f, 1f);
		menu.Text2 = S.Text("DialogText2", t, 0f, 0.2f);
		menu.CenterText = S.Text("DialogCenterText", t, 0f, 0.6f);
		// The two buttons lie 1.3 units either side of centre, at the default 1.6 by 0.8 size.
		menu.YesButton = S.Button("YesButton", t, -1.3f, -1.2f);
		menu.NoButton = S.Button("NoButton", t, 1.3f, -1.2f);
	}
}
