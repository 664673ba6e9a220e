// Stand-in for the Unity engine: Mesh. Written from the game's callers; holds vertex data, nothing is drawn.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Vector2[] uv2 = new Vector2[0];
		public int[] triangles = new int[0];
		public Color[] colors = new Color[0];
		public Color32[] colors32 = new Color32[0];

		// Bounds and normals are only used for drawing.
		public void RecalculateBounds() { }
		public void RecalculateNormals() { }
	}
}
