/*
 * Scrolling, pooled table of cells for a Unity menu. Cell data live in column-major arrays, and
 * only cells inside the visible rectangle (or every cell when DisableManageElements is set) get a
 * pooled element GameObject parented under Root. Column and row centre positions are cached, and
 * Position moves Root so the content scrolls. Each position change recomputes the visible cell
 * range, releases elements that left it and creates those that entered. Menu touch events drive
 * dragging; on release, pluggable delegates set up a fling or a return-to-bounds animation that
 * Update plays frame by frame. Structural edits go through StartModify/EndModify or through
 * setters that patch cached positions incrementally, and creation, release, position changes and
 * animation events are broadcast to a listener list that includes the table itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implements DynamicTableListener itself and adds itself to listeners in Awake, so a subclass can
/// override the empty virtual callbacks below to react to the table's own events.
/// </summary>
public class DynamicTable : MenuElement, DynamicTableListener
{
    #region Classes & delegates
    /// <summary>
    /// Содержит дополнительную информацию о колонке.
    /// </summary>
    public class ColumnData
    {
        /// <summary>
        /// Width is the cell's own extent; paddings add space outside it on the left and right, so
        /// a column spans LeftPadding + Width + RightPadding and its cached position is the centre
        /// of the Width part.
        /// </summary>
        public float Width;
        public float LeftPadding;
        public float RightPadding;
        /// <summary>
        /// When set, UpdateInternalColumnData shifts every element in the column vertically so the
        /// block of filled cells sits centred between the empty rows above and below it.
        /// </summary>
        public bool IsCentered = false;
        /// <summary>
        /// Typed object because InternalColumnData is private and cannot appear in a public field's
        /// type; it always holds an InternalColumnData, and the casts in Clone, Lerp and
        /// UpdateInternalColumnData depend on that.
        /// </summary>
        public object InternalData = new InternalColumnData();

        public ColumnData(float width = 0f)
        {
            Width = width;
        }

        /// <summary>
        /// Deep copy, including a fresh InternalColumnData, so the copy handed out by GetColumnData
        /// can be changed without touching the table's stored column.
        /// </summary>
        public ColumnData Clone()
        {
            ColumnData data = new ColumnData();
            data.Width = Width;
            data.LeftPadding = LeftPadding;
            data.RightPadding = RightPadding;
            data.IsCentered = IsCentered;
            data.InternalData = (InternalData as InternalColumnData).Clone();
            return data;
        }

        /// <summary>
        /// Interpolates sizes, paddings and the cached element shift with t clamped to [0, 1] by
        /// Mathf.Lerp; IsCentered is not carried over, so the result keeps the default false.
        /// </summary>
        public static ColumnData Lerp(ColumnData c1, ColumnData c2, float t)
        {
            ColumnData data = new ColumnData();
            data.Width = Mathf.Lerp(c1.Width, c2.Width, t);
            data.LeftPadding = Mathf.Lerp(c1.LeftPadding, c2.LeftPadding, t);
            data.RightPadding = Mathf.Lerp(c1.RightPadding, c2.RightPadding, t);
            data.InternalData = InternalColumnData.Lerp(c1.InternalData as InternalColumnData, c2.InternalData as InternalColumnData, t);
            return data;
        }

        /// <summary>
        /// Same as Lerp but every field goes through MathHelper.LerpNonBounds in place of
        /// Mathf.Lerp, which clamps t to [0, 1].
        /// </summary>
        public static ColumnData LerpNoBounds(ColumnData c1, ColumnData c2, float t)
        {
            ColumnData data = new ColumnData();
            data.Width = MathHelper.LerpNonBounds(c1.Width, c2.Width, t);
            data.LeftPadding = MathHelper.LerpNonBounds(c1.LeftPadding, c2.LeftPadding, t);
            data.RightPadding = MathHelper.LerpNonBounds(c1.RightPadding, c2.RightPadding, t);
            data.InternalData = InternalColumnData.LerpNoBounds(c1.InternalData as InternalColumnData, c2.InternalData as InternalColumnData, t);
            return data;
        }
    }

    /// <summary>
    /// Содержит дополнительную информацию о строке.
    /// </summary>
    public class RowData
    {
        /// <summary>
        /// Height is the cell's own extent; TopPadding and BottomPadding add space above and below,
        /// so a row spans all three and its cached position is the centre of the Height part.
        /// </summary>
        public float Height;
        public float TopPadding;
        public float BottomPadding;
        /// <summary>
        /// When set, UpdateInternalRowData shifts every element in the row horizontally so the
        /// filled cells sit centred between the empty columns to their left and right.
        /// </summary>
        public bool IsCentered = false;
        /// <summary>
        /// Typed object for the same reason as ColumnData.InternalData: InternalRowData is private.
        /// It always holds an InternalRowData.
        /// </summary>
        public object InternalData = new InternalRowData();

        public RowData(float height = 0f)
        {
            Height = height;
        }

        /// <summary>
        /// Deep copy including a fresh InternalRowData, so the clone returned by GetRowData is
        /// independent of the stored row.
        /// </summary>
        public RowData Clone()
        {
            RowData data = new RowData();
            data.Height = Height;
            data.TopPadding = TopPadding;
            data.BottomPadding = BottomPadding;
            data.IsCentered = IsCentered;
            data.InternalData = (InternalData as InternalRowData).Clone();
            return data;
        }

        /// <summary>
        /// Row counterpart of ColumnData.Lerp; IsCentered is likewise not copied into the result.
        /// </summary>
        public static RowData Lerp(RowData r1, RowData r2, float t)
        {
            RowData data = new RowData();
            data.Height = Mathf.Lerp(r1.Height, r2.Height, t);
            data.TopPadding = Mathf.Lerp(r1.TopPadding, r2.TopPadding, t);
            data.BottomPadding = Mathf.Lerp(r1.BottomPadding, r2.BottomPadding, t);
            data.InternalData = InternalRowData.Lerp(r1.InternalData as InternalRowData, r2.InternalData as InternalRowData, t);
            return data;
        }

        /// <summary>
        /// Unclamped variant of RowData.Lerp through MathHelper.LerpNonBounds.
        /// </summary>
        public static RowData LerpNoBounds(RowData r1, RowData r2, float t)
        {
            RowData data = new RowData();
            data.Height = MathHelper.LerpNonBounds(r1.Height, r2.Height, t);
            data.TopPadding = MathHelper.LerpNonBounds(r1.TopPadding, r2.TopPadding, t);
            data.BottomPadding = MathHelper.LerpNonBounds(r1.BottomPadding, r2.BottomPadding, t);
            data.InternalData = InternalRowData.LerpNoBounds(r1.InternalData as InternalRowData, r2.InternalData as InternalRowData, t);
            return data;
        }
    }

    /// <summary>
    /// Per-axis scroll indicator state; the object, fractions and thickness come from
    /// SetScrollBarX/Y, and the sizes and range vectors are derived in InitializeScrollBarX/Y.
    /// </summary>
    private class ScrollBar
    {
        public GameObject BarObject;
        /// <summary>
        /// Fractions of the visible width (X bar) or height (Y bar): the bar travels inside
        /// PositionForMin * extent to PositionForMax * extent. For example 0.1 and 0.9 with width
        /// 10 give an 8-unit scroll area centred at 5.
        /// </summary>
        public float PositionForMin;
        public float PositionForMax;
        /// <summary>
        /// Offset across the bar's axis, given as a fraction of the visible size on the other axis.
        /// </summary>
        public float PerpendicularPosition;
        /// <summary>
        /// Bar length while in bounds: the visible extent squared divided by the total table
        /// extent.
        /// </summary>
        public float FullBarSize;
        public float Thickness;
        /// <summary>
        /// Scroll area minus the bar's own size: the distance the bar can travel. ScrollRangeCenter
        /// is the middle of the area relative to the table's transform.
        /// </summary>
        public Vector3 ScrollRangeSize;
        public Vector3 ScrollRangeCenter;
        public Vector3 ScrollAreaSize;
    }

    /// <summary>
    /// Derived state recomputed by the table and never set by callers: the offset added to every
    /// element of the column for centring.
    /// </summary>
    private class InternalColumnData
    {
        /// <summary>
        /// Vector2.zero converts implicitly to a zero Vector3.
        /// </summary>
        public Vector3 AllElementsShift = Vector2.zero;

        public InternalColumnData Clone()
        {
            InternalColumnData columnData = new InternalColumnData();
            columnData.AllElementsShift = AllElementsShift;
            return columnData;
        }

        public static InternalColumnData Lerp(InternalColumnData c1, InternalColumnData c2, float t)
        {
            InternalColumnData columnData = new InternalColumnData();
            columnData.AllElementsShift = Vector3.Lerp(c1.AllElementsShift, c2.AllElementsShift, t);
            return columnData;
        }

        public static InternalColumnData LerpNoBounds(InternalColumnData c1, InternalColumnData c2, float t)
        {
            InternalColumnData columnData = new InternalColumnData();
            columnData.AllElementsShift = MathHelper.LerpNonBounds(c1.AllElementsShift, c2.AllElementsShift, t);
            return columnData;
        }
    }

    /// <summary>
    /// Row counterpart of InternalColumnData; UpdateInternalRowData only ever gives it a horizontal
    /// shift.
    /// </summary>
    private class InternalRowData
    {
        public Vector3 AllElementsShift = Vector2.zero;

        public InternalRowData Clone()
        {
            InternalRowData rowData = new InternalRowData();
            rowData.AllElementsShift = AllElementsShift;
            return rowData;
        }

        public static InternalRowData Lerp(InternalRowData r1, InternalRowData r2, float t)
        {
            InternalRowData rowData = new InternalRowData();
            rowData.AllElementsShift = Vector3.Lerp(r1.AllElementsShift, r2.AllElementsShift, t);
            return rowData;
        }

        public static InternalRowData LerpNoBounds(InternalRowData r1, InternalRowData r2, float t)
        {
            InternalRowData rowData = new InternalRowData();
            rowData.AllElementsShift = MathHelper.LerpNonBounds(r1.AllElementsShift, r2.AllElementsShift, t);
            return rowData;
        }
    }

    /// <summary>
    /// Задает условие смещения целевой позиции.
    /// </summary>
    /// <param name="table"></param>
    /// <param name="position"></param>
    /// <returns></returns>
    public delegate Vector2 ConstraintTargetPositionDelegate(DynamicTable table, Vector2 position);
    /// <summary>
    /// Расчитывает скорость после отпуска таблицы.
    /// </summary>
    /// <param name="moves"></param>
    /// <param name="times"></param>
    /// <returns></returns>
    public delegate Vector2 GetVelocityAfterReleaseDelegate(DynamicTable table, List<Vector2> moves, List<float> times);
    /// <summary>
    /// Настройка анимации после отпускания таблицы.
    /// </summary>
    /// <param name="table"></param>
    /// <param name="initVelocity"></param>
    /// <param name="constraintTargetPosition"></param>
    /// <param name="targetPosition"></param>
    /// <param name="targetTime"></param>
    /// <param name="updateTarget"></param>
    public delegate void InitTargetAfterReleaseDelegate(DynamicTable table, Vector2 initVelocity, ConstraintTargetPositionDelegate constraintTargetPosition, out Vector2 targetPosition, out float targetTime, out UpdateTargetDelegate updateTarget);
    /// <summary>
    /// Настройка анимации в случае выхода Anchor за рамки таблицы.
    /// </summary>
    /// <param name="table"></param>
    /// <param name="constraintTargetPosition"></param>
    /// <param name="targetPosition"></param>
    /// <param name="targetTime"></param>
    /// <param name="updateTarget"></param>
    public delegate void InitTargetOutOfBoundsDelegate(DynamicTable table, ConstraintTargetPositionDelegate constraintTargetPosition, out Vector2 targetPosition, out float targetTime, out UpdateTargetDelegate updateTarget);
    /// <summary>
    /// Настройка анимации при смещении на определенную позицию.
    /// </summary>
    /// <param name="table"></param>
    /// <param name="position"></param>
    /// <param name="constraintTargetPosition"></param>
    /// <param name="targetPosition"></param>
    /// <param name="targetTime"></param>
    /// <param name="updateTarget"></param>
    public delegate void InitTargetToPositionDelegate(DynamicTable table, Vector2 position, ConstraintTargetPositionDelegate constraintTargetPosition, out Vector2 targetPosition, out float targetTime, out UpdateTargetDelegate updateTarget);
    /// <summary>
    /// Функция для обновления цели анимации.
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public delegate Vector2 UpdateTargetDelegate(float time);
    /// <summary>
    /// Расчитывает параметры для выхода Anchor за рамки таблицы при перемещении.
    /// </summary>
    /// <param name="currentPosition"></param>
    /// <param name="minPosition"></param>
    /// <param name="maxPosition"></param>
    /// <param name="visibleSize"></param>
    /// <returns></returns>
    public delegate float SwipeParameterDelegate(float currentPosition, float minPosition, float maxPosition, float visibleSize);
    #endregion

    #region Parameters
    /// <summary>
    /// Флаг для отображения выделения видимой части таблицы, кол-ва строк и столбцов.
    /// </summary>
    public bool ShowDebugLines = false;
    /// <summary>
    /// Size of the viewport, measured rightwards and downwards from the table's transform (see
    /// ShowVisiblePart); visibility, MaxPosition, the touch box helper and the scroll bars all use
    /// it.
    /// </summary>
    public float VisiblePartWidth;
    public float VisiblePartHeight;
    /// <summary>
    /// When false, drags leave that coordinate unchanged; animations started on release or by
    /// TargetToPosition still run through the delegates.
    /// </summary>
    public bool AllowMoveX = true;
    public bool AllowMoveY = true;
    /// <summary>
    /// When false the Position setter crops every assignment to bounds, unless
    /// AllowAnchorOutOfBounds makes the crop a no-op.
    /// </summary>
    public bool AllowOutOfBounds = true;
    /// <summary>
    /// When false, drags along an axis are ignored if MinPosition &gt;= MaxPosition on that axis,
    /// i.e. the content fits in the view.
    /// </summary>
    public bool AllowScrollWhenEverythingIsVisible = true;
    /// <summary>
    /// When false, a move outside the touch box cancels the touch.
    /// </summary>
    public bool AllowOutOfTouchbox = true;
    /// <summary>
    /// When true, CropPositionToBounds returns positions unchanged and release never starts the
    /// return-to-bounds animation.
    /// </summary>
    public bool AllowAnchorOutOfBounds = false;
    /// <summary>
    /// When true GetVisibleCells reports every cell, so elements are created for the whole table
    /// instead of the visible part only.
    /// </summary>
    public bool DisableManageElements;
    /// <summary>
    /// Parent of all elements; UpdateRootPosition moves it with Position while elements keep their
    /// positions in Root space. Created in Awake if unset.
    /// </summary>
    public Transform Root;

    /// <summary>
    /// Offsets added to the computed scroll limits: MinPosition is just MinPositionCorrect,
    /// MaxPosition is the content limit plus MaxPositionCorrect.
    /// </summary>
    public Vector2 MinPositionCorrect = Vector2.zero;
    public Vector2 MaxPositionCorrect = Vector2.zero;
    public float Acceleration = 10f;
    /// <summary>
    /// Multiplier applied to the velocity from getVelocityAfterRelease before the fling animation
    /// is set up.
    /// </summary>
    public float SwipeVelocityFactor = 1f;
    public float OutOfBoundsReturnTime = 0.2f;
    #endregion

    #region Fields
    /// <summary>
    /// columns, rows, data, elements and elementsLocalPositions must keep matching shapes; the
    /// jagged arrays are indexed [column][row].
    /// </summary>
    private ColumnData[] columns;
    private RowData[] rows;
    private DynamicTableElementData[][] data;
    private DynamicTableElement[][] elements;
    private Vector3[][] elementsLocalPositions;
    /// <summary>
    /// Centre x of each column's Width part, measured from Root and growing right. Example: widths
    /// 2 and 4, no paddings except LeftPadding 1 on the second, give 1 and 5.
    /// </summary>
    private float[] columnsPosition;
    /// <summary>
    /// Centre y of each row, stored negative because rows grow downward from Root: heights 2 and 4
    /// with no padding give -1 and -4.
    /// </summary>
    private float[] rowsPosition;
    /// <summary>
    /// Cell range for which elements were last created; ManageCreatedElements compares a fresh
    /// range with it to decide what to release and create. An empty range has first greater than
    /// last.
    /// </summary>
    private int firstVisibleColumn;
    private int lastVisibleColumn;
    private int firstVisibleRow;
    private int lastVisibleRow;
    /// <summary>
    /// Per-move drag deltas and the seconds since press for each, cleared on press and handed to
    /// getVelocityAfterRelease on release; the two lists stay index-aligned.
    /// </summary>
    private List<Vector2> lastPressMoveDelta = new List<Vector2>(200);
    private List<float> lastPressMoveTime = new List<float>(200);

    /// <summary>
    /// Position saved by StartModify and passed to listeners as the old position when EndModify
    /// finishes.
    /// </summary>
    private Vector2 positionBeforeEdit;
    /// <summary>
    /// Scroll offset of the viewport's top-left corner; UpdateRootPosition moves Root by (-x, +y),
    /// so larger x moves content left and larger y moves it up.
    /// </summary>
    private Vector2 position;
    /// <summary>
    /// False after StartModify until ManageCreatedElements has run once, so the first pass does not
    /// try to release ranges from stale visible indices.
    /// </summary>
    private bool wasElementPositioned = false;

    /// <summary>
    /// Set between StartModify and EndModify; setters then only store values and getters return
    /// live references, deferring recomputation to EndModify.
    /// </summary>
    private bool isTableCurrentModified = false;

    /// <summary>
    /// True from press until release or cancel; gates which events CheckEvent accepts and whether
    /// NotifyWhenAnchored must queue.
    /// </summary>
    private bool isPressed;
    private Vector3 lastPressPosition;
    private float lastPressStartTime;

    /// <summary>
    /// Animation state played by Update: targetTime counts up to fullTargetTime,
    /// updateTarget(targetTime) gives each frame's position, and targetPosition is applied exactly
    /// on the last frame.
    /// </summary>
    private bool isTargeting;
    private Vector2 targetPosition;
    private float targetTime;
    private float fullTargetTime;
    private UpdateTargetDelegate updateTarget;

    /// <summary>
    /// One-shot callbacks of the animation started by TargetToPosition; NotifyTargetFinished clears
    /// both, NotifyTargetCancelled clears the cancel one.
    /// </summary>
    private ActionDelegate onTargetFinished;
    private ActionDelegate onTargetCanceled;
    /// <summary>
    /// Callbacks queued by NotifyWhenAnchored while the table was pressed or animating; run and
    /// cleared in NotifyTargetFinished.
    /// </summary>
    private List<ActionDelegate<DynamicTable>> onAnchor = new List<ActionDelegate<DynamicTable>>();

    /// <summary>
    /// Null when no indicator is attached; every scroll bar routine returns early in that case.
    /// </summary>
    private ScrollBar scrollBarX;
    private ScrollBar scrollBarY;

    /// <summary>
    /// Pluggable behaviour, defaulting to DynamicTableStandardFunctions and replaced through the
    /// Set methods below.
    /// </summary>
    private SwipeParameterDelegate outOfBoundsSwipeFactor = DynamicTableStandardFunctions.StandardOutOfBoundsSwipeFactor;
    private GetVelocityAfterReleaseDelegate getVelocityAfterRelease = DynamicTableStandardFunctions.StandardGetInitialVelocityAfterRelease;
    private ConstraintTargetPositionDelegate constraintTargetPosition = DynamicTableStandardFunctions.TargetPositionWithoutConstraint;
    private InitTargetAfterReleaseDelegate initTargetAfterRelease = DynamicTableStandardFunctions.StandardInitTargetAfterRelease;
    private InitTargetOutOfBoundsDelegate initTargetOutOfBounds = DynamicTableStandardFunctions.StandardInitTargetOutOfBounds;
    private InitTargetToPositionDelegate initTargetToPosition = DynamicTableStandardFunctions.StandardInitTargetToPosition;

    /// <summary>
    /// Set by CreateElement and ReleaseElement when they actually change a cell, so
    /// ManageCreatedElements notifies OnElementsManaged only when something changed.
    /// </summary>
    private bool wasElementManagedDuringUpdate = false;
    /// <summary>
    /// Receives table events in order of addition; Awake adds the table itself first.
    /// </summary>
    private List<DynamicTableListener> listeners = new List<DynamicTableListener>();
    private DynamicTableListenerDelegate listenersDelegate;
    #endregion

    #region Properties
    /// <summary>
    /// Кол-во столбцов в таблице.
    /// </summary>
    public int ColumnsCount { get { return columns == null ? 0 : columns.Length; } }

    /// <summary>
    /// Кол-во строк в таблице.
    /// </summary>
    public int RowsCount { get { return rows == null ? 0 : rows.Length; } }

    /// <summary>
    /// Минимальная позиция для перемещения верхнего левого угла видимой части таблицы.
    /// </summary>
    public Vector2 MinPosition { get { return Vector2.zero + MinPositionCorrect; } }

    /// <summary>
    /// Максимальная позиция для перемещения верхнего левого угла видимой части таблицы.
    /// </summary>
    public Vector2 MaxPosition
    {
        get
        {
            // With no rows or columns there is no content limit, only the correction.
            if (ColumnsCount == 0 || RowsCount == 0)
                return MaxPositionCorrect;

            // Right edge of the last column minus the visible width, and bottom edge of the last
            // row minus the visible height. Example: content 20 wide in a view 5 wide gives 15;
            // content narrower than the view gives a negative value, raised to MinPosition below.
            Vector2 maxXY = new Vector2(columnsPosition[ColumnsCount - 1] + 0.5f * columns[ColumnsCount - 1].Width - VisiblePartWidth + columns[ColumnsCount - 1].RightPadding,
                                        -rowsPosition[RowsCount - 1] - VisiblePartHeight + 0.5f * rows[RowsCount - 1].Height + rows[RowsCount - 1].BottomPadding);

            if (maxXY.x < MinPosition.x)
                maxXY.x = MinPosition.x;

            if (maxXY.y < MinPosition.y)
                maxXY.y = MinPosition.y;

            // The correction is added after the clamp, so it offsets the clamped limit.
            return maxXY + MaxPositionCorrect;
        }
    }

    /// <summary>
    /// Полный размер таблицы.
    /// </summary>
    public Vector2 Size
    {
        get
        {
            if (ColumnsCount == 0 || RowsCount == 0)
                return Vector2.zero;

            // Same edge sums as MaxPosition without subtracting the viewport: the right edge of
            // the last column and the depth of the bottom edge of the last row, paddings included.
            Vector2 size = new Vector2(columnsPosition[ColumnsCount - 1] + 0.5f * columns[ColumnsCount - 1].Width + columns[ColumnsCount - 1].RightPadding,
                              -rowsPosition[RowsCount - 1] + 0.5f * rows[RowsCount - 1].Height + rows[RowsCount - 1].BottomPadding);
            return size;
        }
    }

    /// <summary>
    /// Позиция перемещения верхнего левого угла видимой части таблицы.
    /// </summary>
    public Vector2 Position
    {
        get
        {
            return position;
        }
        set
        {
            // Kept for listeners: OnPositionChanged receives the value from before this
            // assignment.
            Vector2 oldPosition = position;
            position = value;

            // Cropping happens before any display update, so the stored value is already within
            // bounds.
            if (!AllowOutOfBounds)
                position = CropPositionToBounds(position);

            // During modification only the value is stored; EndModify later repositions everything
            // and notifies once.
            if (!isTableCurrentModified)
            {
                UpdateToCurrentPosition();
                NotifyPositionChanged(false, oldPosition);
            }
        }
    }

    /// <summary>
    /// Флаг для проверки активности анимации.
    /// </summary>
    public bool IsTargeting
    {
        get { return isTargeting; }
    }

    /// <summary>
    /// Делегат для работы с слушателями таблицы.
    /// </summary>
    public DynamicTableListenerDelegate Listeners
    {
        get
        {
            // Created once on first access and attached to this table.
            if (listenersDelegate == null)
            {
                listenersDelegate = new DynamicTableListenerDelegate();
                listenersDelegate.Attach(this);
            }

            return listenersDelegate;
        }
    }
    #endregion

    #region MonoBehaviour functions
    /// <summary>
    /// Root must exist before any element is created, since CreateElement parents elements under it
    /// and UpdateRootPosition moves it.
    /// </summary>
    public void Awake()
    {
        if (Root == null)
        {
            GameObject rootObject = new GameObject("Root");
            rootObject.transform.parent = transform;
            rootObject.transform.localPosition = Vector3.zero;
            Root = rootObject.transform;
        }

        // Registers the table as its own listener, so its virtual callbacks run along with the
        // other listeners'.
        listeners.Add(this);
    }

    /// <summary>
    /// Editor aid: red cell boundary lines when ShowDebugLines is set and a green outline of the
    /// visible part.
    /// </summary>
    public void OnDrawGizmosSelected()
    {
        base.OnDrawGizmosSelected();

        if (ShowDebugLines)
            DrawDebugLines();

        ShowVisiblePart();
    }

    /// <summary>
    /// Plays the active animation using Time.deltaTime, so it follows Time.timeScale. Example:
    /// fullTargetTime 0.5 at 0.25 s per frame applies updateTarget(0.25), then on the next frame
    /// reaches 0.5 and applies targetPosition before notifying.
    /// </summary>
    public void Update()
    {
        if (isTargeting)
        {
            bool isFinished = false;
            targetTime += Time.deltaTime;
            if (targetTime >= fullTargetTime)
            {
                targetTime = fullTargetTime;
                isFinished = true;
            }

            if (isFinished)
            {
                isTargeting = false;
                // Assigned through the Position property so the final step also updates elements,
                // Root, scroll bars and listeners.
                Position = targetPosition;
                NotifyTargetFinished();
            }
            else
                Position = updateTarget(targetTime);
        }
    }

    /// <summary>
    /// Runs for both pause and resume since the flag is not checked; a drag in progress is ended as
    /// a cancel, which starts no fling.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (isPressed && !IsTargeting)
            CancelTouch();
    }

    /// <summary>
    /// Returns every live element to its pool.
    /// </summary>
    public void OnDestroy()
    {
        ReleaseAllElements();
    }
    #endregion

    #region MenuElement functions
    /// <summary>
    /// Accepts a press only inside the touch box and while no press is active, so a second touch
    /// cannot restart a drag; moves and releases are accepted only during a press, wherever they
    /// occur.
    /// </summary>
    public override bool CheckEvent(MenuEvent e)
    {
        if (e.Type == MenuEventType.Press)
        {
            if (IsInTouchBox(e.WorldPosition.x, e.WorldPosition.y) && !isPressed)
                return true;
        }

        if (e.Type == MenuEventType.Move || e.Type == MenuEventType.Release)
        {
            if (isPressed)
                return true;
        }

        return false;
    }

    /// <summary>
    /// A release also goes through the else branch, so the last finger movement is applied by
    /// OnMove before OnRelease starts the fling.
    /// </summary>
    public override void ProcessEvent(MenuEvent e)
    {
        if (e.Type == MenuEventType.Press)
        {
            OnPress(e.WorldPosition);
        }
        else
        {
            OnMove(e.WorldPosition);
        }

        if (e.Type == MenuEventType.Release)
        {
            OnRelease(true);
        }
    }
    #endregion

    #region InitializationHelpers
    /// <summary>
    /// Статическая функция для получения текущего размера видимой части таблицы. В виде вектора Vector2.
    /// </summary>
    /// <param name="gameObject"></param>
    /// <returns></returns>
    public static Vector3 GetSizeFromVisiblePart(GameObject gameObject)
    {
        // Returns zero for an object without a DynamicTable.
        DynamicTable table = gameObject.GetComponent<DynamicTable>();
        if (table == null)
            return Vector3.zero;
        return new Vector3(table.VisiblePartWidth, table.VisiblePartHeight, 0f);
    }

    /// <summary>
    /// Статическая функция для получения текущего центра видимой части таблицы.
    /// </summary>
    /// <param name="gameObject"></param>
    /// <returns></returns>
    public static Vector3 GetCenterFromVisiblePart(GameObject gameObject)
    {
        // The visible part hangs right and down from the transform, so its centre is half the
        // width right and half the height down; without a table the plain transform position is
        // returned.
        DynamicTable table = gameObject.GetComponent<DynamicTable>();
        Vector3 center = gameObject.transform.position;
        if (table != null)
            center += new Vector3(0.5f * table.VisiblePartWidth, -0.5f * table.VisiblePartHeight, 0f);
        return center;
    }

    /// <summary>
    /// Статическая функция для изменения размеров видимой части таблицы.
    /// </summary>
    /// <param name="objectToResize"></param>
    /// <param name="relativeChange"></param>
    /// <param name="axis"></param>
    public static Vector3 ResizeVisiblePart(GameObject objectToResize, Vector3 relativeChange, params Axis[] axis)
    {
        // Multiplies only the listed axes into the factor; other components stay 1. Example:
        // relativeChange (2, 3, 4) with Axis.X gives (2, 1, 1), doubling VisiblePartWidth and
        // leaving the height; the Z factor is returned but not applied to the table.
        Vector3 currentChange = Vector3.one;
        foreach (Axis ax in axis)
        {
            switch (ax)
            {
                case Axis.X: currentChange.x *= relativeChange.x; break;
                case Axis.Y: currentChange.y *= relativeChange.y; break;
                case Axis.Z: currentChange.z *= relativeChange.z; break;
            }
        }

        DynamicTable table = objectToResize.GetComponent<DynamicTable>();
        if (table != null)
        {
            table.VisiblePartWidth = table.VisiblePartWidth * currentChange.x;
            table.VisiblePartHeight = table.VisiblePartHeight * currentChange.y;
        }

        return currentChange;
    }
    #endregion

    #region Callbacks
    /// <summary>
    /// Default listener callbacks do nothing; the table receives them through its own entry in
    /// listeners, so subclasses override only those they need.
    /// </summary>
    public virtual void OnAttach(DynamicTable table)
    {
    }

    public virtual void OnDetach(DynamicTable table)
    {
    }

    public virtual void BeforeElementCreated(int columnIndex, int rowIndex, DynamicTableElementData elementData)
    {
    }

    public virtual void AfterElementCreated(int columnIndex, int rowIndex, DynamicTableElementData elementData, DynamicTableElement element)
    {
    }

    public virtual void BeforeElementReleased(int columnIndex, int rowIndex, DynamicTableElementData elementData, DynamicTableElement element)
    {
    }

    public virtual void AfterElementReleased(int columnIndex, int rowIndex, DynamicTableElementData elementData)
    {
    }

    public virtual void OnElementsManaged()
    {
    }

    /// <summary>
    /// changeAfterModifyTable is true only for the call made by EndModify; the Position setter
    /// passes false.
    /// </summary>
    public virtual void OnPositionChanged(bool changeAfterModifyTable, Vector2 oldPosition)
    {
    }

    public virtual void OnScrollBarXAttached(GameObject scroll, float minPositionX, float maxPositionX, float yPosition, float height)
    {
    }

    public virtual void OnScrollBarXDetached(GameObject scroll)
    {
    }

    public virtual void OnScrollBarYAttached(GameObject scroll, float minPositionY, float maxPositionY, float xPosition, float width)
    {
    }

    public virtual void OnScrollBarYDetached(GameObject scroll)
    {
    }

    public virtual void OnPressed(Vector3 position)
    {
    }

    public virtual void OnReleased(Vector3 position)
    {
    }

    /// <summary>
    /// Called after each animation is configured, with its final position, duration and per-frame
    /// position function.
    /// </summary>
    public virtual void OnTargetStarted(Vector3 targetPosition, float targetTime, UpdateTargetDelegate updateTarget)
    {
    }

    public virtual void OnTargetCancelled()
    {
    }

    public virtual void OnTargetFinished()
    {
    }
    #endregion

    #region PublicFunctions
    /// <summary>
    /// Перед серией манипуляций со столбцами и строками необходимо вызывать эту функцию,
    /// чтобы не производить пересчет позиций и расположения пула для каждой манипуляции.
    /// После проведения необходимых манипуляций необходимо вызвать EndModify для пересчета позиции 
    /// и обновления состояния таблицы.
    /// </summary>
    public void StartModify()
    {
        // All elements go back to their pools first, so edits made before EndModify act on data
        // only and EndModify recreates whatever is visible.
        ReleaseAllElements();
        isTableCurrentModified = true;
        wasElementPositioned = false;
        positionBeforeEdit = position;
    }

    /// <summary>
    /// После проведения необходимых манипуляций необходимо вызвать эту функцию для пересчета позиции 
    /// и обновления состояния таблицы.
    /// </summary>
    public void EndModify()
    {
        // Order matters: the flag is cleared first so the Position setter and data setters behave
        // normally again; centring shifts and cell positions are rebuilt before the scroll bars,
        // which read MaxPosition and Size, and before elements are created and placed.
        isTableCurrentModified = false;
        UpdateAllRowsAndColumnsInternalData();
        RecalculateAllPositions();
        InitializeScrollBarX();
        InitializeScrollBarY();
        UpdateToCurrentPosition(true);
        NotifyPositionChanged(true, positionBeforeEdit);
    }

    /// <summary>
    /// Изменить размер таблицы.
    /// </summary>
    /// <param name="columnsCount"></param>
    /// <param name="rowsCount"></param>
    public void SetDimension(int columnsCount, int rowsCount)
    {
        // Old counts are read before resizing, since the loops below use them to tell kept cells
        // from new ones.
        int currentColumnsCount = ColumnsCount;
        int currentRowsCount = RowsCount;

        //изменим размер массива столбцов
        if (columns == null)
            columns = new ColumnData[columnsCount];
        else if (currentColumnsCount != columnsCount)
            columns = ArrayExtender.Resize(columns, columnsCount);
        // Position arrays are replaced with zeros; they hold no valid positions until
        // RecalculateAllPositions, which EndModify runs.
        columnsPosition = new float[columnsCount];

        // Only added columns get fresh default ColumnData (zero width, no padding); kept columns
        // keep their settings.
        for (int i = currentColumnsCount; i < columnsCount; ++i)
            columns[i] = new ColumnData();

        //изменим размер массива строк
        if (rows == null)
            rows = new RowData[rowsCount];
        else if (currentRowsCount != rowsCount)
            rows = ArrayExtender.Resize(rows, rowsCount);

        for (int i = currentRowsCount; i < rowsCount; ++i)
            rows[i] = new RowData();
        rowsPosition = new float[rowsCount];

        //изменим размер массива данных
        DynamicTableElementData[][] newData = new DynamicTableElementData[columnsCount][];
        // The new data grid keeps cells inside both the old and new dimensions and leaves the rest
        // null. Example: 3x2 resized to 2x4 keeps columns 0-1, rows 0-1.
        for (int i = 0; i < columnsCount; ++i)
        {
            newData[i] = new DynamicTableElementData[rowsCount];
            for (int j = 0; j < rowsCount; ++j)
            {
                if (i < currentColumnsCount && j < currentRowsCount)
                    newData[i][j] = data[i][j];
                else
                    newData[i][j] = null;
            }
        }
        data = newData;

        //изменим размер массивов элементов и их позиций
        DynamicTableElement[][] newElements = new DynamicTableElement[columnsCount][];
        for (int i = 0; i < columnsCount; ++i)
        {
            newElements[i] = new DynamicTableElement[rowsCount];
            for (int j = 0; j < rowsCount; ++j)
            {
                if (i < currentColumnsCount && j < currentRowsCount)
                {
                    newElements[i][j] = elements[i][j];
                }
                else
                {
                    newElements[i][j] = null;
                    ReleaseElement(i, j);
                }
            }
        }
        elements = newElements;

        // Cached local positions follow the same keep-or-zero rule.
        Vector3[][] newElementsLocalPositions = new Vector3[columnsCount][];
        for (int i = 0; i < columnsCount; ++i)
        {
            newElementsLocalPositions[i] = new Vector3[rowsCount];
            for (int j = 0; j < rowsCount; ++j)
            {
                if (i < currentColumnsCount && j < currentRowsCount)
                    newElementsLocalPositions[i][j] = elementsLocalPositions[i][j];
                else
                    newElementsLocalPositions[i][j] = Vector3.zero;
            }
        }
        elementsLocalPositions = newElementsLocalPositions;
    }

    /// <summary>
    /// Получить настройки столбца. (В режиме isTableCurrentModified возвращает ссылку на текущие настройки столбца)
    /// </summary>
    /// <param name="columnIndex"></param>
    /// <returns></returns>
    public ColumnData GetColumnData(int columnIndex)
    {
        // Outside modification a clone is returned, so changes must go back through SetColumnData;
        // that setter diffs the stored object against the new one, and in-place edits of a shared
        // reference would leave nothing to diff.
        if (isTableCurrentModified)
            return columns[columnIndex];
        else
            return columns[columnIndex].Clone();
    }

    /// <summary>
    /// Установить настройки столбца. (При вызове с isTableCurrentModified = false производит пересчет всей таблицы, может быть медленно)
    /// </summary>
    /// <param name="data"></param>
    /// <param name="columnIndex"></param>
    public void SetColumnData(int columnIndex, ColumnData data)
    {
        // The old object is kept to compute deltas; the new object is stored as given, not copied.
        ColumnData currentData = columns[columnIndex];
        columns[columnIndex] = data;
        if (!isTableCurrentModified)
        {
            // Width and padding deltas patch the cached positions of this and later columns
            // without a full recompute.
            if (currentData.Width != data.Width)
                UpdateColumnWidth(columnIndex, currentData.Width, data.Width);

            if ((currentData.LeftPadding != data.LeftPadding) || (currentData.RightPadding != data.RightPadding))
                UpdateColumnPadding(columnIndex, currentData.LeftPadding, currentData.RightPadding, data.LeftPadding, data.RightPadding);

            // Its own centring shift is recomputed, and so are those of centred rows, since row
            // centring sums column widths and paddings.
            UpdateInternalColumnData(columnIndex);
            UpdateNecessaryInternalRowsData();
            // Refreshes the visible range, Root and the bars; a width change has already done this
            // once inside UpdateColumnWidth.
            UpdateToCurrentPosition();
        }
    }

    /// <summary>
    /// Получить настройки строки (В режиме isTableCurrentModified возвращает ссылку на текущие настройки строки)
    /// </summary>
    /// <param name="columnIndex"></param>
    /// <returns></returns>
    public RowData GetRowData(int rowIndex)
    {
        if (isTableCurrentModified)
            return rows[rowIndex];
        else
            return rows[rowIndex].Clone();
    }

    /// <summary>
    /// Установить настройки строки. (При вызове с isTableCurrentModified = false производит пересчет всей таблицы, может быть медленно)
    /// </summary>
    /// <param name="data"></param>
    /// <param name="columnIndex"></param>
    public void SetRowData(int rowIndex, RowData data)
    {
        // Mirror of SetColumnData: height and padding deltas patch rowsPosition, then this row's
        // shift and every centred column's shift are refreshed, because column centring sums row
        // heights and paddings.
        RowData currentData = rows[rowIndex];
        rows[rowIndex] = data;
        if (!isTableCurrentModified)
        {
            if (currentData.Height != data.Height)
                UpdateRowHeight(rowIndex, currentData.Height, data.Height);

            if ((currentData.TopPadding != data.TopPadding) || (currentData.BottomPadding != data.BottomPadding))
                UpdateRowPadding(rowIndex, currentData.TopPadding, currentData.BottomPadding, data.TopPadding, data.BottomPadding);

            UpdateInternalRowData(rowIndex);
            UpdateNecessaryInternalColumnsData();
            UpdateToCurrentPosition();
        }
    }

    /// <summary>
    /// Установить настройки ячейки.
    /// </summary>
    /// <param name="columnIndex"></param>
    /// <param name="rowIndex"></param>
    /// <param name="cell"></param>
    public void SetCellData(int columnIndex, int rowIndex, DynamicTableElementData data)
    {
        // The old data is kept so UpdateCellData can check whether the existing element can be
        // reused for the new data.
        DynamicTableElementData oldData = this.data[columnIndex][rowIndex];
        this.data[columnIndex][rowIndex] = data;
        if (!isTableCurrentModified)
            UpdateCellData(oldData, data, columnIndex, rowIndex);
    }

    /// <summary>
    /// Получить настройки ячейки.
    /// </summary>
    /// <param name="columnIndex"></param>
    /// <param name="rowIndex"></param>
    /// <returns></returns>
    public DynamicTableElementData GetCellData(int columnIndex, int rowIndex)
    {
        // Indices past the grid return null instead of throwing; negative indices are not checked.
        if (data != null && columnIndex < data.Length && rowIndex < data[columnIndex].Length)
            return data[columnIndex][rowIndex];
        return null;
    }

    /// <summary>
    /// Получить размер ячейки.
    /// </summary>
    /// <param name="columnIndex"></param>
    /// <param name="rowIndex"></param>
    /// <returns></returns>
    public Vector2 GetCellSize(int columnIndex, int rowIndex)
    {
        // Goes through the getters, so outside modification it clones both records to read two
        // numbers.
        return new Vector2(GetColumnData(columnIndex).Width, GetRowData(rowIndex).Height);
    }

    /// <summary>
    /// Получить элемент из указанной ячейки.
    /// </summary>
    /// <param name="columnIndex"></param>
    /// <param name="rowIndex"></param>
    /// <returns></returns>
    public DynamicTableElement GetCellElement(int columnIndex, int rowIndex)
    {
        if (elements != null && columnIndex < elements.Length && rowIndex < elements[columnIndex].Length)
            return elements[columnIndex][rowIndex];
        return null;
    }

    /// <summary>
    /// Обменивает данные и элементы между указанными ячейками
    /// </summary>
    /// <param name="columnIndex1"></param>
    /// <param name="rowIndex1"></param>
    /// <param name="columnIndex2"></param>
    /// <param name="rowIndex2"></param>
    public void SwapData(int columnIndex1, int rowIndex1, int columnIndex2, int rowIndex2, bool positionElements = true)
    {
        // Data and elements move together, so a live element keeps showing its own data; with
        // positionElements each non-null element is re-aligned to its new cell.
        var temp = data[columnIndex1][rowIndex1];
        data[columnIndex1][rowIndex1] = data[columnIndex2][rowIndex2];
        data[columnIndex2][rowIndex2] = temp;

        var tempElement = elements[columnIndex1][rowIndex1];
        elements[columnIndex1][rowIndex1] = elements[columnIndex2][rowIndex2];
        elements[columnIndex2][rowIndex2] = tempElement;

        if (positionElements)
        {
            if (elements[columnIndex1][rowIndex1] != null)
                UpdateElementLocalPosition(columnIndex1, rowIndex1);
            if (elements[columnIndex2][rowIndex2] != null)
                UpdateElementLocalPosition(columnIndex2, rowIndex2);
        }
    }

    /// <summary>
    /// Запускает анимацию приближения к указанной позиции.
    /// </summary>
    /// <param name="position"></param>
    public void TargetToPosition(Vector2 position, ActionDelegate onFinish = null, ActionDelegate onCancel = null)
    {
        // The previous animation's cancel callback and OnTargetCancelled fire before the new
        // callbacks are stored, so onCancel belongs only to this animation.
        NotifyTargetCancelled();
        isTargeting = true;
        targetTime = 0f;
        onTargetFinished = onFinish;
        onTargetCanceled = onCancel;
        // The init delegate gets FullPositionConstraint, so the destination can be cropped to
        // bounds and then passed through the user constraint.
        initTargetToPosition(this, position, FullPositionConstraint, out targetPosition, out fullTargetTime, out updateTarget);
        NotifyTargetStarted();
    }

    /// <summary>
    /// Please do NOT call anything besides NotifyWhenAnchored in this function.
    /// </summary>
    /// <param name="onAnchor"></param>
    public void NotifyWhenAnchored(ActionDelegate<DynamicTable> onAnchor)
    {
        // A null callback is ignored; when the table is idle it runs at once, otherwise it waits
        // for the next NotifyTargetFinished.
        if (onAnchor == null)
            return;

        if (!IsTargeting && !isPressed)
            onAnchor(this);
        else
            this.onAnchor.Add(onAnchor);
    }

    /// <summary>
    /// Forces a full pass: every element is released and the visible ones are recreated.
    /// </summary>
    public void ManageCreatedElements()
    {
        ManageCreatedElements(true);
    }

    /// <summary>
    /// Makes the touch box cover the visible rectangle, with its X/Y at the rectangle's midpoint,
    /// half the width right and half the height down.
    /// </summary>
    public void FitTouchboxToVisiblePart()
    {
        TouchBoxX = 0.5f * VisiblePartWidth;
        TouchBoxY = -0.5f * VisiblePartHeight;
        TouchBoxWidth = VisiblePartWidth;
        TouchBoxHeight = VisiblePartHeight;
        OnTouchboxChanged();
    }
    #endregion

    #region Setters
    /// <summary>
    /// Устанавливает делегат для расчета параметра для выхода Anchor за рамки таблицы.
    /// </summary>
    /// <param name="factor"></param>
    public void SetOutOfBoundsSwipeFactor(SwipeParameterDelegate factor)
    {
        outOfBoundsSwipeFactor = factor;
    }

    /// <summary>
    /// Устанавливает делегат для расчета скорости после того, как таблица была выпущена.
    /// </summary>
    /// <param name="getVelocity"></param>
    public void SetVelocityGetterAfterRelease(GetVelocityAfterReleaseDelegate getVelocity)
    {
        getVelocityAfterRelease = getVelocity;
    }

    /// <summary>
    /// Устанавливает делегат для определения условий на конечную позицию.
    /// </summary>
    /// <param name="constraint"></param>
    public void SetTargetPositionConstraint(ConstraintTargetPositionDelegate constraint)
    {
        constraintTargetPosition = constraint;
    }

    /// <summary>
    /// Устанавливает делегаты для настройки анимации.
    /// </summary>
    /// <param name="initAfterRelease"></param>
    /// <param name="initOutOfBounds"></param>
    /// <param name="initTargetToPosition"></param>
    public void SetTargetAlgorithm(InitTargetAfterReleaseDelegate initAfterRelease, InitTargetOutOfBoundsDelegate initOutOfBounds, InitTargetToPositionDelegate initTargetToPosition)
    {
        // A null argument keeps the current delegate, so one stage can be replaced alone.
        if (initAfterRelease != null)
            this.initTargetAfterRelease = initAfterRelease;

        if (initOutOfBounds != null)
            this.initTargetOutOfBounds = initOutOfBounds;

        if (initTargetToPosition != null)
            this.initTargetToPosition = initTargetToPosition;
    }
    #endregion

    #region InternalFunctions
    /// <summary>
    /// Выход позиции за границы таблицы.
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    public bool IsPositionOutOfBounds(Vector2 position)
    {
        // MaxPosition is recomputed from cached positions on each read, so it is read once into a
        // local.
        Vector2 minPosition = MinPosition;
        Vector2 maxPosition = MaxPosition;
        return (position.x < minPosition.x || position.x > maxPosition.x || position.y < minPosition.y || position.y > maxPosition.y);
    }

    /// <summary>
    /// Обрезает позицию, чтобы она попадала в границы таблицы.
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    public Vector2 CropPositionToBounds(Vector2 position)
    {
        Vector2 minPosition = MinPosition;
        Vector2 maxPosition = MaxPosition;
        // With AllowAnchorOutOfBounds the position is returned unchanged, so animations may also
        // end outside the bounds.
        if (!AllowAnchorOutOfBounds)
        {
            position.x = MathHelper.Bound(position.x, minPosition.x, maxPosition.x);
            position.y = MathHelper.Bound(position.y, minPosition.y, maxPosition.y);
        }
        return position;
    }

    /// <summary>
    /// Задание условия на конечную позицию.
    /// </summary>
    /// <param name="table"></param>
    /// <param name="position"></param>
    /// <returns></returns>
    public Vector2 FullPositionConstraint(DynamicTable table, Vector2 position)
    {
        // The table argument is not used; bounds come from this instance. Cropping runs before the
        // user constraint, so the constraint sees an in-bounds position unless anchoring out of
        // bounds is allowed.
        position = CropPositionToBounds(position);
        position = constraintTargetPosition(this, position);
        return position;
    }

    /// <summary>
    /// Позиция ячейки в системе координаты таблицы.
    /// </summary>
    /// <param name="columnIndex"></param>
    /// <param name="rowIndex"></param>
    /// <returns></returns>
    public Vector2 GetCellPosition(int columnIndex, int rowIndex)
    {
        // Returns the cell centre with y flipped positive, i.e. distance down from the content's
        // top edge, unlike GetCellWorldPosition.
        return new Vector2(columnsPosition[columnIndex], -rowsPosition[rowIndex]);
    }

    /// <summary>
    /// Позиция ячейки в мировой системе координат.
    /// </summary>
    /// <param name="columnIndex"></param>
    /// <param name="rowIndex"></param>
    /// <returns></returns>
    public Vector3 GetCellWorldPosition(int columnIndex, int rowIndex)
    {
        // rowsPosition is already negative, so adding it to Root gives a point below Root's origin
        // at the cell centre.
        return Root.position + new Vector3(columnsPosition[columnIndex], rowsPosition[rowIndex], 0f);
    }

    /// <summary>
    /// Задает объект для горизонтального индикатора скролла.
    /// </summary>
    /// <param name="scroll"></param>
    public void SetScrollBarX(GameObject scroll, float minPositionX = 0, float maxPositionX = 0, float yPosition = 0, float height = 0)
    {
        // Passing null detaches: listeners get the old bar object, then the reference is dropped.
        if (scroll == null)
        {
            if (scrollBarX != null)
            {
                for(int i = 0; i < listeners.Count; ++i)
                    listeners[i].OnScrollBarXDetached(scrollBarX.BarObject);
            }
            scrollBarX = null;
            return;
        }

        scrollBarX = new ScrollBar();
        scrollBarX.BarObject = scroll;
        scrollBarX.PositionForMin = minPositionX;
        scrollBarX.PositionForMax = maxPositionX;
        scrollBarX.PerpendicularPosition = yPosition;
        scrollBarX.Thickness = height;

        // During modification the derived sizes are left to EndModify, which initialises both
        // bars.
        if (!isTableCurrentModified)
        {
            InitializeScrollBarX();
            UpdateScrollBarX();
        }

        for (int i = 0; i < listeners.Count; ++i)
            listeners[i].OnScrollBarXAttached(scroll, minPositionX, maxPositionX, yPosition, height);
    }

    /// <summary>
    /// Задает объект для вертикального индикатора скролла.
    /// </summary>
    /// <param name="scroll"></param>
    public void SetScrollBarY(GameObject scroll, float minPositionY = 0, float maxPositionY = 0, float xPosition = 0, float width = 0)
    {
        if (scroll == null)
        {
            if (scrollBarY != null)
            {
                for (int i = 0; i < listeners.Count; ++i)
                    listeners[i].OnScrollBarYDetached(scrollBarY.BarObject);
            }
            scrollBarY = null;
            return;
        }

        scrollBarY = new ScrollBar();
        scrollBarY.BarObject = scroll;
        scrollBarY.PositionForMin = minPositionY;
        scrollBarY.PositionForMax = maxPositionY;
        scrollBarY.PerpendicularPosition = xPosition;
        scrollBarY.Thickness = width;

        if (!isTableCurrentModified)
        {
            InitializeScrollBarY();
            UpdateScrollBarY();
        }

        for (int i = 0; i < listeners.Count; ++i)
            listeners[i].OnScrollBarYAttached(scroll, minPositionY, maxPositionY, xPosition, width);
    }

    /// <summary>
    /// Принудительная остановка перемещения.
    /// </summary>
    public void CancelTouch()
    {
        // Release without a fling: only the return-to-bounds animation can start, and
        // NotifyTargetFinished runs so finish and anchor callbacks are not left waiting.
        OnRelease(false);
    }

    /// <summary>
    /// Получить ближайшую ячейку к указанной позиции. isInsideTable см. ниже.
    /// </summary>
    /// <param name="worldPosition"></param>
    /// <param name="columnIndex"></param>
    /// <param name="rowIndex"></param>
    /// <param name="isInsideTable">Если позиция находится в таблице, то функция возвращает ближайшую ячейку к указанной позиции в мировых координатах и true.
    /// Если позиция находится вне таблицы, то функция спроецирует ее на другой конец таблицы и вернет ячейку в этом конце и false.</param>
    public void GetNearestCell(Vector3 worldPosition, out int columnIndex, out int rowIndex, out bool isInsideTable)
    {
        // With no cells both indices are -1.
        if (ColumnsCount == 0 || RowsCount == 0)
        {
            columnIndex = -1;
            rowIndex = -1;
            isInsideTable = false;
            return;
        }

        // Offset from Root, with y then flipped so both axes grow away from the content's top-left
        // corner.
        Vector3 p = worldPosition - Root.position;
        Vector2 sizeOnRegularGrid = new Vector2(columnsPosition[ColumnsCount - 1] + 0.5f * columns[ColumnsCount - 1].Width + columns[ColumnsCount - 1].RightPadding,
                                                -rowsPosition[RowsCount - 1] + 0.5f * rows[RowsCount - 1].Height + rows[RowsCount - 1].BottomPadding);
        p.y *= -1f;

        // Inside means within [0, width] x [0, height] of the padded content.
        isInsideTable = p.x >= 0 && p.x <= sizeOnRegularGrid.x && p.y >= 0f && p.y <= sizeOnRegularGrid.y;

        rowIndex = 0;
        columnIndex = 0;
        if (isInsideTable)
        {
            columnIndex = GetFirstColumnOnRelativePosition(p.x);
            rowIndex = GetFirstRowOnRelativePosition(p.y);
        }
        else
        {
            // Outside, each axis clamps separately: for example p = (-3, 5), with 5 inside the
            // height, gives column 0 and the row that covers y = 5.
            if (p.x <= 0)
                columnIndex = 0;
            else if (p.x >= sizeOnRegularGrid.x)
                columnIndex = ColumnsCount - 1;
            else
                columnIndex = GetFirstColumnOnRelativePosition(p.x);

            if (p.y <= 0)
                rowIndex = 0;
            else if (p.y >= sizeOnRegularGrid.y)
                rowIndex = RowsCount - 1;
            else
                rowIndex = GetFirstRowOnRelativePosition(p.y);
        }
    }

    /// <summary>
    /// delta is the column's full span; the new column's own centre is set inside
    /// InsertColumnToInternalArrays, and only columns after it move. Example: width 4 with paddings
    /// 1 and 1 at index 1 shifts the old columns 1 and up right by 6.
    /// </summary>
    public void InsertColumn(int columnIndex, ColumnData columnData)
    {
        float delta = columnData.Width + columnData.LeftPadding + columnData.RightPadding;
        InsertColumnToInternalArrays(columnIndex, columnData);
        ShiftColumns(columnIndex + 1, delta);
        InitializeScrollBarX();
        InitializeScrollBarY();
        UpdateToCurrentPosition(true);
    }

    /// <summary>
    /// The inserted row's own centre is computed during insertion. Only the rows after it are
    /// pushed down by its full span.
    /// </summary>
    public void InsertRow(int rowIndex, RowData rowData)
    {
        // Example: TopPadding 1, Height 4, BottomPadding 1 give delta 6, so every later
        // rowsPosition drops by 6.
        float delta = rowData.TopPadding + rowData.Height + rowData.BottomPadding;
        InsertRowToInternalArrays(rowIndex, rowData);
        ShiftRows(rowIndex + 1, delta);
        InitializeScrollBarX();
        InitializeScrollBarY();
        UpdateToCurrentPosition(true);
    }

    /// <summary>
    /// The span is read and the column's elements go back to their pools before its arrays
    /// disappear.
    /// </summary>
    public void RemoveColumn(int columnIndex)
    {
        float delta = columns[columnIndex].LeftPadding + columns[columnIndex].Width + columns[columnIndex].RightPadding;
        for (int i = 0; i < RowsCount; ++i)
            ReleaseElement(columnIndex, i);
        RemoveColumnFromInternalArrays(columnIndex);
        // After removal the following column sits at columnIndex, so the shift starts there.
        ShiftColumns(columnIndex, -delta);
        InitializeScrollBarX();
        InitializeScrollBarY();
        UpdateToCurrentPosition(true);
        // Ends any press as a cancel.
        OnRelease(false);
    }

    public void RemoveRow(int rowIndex)
    {
        float delta = rows[rowIndex].TopPadding + rows[rowIndex].Height + rows[rowIndex].BottomPadding;
        for (int i = 0; i < ColumnsCount; ++i)
            ReleaseElement(i, rowIndex);
        RemoveRowFromInternalArrays(rowIndex);
        ShiftRows(rowIndex, -delta);
        InitializeScrollBarX();
        InitializeScrollBarY();
        UpdateToCurrentPosition(true);
        OnRelease(false);
    }

    /// <summary>
    /// Duplicates are ignored; OnAttach runs only for a new entry.
    /// </summary>
    public void AddListener(DynamicTableListener listener)
    {
        if (!listeners.Contains(listener))
        {
            listeners.Add(listener);
            listener.OnAttach(this);
        }
    }

    public void RemoveListeners<T>() where T : DynamicTableListener
    {
        RemoveListeners((listener) => listener is T);
    }

    public void RemoveListeners(Predicate<DynamicTableListener> predicate)
    {
        // --i compensates for the shift after removal, so the entry moved into slot i is tested
        // too.
        for (int i = 0; i < listeners.Count; ++i)
            if (predicate(listeners[i]))
            {
                RemoveListener(listeners[i]);
                --i;
            }
    }

    public void RemoveListener(DynamicTableListener listener)
    {
        if (listeners.Remove(listener))
        {
            listener.OnDetach(this);
        }
    }

    /// <summary>
    /// Releases elements and nulls every data cell; dimensions, sizes, positions, centring shifts
    /// and the scroll position stay.
    /// </summary>
    public void Clear()
    {
        ReleaseAllElements();
        for (int i = 0; i < ColumnsCount; ++i)
            for (int j = 0; j < RowsCount; ++j)
                data[i][j] = null;
    }

    public void ClearRowsPaddings()
    {
        ClearRowsPaddings(true);
    }

    /// <summary>
    /// With firstAndLast false the loop runs from 1 to RowsCount - 2, keeping the first and last
    /// rows' paddings; for example 5 rows clears rows 1, 2 and 3. Each row goes through SetRowData,
    /// so outside modification every change recomputes positions.
    /// </summary>
    public void ClearRowsPaddings(bool firstAndLast)
    {
        int start = firstAndLast ? 0 : 1;
        for (int i = start; i < RowsCount - start; ++i)
        {
            RowData rowData = GetRowData(i);
            rowData.BottomPadding = 0f;
            rowData.TopPadding = 0f;
            SetRowData(i, rowData);
        }
    }

    public void ClearColumnsPaddings()
    {
        ClearColumnsPaddings(true);
    }

    public void ClearColumnsPaddings(bool firstAndLast)
    {
        int start = firstAndLast ? 0 : 1;
        for (int i = start; i < ColumnsCount - start; ++i)
        {
            ColumnData columnData = GetColumnData(i);
            columnData.LeftPadding = 0f;
            columnData.RightPadding = 0f;
            SetColumnData(i, columnData);
        }
    }

    /// <summary>
    /// Stops the animation where it is with no cancel or finish notification; queued anchor
    /// callbacks stay queued.
    /// </summary>
    public void CancelSwipe()
    {
        isTargeting = false;
    }

    public void GetCurrentlyCreatedElements(out List<DynamicTableElement> elements, out List<DynamicTableElementData> data)
    {
        List<int> ci, ri;
        GetCurrentlyCreatedElements(out elements, out data, out ci, out ri);
    }

    public void GetCurrentlyCreatedElements(out List<DynamicTableElement> elements, out List<DynamicTableElementData> data, out List<int> columnIndices, out List<int> rowIndices)
    {
        // Capacity is the size of the cached visible range, raised to 1 when the product is not
        // positive.
        int capacity = (lastVisibleColumn - firstVisibleColumn + 1) * (lastVisibleRow - firstVisibleRow + 1);
        if (capacity <= 0)
            capacity = 1;
        elements = new List<DynamicTableElement>(capacity);
        data = new List<DynamicTableElementData>(capacity);
        columnIndices = new List<int>(capacity);
        rowIndices = new List<int>(capacity);
        // Scans only the cached visible range, where elements can exist; the order is column by
        // column.
        for (int i = firstVisibleColumn; i <= lastVisibleColumn; ++i)
            for (int j = firstVisibleRow; j <= lastVisibleRow; ++j)
                if (this.elements[i][j] != null)
                {
                    elements.Add(this.elements[i][j]);
                    data.Add(this.data[i][j]);
                    columnIndices.Add(i);
                    rowIndices.Add(j);
                }
    }

    public List<DynamicTableElement> GetCurrentlyCreatedElements()
    {
        int capacity = (lastVisibleColumn - firstVisibleColumn + 1) * (lastVisibleRow - firstVisibleRow + 1);
        if (capacity <= 0)
            capacity = 1;
        List<DynamicTableElement> result = new List<DynamicTableElement>(capacity);
        for (int i = firstVisibleColumn; i <= lastVisibleColumn; ++i)
            for (int j = firstVisibleRow; j <= lastVisibleRow; ++j)
                if (elements[i][j] != null)
                    result.Add(elements[i][j]);
        return result;
    }

    /// <summary>
    /// Column-major search: the first match by column, then by row, is returned; null cells are
    /// skipped before the predicate is called.
    /// </summary>
    public void FindCellData(Predicate<DynamicTableElementData> predicate, out bool found, out int columnIndex, out int rowIndex)
    {
        columnIndex = -1;
        rowIndex = -1;
        found = false;
        for (int i = 0; i < ColumnsCount; ++i)
            for (int j = 0; j < RowsCount; ++j)
            {
                if (data[i][j] != null && predicate(data[i][j]))
                {
                    columnIndex = i;
                    rowIndex = j;
                    found = true;
                    return;
                }
            }
    }

    public void FindAllCellData(Predicate<DynamicTableElementData> predicate, out List<int> columnIndices, out List<int> rowIndices)
    {
        columnIndices = new List<int>();
        rowIndices = new List<int>();
        for (int i = 0; i < ColumnsCount; ++i)
            for (int j = 0; j < RowsCount; ++j)
                if (data[i][j] != null && predicate(data[i][j]))
                {
                    columnIndices.Add(i);
                    rowIndices.Add(j);
                }
    }

    public void ReinitializeElements()
    {
        // The guard keeps the cached visible range from indexing past arrays whose shape may have
        // changed since it was stored.
        for (int i = firstVisibleColumn; i <= lastVisibleColumn; ++i)
            for (int j = firstVisibleRow; j <= lastVisibleRow; ++j)
            {
                bool isInitialized = elements != null && elements.Length > 0 && i < elements.Length && elements[i].Length > 0 && j < elements[i].Length;
                if (isInitialized && elements[i][j] != null)
                {
                    elements[i][j].Reinitialize();
                }
            }
    }

    /// <summary>
    /// Быстрая инициализация таблицы с регулярной сеткой одинакового размера для всех ячеек без padding.
    /// </summary>
    /// <param name="columnsCount"></param>
    /// <param name="rowsCount"></param>
    public void InitializeRegularGrid(int columnsCount, int rowsCount, float columnWidth, float rowHeight)
    {
        // Every row and column then gets the same size and zero padding through the regular
        // getters and setters.
        SetDimension(columnsCount, rowsCount);

        for (int i = 0; i < RowsCount; ++i)
        {
            RowData rowData = GetRowData(i);
            rowData.Height = rowHeight;
            rowData.TopPadding = 0f;
            rowData.BottomPadding = 0f;
            SetRowData(i, rowData);
        }

        for (int i = 0; i < ColumnsCount; ++i)
        {
            ColumnData columnData = GetColumnData(i);
            columnData.Width = columnWidth;
            columnData.LeftPadding = 0f;
            columnData.RightPadding = 0f;
            SetColumnData(i, columnData);
        }
    }

    public Vector3 GetElementLocalPosition(int columnIndex, int rowIndex)
    {
        return elementsLocalPositions[columnIndex][rowIndex];
    }
    #endregion

    #region ScrollBarFunctions
    /// <summary>
    /// Инициализация индикаторов скролла.
    /// </summary>
    private void InitializeScrollBarX()
    {
        // Depends on current positions and VisiblePartWidth, so it reruns after every structural
        // change.
        if (scrollBarX == null || scrollBarX.BarObject == null)
            return;

        scrollBarX.BarObject.transform.parent = transform;
        // Bar length is the visible share of the content: visible 5 and total 20 give 5 * 5 / 20 =
        // 1.25. With almost nothing to scroll the bar spans the whole width.
        if (MaxPosition.x > 0.01f)
            scrollBarX.FullBarSize = VisiblePartWidth * VisiblePartWidth / Size.x;
        else
            scrollBarX.FullBarSize = VisiblePartWidth;
        // Full size (percent 1) is applied before measuring, so ScrollRangeSize below subtracts
        // the in-bounds bar size.
        SetScrollBarXSize(1f);
        scrollBarX.BarObject.transform.position = transform.position + new Vector3(0f, scrollBarX.PerpendicularPosition * VisiblePartHeight, -1f);
        // The bar is shown only when shorter than 95% of the view, so it hides when the content
        // nearly fits.
        scrollBarX.BarObject.GetComponent<Renderer>().enabled = (scrollBarX.FullBarSize >= 0f && scrollBarX.FullBarSize < 0.95f * VisiblePartWidth);
        // Area length is the min-max fraction span times the visible width, and the range centre
        // is the midpoint of that span.
        scrollBarX.ScrollAreaSize = new Vector3((scrollBarX.PositionForMax - scrollBarX.PositionForMin) * VisiblePartWidth, 0f, 1f);
        scrollBarX.ScrollRangeSize = scrollBarX.ScrollAreaSize - PositionHelper.GetSize(scrollBarX.BarObject);
        scrollBarX.ScrollRangeCenter = new Vector3(0.5f * (scrollBarX.PositionForMin + scrollBarX.PositionForMax) * VisiblePartWidth, 0f, 1f);
    }

    /// <summary>
    /// Инициализация индикаторов скролла.
    /// </summary>
    private void InitializeScrollBarY()
    {
        if (scrollBarY == null || scrollBarY.BarObject == null)
            return;

        scrollBarY.BarObject.transform.parent = transform;
        // Same as the X bar on the vertical axis, but it hides only when reaching the full visible
        // height, and the range centre is negated because the view extends downward.
        if (MaxPosition.y > 0.01f)
            scrollBarY.FullBarSize = VisiblePartHeight * VisiblePartHeight / Size.y;
        else
            scrollBarY.FullBarSize = VisiblePartHeight;
        SetScrollBarYSize(1f);
        scrollBarY.BarObject.transform.position = transform.position + new Vector3(scrollBarY.PerpendicularPosition * VisiblePartWidth, 0f, -1f);
        scrollBarY.BarObject.GetComponent<Renderer>().enabled = (scrollBarY.FullBarSize >= 0f && scrollBarY.FullBarSize < VisiblePartHeight);
        scrollBarY.ScrollAreaSize = new Vector3(0f, (scrollBarY.PositionForMax - scrollBarY.PositionForMin) * VisiblePartHeight, 1f);
        scrollBarY.ScrollRangeSize = scrollBarY.ScrollAreaSize - PositionHelper.GetSize(scrollBarY.BarObject);
        scrollBarY.ScrollRangeCenter = new Vector3(0f, -0.5f * (scrollBarY.PositionForMin + scrollBarY.PositionForMax) * VisiblePartHeight, 1f);
    }
    #endregion

    #region TableFunctions
    /// <summary>
    /// Рассчитывает позиции столбцов и рядов.
    /// </summary>
    private void RecalculateAllPositions()
    {
        RecalculateAllColumnsPositions();
        RecalculateAllRowsPositions();
    }

    /// <summary>
    /// Рассчитывает позиции всех столбцов.
    /// </summary>
    private void RecalculateAllColumnsPositions()
    {
        // Walks left to right accumulating spans, recording each centre after the left padding and
        // half the width. Example: column 0 width 2, column 1 LeftPadding 1 and width 4: x runs 0,
        // 1 (centre 0), 2, 3, 5 (centre 1), 7.
        float x = 0;
        for (int i = 0; i < ColumnsCount; ++i)
        {
            x += columns[i].LeftPadding;
            x += 0.5f * columns[i].Width;
            columnsPosition[i] = x;
            x += 0.5f * columns[i].Width;
            x += columns[i].RightPadding;
        }
    }

    /// <summary>
    /// Рассчитывает позиции всех рядов.
    /// </summary>
    private void RecalculateAllRowsPositions()
    {
        // Same walk downward, stored negated so row centres lie below Root.
        float y = 0;
        for (int i = 0; i < RowsCount; ++i)
        {
            y += rows[i].TopPadding;
            y += 0.5f * rows[i].Height;
            rowsPosition[i] = -y;
            y += 0.5f * rows[i].Height;
            y += rows[i].BottomPadding;
        }
    }
    #endregion

    #region TouchFunctions
    /// <summary>
    /// Срабатывает при попадании в зону касания.
    /// </summary>
    /// <param name="position"></param>
    private void OnPress(Vector3 position)
    {
        // Grabbing the table stops any animation directly: isTargeting is cleared and the finish
        // callback dropped without cancel notifications, while a stored cancel callback stays
        // until the next NotifyTargetCancelled or NotifyTargetFinished.
        onTargetFinished = null;
        isPressed = true;
        isTargeting = false;
        lastPressPosition = position;
        // Real time is used, so the velocity samples ignore Time.timeScale.
        lastPressStartTime = Time.realtimeSinceStartup;
        lastPressMoveDelta.Clear();
        lastPressMoveTime.Clear();
        for (int i = 0; i < listeners.Count; ++i)
            listeners[i].OnPressed(position);
    }

    /// <summary>
    /// Срабатывает при перемещении в зоне касания.
    /// </summary>
    /// <param name="position"></param>
    private void OnMove(Vector3 pressPosition)
    {
        // Leaving the touch box ends the press only when AllowOutOfTouchbox is false.
        if (!IsInTouchBox(pressPosition.x, pressPosition.y) && !AllowOutOfTouchbox)
        {
            CancelTouch();
            return;
        }

        // Factors are -1 for x and 1 for y in bounds; out of bounds their size comes from
        // outOfBoundsSwipeFactor, damping the drag. x is negated because Root moves by
        // -position.x: dragging right by 2 lowers position.x by 2 and Root follows the finger.
        float factorX = GetMoveFactorX();
        float factorY = GetMoveFactorY();
        Vector2 moveDelta = new Vector2(AllowMoveX ? (factorX * (pressPosition.x - lastPressPosition.x)) : 0f,
                 AllowMoveY ? (factorY * (pressPosition.y - lastPressPosition.y)) : 0f);

        // Each axis is checked separately; an axis whose content fits keeps a zero delta.
        if (!AllowScrollWhenEverythingIsVisible)
        {
            if (MinPosition.x >= MaxPosition.x)
                moveDelta.x = 0f;
        }

        if (!AllowScrollWhenEverythingIsVisible)
        {
            if (MinPosition.y >= MaxPosition.y)
                moveDelta.y = 0f;
        }

        // Sampled before applying; the time is seconds since press, paired by index with the
        // delta.
        lastPressMoveDelta.Add(moveDelta);
        lastPressMoveTime.Add(Time.realtimeSinceStartup - lastPressStartTime);
        lastPressPosition = pressPosition;
        // Goes through the setter, which crops if needed and updates elements, Root, bars and
        // listeners.
        Position += moveDelta;
    }

    /// <summary>
    /// Фактор X для выхода Anchor за рамки таблицы.
    /// </summary>
    /// <returns></returns>
    private float GetMoveFactorX()
    {
        // The factor depends on the current position, so damping starts only once the position is
        // already out of bounds; the delegate receives the bounds and the view width.
        Vector2 minPosition = MinPosition;
        Vector2 maxPosition = MaxPosition;
        float xFactor = -1f;
        if (position.x < MinPosition.x || position.x > MaxPosition.x)
        {
            xFactor = -outOfBoundsSwipeFactor(position.x, minPosition.x, maxPosition.x, VisiblePartWidth);
        }
        return xFactor;
    }

    /// <summary>
    /// Фактор Y для выхода Anchor за рамки таблицы.
    /// </summary>
    /// <returns></returns>
    private float GetMoveFactorY()
    {
        Vector2 minPosition = MinPosition;
        Vector2 maxPosition = MaxPosition;
        float yFactor = 1f;
        if (position.y < MinPosition.y || position.y > MaxPosition.y)
        {
            yFactor = outOfBoundsSwipeFactor(position.y, minPosition.y, maxPosition.y, VisiblePartHeight);
        }
        return yFactor;
    }

    /// <summary>
    /// Срабатывает при отпускании таблицы.
    /// </summary>
    private void OnRelease(bool target)
    {
        // isPressed is cleared first, so from here on only IsTargeting decides whether
        // NotifyWhenAnchored queues.
        isPressed = false;
        // Return to bounds takes priority over the fling; a fling runs only for a real release
        // (target true).
        if (IsPositionOutOfBounds(position) && !AllowAnchorOutOfBounds)
            ReturnToBoundPosition();
        else if (target)
            TargetAfterRelease();
        for (int i = 0; i < listeners.Count; ++i)
            listeners[i].OnReleased(lastPressPosition);
        // A cancel has no fling to wait for, so finish callbacks and queued anchor callbacks run
        // now.
        if(!target)
            NotifyTargetFinished();
    }

    /// <summary>
    /// Возвращение к ближайшей границе таблицу, если Anchor вышел за рамки таблицы.
    /// </summary>
    private void ReturnToBoundPosition()
    {
        // Any running animation's cancel callback fires first; the finish callback is cleared, so
        // this animation ends without a user callback.
        NotifyTargetCancelled();
        isTargeting = true;
        targetTime = 0f;
        onTargetFinished = null;
        initTargetOutOfBounds(this, FullPositionConstraint, out targetPosition, out fullTargetTime, out updateTarget);
        NotifyTargetStarted();
    }

    /// <summary>
    /// Расчет конечной позиции таблицы, расчитывается с учетом скорости после отпускания.
    /// </summary>
    private void TargetAfterRelease()
    {
        NotifyTargetCancelled();
        // Velocity comes from the recorded drag samples, scaled by SwipeVelocityFactor; for
        // example a delegate result (0, 8) with factor 0.5 starts the fling at (0, 4).
        Vector2 initVelocity = SwipeVelocityFactor * getVelocityAfterRelease(this, lastPressMoveDelta, lastPressMoveTime);
        isTargeting = true;
        targetTime = 0f;
        onTargetFinished = null;
        initTargetAfterRelease(this, initVelocity, FullPositionConstraint, out targetPosition, out fullTargetTime, out updateTarget);
        NotifyTargetStarted();
    }
    #endregion

    #region PositionFunctions
    private void NotifyTargetStarted()
    {
        for (int i = 0; i < listeners.Count; ++i)
            listeners[i].OnTargetStarted(targetPosition, fullTargetTime, updateTarget);
    }

    /// <summary>
    /// onTargetCanceled fires at most once; it is cleared right after.
    /// </summary>
    private void NotifyTargetCancelled()
    {
        if (onTargetCanceled != null)
            onTargetCanceled();
        onTargetCanceled = null;
        for (int i = 0; i < listeners.Count; ++i)
            listeners[i].OnTargetCancelled();
    }

    private void NotifyTargetFinished()
    {
        // The user callback is taken and both callbacks cleared before anything runs, so a
        // callback that starts a new TargetToPosition keeps its own callbacks and the old finish
        // callback fires only once.
        ActionDelegate finished = onTargetFinished;
        onTargetFinished = null;
        onTargetCanceled = null;
        for (int i = 0; i < listeners.Count; ++i)
            listeners[i].OnTargetFinished();
        // Works on a copy and clears the list first, so the loop runs only the callbacks queued
        // before it.
        List<ActionDelegate<DynamicTable>> copy = new List<ActionDelegate<DynamicTable>>(onAnchor);
        onAnchor.Clear();
        for (int i = 0; i < copy.Count; ++i)
            copy[i](this);
        // The user callback runs last, after listeners and anchor callbacks.
        if (finished != null)
            finished();
    }

    /// <summary>
    /// Обновление таблице при перемещении. fullManage - принудительно производит полное обновление (с ManageElements)
    /// </summary>
    private void UpdateToCurrentPosition(bool fullManage = false)
    {
        // Elements are managed before Root moves and the bars after, all from the same position
        // field.
        ManageCreatedElements(fullManage);
        UpdateRootPosition();
        UpdateScrollBarX();
        UpdateScrollBarY();
    }

    /// <summary>
    /// Создание и уничтожение элементов таблицы.
    /// </summary>
    /// <param name="fullManage"></param>
    private void ManageCreatedElements(bool fullManage)
    {
        wasElementManagedDuringUpdate = false;
        int first, last, up, down;
        GetVisibleCells(out first, out last, out up, out down);

        // Work is done only when the visible range changed or a full pass is forced.
        if(first != firstVisibleColumn || last != lastVisibleColumn || up != firstVisibleRow || down != lastVisibleRow || fullManage)
        {
            if (wasElementPositioned)
            {
                if (!fullManage)
                {
                    // Releases columns that left on either side and rows that left above or below;
                    // a reversed range such as firstVisibleColumn..first-1 releases nothing.
                    // Example: columns 2..5 becoming 3..6 releases column 2 only.
                    ReleaseElementsFromColumnsRange(firstVisibleColumn, first - 1);
                    ReleaseElementsFromColumnsRange(last + 1, lastVisibleColumn);
                    ReleaseElementsFromRowsRange(firstVisibleRow, up - 1);
                    ReleaseElementsFromRowsRange(down + 1, lastVisibleRow);
                }
                else
                    ReleaseElementsFromColumnsRange(0, ColumnsCount);
            }
            // CreateElement skips cells that already have an element or have no data, so only
            // newly visible filled cells are built.
            CreateElementsForCellRange(first, last, up, down);
            firstVisibleColumn = first;
            lastVisibleColumn = last;
            firstVisibleRow = up;
            lastVisibleRow = down;
        }

        // Set even when nothing changed, so after StartModify later passes release by range again.
        wasElementPositioned = true;

        if(wasElementManagedDuringUpdate)
        {
            for (int i = 0; i < listeners.Count; ++i)
                listeners[i].OnElementsManaged();
        }
    }

    /// <summary>
    /// Перемещение Root.
    /// </summary>
    private void UpdateRootPosition()
    {
        // Root sits at the table origin shifted by (-x, +y): position (3, 2) puts Root 3 left and
        // 2 up, so the content point (3, -2) appears at the view's top-left corner.
        Root.position = transform.position + new Vector3(-position.x, position.y, 0f);
    }

    /// <summary>
    /// Перемещение индикатора горизонтального скролла.
    /// </summary>
    private void UpdateScrollBarX()
    {
        if (scrollBarX == null || scrollBarX.BarObject == null)
            return;

        // t is the scroll fraction, 0 at the left limit and 1 at MaxPosition.x, outside [0, 1]
        // while out of bounds. The bar shrinks by the same factor magnitude that damps dragging
        // there, which is 1 in bounds.
        float t = position.x / MaxPosition.x;
        SetScrollBarXSize(Mathf.Abs(GetMoveFactorX()));
        SetScrollBarXPosition(t);
    }

    /// <summary>
    /// Перемещение индикатора вертикального скролла.
    /// </summary>
    private void UpdateScrollBarY()
    {
        if (scrollBarY == null || scrollBarY.BarObject == null)
            return;

        // Inverted so t is 1 at the top (position.y 0) and 0 at the bottom limit.
        float t = 1f - position.y / MaxPosition.y;
        SetScrollBarYSize(Mathf.Abs(GetMoveFactorY()));
        SetScrollBarYPosition(t);
    }

    /// <summary>
    /// Установка размера горизонтального индикатора в соответствии с фактором для Anchor.
    /// </summary>
    private void SetScrollBarXSize(float fullSizePercent)
    {
        // The scale is reset to a fixed value before PositionHelper resizes the bar to FullBarSize
        // by Thickness, with the length multiplied by fullSizePercent.
        scrollBarX.BarObject.transform.localScale = 10f * Vector3.one;
        PositionHelper.AdjustSize(scrollBarX.BarObject, PositionHelper.GetSizeFromBounds, gameObject, (obj) => { return new Vector3(scrollBarX.FullBarSize, scrollBarX.Thickness, 1f); }
                                    , new Vector3(fullSizePercent, 1f, 1f), PositionHelper.Resize, Axis.X, Axis.Y);
    }

    /// <summary>
    /// Установка размера вертикального индикатора в соответствии с фактором для Anchor.
    /// </summary>
    private void SetScrollBarYSize(float fullSizePercent)
    {
        scrollBarY.BarObject.transform.localScale = 10f * Vector3.one;
        PositionHelper.AdjustSize(scrollBarY.BarObject, PositionHelper.GetSizeFromBounds, gameObject, (obj) => { return new Vector3(scrollBarY.Thickness, scrollBarY.FullBarSize, 1f); }
                                    , new Vector3(1f, fullSizePercent, 1f), PositionHelper.Resize, Axis.X, Axis.Y);
    }

    /// <summary>
    /// Установка позиции горизонтального индикатора.
    /// </summary>
    /// <param name="t"></param>
    private void SetScrollBarXPosition(float t)
    {
        // Within [0, 1] the bar is placed by t along ScrollRangeSize; past the right limit (t > 1)
        // it is pinned to the right end of the scroll area, below 0 to the left end.
        if (t >= 0f && t <= 1f)
            PositionHelper.AdjustElement(scrollBarX.BarObject, PositionHelper.Center, PositionHelper.GetSizeFromBounds, PositionHelper.GetCenterFromBounds, gameObject, new Vector3(t, 0f, 0f) ,
                (obj) => { return scrollBarX.ScrollRangeSize; }, (obj) => { return transform.position + scrollBarX.ScrollRangeCenter; },
                PositionHelper.Move, Axis.X);
        else if (1f - t < 0f)
            PositionHelper.AdjustElement(scrollBarX.BarObject, PositionHelper.Right, PositionHelper.GetSizeFromBounds, PositionHelper.GetCenterFromBounds, gameObject, PositionHelper.Right,
                (obj) => { return scrollBarX.ScrollAreaSize; }, (obj) => { return transform.position + scrollBarX.ScrollRangeCenter; },
                PositionHelper.Move, Axis.X);
        else
            PositionHelper.AdjustElement(scrollBarX.BarObject, PositionHelper.Left, PositionHelper.GetSizeFromBounds, PositionHelper.GetCenterFromBounds, gameObject, PositionHelper.Left,
                (obj) => { return scrollBarX.ScrollAreaSize; }, (obj) => { return transform.position + scrollBarX.ScrollRangeCenter; },
                PositionHelper.Move, Axis.X);
    }

    /// <summary>
    /// Установка позиции вертикального индикатора.
    /// </summary>
    /// <param name="t"></param>
    private void SetScrollBarYPosition(float t)
    {
        // t below 0, past the bottom limit, pins the bar to the bottom of the area; above 1 pins
        // it to the top.
        if (t >= 0f && t <= 1f)
            PositionHelper.AdjustElement(scrollBarY.BarObject, PositionHelper.Center, PositionHelper.GetSizeFromBounds, PositionHelper.GetCenterFromBounds, gameObject, new Vector3(0f, t, 0f),
                (obj) => { return scrollBarY.ScrollRangeSize; }, (obj) => { return transform.position + scrollBarY.ScrollRangeCenter; },
                PositionHelper.Move, Axis.Y);
        else if (t < 0f)
            PositionHelper.AdjustElement(scrollBarY.BarObject, PositionHelper.Bottom, PositionHelper.GetSizeFromBounds, PositionHelper.GetCenterFromBounds, gameObject, PositionHelper.Bottom,
                (obj) => { return scrollBarY.ScrollAreaSize; }, (obj) => { return transform.position + scrollBarY.ScrollRangeCenter; },
                PositionHelper.Move, Axis.Y);
        else
            PositionHelper.AdjustElement(scrollBarY.BarObject, PositionHelper.Top, PositionHelper.GetSizeFromBounds, PositionHelper.GetCenterFromBounds, gameObject, PositionHelper.Top,
                (obj) => { return scrollBarY.ScrollAreaSize; }, (obj) => { return transform.position + scrollBarY.ScrollRangeCenter; },
                PositionHelper.Move, Axis.Y);
    }
    #endregion

    #region ElementFunctions
    /// <summary>
    /// Уничтожение всех элементов.
    /// </summary>
    private void ReleaseAllElements()
    {
        // ColumnsCount as the last index is clamped inside the range function, so this covers
        // every column.
        ReleaseElementsFromColumnsRange(0, ColumnsCount);
    }

    /// <summary>
    /// Уничтожение элементов в указанных столбцах.
    /// </summary>
    /// <param name="firstColumn"></param>
    /// <param name="lastColumn"></param>
    private void ReleaseElementsFromColumnsRange(int firstColumn, int lastColumn)
    {
        // Clamping lets callers pass ranges that run past either end; a reversed range does
        // nothing.
        if (firstColumn < 0) firstColumn = 0;
        if (lastColumn >= ColumnsCount) lastColumn = ColumnsCount - 1;
        for (int i = firstColumn; i <= lastColumn; ++i)
            for (int j = 0; j < RowsCount; ++j)
                ReleaseElement(i, j);
    }

    /// <summary>
    /// Уничтожение элементов в указанных строках.
    /// </summary>
    /// <param name="firstRow"></param>
    /// <param name="lastRow"></param>
    private void ReleaseElementsFromRowsRange(int firstRow, int lastRow)
    {
        if (firstRow < 0) firstRow = 0;
        if (lastRow >= RowsCount) lastRow = RowsCount - 1;
        for (int j = firstRow; j <= lastRow; ++j)
            for (int i = 0; i < ColumnsCount; ++i)
                ReleaseElement(i, j);
    }

    /// <summary>
    /// Создание всех элементов в указанном диапазоне ячеек.
    /// </summary>
    /// <param name="firstColumn"></param>
    /// <param name="lastColumn"></param>
    /// <param name="firstRow"></param>
    /// <param name="lastRow"></param>
    private void CreateElementsForCellRange(int firstColumn, int lastColumn, int firstRow, int lastRow)
    {
        for (int i = firstColumn; i <= lastColumn; ++i)
            for (int j = firstRow; j <= lastRow; ++j)
                CreateElement(i, j);
    }

    /// <summary>
    /// Уничтожение элемента в указанной ячейке.
    /// </summary>
    /// <param name="columnIndex"></param>
    /// <param name="rowIndex"></param>
    private void ReleaseElement(int columnIndex, int rowIndex)
    {
        // Empty or out-of-range cells are ignored.
        if (elements == null || elements.Length <= columnIndex || elements[columnIndex].Length <= rowIndex || elements[columnIndex][rowIndex] == null)
            return;

        wasElementManagedDuringUpdate = true;
        var element = elements[columnIndex][rowIndex];
        var elementData = data[columnIndex][rowIndex];
        // BeforeElementReleased still sees the element in its cell; AfterElementReleased runs once
        // it is back in the pool.
        for(int i = 0; i < listeners.Count; ++i)
            listeners[i].BeforeElementReleased(columnIndex, rowIndex, elementData, element);
        elements[columnIndex][rowIndex] = null;
        // The pool comes from the element, as stored by CreateElement, and is read before Clear
        // runs.
        AbstractPool<DynamicTableElement> currentPool = element.Pool;
        element.Clear();
        currentPool.Push(element);
        for (int i = 0; i < listeners.Count; ++i)
            listeners[i].AfterElementReleased(columnIndex, rowIndex, elementData);
    }

    /// <summary>
    /// Создание элемента в указанной ячейке.
    /// </summary>
    /// <param name="columnIndex"></param>
    /// <param name="rowIndex"></param>
    private void CreateElement(int columnIndex, int rowIndex)
    {
        // Cells that already have an element or have no data are skipped.
        if (elements[columnIndex][rowIndex] != null)
            return;

        if (data[columnIndex][rowIndex] == null)
            return;

        wasElementManagedDuringUpdate = true;
        DynamicTableElementData elementData = data[columnIndex][rowIndex];
        for (int i = 0; i < listeners.Count; ++i)
            listeners[i].BeforeElementCreated(columnIndex, rowIndex, elementData);
        // The pool is taken from the data and stored on the element, so ReleaseElement returns it
        // to the same pool even if the cell's data changes later.
        AbstractPool<DynamicTableElement> currentPool = elementData.Pool;
        DynamicTableElement element = currentPool.Pop();
        element.Pool = currentPool;
        element.Table = this;
        element.ColumnIndex = columnIndex;
        element.RowIndex = rowIndex;
        element.Initialize(elementData);
        // Parented under Root before positioning, so the cached local position is relative to
        // Root.
        element.transform.parent = Root;
        elements[columnIndex][rowIndex] = element;
        UpdateElementLocalPosition(columnIndex, rowIndex);
        for (int i = 0; i < listeners.Count; ++i)
            listeners[i].AfterElementCreated(columnIndex, rowIndex, elementData, element);
    }

    /// <summary>
    /// Обновление локальных позиций всех элементов указанного столбца.
    /// </summary>
    /// <param name="columnIndex"></param>
    private void UpdateElementsLocalPositionsForColumn(int columnIndex)
    {
        // Out-of-range indices are ignored, which lets ShiftColumns and padding updates call this
        // without checks.
        if (columnIndex < 0 || columnIndex >= ColumnsCount)
            return;

        for (int i = 0; i < RowsCount; ++i)
            if (elements[columnIndex][i] != null)
                UpdateElementLocalPosition(columnIndex, i);
    }

    /// <summary>
    /// Обновление локальных позиций всех элементов указанной строки.
    /// </summary>
    /// <param name="rowIndex"></param>
    private void UpdateElementsLocalPositionsForRow(int rowIndex)
    {
        if (rowIndex < 0 || rowIndex >= RowsCount)
            return;

        for (int i = 0; i < ColumnsCount; ++i)
            if (elements[i][rowIndex] != null)
                UpdateElementLocalPosition(i, rowIndex);
    }

    /// <summary>
    /// Позиционирование элемента в его ячейке в соответствии с его же параметрами и параметрами ячейки.
    /// </summary>
    /// <param name="columnIndex"></param>
    /// <param name="rowIndex"></param>
    private void UpdateElementLocalPosition(int columnIndex, int rowIndex)
    {
        // The z coordinate is set first from the data's PositionZ; the alignment below moves along
        // X and Y only, so z stays.
        DynamicTableElementData elementData = data[columnIndex][rowIndex];
        DynamicTableElement element = elements[columnIndex][rowIndex];
        element.transform.position = transform.position + new Vector3(0f, 0f, elementData.PositionZ);
        // Cell size and centre are read inside lambdas at call time from the current arrays.
        PositionHelper.GetSizeDelegate getCellSize = (gameObject) => { return new Vector3(columns[columnIndex].Width, rows[rowIndex].Height); };
        PositionHelper.GetCenterDelegate getCellPosition = (gameObject) => 
        {
            return Root.position + new Vector3(columnsPosition[columnIndex], rowsPosition[rowIndex], 0f);
        };
        // PositionHelper aligns the element against the cell rectangle on X and Y, using the
        // element pivot and cell pivot from the data.
        PositionHelper.AdjustElement(element.gameObject, elementData.ElementPivot, elementData.GetSize, elementData.GetCenter, gameObject,
            elementData.CellPivot, getCellSize, getCellPosition, PositionHelper.Move, Axis.X, Axis.Y);

        // Centring shifts of the column and the row are added after alignment.
        Vector3 globalShiftForElementInCell = (columns[columnIndex].InternalData as InternalColumnData).AllElementsShift + (rows[rowIndex].InternalData as InternalRowData).AllElementsShift;
        element.transform.position += globalShiftForElementInCell;
        // Cached for GetElementLocalPosition.
        elementsLocalPositions[columnIndex][rowIndex] = element.transform.localPosition;
    }

    /// <summary>
    /// Обновление ширины столбца.
    /// </summary>
    /// <param name="columnIndex"></param>
    /// <param name="oldWidth"></param>
    /// <param name="width"></param>
    private void UpdateColumnWidth(int columnIndex, float oldWidth, float width)
    {
        // The column's left edge stays put, so its centre moves by half the change and later
        // columns by all of it. Example: width 4 to 6 moves its centre by 1 and later columns by
        // 2.
        float widthDelta = width - oldWidth;
        columnsPosition[columnIndex] += 0.5f * widthDelta;
        ShiftColumns(columnIndex + 1, widthDelta);
        InitializeScrollBarX();
        InitializeScrollBarY();
        UpdateToCurrentPosition();
    }

    /// <summary>
    /// Обновление отступов столбца.
    /// </summary>
    /// <param name="columnIndex"></param>
    /// <param name="oldLeftPadding"></param>
    /// <param name="oldRightPadding"></param>
    /// <param name="leftPadding"></param>
    /// <param name="rightPadding"></param>
    private void UpdateColumnPadding(int columnIndex, float oldLeftPadding, float oldRightPadding, float leftPadding, float rightPadding)
    {
        // Later columns move by the total padding change, this column's centre only by the left
        // change. Example: left 1 to 3 and right 2 to 1 move later columns by 1 and this centre by
        // 2.
        float delta = (leftPadding - oldLeftPadding) + (rightPadding - oldRightPadding);
        ShiftColumns(columnIndex + 1, delta);
        columnsPosition[columnIndex] += leftPadding - oldLeftPadding;
        // Only this column's elements are re-aligned here; later columns were re-aligned by
        // ShiftColumns.
        UpdateElementsLocalPositionsForColumn(columnIndex);
    }

    /// <summary>
    /// Обновление высоты строки.
    /// </summary>
    /// <param name="rowIndex"></param>
    /// <param name="oldHeight"></param>
    /// <param name="height"></param>
    private void UpdateRowHeight(int rowIndex, float oldHeight, float height)
    {
        // Downward counterpart: the top edge stays, so the centre goes down by half the change
        // (rowsPosition decreases) and later rows by all of it.
        float heightDelta = height - oldHeight;
        rowsPosition[rowIndex] -= 0.5f * heightDelta;
        ShiftRows(rowIndex + 1, heightDelta);
        InitializeScrollBarX();
        InitializeScrollBarY();
        UpdateToCurrentPosition();
    }

    /// <summary>
    /// Обновление отступов для строки.
    /// </summary>
    /// <param name="rowIndex"></param>
    /// <param name="oldTopPadding"></param>
    /// <param name="oldBottomPadding"></param>
    /// <param name="topPadding"></param>
    /// <param name="bottomPadding"></param>
    private void UpdateRowPadding(int rowIndex, float oldTopPadding, float oldBottomPadding, float topPadding, float bottomPadding)
    {
        // Later rows move down by the total padding change, this row's centre only by the top
        // padding change.
        float delta = (bottomPadding - oldBottomPadding) + (topPadding - oldTopPadding);
        ShiftRows(rowIndex + 1, delta);
        rowsPosition[rowIndex] -= topPadding - oldTopPadding;
        UpdateElementsLocalPositionsForRow(rowIndex);
    }

    /// <summary>
    /// Обновление данных ячейки.
    /// </summary>
    /// <param name="columnIndex"></param>
    /// <param name="rowIndex"></param>
    private void UpdateCellData(DynamicTableElementData oldData, DynamicTableElementData newData, int columnIndex, int rowIndex)
    {
        // Null data only releases the element.
        if (newData == null)
        {
            ReleaseElement(columnIndex, rowIndex);
            return;
        }

        int firstColumn, lastColumn, firstRow, lastRow;
        GetVisibleCells(out firstColumn, out lastColumn, out firstRow, out lastRow);
        // Cells outside the visible range get no element now; ManageCreatedElements builds one
        // when they scroll in.
        bool shouldElementBeCreated = columnIndex >= firstColumn && columnIndex <= lastColumn && rowIndex >= firstRow && rowIndex <= lastRow;
        if (shouldElementBeCreated)
        {
            // An existing element is reused only when the old and new data share a pool; otherwise
            // it is released and a new one taken from the new data's pool.
            if(elements[columnIndex][rowIndex] != null && oldData.Pool == newData.Pool)
            {
                elements[columnIndex][rowIndex].Initialize(newData);
            }
            else
            {
                ReleaseElement(columnIndex, rowIndex);
                CreateElement(columnIndex, rowIndex);
            }
        }
    }

    /// <summary>
    /// Смещение позиций столбцов.
    /// </summary>
    /// <param name="firstColumnIndex"></param>
    /// <param name="delta"></param>
    private void ShiftColumns(int firstColumnIndex, float delta)
    {
        // All positions are updated first, then elements re-aligned, so every element sees final
        // positions.
        for (int i = firstColumnIndex; i < ColumnsCount; ++i)
            columnsPosition[i] += delta;
        for (int i = firstColumnIndex; i < ColumnsCount; ++i)
            UpdateElementsLocalPositionsForColumn(i);
    }

    /// <summary>
    /// Смещение позиций строк.
    /// </summary>
    /// <param name="firstRowIndex"></param>
    /// <param name="delta"></param>
    private void ShiftRows(int firstRowIndex, float delta)
    {
        // delta is subtracted because rows grow downward: a positive delta moves rows lower.
        for (int i = firstRowIndex; i < RowsCount; ++i)
            rowsPosition[i] -= delta;
        for (int i = firstRowIndex; i < RowsCount; ++i)
            UpdateElementsLocalPositionsForRow(i);
    }
    #endregion

    #region VisiblePartFunctions
    /// <summary>
    /// Возвращает координаты ячеек в видимой части.
    /// </summary>
    /// <param name="firstColumn"></param>
    /// <param name="lastColumn"></param>
    /// <param name="firstRow"></param>
    /// <param name="lastRow"></param>
    public void GetVisibleCells(out int firstColumn, out int lastColumn, out int firstRow, out int lastRow)
    {
        // Also used by UpdateCellData to decide whether a changed cell needs an element now.
        if (DisableManageElements)
        {
            firstColumn = 0;
            lastColumn = ColumnsCount - 1;
            firstRow = 0;
            lastRow = RowsCount - 1;
        }
        else
        {
            firstColumn = GetFirstVisibleColumn();
            lastColumn = GetLastVisibleColumn();
            firstRow = GetFirstVisibleRow();
            lastRow = GetLastVisibleRow();
        }
    }

    /// <summary>
    /// First column whose right edge, without padding, is at or right of the view's left edge.
    /// Example: centres 1 and 5, widths 2 and 4, position.x 2.5: column 0 ends at 2 - 2.5 &lt; 0,
    /// column 1 at 7 - 2.5 &gt;= 0, so 1.
    /// </summary>
    private int GetFirstVisibleColumn()
    {
        // With no columns it returns 1 while GetLastVisibleColumn returns -1, an empty range.
        if (ColumnsCount == 0)
            return 1;
        // If even the last column ends left of the view, ColumnsCount makes the range empty.
        if (columnsPosition[ColumnsCount - 1] + 0.5f * columns[ColumnsCount - 1].Width - position.x < 0)
            return ColumnsCount;
        for (int i = 0; i < ColumnsCount; ++i)
        {
            float x = columnsPosition[i] + 0.5f * columns[i].Width - position.x;
            if (x >= 0)
                return i;
        }
        return ColumnsCount;
    }

    /// <summary>
    /// Last column whose left edge is at or before the view's right edge; -1 when even the first
    /// column starts past it.
    /// </summary>
    private int GetLastVisibleColumn()
    {
        if (ColumnsCount == 0)
            return -1;
        if (columnsPosition[0] - 0.5f * columns[0].Width - position.x > VisiblePartWidth)
            return -1;
        for (int i = ColumnsCount - 1; i >= 0; --i)
        {
            float x = columnsPosition[i] - 0.5f * columns[i].Width - position.x;
            if (x <= VisiblePartWidth)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Row bottom edges in view coordinates (0 at the view top, negative downward); the first row
    /// whose bottom edge is at or below the top is the first visible.
    /// </summary>
    private int GetFirstVisibleRow()
    {
        if (RowsCount == 0)
            return 1;
        if (rowsPosition[RowsCount - 1] - 0.5f * rows[RowsCount - 1].Height + position.y > VisiblePartHeight)
            return RowsCount;
        for (int i = 0; i < RowsCount; ++i)
        {
            float y = rowsPosition[i] - 0.5f * rows[i].Height + position.y;
            if (y <= 0)
                return i;
        }
        return RowsCount;
    }

    /// <summary>
    /// Last row whose top edge is at or above the view bottom (-VisiblePartHeight). Example:
    /// heights 2, position.y 0, view height 3: top edges are 0, -2, -4, so row 1 is last.
    /// </summary>
    private int GetLastVisibleRow()
    {
        if (RowsCount == 0)
            return -1;
        for (int i = RowsCount - 1; i >= 0; --i)
        {
            float y = rowsPosition[i] + 0.5f * rows[i].Height + position.y;
            if (y >= -VisiblePartHeight)
                return i;
        }
        return -1;
    }
    #endregion

    #region DebugFunctions
    /// <summary>
    /// Выделение видимых строк и столбцов.
    /// </summary>
    private void DrawDebugLines()
    {
        // Draws a vertical line at each column's left boundary plus one after the last column, and
        // a horizontal line per row boundary plus one below, offset by the scroll position like
        // Root.
        if (ColumnsCount == 0 || RowsCount == 0)
            return;

        for (int i = 0; i <= ColumnsCount; ++i)
        {
            Vector3 start, end;
            if (i < ColumnsCount)
            {
                start = new Vector3(columnsPosition[i] - 0.5f * columns[i].Width - columns[i].LeftPadding, rowsPosition[0] + 0.5f * rows[0].Height + rows[0].TopPadding, 0f);
                end = new Vector3(columnsPosition[i] - 0.5f * columns[i].Width - columns[i].LeftPadding, rowsPosition[RowsCount - 1] - 0.5f * rows[RowsCount - 1].Height - rows[RowsCount - 1].TopPadding, 0f);
            }
            else
            {
                start = new Vector3(columnsPosition[i - 1] + 0.5f * columns[i - 1].Width + columns[i - 1].LeftPadding, rowsPosition[0] + 0.5f * rows[0].Height + rows[0].TopPadding, 0f);
                end = new Vector3(columnsPosition[i - 1] + 0.5f * columns[i - 1].Width + columns[i - 1].LeftPadding, rowsPosition[RowsCount - 1] - 0.5f * rows[RowsCount - 1].Height - rows[RowsCount - 1].TopPadding, 0f);
            }
            start += transform.position;
            end += transform.position;
            start.x -= position.x;
            end.x -= position.x;
            start.y += position.y;
            end.y += position.y;
            Debug.DrawLine(start, end, Color.red);
        }

        for (int i = 0; i <= RowsCount; ++i)
        {
            Vector3 start, end;
            if (i < RowsCount)
            {
                start = new Vector3(columnsPosition[0] - 0.5f * columns[0].Width - columns[0].LeftPadding, rowsPosition[i] + 0.5f * rows[i].Height + rows[i].TopPadding, 0f);
                end = new Vector3(columnsPosition[ColumnsCount - 1] + 0.5f * columns[ColumnsCount - 1].Width - columns[ColumnsCount - 1].LeftPadding, rowsPosition[i] + 0.5f * rows[i].Height + rows[i].TopPadding, 0f);
            }
            else
            {
                start = new Vector3(columnsPosition[0] - 0.5f * columns[0].Width - columns[0].LeftPadding, rowsPosition[RowsCount - 1] - 0.5f * rows[RowsCount - 1].Height - rows[RowsCount - 1].TopPadding, 0f);
                end = new Vector3(columnsPosition[ColumnsCount - 1] + 0.5f * columns[ColumnsCount - 1].Width - columns[ColumnsCount - 1].LeftPadding, rowsPosition[RowsCount - 1] - 0.5f * rows[RowsCount - 1].Height - rows[RowsCount - 1].TopPadding, 0f);
            }
            start += transform.position;
            end += transform.position;
            start.x -= position.x;
            end.x -= position.x;
            start.y += position.y;
            end.y += position.y;
            Debug.DrawLine(start, end, Color.red);
        }
    }

    /// <summary>
    /// Выделение видимой части таблицу.
    /// </summary>
    private void ShowVisiblePart()
    {
        // The outline shows the visible part extending right and down from the transform position.
        Vector3 a = transform.position;
        Vector3 b = transform.position + new Vector3(0f, -VisiblePartHeight, 0f);
        Vector3 c = transform.position + new Vector3(VisiblePartWidth, -VisiblePartHeight, 0f);
        Vector3 d = transform.position + new Vector3(VisiblePartWidth, 0f, 0f);
        Gizmos.color = Color.green;
        Gizmos.DrawLine(a, b);
        Gizmos.DrawLine(b, c);
        Gizmos.DrawLine(c, d);
        Gizmos.DrawLine(d, a);
    }
    #endregion

    #region InternalDataFunctions
    /// <summary>
    /// First column whose right edge, including RightPadding, is at or beyond x; positions past all
    /// columns give the last column. Example: centres 1 and 5, widths 2 and 4: x 2.5 gives column
    /// 1, since 2 &lt; 2.5 &lt;= 7.
    /// </summary>
    private int GetFirstColumnOnRelativePosition(float x)
    {
        for (int i = 0; i < ColumnsCount; ++i)
            if (columnsPosition[i] + 0.5f * columns[i].Width + columns[i].RightPadding >= x)
                return i;

        return ColumnsCount - 1;
    }

    /// <summary>
    /// Same search for rows, with y positive downward as in GetNearestCell.
    /// </summary>
    private int GetFirstRowOnRelativePosition(float y)
    {
        for (int i = 0; i < RowsCount; ++i)
            if (-rowsPosition[i] + 0.5f * rows[i].Height + rows[i].BottomPadding >= y)
                return i;

        return RowsCount - 1;
    }

    /// <summary>
    /// Builds arrays one column longer: columns before the index are copied, the new column gets
    /// empty cells, and later columns are copied one slot right with their old positions, which
    /// ShiftColumns then moves.
    /// </summary>
    private void InsertColumnToInternalArrays(int columnIndex, ColumnData columnData)
    {
        int oldColumnsCount = ColumnsCount;
        int oldRowsCount = RowsCount;
        ColumnData[] newColumns = new ColumnData[oldColumnsCount + 1];
        float[] newColumnsPosition = new float[oldColumnsCount + 1];
        DynamicTableElementData[][] newData = new DynamicTableElementData[oldColumnsCount + 1][];
        DynamicTableElement[][] newElements = new DynamicTableElement[oldColumnsCount + 1][];
        Vector3[][] newElementsLocalPositions = new Vector3[oldColumnsCount + 1][];

        for(int i = 0; i < columnIndex; ++i)
        {
            newColumns[i] = columns[i];
            newColumnsPosition[i] = columnsPosition[i];
            newData[i] = new DynamicTableElementData[oldRowsCount];
            newElements[i] = new DynamicTableElement[oldRowsCount];
            newElementsLocalPositions[i] = new Vector3[oldRowsCount];

            for (int j = 0; j < oldRowsCount; ++j)
            {
                newData[i][j] = data[i][j];
                newElements[i][j] = elements[i][j];
                newElementsLocalPositions[i][j] = elementsLocalPositions[i][j];
            }
        }

        newColumns[columnIndex] = columnData;
        // The new centre is the previous column's right edge (or 0) plus its own left padding and
        // half width. Example: previous centre 5, width 4, right padding 0; new LeftPadding 1 and
        // width 2 give 7 + 1 + 1 = 9.
        if (columnIndex == 0)
            newColumnsPosition[columnIndex] = columnData.LeftPadding + 0.5f * columnData.Width;
        else
            newColumnsPosition[columnIndex] = (columnsPosition[columnIndex - 1] + 0.5f * columns[columnIndex - 1].Width + columns[columnIndex - 1].RightPadding) + columnData.LeftPadding + 0.5f * columnData.Width;
        newData[columnIndex] = new DynamicTableElementData[oldRowsCount];
        newElements[columnIndex] = new DynamicTableElement[oldRowsCount];
        newElementsLocalPositions[columnIndex] = new Vector3[oldRowsCount];

        for (int i = columnIndex + 1; i <= oldColumnsCount; ++i)
        {
            newColumns[i] = columns[i - 1];
            newColumnsPosition[i] = columnsPosition[i - 1];
            newData[i] = new DynamicTableElementData[oldRowsCount];
            newElements[i] = new DynamicTableElement[oldRowsCount];
            newElementsLocalPositions[i] = new Vector3[oldRowsCount];

            for (int j = 0; j < oldRowsCount; ++j)
            {
                newData[i][j] = data[i - 1][j];
                newElements[i][j] = elements[i - 1][j];
                newElementsLocalPositions[i][j] = elementsLocalPositions[i - 1][j];
            }
        }

        columns = newColumns;
        columnsPosition = newColumnsPosition;
        data = newData;
        elements = newElements;
        elementsLocalPositions = newElementsLocalPositions;
    }

    /// <summary>
    /// Rows are the inner index, so every column's arrays are rebuilt one longer before copying.
    /// </summary>
    private void InsertRowToInternalArrays(int rowIndex, RowData rowData)
    {
        int oldColumnsCount = ColumnsCount;
        int oldRowsCount = RowsCount;
        RowData[] newRows = new RowData[oldRowsCount + 1];
        float[] newRowsPosition = new float[oldRowsCount + 1];
        DynamicTableElementData[][] newData = new DynamicTableElementData[oldColumnsCount][];
        DynamicTableElement[][] newElements = new DynamicTableElement[oldColumnsCount][];
        Vector3[][] newElementsLocalPositions = new Vector3[oldColumnsCount][];
        
        for (int i = 0; i < oldColumnsCount; ++i)
        {
            newData[i] = new DynamicTableElementData[oldRowsCount + 1];
            newElements[i] = new DynamicTableElement[oldRowsCount + 1];
            newElementsLocalPositions[i] = new Vector3[oldRowsCount + 1];
        }

        for (int i = 0; i < rowIndex; ++i)
        {
            newRows[i] = rows[i];
            newRowsPosition[i] = rowsPosition[i];

            for (int j = 0; j < oldColumnsCount; ++j)
            {
                newData[j][i] = data[j][i];
                newElements[j][i] = elements[j][i];
                newElementsLocalPositions[j][i] = elementsLocalPositions[j][i];
            }
        }

        newRows[rowIndex] = rowData;
        // Example: previous row centre -3, height 2, bottom padding 0; new TopPadding 1 and height
        // 4 give -4 - 1 - 2 = -7.
        if (rowIndex == 0)
            newRowsPosition[rowIndex] = -rowData.TopPadding - 0.5f * rowData.Height;
        else
            newRowsPosition[rowIndex] = (rowsPosition[rowIndex - 1] - 0.5f * rows[rowIndex - 1].Height - rows[rowIndex - 1].BottomPadding) - rowData.TopPadding - 0.5f * rowData.Height;

        for (int i = rowIndex + 1; i <= oldRowsCount; ++i)
        {
            newRows[i] = rows[i - 1];
            newRowsPosition[i] = rowsPosition[i - 1];

            for (int j = 0; j < oldColumnsCount; ++j)
            {
                newData[j][i] = data[j][i - 1];
                newElements[j][i] = elements[j][i - 1];
                newElementsLocalPositions[j][i] = elementsLocalPositions[j][i - 1];
            }
        }

        rows = newRows;
        rowsPosition = newRowsPosition;
        data = newData;
        elements = newElements;
        elementsLocalPositions = newElementsLocalPositions;
    }

    /// <summary>
    /// Copies every column but the removed one; positions are copied unchanged and moved afterwards
    /// by ShiftColumns.
    /// </summary>
    private void RemoveColumnFromInternalArrays(int columnIndex)
    {
        int oldColumnsCount = ColumnsCount;
        int oldRowsCount = RowsCount;
        ColumnData[] newColumns = new ColumnData[oldColumnsCount - 1];
        float[] newColumnsPosition = new float[oldColumnsCount - 1];
        DynamicTableElementData[][] newData = new DynamicTableElementData[oldColumnsCount - 1][];
        DynamicTableElement[][] newElements = new DynamicTableElement[oldColumnsCount - 1][];
        Vector3[][] newElementsLocalPositions = new Vector3[oldColumnsCount - 1][];

        for (int i = 0; i < columnIndex; ++i)
        {
            newColumns[i] = columns[i];
            newColumnsPosition[i] = columnsPosition[i];
            newData[i] = new DynamicTableElementData[oldRowsCount];
            newElements[i] = new DynamicTableElement[oldRowsCount];
            newElementsLocalPositions[i] = new Vector3[oldRowsCount];

            for (int j = 0; j < oldRowsCount; ++j)
            {
                newData[i][j] = data[i][j];
                newElements[i][j] = elements[i][j];
                newElementsLocalPositions[i][j] = elementsLocalPositions[i][j];
            }
        }

        for (int i = columnIndex; i < oldColumnsCount - 1; ++i)
        {
            newColumns[i] = columns[i + 1];
            newColumnsPosition[i] = columnsPosition[i + 1];
            newData[i] = new DynamicTableElementData[oldRowsCount];
            newElements[i] = new DynamicTableElement[oldRowsCount];
            newElementsLocalPositions[i] = new Vector3[oldRowsCount];

            for (int j = 0; j < oldRowsCount; ++j)
            {
                newData[i][j] = data[i + 1][j];
                newElements[i][j] = elements[i + 1][j];
                newElementsLocalPositions[i][j] = elementsLocalPositions[i + 1][j];
            }
        }

        columns = newColumns;
        columnsPosition = newColumnsPosition;
        data = newData;
        elements = newElements;
        elementsLocalPositions = newElementsLocalPositions;
    }

    /// <summary>
    /// Row counterpart: every column's arrays lose the slot at rowIndex, and later rows move up one
    /// index.
    /// </summary>
    private void RemoveRowFromInternalArrays(int rowIndex)
    {
        int oldColumnsCount = ColumnsCount;
        int oldRowsCount = RowsCount;
        RowData[] newRows = new RowData[oldRowsCount - 1];
        float[] newRowsPosition = new float[oldRowsCount - 1];
        DynamicTableElementData[][] newData = new DynamicTableElementData[oldColumnsCount][];
        DynamicTableElement[][] newElements = new DynamicTableElement[oldColumnsCount][];
        Vector3[][] newElementsLocalPositions = new Vector3[oldColumnsCount][];
        
        for (int i = 0; i < oldColumnsCount; ++i)
        {
            newData[i] = new DynamicTableElementData[oldRowsCount - 1];
            newElements[i] = new DynamicTableElement[oldRowsCount - 1];
            newElementsLocalPositions[i] = new Vector3[oldRowsCount - 1];
        }

        for (int i = 0; i < rowIndex; ++i)
        {
            newRows[i] = rows[i];
            newRowsPosition[i] = rowsPosition[i];

            for (int j = 0; j < oldColumnsCount; ++j)
            {
                newData[j][i] = data[j][i];
                newElements[j][i] = elements[j][i];
                newElementsLocalPositions[j][i] = elementsLocalPositions[j][i];
            }
        }

        for (int i = rowIndex; i < oldRowsCount - 1; ++i)
        {
            newRows[i] = rows[i + 1];
            newRowsPosition[i] = rowsPosition[i + 1];

            for (int j = 0; j < oldColumnsCount; ++j)
            {
                newData[j][i] = data[j][i + 1];
                newElements[j][i] = elements[j][i + 1];
                newElementsLocalPositions[j][i] = elementsLocalPositions[j][i + 1];
            }
        }

        rows = newRows;
        rowsPosition = newRowsPosition;
        data = newData;
        elements = newElements;
        elementsLocalPositions = newElementsLocalPositions;
    }

    private void NotifyPositionChanged(bool changeAfterModifyTable, Vector2 oldPosition)
    {
        for (int i = 0; i < listeners.Count; ++i)
            listeners[i].OnPositionChanged(changeAfterModifyTable, oldPosition);
    }

    private void UpdateAllRowsAndColumnsInternalData()
    {
        for (int i = 0; i < ColumnsCount; ++i)
            UpdateInternalColumnData(i);

        for (int i = 0; i < RowsCount; ++i)
            UpdateInternalRowData(i);
    }

    /// <summary>
    /// Only centred columns depend on row sizes; the others keep a zero shift.
    /// </summary>
    private void UpdateNecessaryInternalColumnsData()
    {
        for (int i = 0; i < ColumnsCount; ++i)
        {
            if (columns[i].IsCentered)
                UpdateInternalColumnData(i);
        }
    }

    private void UpdateNecessaryInternalRowsData()
    {
        for (int i = 0; i < RowsCount; ++i)
        {
            if (rows[i].IsCentered)
                UpdateInternalRowData(i);
        }
    }

    /// <summary>
    /// The shift is reset each time, so turning IsCentered off clears it. Example: 30 units of
    /// empty rows above the first filled cell and 10 below give 0.5 * (30 - 10) = 10, moving
    /// elements up by 10 so 20 units remain on each side.
    /// </summary>
    private void UpdateInternalColumnData(int columnIndex)
    {
        ColumnData columnData = columns[columnIndex];
        InternalColumnData internalData = columnData.InternalData as InternalColumnData;

        internalData.AllElementsShift = Vector2.zero;
        if (columnData.IsCentered)
        {
            float topEmpty, bottomEmpty;
            GetColumnEmptySpace(columnIndex, out topEmpty, out bottomEmpty);
            float delta = 0.5f * (topEmpty - bottomEmpty);
            internalData.AllElementsShift = new Vector3(0f, delta, 0f);
        }
    }

    /// <summary>
    /// Example: 10 empty units on the left and 30 on the right give 0.5 * (30 - 10) = 10, moving
    /// elements right by 10.
    /// </summary>
    private void UpdateInternalRowData(int rowIndex)
    {
        RowData rowData = rows[rowIndex];
        InternalRowData internalData = rowData.InternalData as InternalRowData;

        internalData.AllElementsShift = Vector2.zero;
        if (rowData.IsCentered)
        {
            float leftEmpty, rightEmpty;
            GetRowEmptySpace(rowIndex, out leftEmpty, out rightEmpty);
            float delta = 0.5f * (rightEmpty - leftEmpty);
            internalData.AllElementsShift = new Vector3(delta, 0f, 0f);
        }
    }

    /// <summary>
    /// Sums the full spans of null cells from the top down to the first filled cell, and from the
    /// bottom up likewise; a column with no data reports zero on both sides and so gets no shift.
    /// </summary>
    private void GetColumnEmptySpace(int columnIndex, out float topEmptySpace, out float bottomEmptySpace)
    {
        topEmptySpace = 0f;
        bottomEmptySpace = 0f;
        bool hasFilledCell = false;
        for (int i = 0; i < RowsCount && !hasFilledCell; ++i)
            hasFilledCell = data[columnIndex][i] != null;
        if (hasFilledCell)
        {
            for (int i = 0; i < RowsCount; ++i)
            {
                if (data[columnIndex][i] == null)
                    topEmptySpace += rows[i].Height + rows[i].TopPadding + rows[i].BottomPadding;
                else
                    break;
            }

            for (int i = RowsCount - 1; i >= 0; --i)
            {
                if (data[columnIndex][i] == null)
                    bottomEmptySpace += rows[i].Height + rows[i].TopPadding + rows[i].BottomPadding;
                else
                    break;
            }
        }
    }

    /// <summary>
    /// Row counterpart: spans of null cells counted inward from the left and from the right, both
    /// zero for an empty row.
    /// </summary>
    private void GetRowEmptySpace(int rowIndex, out float leftEmptySpace, out float rightEmptySpace)
    {
        leftEmptySpace = 0f;
        rightEmptySpace = 0f;
        bool hasFilledCell = false;
        for (int i = 0; i < ColumnsCount && !hasFilledCell; ++i)
            hasFilledCell = data[i][rowIndex] != null;
        if (hasFilledCell)
        {
            for (int i = 0; i < ColumnsCount; ++i)
            {
                if (data[i][rowIndex] == null)
                    leftEmptySpace += columns[i].Width + columns[i].LeftPadding + columns[i].RightPadding;
                else
                    break;
            }

            for (int i = ColumnsCount - 1; i >= 0; --i)
            {
                if (data[i][rowIndex] == null)
                    rightEmptySpace += columns[i].Width + columns[i].LeftPadding + columns[i].RightPadding;
                else
                    break;
            }
        }
    }
    #endregion
}
