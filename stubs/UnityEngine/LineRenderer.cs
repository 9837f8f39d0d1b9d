// Stand-in for UnityEngine.LineRenderer: the points of a line; nothing is drawn.
namespace UnityEngine
{
	public class LineRenderer : Renderer
	{
		private Vector3[] positions = new Vector3[0];

		/// <summary>
		/// A new count keeps the points that still fit.
		/// </summary>
		public int positionCount
		{
			get { return positions.Length; }
			set { System.Array.Resize(ref positions, value); }
		}

		public void SetVertexCount(int count)
		{
			positionCount = count;
		}

		public void SetPosition(int index, Vector3 position)
		{
			positions[index] = position;
		}

		public Vector3 GetPosition(int index)
		{
			return positions[index];
		}
	}
}
