using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One per menu, on the menu's object: keeps the menu's elements, nearest first, and offers them the
/// menu's input. The first element whose CheckEvent takes an event processes it; the rest goes to the
/// menu's OnUncaughtEvent.
/// </summary>
public class MenuManager : MonoBehaviour
{
	private readonly List<MenuElement> elements = new List<MenuElement>();
	private readonly List<MenuElement> initialized = new List<MenuElement>();

	public int OnLoadedCounter { get; private set; }

	public MenuEventCallback EventCallback
	{
		get { return GetComponent<MenuEventCallback>(); }
	}

	public bool IsTopMenu
	{
		get { return MainMenuManager.Instance.TopMenu == this; }
	}

	/// <summary>
	/// Takes the active elements under the menu again; a new one is initialized once.
	/// </summary>
	public void RetrieveElements()
	{
		elements.Clear();
		elements.AddRange(GetComponentsInChildren<MenuElement>());
		foreach(MenuElement element in elements)
		{
			element.MenuManager = this;
			if(!initialized.Contains(element))
			{
				initialized.Add(element);
				element.Initialize();
			}
		}
		SortElements();
	}

	/// <summary>
	/// Nearest to the camera (smallest z) first, so elements in front take events first.
	/// </summary>
	public void SortElements()
	{
		elements.Sort(delegate(MenuElement a, MenuElement b) { return a.transform.position.z.CompareTo(b.transform.position.z); });
	}

	/// <summary>
	/// The elements are retrieved after OnLoad, so those the menu switches on there take input.
	/// </summary>
	internal void Load()
	{
		OnLoadedCounter++;
		gameObject.SetActive(true);
		EventCallback.OnLoad();
		RetrieveElements();
	}

	internal void Unload()
	{
		EventCallback.OnUnload();
		gameObject.SetActive(false);
	}

	internal void HandleEvent(MenuEvent e)
	{
		MenuEventCallback callback = EventCallback;
		if(callback.BlockInput)
		{
			return;
		}
		foreach(MenuElement element in elements.ToArray())
		{
			if(element != null && element.ResponseForEvents && element.gameObject.activeInHierarchy && element.CheckEvent(e))
			{
				element.ProcessEvent(e);
				return;
			}
		}
		callback.OnUncaughtEvent(e);
	}

	internal void OnElementEvent(MenuElement element, MenuEvent e)
	{
		foreach(MenuElement other in elements.ToArray())
		{
			if(other != element)
			{
				other.ProcessCompountEvent(element, e);
			}
		}
		EventCallback.OnMenuEvent(element, e);
	}
}
