using UnityEngine;

/// <summary>
/// Follows a drag that starts in its touch box. On release, a drag of at least MinLength (world units)
/// sends special event 1; Length is the drag along its longer axis, x to the right or y downwards.
/// </summary>
public class SwipeDetector : MenuElement
{
	public const int SPECIAL_EVENT_SWIPE = 1;

	public float MinLength = 0.5f;

	private bool isPressed;
	private int pressId;
	private Vector3 pressPosition;

	public float Length { get; private set; }

	public override bool CheckEvent(MenuEvent e)
	{
		if(e.Type == MenuEventType.Press)
		{
			return !isPressed && IsInTouchBox(e.WorldPosition.x, e.WorldPosition.y);
		}
		return isPressed && e.Id == pressId && (e.Type == MenuEventType.Move || e.Type == MenuEventType.Release);
	}

	public override void ProcessEvent(MenuEvent e)
	{
		if(e.Type == MenuEventType.Press)
		{
			isPressed = true;
			pressId = e.Id;
			pressPosition = e.WorldPosition;
		}
		else if(e.Type == MenuEventType.Release)
		{
			isPressed = false;
			Vector3 delta = e.WorldPosition - pressPosition;
			// The y axis is negated as in SwipeChoose2, so both axes share one sign convention.
			float length = Mathf.Abs(delta.x) >= Mathf.Abs(delta.y) ? delta.x : -delta.y;
			if(Mathf.Abs(length) >= MinLength)
			{
				Length = length;
				SendSpecialEvent(SPECIAL_EVENT_SWIPE);
			}
		}
	}
}
