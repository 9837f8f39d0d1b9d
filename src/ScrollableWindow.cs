/// <summary>
/// Scrolling settings shared by the scrolling widgets.
/// </summary>
public static class ScrollableWindow
{
	public enum ScrollDirection
	{
		Horizontal,
		Vertical
	}
}
