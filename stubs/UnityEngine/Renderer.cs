// Stand-in for the Unity engine: Renderer. Written from the game's callers; holds materials and draw order, nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];
		public int sortingOrder;
		public UnityEngine.Rendering.ShadowCastingMode shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
		public UnityEngine.Rendering.ReflectionProbeUsage reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.BlendProbes;

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { sharedMaterials = value == null ? new Material[0] : new Material[] { value }; }
		}
		// The engine copies the shared materials on first use; here they are the same objects.
		public Material material
		{
			get { return sharedMaterial; }
			set { sharedMaterial = value; }
		}
		public Material[] materials
		{
			get { return sharedMaterials; }
			set { sharedMaterials = value ?? new Material[0]; }
		}
	}
}
