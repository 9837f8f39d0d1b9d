// Stand-in for UnityEngine.Camera: orthographic and perspective projection between the world and the screen.
namespace UnityEngine
{
	/// <summary>
	/// Looks along its transform's forward (+z). Screen points are pixels from the bottom left, with z the
	/// distance in front of the camera.
	/// </summary>
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;

		public float fov
		{
			get { return fieldOfView; }
			set { fieldOfView = value; }
		}

		public int pixelWidth
		{
			get { return Screen.width; }
		}

		public int pixelHeight
		{
			get { return Screen.height; }
		}

		public float aspect
		{
			get { return (float)pixelWidth / pixelHeight; }
		}

		/// <summary>
		/// Half the height of the view at the given distance.
		/// </summary>
		private float HalfHeight(float distance)
		{
			return orthographic ? orthographicSize : distance * Mathf.Tan(0.5f * fieldOfView * Mathf.Deg2Rad);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float half = HalfHeight(v.z);
			float x = (v.x / (half * aspect) + 1f) * 0.5f * pixelWidth;
			float y = (v.y / half + 1f) * 0.5f * pixelHeight;
			return new Vector3(x, y, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float half = HalfHeight(position.z);
			var v = new Vector3((2f * position.x / pixelWidth - 1f) * half * aspect, (2f * position.y / pixelHeight - 1f) * half, position.z);
			return transform.position + transform.rotation * v;
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return ScreenToWorldPoint(new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z));
		}

		public RenderTexture targetTexture;

		/// <summary>
		/// Nothing is drawn: the target texture is only marked rendered.
		/// </summary>
		public void Render()
		{
			if(targetTexture != null)
			{
				targetTexture.rendered = true;
			}
		}
	}
}
