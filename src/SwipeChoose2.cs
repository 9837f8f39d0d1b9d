/*
 * Render-to-texture picker with drag support, wrap-around and pooled textures. In Continuous mode
 * it handles press, move and release itself: the list follows the finger within one element of
 * where the press started. On release it snaps to a whole index, steps to the next or previous
 * one, or reports a click. Otherwise it steps one element per swipe that Detector reports.
 * Periodic mode rotates ObjectList so position stays inside it, and every position change re-lays
 * the objects and, in WhenMoving mode, re-renders.
 */
using System;
using UnityEngine;

public class SwipeChoose2 : MenuElement
{
    public enum RenderMode { EachFrame, WhenMoving }

    public const int SPECIAL_EVENT_CHOOSEN = 1;
    public const int SPECIAL_EVENT_CLICKED = 2;

    /// <summary>
    /// Routes animation steps through MoveToPositionImmediately, so they re-lay, wrap and render
    /// just as a drag does.
    /// </summary>
    private class SwipeTransform : LinearFloatTransform<SwipeChoose2>
    {
        public SwipeTransform(float target, float velocity) : base(target, velocity, GetValue, SetValue) { }

        private static float GetValue(SwipeChoose2 swipe)
        {
            return swipe.position;
        }

        private static void SetValue(SwipeChoose2 swipe, float position)
        {
            swipe.MoveToPositionImmediately(position);
        }
    }

    public GameObject[] ObjectList;
    public SwipeChooseRectangle RenderRectangle;
    public GameObject RenderPlane;
    public RenderMode Mode = RenderMode.WhenMoving;
    public bool Transparent;
    public bool Continuous;
    public ScrollableWindow.ScrollDirection Direction;
    public bool ResizeOnInitialize = true;
    public bool Periodic = true;
    public bool AllowClick = true;
    public bool AllowSwipe = true;
    // Used only when Continuous = false
    public SwipeDetector Detector;

    private RenderTexture texture;
    private float position = 0;
    private int pressId;
    private bool isPressed;
    private int swipeTransformId;
    private float summarySwipeTime = 0;
    private float lastSwipeDirection = 0;
    private float lastSwipe = 0;
    private bool isDuringSwipe = false;
    private float minPositionForSwipe;
    private float maxPositionForSwipe;

    public GameObject ChoosenElement {
        // Rounds, so mid-animation this is the nearest object.
        get { return ObjectList[Mathf.RoundToInt(position)]; }
    }

    public bool IsDuringSwipe
    {
        get 
        {
            // Holding counts as swiping only when swiping is allowed; isDuringSwipe covers the
            // snap animation after release.
            if(AllowSwipe && isPressed) {
                return true;
            }
            if(isDuringSwipe) {
                return true;
            }
            return false;
        }
    }

    #region Awake
    public void Awake()
    {
        // Lets the rectangle call Resize when its touch box changes.
        RenderRectangle.AttachToSwipeChoose(this);
        RenderPlane.GetComponent<Renderer>().material = TelralixMaterials.GetPixelPerfectMaterial(false);
    }

    public void Update()
    {
        if (Mode == RenderMode.EachFrame)
        {
            Render();
        }
    }

    public void OnDestroy()
    {
        if(texture != null) {
            RenderTexturePool.Push(texture);
            texture = null;
        }
    }
    #endregion

    public override void Initialize()
    {
        Resize();
        if(Detector != null) {
            // Gives this element the detector's touch box.
            CopyTouchboxFromOtherElement(Detector);
        }

        // HOTFIX: For unknown reason, the texture is empty
        Render();
        Scheduler.Instance.AddTaskAtFrame(0, () => {
            Render();
        });
    }

    #region MenuCompatible
    public override bool CheckEvent(MenuEvent e)
    {
        // Non-continuous mode takes no direct input; it reacts only to Detector through
        // ProcessCompountEvent.
        if(Continuous == false) {
            return false;
        }
        
        Vector3 position = e.WorldPosition;
        bool inTouchbox = IsInTouchBox(position.x, position.y);
        if (e.Type == MenuEventType.Press && inTouchbox && !isPressed)
        {
            return true;
        }
        // Move and Release are accepted only from the pointer that pressed, even outside the touch
        // box.
        if (e.Type == MenuEventType.Move && isPressed && e.Id == pressId)
        {
            return true;
        }
        if (e.Type == MenuEventType.Release && isPressed && e.Id == pressId)
        {
            return true;
        }
        return false;
    }

    public override void ProcessEvent(MenuEvent e)
    {
        switch(e.Type) {
            case MenuEventType.Press:
                ProcessPressEvent(e);
                break;
            case MenuEventType.Move:
                ProcessMoveEvent(e);
                break;
            case MenuEventType.Release:
                ProcessReleaseEvent(e);
                break;
        }
    }
    #endregion

    #region Visitor_API
    public void Resize()
    {
        CreateRenderTexture();
        InitializeRenderPlane();
        EmplaceElements();
        Render();
    }

    public void MoveToPreviousObject(ActionDelegate onFinish)
    {
        // Ceil of position - 1 is the nearest whole index strictly below, so 2.3 gives 2 and 2
        // gives 1. Going below 0 rotates the last object to the front, which raises position by
        // one, so the target becomes 0.
        float newPosition = Mathf.Ceil(position - 1);
        if(Periodic == false) {
            newPosition = BoundPosition(newPosition);
        } else if(newPosition < 0) {
            InsertLastElementAsFirst();
            newPosition = 0;
        }
        MoveToPosition(newPosition, onFinish);
    }

    public void MoveToNextObject(ActionDelegate onFinish)
    {
        // Floor of position + 1 is the nearest whole index strictly above, so 2.3 gives 3. Going
        // past the end rotates the first object to the back, which lowers position by one.
        float newPosition = Mathf.Floor(position + 1);
        if(Periodic == false) {
            newPosition = BoundPosition(newPosition);
        } else if(newPosition > ObjectList.Length - 1) {
            InsertFirstElementAsLast();
            newPosition = ObjectList.Length - 1;
        }
        MoveToPosition(newPosition, onFinish);
    }

    public void MoveToPositionImmediately(float position)
    {
        this.position = position;
        EmplaceElements();
        // EachFrame mode already renders in Update.
        if (Mode == RenderMode.WhenMoving)
        {
            Render();
        }
    }

    public void SetChoosenElementImmediately(GameObject objectToChoose)
    {
        int index = Array.IndexOf(ObjectList, objectToChoose);
        MoveToPositionImmediately(index);
    }

    public override void ProcessCompountEvent(MenuElement element, MenuEvent evt)
    {
        if(element == Detector && !Continuous) {
            if(evt.Type == MenuEventType.Special && evt.SpecialValue == SwipeDetector.SPECIAL_EVENT_SWIPE) {
                // A negative length steps forward; otherwise it steps backward.
                if(Detector.Length < 0) {
                    MoveToNextObject(null);
                } else {
                    MoveToPreviousObject(null);
                }
            }
        }
    }
    #endregion

    #region Private_Members

    private void CreateRenderTexture()
    {
        if(texture != null) {
            // Returns the old texture to the pool before taking one sized in pixels for the
            // rectangle.
            RenderTexturePool.Push(texture);
            texture = null;
        }
        int width, height;
        TextureHelper.GetPixelPerfectTextureSize(MenuCamera, new Vector2(RenderRectangle.TouchBoxWidth, RenderRectangle.TouchBoxHeight), out width, out height);
        texture = RenderTexturePool.Pop(width, height, Transparent);
    }

    private void EmplaceElements()
    {
        if(Periodic) {
            // Rotates once if position has left [0, Length - 1] before the objects are laid out.
            CorrectPositionForPeriodicMode();
        }
        Vector3 start = RenderRectangle.transform.position + new Vector3(RenderRectangle.TouchBoxX, RenderRectangle.TouchBoxY);
        Vector3 delta = (Direction == ScrollableWindow.ScrollDirection.Horizontal) ? new Vector3(RenderRectangle.TouchBoxWidth, 0, 0) :
                                new Vector3(0, RenderRectangle.TouchBoxHeight, 0);

        for (int i = 0; i < ObjectList.Length; ++i)
        {
            ObjectList[i].transform.position = start + (i - position) * delta;
        }
    }

    private void InitializeRenderPlane()
    {
        RenderPlane.GetComponent<Renderer>().material.mainTexture = texture;
        Vector3 curSize = PositionHelper.GetSize(MenuCamera);
        // The scale factor is the rectangle size over the camera's view size on each axis.
        Vector3 scaleChange = new Vector3(RenderRectangle.TouchBoxWidth / curSize.x, RenderRectangle.TouchBoxHeight / curSize.y, 1);
        PositionHelper.AdjustSize(RenderPlane, MenuCamera, scaleChange, Axis.X, Axis.Y);
    }

    private void Render()
    {
        RenderToTextureHelper.RenderPixelPerfect(MenuCamera, 
             RenderRectangle.transform.position,
             new Vector2(RenderRectangle.TouchBoxWidth, RenderRectangle.TouchBoxHeight),
             ref texture);
    }

    private void ProcessPressEvent(MenuEvent evt)
    {
        // A running snap would keep overwriting the position the finger sets.
        if (AllowSwipe)
            CancelSwipeTransform();
        isPressed = true;
        pressId = evt.Id;
        summarySwipeTime = 0;
        lastSwipeDirection = 0;
        lastSwipe = 0;
        // Change a bit min and max
        minPositionForSwipe = Mathf.Round(position) - 1;
        maxPositionForSwipe = Mathf.Round(position) + 1;
    }

    private void ProcessMoveEvent(MenuEvent evt)
    {
        float dx = CalculateDeltaForMoveEvent(evt);
        ProcessSwipeOnMoveEvent(evt, dx);
        AdvanceInternalDataAfterMoveEvent(evt, dx);
    }

    private float CalculateDeltaForMoveEvent(MenuEvent evt)
    {
        float pixelDelta, unitScaleDelta;
        // Calculate world delta
        if(Direction == ScrollableWindow.ScrollDirection.Horizontal) {
            pixelDelta = evt.DX;
            // World units per pixel, 2 * orthographicSize * aspect / pixelWidth, divided by the
            // rectangle width gives elements per pixel. For example, size 5, aspect 2, 1000 px and
            // width 4 give 20 / 1000 / 4 = 0.005, so a DX of 100 moves 0.5 elements.
            unitScaleDelta = 2f*(MenuCamera.aspect * MenuCamera.orthographicSize)/ (MenuCamera.pixelWidth * RenderRectangle.TouchBoxWidth);
        } else {
            pixelDelta = -evt.DY;
            unitScaleDelta = 2f*(MenuCamera.orthographicSize)/ (MenuCamera.pixelHeight * RenderRectangle.TouchBoxHeight);
        }
        return (unitScaleDelta * pixelDelta);
    }

    private void ProcessSwipeOnMoveEvent(MenuEvent evt, float dx)
    {
        if (AllowSwipe)
        {
            // Subtracting makes a positive finger delta move toward lower indices. The result
            // stays inside the press window, and also inside the list when not periodic.
            float newPosition = MathHelper.Bound(position - dx, minPositionForSwipe, maxPositionForSwipe);
            if(Periodic == false) {
                newPosition = BoundPosition(newPosition);
            }
            MoveToPositionImmediately(newPosition);
        }
    }

    private void AdvanceInternalDataAfterMoveEvent(MenuEvent evt, float dx)
    {
        summarySwipeTime += Time.deltaTime;
        // Only the last move's delta is kept. The direction updates only on moves above 0.001, so
        // a nearly still final move keeps the earlier direction.
        lastSwipe = dx;
        if (Mathf.Abs(dx) > 1e-3)
        {
            lastSwipeDirection = Mathf.Sign(dx);
        }
    }

    private void ProcessReleaseEvent(MenuEvent evt)
    {
        isPressed = false;
        // Doesn't work when equal to zero, because it could be zero after MOVE_EVENT
        if (Mathf.Abs(lastSwipe) > (0.01f * RenderRectangle.TouchBoxWidth)) {
            if (AllowSwipe)
            {
                // A negative direction means position was rising, so it steps forward unless it is
                // already at the window's upper end, where it snaps to the nearest index instead.
                // A positive direction mirrors this.
                if(lastSwipeDirection < 0) {
                    if(Mathf.Round(position) < maxPositionForSwipe) {
                        MoveToNextObject(null);
                    } else {
                        MoveToPosition(Mathf.Round(position), null);
                    }
                } else if(lastSwipeDirection > 0) {
                    if(Mathf.Round(position) > minPositionForSwipe) {
                        MoveToPreviousObject(null);
                    } else {
                        MoveToPosition(Mathf.Round(position), null);
                    }
                }
            }
        }
        else 
        {
            // A small final move snaps to the nearest index and reports a click.
            if (AllowSwipe)
            {
                MoveToPosition(Mathf.Round(position), null);
            }
            if (Mathf.Abs(lastSwipe) <= (0.01f * RenderRectangle.TouchBoxWidth))
            {
                SendSpecialEvent(SPECIAL_EVENT_CLICKED);
            }
        }
    }

    private void CorrectPositionForPeriodicMode()
    {
        if(position < 0) {
            InsertLastElementAsFirst();
        } else if(position > ObjectList.Length - 1) {
            InsertFirstElementAsLast();
        }
    }

    private void InsertLastElementAsFirst()
    {
        // Rotates the array right by one and raises position and the drag window by one, so each
        // object keeps its on-screen place. For example, [A,B,C,D] at -0.3 becomes [D,A,B,C] at
        // 0.7, and A is still 0.3 past start.
        var lastElement = ObjectList[ObjectList.Length - 1];
        for(int i = ObjectList.Length - 1; i > 0; --i) {
            ObjectList[i] = ObjectList[i - 1];
        }
        ObjectList[0] = lastElement;
        ++position;
        ++minPositionForSwipe;
        ++maxPositionForSwipe;
    }

    private void InsertFirstElementAsLast()
    {
        // Mirror of the rotation above: rotates left and lowers position and the drag window by
        // one.
        var firstElement = ObjectList[0];
        for(int i = 0; i < ObjectList.Length - 1; ++i) {
            ObjectList[i] = ObjectList[i + 1];
        }
        ObjectList[ObjectList.Length - 1] = firstElement;
        --position;
        --minPositionForSwipe;
        --maxPositionForSwipe;
    }

    private void CancelSwipeTransform()
    {
        isDuringSwipe = false;
        TransformManager.Instance.Cancel(swipeTransformId);
    }

    private float BoundPosition(float position)
    {
        return MathHelper.Bound(position, 0, ObjectList.Length - 1);
    }

    private void MoveToPosition(float position, ActionDelegate onFinish)
    {
        CancelSwipeTransform();
        isDuringSwipe = true;
        // The target is clamped to the list and animated at velocity 5. On finish the flag clears
        // before the chosen event and the callback run.
        SwipeTransform swipeTransform = new SwipeTransform(BoundPosition(position), 5);
        swipeTransformId = TransformManager.Instance.AddTransform(
            gameObject,
            (id, obj, t, tType) =>
            {
                if (tType == TransformEventType.OnListFinished)
                {
                    isDuringSwipe = false;
                    SendSpecialEvent(SPECIAL_EVENT_CHOOSEN);
                    if(onFinish != null)
                        onFinish();
                }
            },
            swipeTransform);
    }
    #endregion
}
