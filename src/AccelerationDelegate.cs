/*
 * Callback type that receives a single Vector3 acceleration sample.
 */
using UnityEngine;

public delegate void AccelerationDelegate(Vector3 acceleration);
