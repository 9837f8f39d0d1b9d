/// <summary>
/// Marks the touch area of a SwipeChoose2 and calls its Resize whenever the touch box changes.
/// </summary>
public class SwipeChooseRectangle : MenuElement
{
    private SwipeChoose2 swipe;

    public override void OnTouchboxChanged()
    {
            swipe.Resize();
    }

    public void AttachToSwipeChoose(SwipeChoose2 swipe)
    {
        this.swipe = swipe;
    }
}
