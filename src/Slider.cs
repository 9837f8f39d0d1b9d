/*
 * Implements a menu slider whose value is kept in range by a replaceable constraint delegate, plus
 * a draggable marker and two ready-made constraints. A drag on SliderMarker arrives as Press, Move
 * and Release events. Each Move projects the grabbed point onto the segment between
 * MinMarkerPosition and MaxMarkerPosition and sets the normalized value, which updates the text
 * and marker position and raises the value-changed event. While dragging, the constraint shapes
 * only the displayed text; on release the value itself is snapped through it.
 */
using System;
using UnityEngine;

public class Slider : MenuElement
{
    public const int SPECIAL_EVENT_MARKER_PRESSED = 0;
    public const int SPECIAL_EVENT_MARKER_RELEASED = 1;
    public const int SPECIAL_EVENT_VALUE_CHANGED = 2;

    private float minValue = 0, maxValue = 1;
    private float val = 0;

    /// <summary>
    /// Not null after Awake or any range or constraint change, because UpdateConstraint installs
    /// NoConstraint in its place.
    /// </summary>
    private SliderConstraintDelegate constraint;

    public Transform MinMarkerPosition, MaxMarkerPosition;
    public SliderMarker Marker;
    public TextMeshWrapper Text;

    #region Reacts_To
    #region Convenient_Properties
    public float MinValue
    {
        get { return minValue; }
        set
        {
            minValue = value;
            UpdateConstraint();
            UpdateMarkerPosition();
        }
    }

    public float MaxValue
    {
        get { return maxValue; }
        set
        {
            maxValue = value;
            UpdateConstraint();
            UpdateMarkerPosition();
        }
    }

    public float Value
    {
        get { return val; }
        set
        {
            val = value;
            UpdateText();
            UpdateMarkerPosition();
            SendSpecialEvent(SPECIAL_EVENT_VALUE_CHANGED);
        }
    }

    public float NormalizeValue
    {
        get
        {
            if (MaxValue == MinValue)
            {
                return 0;
            }
            return (Value - MinValue) / (MaxValue - MinValue);
        }
        set
        {
            // Clamps to [0, 1] and maps linearly without applying the constraint. For example, min
            // 2, max 6 and input 0.25 give Value 3.
            Value = minValue + Mathf.Clamp(value, 0f, 1f) * (maxValue - minValue);
        }
    }

    public SliderConstraintDelegate Constraint
    {
        get { return constraint; }
        set
        {
            constraint = value;
            UpdateConstraint();
            UpdateMarkerPosition();
        }
    }
    #endregion

    #region Awake
    public void Awake()
    {
        UpdateConstraint();
    }
    #endregion

    #region RecieveEvents
    public void OnMarkerPressed()
    {
        SendSpecialEvent(SPECIAL_EVENT_MARKER_PRESSED);
    }

    public void OnMarkerReleased()
    {
        // Snaps the dragged value through the constraint. Value is reassigned only if it changed,
        // so an already valid value sends no extra value-changed event.
        float curVal = constraint(val, minValue, maxValue);
        if (val != curVal)
        {
            Value = curVal;
        }
        SendSpecialEvent(SPECIAL_EVENT_MARKER_RELEASED);
    }
    #endregion
    #endregion

    #region Conveniences_For_Reacts_To
    public void TrySetMarkerOnWorldPosition(Vector3 position)
    {
        if (Marker == null)
        {
            return;
        }
        Vector3 delta = MaxMarkerPosition.position - MinMarkerPosition.position;
        float len = delta.magnitude;
        Vector3 normalized = delta.normalized;
        Vector3 minToPosition = position - MinMarkerPosition.position;
        // Projects the point onto the min-to-max axis as a fraction of its length. For example,
        // ends at (0,0,0) and (4,0,0) with point (1,2,0) give 1 / 4 = 0.25. Points before or past
        // the ends are clamped by NormalizeValue.
        NormalizeValue = Vector3.Dot(minToPosition, normalized) / len;
    }
    #endregion

    #region Private_Members
    private void UpdateConstraint()
    {
        if (constraint == null)
        {
            constraint = SliderConstraint.NoConstraint;
        }
        // Re-applies the constraint to both bounds until each moves by less than 0.01. For
        // example, IntegerOnly turns 0.4 and 3.7 into 1 and 3 on the first pass; these stay put on
        // the second pass, so the loop stops.
        while (true)
        {
            float curMinValue = constraint(minValue, minValue, maxValue);
            float curMaxValue = constraint(maxValue, minValue, maxValue);
            if (Mathf.Abs(curMinValue - minValue) < 1e-2 && Mathf.Abs(curMaxValue - maxValue) < 1e-2)
            {
                break;
            }
            minValue = curMinValue;
            maxValue = curMaxValue;
        }
        val = constraint(val, minValue, maxValue);
    }

    private void UpdateText()
    {
        if (Text == null)
        {
            return;
        }
        // Shows the constrained value even while the stored value is unconstrained during a drag.
        // Whole numbers print without a decimal part.
        float curValue = constraint(Value, MinValue, MaxValue);
        if (curValue == (int)curValue)
        {
            Text.Text = ((int)curValue).ToString();
        }
        else
        {
            Text.Text = curValue.ToString();
        }
    }

    private void UpdateMarkerPosition()
    {
        if (Marker == null)
        {
            return;
        }
        Marker.transform.position = Vector3.Lerp(MinMarkerPosition.position, MaxMarkerPosition.position, NormalizeValue);
        Marker.transform.localPosition -= Marker.PivotLocalPosition;
    }
    #endregion
}

public static class SliderConstraint
{
    public static float IntegerOnly(float value, float min, float max)
    {
        // Rounds to the nearest integer, then clamps to the whole numbers inside [min, max]. For
        // example, value 4.6, min 0.4 and max 3.7 give min(5, 3) = 3, then max(3, 1) = 3.
        return Math.Max(Math.Min(Mathf.RoundToInt(value), Mathf.FloorToInt(max)), Mathf.CeilToInt(min));
    }

    public static float NoConstraint(float value, float min, float max)
    {
        return value;
    }
}

public class SliderMarker : MenuElement
{
    private bool isPressed = false;
    private Vector3 pressPivot;

    public Slider AttachedSlider;
    public Vector3 PivotLocalPosition;

    #region Awake
    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // Ends an active drag when the application pauses, so the slider still receives its
            // release and snaps.
            if (isPressed)
            {
                OnRelease();
            }
        }
    }
    #endregion

    #region MenuCompatible
    /// <summary>
    /// Move and Release events are accepted while the marker is pressed, so a drag keeps tracking outside the touch box;
    /// a Press is accepted only inside the box and only while no press is active.
    /// </summary>
    public override bool CheckEvent(MenuEvent e)
    {
        if (e.Type == MenuEventType.Press && !isPressed)
        {
            if (IsInTouchBox(e.WorldPosition.x, e.WorldPosition.y))
            {
                return true;
            }
        }
        if (isPressed && (e.Type == MenuEventType.Move || e.Type == MenuEventType.Release))
        {
            return true;
        }
        return false;
    }

    public override void ProcessEvent(MenuEvent e)
    {
        if (e.Type == MenuEventType.Press)
        {
            isPressed = true;
            // Stores where the touch hit in the marker's own space, so the drag keeps that grab
            // offset instead of jumping the marker's origin to the finger.
            pressPivot = transform.worldToLocalMatrix.MultiplyPoint(e.WorldPosition);
            if (AttachedSlider != null)
            {
                AttachedSlider.OnMarkerPressed();
            }
            return;
        }
        if (e.Type == MenuEventType.Release)
        {
            OnMove(e.WorldPosition);
            OnRelease();
            return;
        }
        if (e.Type == MenuEventType.Move)
        {
            OnMove(e.WorldPosition);
        }
    }
    #endregion

    #region Reacts_To
    private void OnRelease()
    {
        isPressed = false;
        if (AttachedSlider != null)
        {
            AttachedSlider.OnMarkerReleased();
        }
    }
    #endregion

    #region Private_Functions
    private void OnMove(Vector3 worldPosition)
    {
        if (AttachedSlider == null)
        {
            return;
        }
        // Moves the transform only briefly, to work out where its origin would sit given the grab
        // offset, then restores it. The slider then places the marker itself.
        Vector3 previousPos = transform.position;
        transform.position = worldPosition;
        transform.localPosition -= pressPivot;
        Vector3 correctedPos = transform.position;
        transform.position = previousPos;
        AttachedSlider.TrySetMarkerOnWorldPosition(correctedPos);
    }
    #endregion
}
