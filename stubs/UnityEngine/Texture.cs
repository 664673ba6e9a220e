// Stand-in for the Unity engine: Texture. Written from the game's callers; an image's size and sampling settings.
namespace UnityEngine
{
	public class Texture : Object
	{
		internal int _width;
		internal int _height;

		public virtual int width { get { return _width; } set { _width = value; } }
		public virtual int height { get { return _height; } set { _height = value; } }
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
	}
}
