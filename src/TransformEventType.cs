/*
 * Events raised around transform lists and single transforms, including cancel and forced finish.
 */
using UnityEngine;

public enum TransformEventType
{
    OnListBegin,
    OnListFinished,
    OnTransformBegin,
    OnTransformEnd,
    OnTransformCancel,
    OnForceFinished
}
