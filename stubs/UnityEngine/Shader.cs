// Stand-in for the Unity engine: Shader. Written from the game's callers; a named shader and the global values set on shaders.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static Dictionary<string, Shader> sShaders = new Dictionary<string, Shader>();
		static Dictionary<string, Vector4> sGlobalVectors = new Dictionary<string, Vector4>();

		// Every name gives a shader of that name (the same one each time).
		public static Shader Find(string name)
		{
			if (name == null) return null;
			Shader s;
			if (!sShaders.TryGetValue(name, out s))
			{
				s = new Shader();
				s.name = name;
				sShaders[name] = s;
			}
			return s;
		}

		public static void SetGlobalVector(string propertyName, Vector4 vec) { sGlobalVectors[propertyName] = vec; }
	}
}
