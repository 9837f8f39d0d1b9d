/*
 * Callback type that receives the obtained push payloads as an array of Hashtables.
 */
using System.Collections;
public delegate void PushPayloadObtained(Hashtable[] payload);
