using UnityEngine;

/// <summary>
/// The top bar that the main menus share: it moves under whichever menu attaches it, keeping its local place.
/// </summary>
public class TopMenuPart : MonoBehaviour
{
	private static TopMenuPart instance;

	public GameObject BottomGradient;

	public static TopMenuPart Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(TopMenuPart)) as TopMenuPart;
			}
			return instance;
		}
	}

	public void AttachToMenu(MenuManager menu)
	{
		transform.SetParent(menu.transform, false);
	}

	public void SetBottomGradientVisible(bool visible)
	{
		if(BottomGradient != null)
		{
			BottomGradient.SetActive(visible);
		}
	}
}
