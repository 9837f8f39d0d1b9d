using UnityEngine;

/// <summary>
/// A touchable part of a menu. Its touch box is centred at TouchBoxX/Y from the object's position, in world
/// units. The MenuManager of its menu offers it events; special events it raises reach the menu's OnMenuEvent.
/// </summary>
public class MenuElement : MonoBehaviour
{
	public float TouchBoxX;
	public float TouchBoxY;
	public float TouchBoxWidth = 1f;
	public float TouchBoxHeight = 1f;
	public bool ResponseForEvents = true;

	public MenuManager MenuManager { get; internal set; }

	public Camera MenuCamera
	{
		get { return MainMenuManager.Instance.MenuCamera; }
	}

	/// <summary>
	/// Called once, when the menu first retrieves the element.
	/// </summary>
	public virtual void Initialize()
	{
	}

	/// <summary>
	/// True when the element takes the event: by default a press inside the touch box.
	/// </summary>
	public virtual bool CheckEvent(MenuEvent e)
	{
		return e.Type == MenuEventType.Press && IsInTouchBox(e.WorldPosition.x, e.WorldPosition.y);
	}

	public virtual void ProcessEvent(MenuEvent e)
	{
	}

	public virtual void OnSpecialEvent(int value)
	{
	}

	public virtual void OnTouchboxChanged()
	{
	}

	/// <summary>
	/// Sees the special events of the other elements of its menu (a detector of a carousel, say) before the menu.
	/// </summary>
	public virtual void ProcessCompountEvent(MenuElement element, MenuEvent evt)
	{
	}

	public bool IsInTouchBox(float x, float y)
	{
		Vector3 center = transform.position;
		return Mathf.Abs(x - center.x - TouchBoxX) <= 0.5f * TouchBoxWidth && Mathf.Abs(y - center.y - TouchBoxY) <= 0.5f * TouchBoxHeight;
	}

	/// <summary>
	/// The element handles the value first, then the menu's OnMenuEvent sees it.
	/// </summary>
	public void SendSpecialEvent(int value)
	{
		OnSpecialEvent(value);
		if(MenuManager != null)
		{
			var e = new MenuEvent();
			e.Type = MenuEventType.Special;
			e.SpecialValue = value;
			e.WorldPosition = transform.position;
			MenuManager.OnElementEvent(this, e);
		}
	}

	/// <summary>
	/// Takes the other element's touch box, covering the same part of the world.
	/// </summary>
	public void CopyTouchboxFromOtherElement(MenuElement other)
	{
		Vector3 shift = other.transform.position - transform.position;
		TouchBoxX = other.TouchBoxX + shift.x;
		TouchBoxY = other.TouchBoxY + shift.y;
		TouchBoxWidth = other.TouchBoxWidth;
		TouchBoxHeight = other.TouchBoxHeight;
		OnTouchboxChanged();
	}

	/// <summary>
	/// Draws the touch box in the editor.
	/// </summary>
	public virtual void OnDrawGizmosSelected()
	{
		Vector3 c = transform.position + new Vector3(TouchBoxX, TouchBoxY, 0f);
		var dx = new Vector3(0.5f * TouchBoxWidth, 0f, 0f);
		var dy = new Vector3(0f, 0.5f * TouchBoxHeight, 0f);
		Gizmos.DrawLine(c - dx - dy, c + dx - dy);
		Gizmos.DrawLine(c + dx - dy, c + dx + dy);
		Gizmos.DrawLine(c + dx + dy, c - dx + dy);
		Gizmos.DrawLine(c - dx + dy, c - dx - dy);
	}
}
