/*
 * Callback type that receives an id, an object, an ITransform and a TransformEventType.
 */
using UnityEngine;

public delegate void TransformExecutionDelegate(int id, GameObject obj, ITransform transform, TransformEventType t);
