// Stand-in for UnityEngine.Renderer: materials, enabled state and world bounds; nothing is drawn.
namespace UnityEngine
{
	/// <summary>
	/// bounds is the local box of what the object shows (mesh, sprite, text), through the world transform.
	/// </summary>
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		[System.NonSerialized]
		private bool ownsMaterial;

		/// <summary>
		/// The renderer's own copy of its shared material, made on first use, as in Unity.
		/// </summary>
		public Material material
		{
			get
			{
				if(!ownsMaterial && sharedMaterial != null)
				{
					sharedMaterial = Object.Instantiate(sharedMaterial);
				}
				ownsMaterial = true;
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				ownsMaterial = true;
			}
		}

		public Bounds bounds
		{
			get
			{
				Bounds local;
				foreach(Component c in gameObject.ComponentList)
				{
					if(c.TryGetLocalBounds(out local))
					{
						return ToWorld(local, transform.localToWorldMatrix);
					}
				}
				return new Bounds(transform.position, Vector3.zero);
			}
		}

		private static Bounds ToWorld(Bounds local, Matrix4x4 matrix)
		{
			Vector3 min = local.min;
			Vector3 max = local.max;
			var world = new Bounds(matrix.MultiplyPoint3x4(min), Vector3.zero);
			for(int i = 1; i < 8; i++)
			{
				var corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
				world.Encapsulate(matrix.MultiplyPoint3x4(corner));
			}
			return world;
		}
	}
}
