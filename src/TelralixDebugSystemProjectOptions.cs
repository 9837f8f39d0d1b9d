/*
 * Supplies the user nick for SendData file names; the base returns empty, and subclasses may
 * override it.
 */
using UnityEngine;

public class TelralixDebugSystemProjectOptions : MonoBehaviour
{
	public virtual string GetUserNick()
	{
		return string.Empty;
	}
}
