/*
 * Drives a paged tutorial on a fixed 5x5 grid shown through GameMenu's grid graphic. A static
 * table of page data sets the text IDs, the visible girl, a spot texture, a dimming overlay with
 * cut-out holes, and which grid cells appear pressed. OnMenuEvent and OnUncaughtEvent respond to
 * the arrow, back and play inputs by calling ShowPage. ShowPage rebuilds the whole page view each
 * time and saves the page index to UserInterface, so OnLoad can resume at that page. The play
 * button records completion and starts the game, possibly after the daily reward menu.
 */
using System;
using UnityEngine;

public class TutorialMenu : BfSoloMenu
{
	public GameObject TextBackground;
	public tk2dTextMesh TitleText;
	public tk2dTextMesh DescriptionText;
	public GameObject LeftArrow;
	public GameObject RightArrow;
	public GameObject[] Girls;
	public GameObject Spot;
	public Texture2D[] SpotTextures;
	/// <summary>
	/// Cell layout of the tutorial grid, fed to Grid.SetData on every ShowPage.
	/// </summary>
	private readonly bool[,] gridData = new bool[,]{ { true, true, true, true, false }, { false, false, false, false, true }, { true, false, true, false, true }, { true, false, true, false, true }, { true, false, false, false, true } };
	public GameObject InfoArrow;
	public Button PlayButton;

	private int currentPage;
	/// <summary>
	/// Each page lists the cells pressed so far, so the grid shows its progress step by step. Pages
	/// with no Holes get no dimming overlay; the last page has an empty Holes array, which still
	/// builds an overlay, just without cut-outs.
	/// </summary>
	private readonly TutorialPageData[] pages = new TutorialPageData[]{ new TutorialPageData() { TitleTextID = 10, DescriptionTextID = 43, SpotTextureID = 1, PressedCells = new Tuple<int, int>[] { } },
													  new TutorialPageData() { TitleTextID = 10, DescriptionTextID = 44, GirlID = 2, SpotTextureID = 2, PressedCells = new Tuple<int, int>[] { new Tuple<int,int>(0, 0), new Tuple<int,int>(1, 0), new Tuple<int,int>(2, 0), new Tuple<int,int>(3, 0), 
			new Tuple<int,int>(4, 1), new Tuple<int,int>(4, 2), new Tuple<int,int>(4, 3), new Tuple<int,int>(4, 4) } },

				new TutorialPageData() { TitleTextID = 10, DescriptionTextID = 45, GirlID = 1, Holes = new MeshHelper.Cutout[] {
					new MeshHelper.Cutout(0.36f, 0.22f, 0.22f, 0.1f, MeshHelper.CutoutShape.Rectangle),
					new MeshHelper.Cutout(0.54f, 0.22f, 0.1f, 0.1f, MeshHelper.CutoutShape.Rectangle),
					new MeshHelper.Cutout(0.67f, 0.22f, 0.1f, 0.1f, MeshHelper.CutoutShape.Rectangle),
				},
				PressedCells = new Tuple<int, int>[] { new Tuple<int,int>(0, 0), new Tuple<int,int>(1, 0), new Tuple<int,int>(2, 0), new Tuple<int,int>(3, 0), 
			new Tuple<int,int>(4, 1), new Tuple<int,int>(4, 2), new Tuple<int,int>(4, 3), new Tuple<int,int>(4, 4) , new Tuple<int,int>(0, 3), new Tuple<int,int>(2, 3) 
			}
			},

				new TutorialPageData() { TitleTextID = 10, DescriptionTextID = 46, GirlID = 1, Holes = new MeshHelper.Cutout[] {
						new MeshHelper.Cutout(0.4f, 0.32f, 0.13f, 0.55f, MeshHelper.CutoutShape.Rectangle)
					},
				PressedCells = new Tuple<int, int>[] { new Tuple<int,int>(0, 0), new Tuple<int,int>(1, 0), new Tuple<int,int>(2, 0), new Tuple<int,int>(3, 0), 
			new Tuple<int,int>(4, 1), new Tuple<int,int>(4, 2), new Tuple<int,int>(4, 3), new Tuple<int,int>(4, 4) , new Tuple<int,int>(0, 3), new Tuple<int,int>(2, 3), new Tuple<int,int>(0, 4) , new Tuple<int,int>(0, 2) 
			}
			},

new TutorialPageData() { TitleTextID = 10, DescriptionTextID = 47, GirlID = 2, Holes = new MeshHelper.Cutout[] {
						new MeshHelper.Cutout(0.5f, 0.4f, 0.7f, 0.7f, MeshHelper.CutoutShape.Rectangle)
					},
				PressedCells = new Tuple<int, int>[] { new Tuple<int,int>(0, 0), new Tuple<int,int>(1, 0), new Tuple<int,int>(2, 0), new Tuple<int,int>(3, 0), 
			new Tuple<int,int>(4, 1), new Tuple<int,int>(4, 2), new Tuple<int,int>(4, 3), new Tuple<int,int>(4, 4) , new Tuple<int,int>(0, 3), new Tuple<int,int>(2, 3), new Tuple<int,int>(0, 4) , new Tuple<int,int>(0, 2), new Tuple<int,int>(2, 2) 
			}
			},


new TutorialPageData() { TitleTextID = 10, DescriptionTextID = 48, GirlID = 2, BoxPosition=new Vector3(0.4f, -1.75f, -0.3f), SpotTextureID = 3,
				PressedCells = new Tuple<int, int>[] { new Tuple<int,int>(0, 0), new Tuple<int,int>(1, 0), new Tuple<int,int>(2, 0), new Tuple<int,int>(3, 0), 
			new Tuple<int,int>(4, 1), new Tuple<int,int>(4, 2), new Tuple<int,int>(4, 3), new Tuple<int,int>(4, 4) , new Tuple<int,int>(0, 3), new Tuple<int,int>(2, 3), new Tuple<int,int>(0, 4) , new Tuple<int,int>(0, 2), new Tuple<int,int>(2, 2) 
			}, ShowInfoArrow=true, InfoArrowPosition = new Vector3(1.572f, 0.976f, -0.3f),
ShowGameGUI=true
			},

new TutorialPageData() { TitleTextID = 10, DescriptionTextID = 49, GirlID = 4, Holes = new MeshHelper.Cutout[] {
						
					},
				PressedCells = new Tuple<int, int>[] { new Tuple<int,int>(0, 0), new Tuple<int,int>(1, 0), new Tuple<int,int>(2, 0), new Tuple<int,int>(3, 0), 
			new Tuple<int,int>(4, 1), new Tuple<int,int>(4, 2), new Tuple<int,int>(4, 3), new Tuple<int,int>(4, 4) , new Tuple<int,int>(0, 2), new Tuple<int,int>(0, 3), new Tuple<int,int>(0, 4) , new Tuple<int,int>(2, 2), new Tuple<int,int>(2, 3) 
			},  ShowPlayButton = true
			}

		};

	/// <summary>
	/// Overlay built for the current page. It is destroyed and rebuilt on each ShowPage.
	/// </summary>
	private GameObject cheeseMesh;

	public override void OnLoad()
	{
		GameMenu.Instance.EmplaceCameraToCurrentMenu();

		EmplaceCurrentMenuToCamera();

		// Resumes at the saved page. The TutorialStart event is reported only when the tutorial
		// begins at page 0.
		ShowPage(UserInterface.Instance.LastTutorialPage);

		if (UserInterface.Instance.LastTutorialPage == 0)
		{
			SwrveManager.ReportEvent(SwrveManager.Events.TutorialStart);
		}

		TopMenuPart.Instance.AttachToMenu(MenuManager);

		Scheduler.Instance.AddTaskAtFrame(1, () => SoundManager.Instance.PlayMusic("music_gameplay_layer_1", 1, 3, false));
	}

	public override void OnUnload()
	{
		// ShowPage may hide the game GUI and the top menu; they are turned back on here so the
		// next menu finds them active.
		base.OnUnload();

		GameMenu.Instance.GuiPart.SetActive(true);
		TopMenuPart.Instance.gameObject.SetActive(true);
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		if (element.name == LeftArrow.name)
		{
			if (evt.Type == MenuEventType.Special)
			{
				if (evt.SpecialValue == ProcedurallyAnimatedButton.BUTTON_CLICK_RELEASED)
				{
					// Reported before the page changes, so the suffix names the page being left.
					// For example, from page 3 the suffix is ".page03".
					SwrveManager.ReportEvent(SwrveManager.Events.TutorialPrevious + ".page0" + currentPage);

					ShowPage(currentPage - 1);
				}
			}
		}


		if (element.name == RightArrow.name)
		{
			if (evt.Type == MenuEventType.Special)
			{
				if (evt.SpecialValue == ProcedurallyAnimatedButton.BUTTON_CLICK_RELEASED)
				{
					SwrveManager.ReportEvent(SwrveManager.Events.TutorialNext + ".page0" + currentPage);

					ShowPage(currentPage + 1);
				}
			}
		}

		if (element.name == PlayButton.name)
		{
			if (evt.Type == MenuEventType.Special)
			{
				if (evt.SpecialValue == ProcedurallyAnimatedButton.BUTTON_CLICK_RELEASED)
				{
					UserInterface.Instance.LastTutorialPage = 8;

					SwrveManager.ReportEvent(SwrveManager.Events.TutorialFinish);

					AchievementManager.Instance.NotifyAction(AchievementManager.ActionType.TutorialFinished, 1);

					ActionDelegate act = () =>
					{
						MainMenuManager.Instance.SetActiveMenu("GameMenu");

						GameMenu.Instance.StartGame(true);
					};

					// If TryShow returns false, no reward menu took act, so the push schedule is
					// updated and the game starts at once.
					if (!DailyRewardMenu.TryShow(act))
					{
						DailyRewardMenu.UpdatePushSchedule();

						act();
					}
				}
			}
		}
	}

	public override void OnUncaughtEvent(MenuEvent evt)
	{
		// The back input moves to the previous page only when one exists; on page 0 it is ignored
		// here.
		if (evt.Type == MenuEventType.Back && currentPage > 0)
		{
			ShowPage(currentPage - 1);
		}
	}

	/// <summary>
	/// Performs no bounds check on pageNumber; the callers and the saved index keep it inside
	/// pages. Every visual element is set explicitly, so no state carries over from the previous
	/// page.
	/// </summary>
	private void ShowPage(int pageNumber)
	{
		currentPage = pageNumber;

		if (cheeseMesh != null)
		{
			GameObject.Destroy(cheeseMesh);
		}

		TitleText.text = LanguageManager.Instance.Text[pages[pageNumber].TitleTextID];

		DescriptionText.text = LanguageManager.Instance.Text[pages[pageNumber].DescriptionTextID];

		// Wraps both texts to 70% of the text background's width.
		TextHelper.WrapLines(TitleText, 0.7f * PositionHelper.GetSize(TextBackground.gameObject).x, 25, 0.25f);

		TextHelper.WrapLines(DescriptionText, 0.7f * PositionHelper.GetSize(TextBackground.gameObject).x, 25, 0.25f);

		if (pages[pageNumber].Holes != null)
		{
			// The overlay mesh is parented to the menu at its origin and tinted black with alpha
			// 170/255 (about 0.67). The holes show the grid area underneath.
			cheeseMesh = MeshHelper.CreateCheeseMeshGameObject(12, 12, pages[pageNumber].Holes);

			cheeseMesh.layer = LayerMask.NameToLayer("Menu");

			cheeseMesh.transform.parent = transform;

			cheeseMesh.transform.localPosition = Vector3.zero;

			cheeseMesh.GetComponent<Renderer>().material.color = new Color(0, 0, 0, 170 / 255f);
		}

		for (int i = 0; i < Girls.Length; ++i)
		{
			// GirlID picks exactly one girl. Pages that leave it unset use index 0.
			Girls[i].SetActive(i == pages[pageNumber].GirlID);
		}

		LeftArrow.gameObject.SetActive(pageNumber > 0);
		RightArrow.gameObject.SetActive(pageNumber < pages.Length - 1);

		// With one arrow visible it is centred on the text box. With two, they sit at 36% and 64%
		// of its width.
		if (pageNumber == 0)
		{
			PositionHelper.AdjustElement(RightArrow.gameObject, PositionHelper.Center, TextBackground.gameObject, PositionHelper.Center);
		}
		else if (pageNumber == pages.Length - 1)
		{
			PositionHelper.AdjustElement(LeftArrow.gameObject, PositionHelper.Center, TextBackground.gameObject, PositionHelper.Center);
		}
		else
		{
			PositionHelper.AdjustElement(LeftArrow.gameObject, PositionHelper.Center, TextBackground.gameObject, new Vector3(0.36f, 0.5f, 0));

			PositionHelper.AdjustElement(RightArrow.gameObject, PositionHelper.Center, TextBackground.gameObject, new Vector3(0.64f, 0.5f, 0));
		}

		GameMenu.Instance.GridGraphic.gameObject.SetActive(true);

		// The grid is rebuilt from gridData each time, so earlier presses are cleared before this
		// page's cells are replayed.
		Grid grid = new Grid();

		grid.SetData(gridData);

		GameMenu.Instance.GridGraphic.SetData(grid);

		for (int i = 0; i < pages[pageNumber].PressedCells.Length; i++)
		{
			GameMenu.Instance.GridGraphic.OnCellPressed(pages[pageNumber].PressedCells[i].Item1, pages[pageNumber].PressedCells[i].Item2, true);
		}

		// A SpotTextureID of 0 means no spot. Other values are 1-based, so ID 3 uses
		// SpotTextures[2].
		if (pages[pageNumber].SpotTextureID == 0)
		{
			Spot.SetActive(false);
		}
		else
		{
			Spot.SetActive(true);

			Spot.GetComponent<Renderer>().material.mainTexture = SpotTextures[pages[pageNumber].SpotTextureID - 1];
		}

		TextBackground.transform.localPosition = pages[pageNumber].BoxPosition;

		if (pages[pageNumber].ShowInfoArrow)
		{
			InfoArrow.SetActive(true);

			InfoArrow.transform.localPosition = pages[pageNumber].InfoArrowPosition;
		}
		else
		{
			InfoArrow.SetActive(false);
		}

		PlayButton.gameObject.SetActive(pages[pageNumber].ShowPlayButton);

		RetrieveElements();

		UserInterface.Instance.LastTutorialPage = pageNumber;

		// The game GUI and top bar show only on pages that set ShowGameGUI.
		GameMenu.Instance.GuiPart.SetActive(pages[pageNumber].ShowGameGUI);

		TopMenuPart.Instance.gameObject.SetActive(pages[pageNumber].ShowGameGUI);
	}

	/// <summary>
	/// Static description of one tutorial page. BoxPosition defaults to a top placement; one page
	/// overrides it to move the text box down.
	/// </summary>
	class TutorialPageData
	{
		public int TitleTextID;
		public int DescriptionTextID;
		public int GirlID;
		public int SpotTextureID;
		public MeshHelper.Cutout[] Holes;
		public Tuple<int, int>[] PressedCells;
		public Vector3 BoxPosition = new Vector3(0.4f, 2.9f, -0.3f);
		public bool ShowInfoArrow;
		public Vector3 InfoArrowPosition = Vector3.zero;
		public bool ShowPlayButton;
		public bool ShowGameGUI;
	}
}
