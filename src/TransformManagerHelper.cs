using UnityEngine;

/// <summary>
/// Shortcuts that start one-step lists on TransformManager.
/// </summary>
public static class TransformManagerHelper
{
	/// <summary>
	/// Moves the object to the target (local or world position) along ease.
	/// </summary>
	public static int MoveTo(GameObject obj, Vector3 target, float time, bool local, ST.UnitFunction ease, ActionDelegate onFinish)
	{
		return TransformManager.Instance.AddTransform(obj, OnListFinished(onFinish), new ST.LinearPositionTransformParam(target, time, local, ease));
	}

	public static int AnimateFloat(float from, float to, float time, ActionDelegate<float> onUpdate, ActionDelegate onFinish = null)
	{
		return AnimateFloat(from, to, time, null, onUpdate, onFinish);
	}

	/// <summary>
	/// Hands the values from..to to onUpdate over time, on the manager's own object.
	/// </summary>
	public static int AnimateFloat(float from, float to, float time, ST.UnitFunction ease, ActionDelegate<float> onUpdate, ActionDelegate onFinish)
	{
		TransformManager manager = TransformManager.Instance;
		return manager.AddTransform(manager.gameObject, OnListFinished(onFinish), new ST.FloatTransform(from, to, time, ease, onUpdate));
	}

	/// <summary>
	/// A step for a list of one's own that hands the values from..to to onUpdate.
	/// </summary>
	public static ITransform CreateAnimateFloat(float from, float to, float time, ActionDelegate<float> onUpdate)
	{
		return new ST.FloatTransform(from, to, time, null, onUpdate);
	}

	/// <summary>
	/// Fades the object's colour (ColorHelper) from its colour now to the target.
	/// </summary>
	public static int ColorTo(GameObject obj, Color target, float time, ActionDelegate onFinish)
	{
		Color start = ColorHelper.GetColor(obj);
		return TransformManager.Instance.AddTransform(obj, OnListFinished(onFinish), CreateAnimateFloat(0f, 1f, time, delegate(float t)
		{
			ColorHelper.SetColor(obj, t == 1f ? target : Color.Lerp(start, target, t));
		}));
	}

	private static TransformExecutionDelegate OnListFinished(ActionDelegate onFinish)
	{
		if(onFinish == null)
		{
			return null;
		}
		return delegate(int id, GameObject obj, ITransform transform, TransformEventType type)
		{
			if(type == TransformEventType.OnListFinished)
			{
				onFinish();
			}
		};
	}
}
