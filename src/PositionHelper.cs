using UnityEngine;

/// <summary>
/// World-space layout: sizes, pivot points and alignment of objects and cameras. A pivot is a point of
/// a box normalised 0..1 on each axis, (0, 0) at the bottom left and y = 1 at the top.
/// </summary>
public static class PositionHelper
{
	public delegate Vector3 GetSizeDelegate(GameObject obj);

	public delegate Vector3 GetCenterDelegate(GameObject obj);

	/// <summary>
	/// Moves obj by a world offset.
	/// </summary>
	public delegate void MoveDelegate(GameObject obj, Vector3 offset);

	/// <summary>
	/// Multiplies the size of obj by relativeChange along the axes and returns the change applied.
	/// </summary>
	public delegate Vector3 ResizeDelegate(GameObject obj, Vector3 relativeChange, params Axis[] axes);

	public static readonly Vector3 Center = new Vector3(0.5f, 0.5f, 0f);
	public static readonly Vector3 Left = new Vector3(0f, 0.5f, 0f);
	public static readonly Vector3 Right = new Vector3(1f, 0.5f, 0f);
	public static readonly Vector3 Top = new Vector3(0.5f, 1f, 0f);
	public static readonly Vector3 Bottom = new Vector3(0.5f, 0f, 0f);

	/// <summary>
	/// The pivot point of what the object shows (its renderer's world box).
	/// </summary>
	public static Vector3 GetPosition(this GameObject obj, Vector3 pivot)
	{
		return GetPivotPoint(GetCenterFromBounds(obj), GetSizeFromBounds(obj), pivot);
	}

	/// <summary>
	/// The pivot point of the camera's visible rectangle on the z = 0 plane.
	/// </summary>
	public static Vector3 GetPosition(this Camera camera, Vector3 pivot)
	{
		Vector3 min = GetViewCorner(camera, 0f);
		Vector3 size = GetViewCorner(camera, 1f) - min;
		return new Vector3(min.x + pivot.x * size.x, min.y + pivot.y * size.y, 0f);
	}

	/// <summary>
	/// The world size of what the object shows; zero without a renderer.
	/// </summary>
	public static Vector3 GetSize(this GameObject obj)
	{
		return GetSizeFromBounds(obj);
	}

	/// <summary>
	/// The size of the camera's visible rectangle on the z = 0 plane (z is 0).
	/// </summary>
	public static Vector3 GetSize(this Camera camera)
	{
		Vector3 size = GetViewCorner(camera, 1f) - GetViewCorner(camera, 0f);
		size.z = 0f;
		return size;
	}

	public static Vector3 GetSizeFromBounds(GameObject obj)
	{
		Renderer renderer = obj.GetComponent<Renderer>();
		return renderer == null ? Vector3.zero : renderer.bounds.size;
	}

	/// <summary>
	/// The centre of the renderer's world box, or the object's position without a renderer.
	/// </summary>
	public static Vector3 GetCenterFromBounds(GameObject obj)
	{
		Renderer renderer = obj.GetComponent<Renderer>();
		return renderer == null ? obj.transform.position : GetCenter(renderer.bounds);
	}

	/// <summary>
	/// The size of the box around the renderers of the object and its active children.
	/// </summary>
	public static Vector3 GetCompoundSize(GameObject obj)
	{
		return GetCompoundBounds(obj).size;
	}

	public static Vector3 GetCompoundCenter(GameObject obj)
	{
		return GetCenter(GetCompoundBounds(obj));
	}

	/// <summary>
	/// Moves element so that its pivot lands on the target's pivot, along the axes (X and Y if none).
	/// </summary>
	public static void AdjustElement(GameObject element, Vector3 elementPivot, GameObject target, Vector3 targetPivot, params Axis[] axes)
	{
		AdjustElement(element, elementPivot, GetSizeFromBounds, GetCenterFromBounds, target, targetPivot, GetSizeFromBounds, GetCenterFromBounds, Move, axes);
	}

	public static void AdjustElement(GameObject element, Vector3 elementPivot, GetSizeDelegate getElementSize, GetCenterDelegate getElementCenter,
		GameObject target, Vector3 targetPivot, GetSizeDelegate getTargetSize, GetCenterDelegate getTargetCenter, MoveDelegate move, params Axis[] axes)
	{
		Vector3 from = GetPivotPoint(getElementCenter(element), getElementSize(element), elementPivot);
		Vector3 to = GetPivotPoint(getTargetCenter(target), getTargetSize(target), targetPivot);
		move(element, Vector3.Scale(to - from, AxisMask(axes)));
	}

	/// <summary>
	/// Scales element so that its size becomes relativeSize times the camera's visible size, along the axes.
	/// </summary>
	public static void AdjustSize(GameObject element, Camera target, Vector3 relativeSize, params Axis[] axes)
	{
		AdjustSize(element, GetSizeFromBounds, target.gameObject, delegate(GameObject obj) { return GetSize(target); }, relativeSize, Resize, axes);
	}

	/// <summary>
	/// Resizes element through resize so that its size becomes relativeSize times the target's size,
	/// along the axes. An axis on which the element has no size keeps it.
	/// </summary>
	public static void AdjustSize(GameObject element, GetSizeDelegate getElementSize, GameObject target, GetSizeDelegate getTargetSize,
		Vector3 relativeSize, ResizeDelegate resize, params Axis[] axes)
	{
		Vector3 size = getElementSize(element);
		Vector3 wanted = Vector3.Scale(relativeSize, getTargetSize(target));
		resize(element, new Vector3(Ratio(wanted.x, size.x), Ratio(wanted.y, size.y), Ratio(wanted.z, size.z)), axes);
	}

	public static void Move(GameObject obj, Vector3 offset)
	{
		obj.transform.position += offset;
	}

	/// <summary>
	/// Multiplies the local scale by relativeChange along the axes (X and Y if none).
	/// </summary>
	public static Vector3 Resize(GameObject obj, Vector3 relativeChange, params Axis[] axes)
	{
		Vector3 mask = AxisMask(axes);
		Vector3 change = new Vector3(mask.x == 0f ? 1f : relativeChange.x, mask.y == 0f ? 1f : relativeChange.y, mask.z == 0f ? 1f : relativeChange.z);
		obj.transform.localScale = Vector3.Scale(obj.transform.localScale, change);
		return change;
	}

	private static Vector3 GetPivotPoint(Vector3 center, Vector3 size, Vector3 pivot)
	{
		return center + Vector3.Scale(pivot - 0.5f * Vector3.one, size);
	}

	private static Vector3 GetCenter(Bounds bounds)
	{
		return 0.5f * (bounds.min + bounds.max);
	}

	private static Bounds GetCompoundBounds(GameObject obj)
	{
		Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
		if(renderers.Length == 0)
		{
			return new Bounds(obj.transform.position, Vector3.zero);
		}
		Bounds bounds = renderers[0].bounds;
		for(int i = 1; i < renderers.Length; i++)
		{
			bounds.Encapsulate(renderers[i].bounds.min);
			bounds.Encapsulate(renderers[i].bounds.max);
		}
		return bounds;
	}

	/// <summary>
	/// The bottom-left (0) or top-right (1) corner of the camera's view on the z = 0 plane.
	/// </summary>
	private static Vector3 GetViewCorner(Camera camera, float corner)
	{
		return camera.ViewportToWorldPoint(new Vector3(corner, corner, -camera.transform.position.z));
	}

	/// <summary>
	/// 1 on each given axis and 0 elsewhere; X and Y when no axis is given.
	/// </summary>
	private static Vector3 AxisMask(Axis[] axes)
	{
		if(axes == null || axes.Length == 0)
		{
			return new Vector3(1f, 1f, 0f);
		}
		Vector3 mask = Vector3.zero;
		foreach(Axis axis in axes)
		{
			switch(axis)
			{
				case Axis.X: mask.x = 1f; break;
				case Axis.Y: mask.y = 1f; break;
				case Axis.Z: mask.z = 1f; break;
			}
		}
		return mask;
	}

	private static float Ratio(float wanted, float current)
	{
		return current == 0f ? 1f : wanted / current;
	}
}
