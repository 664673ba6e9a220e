// Stand-in for the Unity engine: Material. Written from the game's callers; holds a shader, texture and colour for a renderer.
namespace UnityEngine
{
	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Vector2 mainTextureOffset = Vector2.zero;
		public Vector2 mainTextureScale = Vector2.one;
		public Color color = Color.white;
		public int renderQueue = 3000;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader == null ? "" : shader.name;
		}
		public Material(Material source)
		{
			shader = source.shader;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
			color = source.color;
			renderQueue = source.renderQueue;
			name = source.name;
		}
	}
}
