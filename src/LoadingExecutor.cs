using UnityEngine;

/// <summary>
/// What Loading shows while one of its numbers is held; this base shows nothing.
/// </summary>
public class LoadingExecutor : MonoBehaviour
{
	public virtual void Show(string text)
	{
	}

	public virtual void Hide()
	{
	}
}
