/*
 * Runs the shop screen: a scrolling table of fixed shop entries followed by one pooled button per
 * VIP pack, plus a bottom text about ad removal. Each OnLoad refreshes the bottom texts and then
 * rebuilds the table, returning earlier VIP buttons to the pool before popping new ones. The frame
 * object list is rebuilt before every show and hide animation, so the animation covers the current
 * VIP buttons as well. A released click on a table element buys through its ShopElement component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopMenu : BfSoloMenu
{
	public GameObject Background;

	public DynamicTable Table;
	public GameObject[] TableElements;
	public Button CloseButton;

	public GameObject VipButtonPrefab;

	/// <summary>
	/// VIP buttons currently in the table; they go back to vipPool on the next rebuild.
	/// </summary>
	private List<GameObject> createdVip = new List<GameObject>();
	/// <summary>
	/// Snapshot of FrameObjects taken in Initialize, before any VIP buttons exist, so rebuilds
	/// start from it and never accumulate old buttons.
	/// </summary>
	private List<GameObject> staticFrameObjects = new List<GameObject>();
	private PrefabPool vipPool; // cached

	public Button TopArrow;
	public Button BottomArrow;

	public tk2dTextMesh DisableAdsTitleText;
	public tk2dTextMesh DisableAdsMainText;

	public override void Initialize()
	{
		base.Initialize();
		staticFrameObjects = new List<GameObject>(FrameObjects);
		// Passing null for the element and event refreshes the arrow buttons after any scroll, not
		// only after an arrow click.
		Table.Listeners.OnPositionChanged += (table, changed, oldPosition) => BfSoloMenuHelper.ProcessSwipeWithButtons(Table, TopArrow, BottomArrow, null, null);
	}

	public override void FitToResolution(bool firstTime)
	{
		Table.FitTouchboxToVisiblePart();
	}

	public override void OnLoad()
	{
		base.OnLoad();
		UpdateBottomTexts();
		InitTableWithElements();
		RetrieveElements();
		SwrveManager.ReportEvent(SwrveManager.Events.ShopEnter);
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		BfSoloMenuHelper.ProcessSwipeWithButtons(Table, TopArrow, BottomArrow, element, evt);

		// Any released click that is not the close button is treated as a purchase, but only if
		// the element carries a ShopElement; other elements are ignored.
		if (evt.Type == MenuEventType.Special && evt.SpecialValue == ProcedurallyAnimatedButton.BUTTON_CLICK_RELEASED)
		{
			if (element == CloseButton)
			{
				CloseMenu();
			}
			else
			{
				ShopElement elem = element.GetComponent<ShopElement>();
				if (elem != null)
				{
					elem.Buy();
				}
			}
		}
	}

	public override void OnUncaughtEvent(MenuEvent evt)
	{
		if (evt.Type == MenuEventType.Back)
		{
			CloseMenu();
		}
	}

	public override void BeforeHideAnimation()
	{
		base.BeforeHideAnimation();
		UpdateFrameObjects();
	}

	public override void BeforeShowAnimation()
	{
		base.BeforeShowAnimation();
		UpdateFrameObjects();
	}

	public void UpdateBottomTexts()
	{
		// The texts are set only in the synchronize callback, so the VIP state and time left come
		// from synchronized data.
		ServerScheduler.Instance.OnSynchronize(delegate
		{
			if (UserInterface.Instance.IsVipPackActive())
			{
				DisableAdsTitleText.text = LanguageManager.Instance.Text[58];
				DisableAdsMainText.text = TextHelper.FormatTimeWithElementDescriptions((float)UserInterface.Instance.GetAdsOffTimeLeft().TotalSeconds);
			}
			else
			{
				DisableAdsTitleText.text = LanguageManager.Instance.Text[38];
				DisableAdsMainText.text = LanguageManager.Instance.Text[39];
			}

			// Scale is reset to its full size before measuring, so repeated calls shrink from 1.8
			// and do not compound earlier reductions.
			DisableAdsMainText.scale = new Vector3(1.8f, 1.8f, 1.8f);
			DisableAdsMainText.Commit();

			float textSize = PositionHelper.GetSize(DisableAdsMainText.gameObject).x;
			float desiredSize = Background.gameObject.GetSize().x * 0.7f;
			// Shrinks the text to fit 70% of the background width, e.g. a background 10 wide gives
			// a limit of 7; text measuring 8.75 gets scale 1.8 × 7 / 8.75 = 1.44.
			if (textSize > desiredSize)
			{
				DisableAdsMainText.scale *= desiredSize / textSize;
			}
			FontReplace.Replace(DisableAdsMainText);
		});
	}

	private void InitTableWithElements()
	{
		const float textPadding = 0.09f;
		const float buttonPadding = 0.06f;

		// The pool is created once and reused across every reload of the menu.
		if(vipPool == null)
		{
			vipPool = new PrefabPool(VipButtonPrefab, transform, transform);
		}

		for(int i = 0; i < createdVip.Count; i++)
		{
			vipPool.Push(createdVip[i]);
		}
		createdVip.Clear();

		// Static elements come first, then one button per VIP pack; with 5 static elements and 2
		// packs the array holds 7 objects, the buttons at 5 and 6 with package IDs 0 and 1.
		GameObject[] objects = new GameObject[TableElements.Length + BalanceInterface.Instance.GetBalance().VipPacks.Count];
		for(int i = 0; i < TableElements.Length; i++)
		{
			objects[i] = TableElements[i];
		}
		for(int i = 0; i < BalanceInterface.Instance.GetBalance().VipPacks.Count; i++)
		{
			GameObject obj = vipPool.Pop();
			ShopElement elem = obj.GetComponent<ShopElement>();
			elem.VipPackageID = i;

			objects[TableElements.Length + i] = obj;
			createdVip.Add(obj);
		}

		DynamicTableHelper.FillVerticalWithObjects(Table, objects, true, (table, gameObject, data, column, row) =>
		{
			// Padding is picked by row index alone, so the ranges assume the current number and
			// order of TableElements; changing them shifts which rows get text or button padding.
			if(row == 0)
			{
				data.SetPadding(RectPadSide.Up, textPadding);
			}
			else if(row == 1 || row == 2 || row == 3)
			{
				data.SetPadding(RectPadSide.Down, buttonPadding);
				data.SetPadding(RectPadSide.Up, buttonPadding);
			}
			else if(row == 4)
			{
				data.SetPadding(RectPadSide.Down, textPadding);
				data.SetPadding(RectPadSide.Up, textPadding);
			}
			else if(row >= 5)
			{
				data.SetPadding(RectPadSide.Down, buttonPadding);
			}
			data.PositionZ = -0.3f;
		});
	}

	private void UpdateFrameObjects()
	{
		List<GameObject> objs = new List<GameObject>(staticFrameObjects);
		objs.AddRange(createdVip);

		// FrameObjects is replaced with a new array rather than edited, keeping staticFrameObjects
		// untouched.
		FrameObjects = objs.ToArray();
	}

	private void CloseMenu()
	{
		// Goes back to the main menu when the shop was opened from it; otherwise returns to
		// Summary and reattaches the top bar once the transition finishes.
		if(MainMenuManager.Instance.PreviousMenu == "MainMenu")
		{
			BfSoloMenuHelper.MoveToMainMenu();
		}
		else
		{
			BfSoloMenuHelper.ChangeMenuWithStandardAnimation("Summary", null, delegate()
			{
				TopMenuPart.Instance.AttachToMenu(MainManager.Menus["Summary"]);
			});
		}
	}
}
