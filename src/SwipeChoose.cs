/*
 * Shows one of several scene objects through a render-to-texture window. The objects are laid in a
 * row one rectangle-size apart, shifted by a fractional position, and the rectangle's area is
 * rendered from MenuCamera into a RenderTexture drawn on RenderPlane. Position changes either at
 * once or through a TransformManager animation whose SwipeTransform reads and writes position;
 * both end with the chosen event. Rendering happens on every position change, and also each frame
 * in EachFrame mode.
 */
using UnityEngine;

public class SwipeChoose : MenuElement
{
    public enum Direction { Horizontal, Vercital }
    public enum RenderMode { EachFrame, WhenMoving }

    /// <summary>
    /// Lets the shared linear animation drive position through SetPositionImmediately, so each
    /// animated step re-lays the objects and re-renders.
    /// </summary>
    private class SwipeTransform : LinearFloatTransform<SwipeChoose>
    {
        public SwipeTransform(float target, float velocity) : base(target, velocity, GetValue, SetValue) { }

        private static float GetValue(SwipeChoose swipe)
        {
            return swipe.position;
        }

        private static void SetValue(SwipeChoose swipe, float position)
        {
            swipe.SetPositionImmediately(position);
        }
    }

    public const int SPECIAL_EVENT_CHOOSEN = 1;

    public GameObject[] ObjectsToChoose;
    public Direction SwipeDirection = Direction.Vercital;
    public bool Transparent = true;
    public RenderMode Mode = RenderMode.WhenMoving;

    public MenuElement RenderWorldRectangle;
    public GameObject RenderPlane;

    public SwipeDetector Detector;

    private float position = 0;
    private RenderTexture texture;
    private int swipeTransformId;

    // Convenient
    public int ChoosenElement
    {
        // Truncates, so a position of 1.8 reports element 1.
        get { return (int)position; }
        set
        {
            // Bounds the index to the list first. For example, 7 with five objects gives 4.
            MoveToElementImmediately(
                (int)BoundPosition(value));
        }
    }

    #region Awake
    public void Update()
    {
        if (Mode == RenderMode.EachFrame)
        {
            Render();
        }
    }

    public void OnDestroy()
    {
        if (texture != null)
        {
            texture.DiscardContents();
            texture.Release();
        }
    }

    public override void Initialize()
    {
        SetSize();
        InitializeRenderMode();
    }

    public override void OnTouchboxChanged()
    {
        SetSize();
    }
    #endregion

    #region Visitor_API
    public void MoveToElementImmediately(int number)
    {
        // Stops any running animation, which would otherwise keep overwriting the position.
        CancelSwipeTransform();
        SetPositionImmediately(number);
        SendSpecialEvent(SPECIAL_EVENT_CHOOSEN);
    }

    public void MoveToElement(int number, ActionDelegate onFinish)
    {
        CancelSwipeTransform();
        // The target is clamped to the list. The animation id is kept so the next move can cancel
        // it, which keeps at most one animation running.
        SwipeTransform swipeTransform = new SwipeTransform(BoundPosition(number), 5);
        swipeTransformId = TransformManager.Instance.AddTransform(
            gameObject,
            (id, obj, t, tType) =>
            {
                if (tType == TransformEventType.OnListFinished)
                {
                    SendSpecialEvent(SPECIAL_EVENT_CHOOSEN);
                    if (onFinish != null)
                        onFinish();
                }
            },
            swipeTransform);
    }
    #endregion

    /// <summary>
    /// Lays out the objects, then builds a texture sized to the rectangle, then binds the plane to
    /// that texture, then renders into it for the first time.
    /// </summary>
    private void SetSize()
    {
        EmplaceElements();
        CreateTexture();
        InitRenderPlane();
        Render();
    }

    private void SetPositionImmediately(float position)
    {
        this.position = position;
        EmplaceElements();
        Render();
    }

    private void CreateTexture()
    {
        if (texture != null)
            texture.Release();
        texture = RenderToTextureHelper.CreatePixelPerfectTexture(MenuCamera,
            new Vector2(RenderWorldRectangle.TouchBoxWidth, RenderWorldRectangle.TouchBoxHeight),
            Transparent);
    }

    private void EmplaceElements()
    {
        Vector3 start = RenderWorldRectangle.transform.position + new Vector3(RenderWorldRectangle.TouchBoxX, RenderWorldRectangle.TouchBoxY);
        // With Vercital the step is the rectangle width along x; otherwise it is the height along
        // y.
        Vector3 delta = SwipeDirection == Direction.Vercital ? new Vector3(RenderWorldRectangle.TouchBoxWidth, 0, 0) :
                                new Vector3(0, RenderWorldRectangle.TouchBoxHeight, 0);

        for (int i = 0; i < ObjectsToChoose.Length; ++i)
        {
            // The object whose index equals position sits at start. For example, position 1.5 puts
            // object 2 half a step along delta.
            ObjectsToChoose[i].transform.position = start + (i - position) * delta;
        }
    }

    private void InitRenderPlane()
    {
        Vector3 curSize = PositionHelper.GetSize(RenderPlane);
        // The width ratio scales x, and the height ratio, measured on y, is applied to the z
        // scale.
        Vector3 scaleChange = new Vector3(RenderWorldRectangle.TouchBoxWidth / curSize.x, 1, RenderWorldRectangle.TouchBoxHeight / curSize.y);
        Vector3 scale = RenderPlane.transform.localScale;
        scale.x *= scaleChange.x;
        scale.z *= scaleChange.z;
        RenderPlane.transform.localScale = scale;

        Material material = new Material(Shader.Find("Telralix/PixelPerfect"));
        // Offset 1 and scale -1 on both axes flip the texture horizontally and vertically.
        material.mainTextureOffset = new Vector2(1, 1);
        material.mainTextureScale = new Vector2(-1, -1);
        material.mainTexture = texture;
        // Destroys the renderer's current material instance before replacing it.
        Destroy(RenderPlane.GetComponent<Renderer>().material);
        RenderPlane.GetComponent<Renderer>().material = material;
    }

    private void Render()
    {
        RenderToTextureHelper.RenderPixelPerfect(MenuCamera,
             RenderWorldRectangle.transform.position,
             new Vector2(RenderWorldRectangle.TouchBoxWidth, RenderWorldRectangle.TouchBoxHeight),
             ref texture);
    }

    private void InitializeRenderMode()
    {
        // Disables Update in WhenMoving mode, so rendering then comes only from position and size
        // changes.
        enabled = (Mode == RenderMode.EachFrame);
    }

    #region Helpers
    private void CancelSwipeTransform()
    {
        TransformManager.Instance.Cancel(swipeTransformId);
    }

    private float BoundPosition(float position)
    {
        return MathHelper.Bound(position, 0, ObjectsToChoose.Length - 1);
    }
    #endregion
}
