// Stand-in for the Unity engine: MeshFilter. Written from the game's callers; holds the mesh of its object.
namespace UnityEngine
{
	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;

		// The engine gives the object its own copy; here the held mesh is made when missing and shared.
		public Mesh mesh
		{
			get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; }
			set { sharedMesh = value; }
		}
	}
}
