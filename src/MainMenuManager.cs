using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's menus, by the names of their objects under this one, and the list of active menus, the top
/// one last. Only the top menu gets input: touches from InputManager's Menu layer and Back (Escape).
/// Inactive menus are switched off; every menu is initialized on first use (Initialize, FitToResolution and,
/// with the scene's language loaded, AfterTranslation).
/// </summary>
public class MainMenuManager : MonoBehaviour
{
	private static MainMenuManager instance;

	public Camera MenuCamera;

	private Dictionary<string, MenuManager> menus;
	private readonly List<MenuManager> activeMenus = new List<MenuManager>();
	private readonly Dictionary<int, Vector2> lastPositions = new Dictionary<int, Vector2>();

	public static MainMenuManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(MainMenuManager)) as MainMenuManager;
			}
			return instance;
		}
	}

	public string PreviousMenu { get; private set; }

	public Dictionary<string, MenuManager> Menus
	{
		get
		{
			if(menus == null)
			{
				InitializeMenus();
			}
			return menus;
		}
	}

	public MenuManager TopMenu
	{
		get { return activeMenus.Count > 0 ? activeMenus[activeMenus.Count - 1] : null; }
	}

	public int ActiveMenusCount
	{
		get { return activeMenus.Count; }
	}

	public MenuManager GetMenuFromActiveMenusList(int index)
	{
		return activeMenus[index];
	}

	private void InitializeMenus()
	{
		menus = new Dictionary<string, MenuManager>();
		foreach(MenuManager menu in GetComponentsInChildren<MenuManager>(true))
		{
			menus[menu.name] = menu;
		}
		foreach(MenuManager menu in menus.Values)
		{
			menu.EventCallback.Initialize();
			menu.EventCallback.FitToResolution(true);
			if(LanguageManager.Instance != null)
			{
				menu.EventCallback.AfterTranslation(LanguageManager.Instance.CurrentLanguage, true);
			}
			menu.gameObject.SetActive(false);
		}
	}

	public void Start()
	{
		if(menus == null)
		{
			InitializeMenus();
		}
		InputManager.Instance.delegateOnPressStarted[InputLayer.Menu] += OnPressStarted;
		InputManager.Instance.delegateOnPressMoved[InputLayer.Menu] += OnPressMoved;
		InputManager.Instance.delegateOnPressEnded[InputLayer.Menu] += OnPressEnded;
	}

	/// <summary>
	/// Closes every other active menu and makes this one the only one; a menu that was already active is
	/// reloaded instead of loaded.
	/// </summary>
	public void SetActiveMenu(string name)
	{
		MenuManager target = Menus[name];
		MenuManager previousTop = TopMenu;
		PreviousMenu = previousTop != null ? previousTop.name : null;
		bool wasActive = activeMenus.Contains(target);
		for(int i = activeMenus.Count - 1; i >= 0; i--)
		{
			if(activeMenus[i] != target)
			{
				activeMenus[i].Unload();
			}
		}
		activeMenus.Clear();
		activeMenus.Add(target);
		if(wasActive)
		{
			target.EventCallback.OnReload();
		}
		else
		{
			target.Load();
		}
		if(previousTop != target)
		{
			target.EventCallback.OnBecomeTopMenu(PreviousMenu);
		}
	}

	/// <summary>
	/// Loads the menu over the active ones, as the new top menu.
	/// </summary>
	public void AddActiveMenu(string name)
	{
		MenuManager menu = Menus[name];
		if(activeMenus.Contains(menu))
		{
			return;
		}
		MenuManager previousTop = TopMenu;
		activeMenus.Add(menu);
		menu.Load();
		menu.EventCallback.OnBecomeTopMenu(previousTop != null ? previousTop.name : null);
	}

	public void CloseMenu(string name)
	{
		MenuManager menu = Menus[name];
		if(!activeMenus.Contains(menu))
		{
			return;
		}
		bool wasTop = menu == TopMenu;
		activeMenus.Remove(menu);
		menu.Unload();
		if(wasTop && TopMenu != null)
		{
			TopMenu.EventCallback.OnBecomeTopMenu(name);
		}
	}

	public void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape) && TopMenu != null && !Loading.IsBlocking)
		{
			var e = new MenuEvent();
			e.Type = MenuEventType.Back;
			TopMenu.HandleEvent(e);
		}
	}

	private void OnPressStarted(Press[] presses)
	{
		SendPresses(presses, MenuEventType.Press);
	}

	private void OnPressMoved(Press[] presses)
	{
		SendPresses(presses, MenuEventType.Move);
	}

	private void OnPressEnded(Press[] presses)
	{
		SendPresses(presses, MenuEventType.Release);
	}

	/// <summary>
	/// Each press as a MenuEvent at its point on the z = 0 plane of the menu camera.
	/// </summary>
	private void SendPresses(Press[] presses, MenuEventType type)
	{
		foreach(Press press in presses)
		{
			var e = new MenuEvent();
			e.Type = type;
			e.Id = press.id;
			e.WorldPosition = MenuCamera.ScreenToWorldPoint(new Vector3(press.position.x, press.position.y, -MenuCamera.transform.position.z));
			Vector2 last;
			if(type != MenuEventType.Press && lastPositions.TryGetValue(press.id, out last))
			{
				e.DX = press.position.x - last.x;
				e.DY = press.position.y - last.y;
			}
			lastPositions[press.id] = press.position;
			if(TopMenu != null)
			{
				TopMenu.HandleEvent(e);
			}
		}
	}
}
