using UnityEngine;

/// <summary>
/// The controller of one menu, on the menu's object beside its MenuManager. MainMenuManager calls the
/// lifecycle methods; the MenuManager hands on the special events of the menu's elements and the events
/// that no element took (Back among them). While BlockInput is set the menu gets no input.
/// </summary>
public class MenuEventCallback : MonoBehaviour
{
	public bool BlockInput { get; set; }

	public MenuManager MenuManager
	{
		get { return GetComponent<MenuManager>(); }
	}

	public MainMenuManager MainManager
	{
		get { return MainMenuManager.Instance; }
	}

	public Camera MenuCamera
	{
		get { return MainMenuManager.Instance.MenuCamera; }
	}

	/// <summary>
	/// Called once at start, before the menu is first loaded.
	/// </summary>
	public virtual void Initialize()
	{
	}

	public virtual void FitToResolution(bool firstTime)
	{
	}

	public virtual void AfterTranslation(Language language, bool firstTime)
	{
	}

	public virtual void OnLoad()
	{
	}

	/// <summary>
	/// Called instead of OnLoad when the menu is set active while it is already active.
	/// </summary>
	public virtual void OnReload()
	{
	}

	public virtual void OnUnload()
	{
	}

	public virtual void OnBecomeTopMenu(string previousTopMenuName)
	{
	}

	public virtual void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
	}

	public virtual void OnUncaughtEvent(MenuEvent evt)
	{
	}

	public void RetrieveElements()
	{
		MenuManager.RetrieveElements();
	}

	/// <summary>
	/// Moves the menu camera over this menu, keeping the camera's depth.
	/// </summary>
	public void EmplaceCameraToCurrentMenu()
	{
		Transform cameraTransform = MenuCamera.transform;
		cameraTransform.position = new Vector3(transform.position.x, transform.position.y, cameraTransform.position.z);
	}

	/// <summary>
	/// Moves this menu in front of the menu camera, keeping the menu's depth.
	/// </summary>
	public void EmplaceCurrentMenuToCamera()
	{
		Vector3 cameraPosition = MenuCamera.transform.position;
		transform.position = new Vector3(cameraPosition.x, cameraPosition.y, transform.position.z);
	}
}
