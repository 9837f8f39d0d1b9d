using UnityEngine;

/// <summary>
/// A button that shrinks while pressed. Special events: 0 pressed, 1 released, 2 clicked (released inside
/// the touch box), 4 held, every frame while pressed. A finger that slides out of the box releases it.
/// </summary>
public class ProcedurallyAnimatedButton : MenuElement
{
	public const int BUTTON_CLICK_RELEASED = 2;

	protected const int BUTTON_PRESSED = 0;
	protected const int BUTTON_RELEASED = 1;
	public const int BUTTON_HELD = 4;
	private const float PressedScale = 0.9f;

	private bool isPressed;
	private int pressId;
	private Vector3 releasedScale;

	public bool IsPressed
	{
		get { return isPressed; }
	}

	public override bool CheckEvent(MenuEvent e)
	{
		if(e.Type == MenuEventType.Press)
		{
			return !isPressed && base.CheckEvent(e);
		}
		return isPressed && e.Id == pressId && (e.Type == MenuEventType.Move || e.Type == MenuEventType.Release);
	}

	public override void ProcessEvent(MenuEvent e)
	{
		bool inside = IsInTouchBox(e.WorldPosition.x, e.WorldPosition.y);
		if(e.Type == MenuEventType.Press)
		{
			isPressed = true;
			pressId = e.Id;
			releasedScale = transform.localScale;
			transform.localScale = PressedScale * releasedScale;
			SendSpecialEvent(BUTTON_PRESSED);
		}
		else if(e.Type == MenuEventType.Release || !inside)
		{
			isPressed = false;
			transform.localScale = releasedScale;
			SendSpecialEvent(BUTTON_RELEASED);
			if(e.Type == MenuEventType.Release && inside)
			{
				SendSpecialEvent(BUTTON_CLICK_RELEASED);
			}
		}
	}

	public void Update()
	{
		if(isPressed)
		{
			SendSpecialEvent(BUTTON_HELD);
		}
	}

	/// <summary>
	/// Switched off while held, it lets go (no click) and takes its released look.
	/// </summary>
	public void OnDisable()
	{
		if(isPressed)
		{
			isPressed = false;
			transform.localScale = releasedScale;
			OnSpecialEvent(BUTTON_RELEASED);
		}
	}
}
