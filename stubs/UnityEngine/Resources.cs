// Stand-in for the Unity engine: Resources. Written from the game's callers; loads assets from the folder
// EngineHost.ResourcesFolder.
//  - TextAsset: path + .bytes/.txt/.json/no extension; null when missing.
//  - Texture2D/Texture: path + .png/.jpg; a missing one is a blank 1x1 placeholder.
//  - GameObject: a prefab is path + .json: one entry per component, the component's class name and its saved fields
//    (a scriptable object it holds is an entry whose "$type" names its class). A missing prefab is a blank placeholder
//    object (not in the scene) named after the path, because ResourceManager instantiates what it gets at once and
//    then looks for components on the copy (GetComponent gives null, AddComponent works). Returning null would make
//    Instantiate fail instead.
//  - A component type: a placeholder object holding that component. A ScriptableObject type: a new instance of it,
//    its saved fields (public ones and [SerializeField] ones, by name; arrays, lists, [Serializable] classes) filled
//    from path + .json when that file exists, as the engine stores such an asset.
//    Other engine asset types with a plain constructor (AudioClip, Material ...): a blank one.
//  - Load(path) with no type: a file that exists (text, image); null when nothing is found.
// The same path and type give the same asset object each time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<string, Object> sCache = new Dictionary<string, Object>();

		static readonly string[] TextExt = { ".bytes", ".txt", ".json", "" };
		static readonly string[] ImageExt = { ".png", ".jpg" };

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			string key = systemTypeInstance.FullName + "|" + path;
			Object cached;
			if (sCache.TryGetValue(key, out cached) && cached != null) return cached;
			Object o = LoadNew(path, systemTypeInstance);
			if (o != null)
			{
				if (string.IsNullOrEmpty(o.name)) o.name = Path.GetFileName(path);
				sCache[key] = o;
			}
			return o;
		}

		static string FindFile(string path, string[] exts)
		{
			string b = Path.Combine(EngineHost.ResourcesFolder, path);
			foreach (string e in exts)
			{
				if (File.Exists(b + e)) return b + e;
			}
			return null;
		}

		static Object LoadNew(string path, Type type)
		{
			string name = Path.GetFileName(path);
			if (type.IsAssignableFrom(typeof(Texture2D)))
			{
				string img = FindFile(path, ImageExt);
				if (img != null)
				{
					Texture2D t = new Texture2D(1, 1);
					t.LoadImage(File.ReadAllBytes(img));
					return t;
				}
			}
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				string f = FindFile(path, TextExt);
				if (f != null) return new TextAsset(File.ReadAllBytes(f));
				if (type == typeof(TextAsset)) return null;
			}
			if (type == typeof(Object)) return null;

			// Placeholders for what is missing.
			if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(1, 1);
			if (type == typeof(GameObject))
			{
				GameObject prefab = new GameObject(name, true);
				string file = FindFile(path, new string[] { ".json" });
				if (file != null)
				{
					using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
					{
						foreach (JsonProperty p in doc.RootElement.EnumerateObject()) FillFields(prefab.AddComponent(FindType(p.Name)), p.Value);
					}
				}
				return prefab;
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract) return null;
				GameObject go = new GameObject(name, true);
				return typeof(Transform).IsAssignableFrom(type) ? go.transform : go.AddComponent(type);
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				if (type.IsAbstract) return null;
				ScriptableObject so = ScriptableObject.CreateInstance(type);
				string json = FindFile(path, new string[] { ".json" });
				if (json != null)
				{
					using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(json))) FillFields(so, doc.RootElement);
				}
				return so;
			}
			if (!type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null) return (Object)Activator.CreateInstance(type);
			return null;
		}

		// Sets the saved fields of a_obj that a_json names.
		static void FillFields(object a_obj, JsonElement a_json)
		{
			for (Type t = a_obj.GetType(); t != null && t != typeof(ScriptableObject) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool saved = f.IsPublic ? !f.IsDefined(typeof(NonSerializedAttribute), false) : f.IsDefined(typeof(SerializeField), false);
					JsonElement v;
					if (saved && !f.IsInitOnly && a_json.TryGetProperty(f.Name, out v)) f.SetValue(a_obj, ReadValue(f.FieldType, v));
				}
			}
		}

		static object ReadValue(Type a_type, JsonElement a_json)
		{
			if (a_json.ValueKind == JsonValueKind.Null) return null;
			Type item = a_type.IsArray ? a_type.GetElementType()
				: a_type.IsGenericType && a_type.GetGenericTypeDefinition() == typeof(List<>) ? a_type.GetGenericArguments()[0] : null;
			if (item != null)
			{
				System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
				foreach (JsonElement e in a_json.EnumerateArray()) list.Add(ReadValue(item, e));
				if (!a_type.IsArray) return list;
				Array arr = Array.CreateInstance(item, list.Count);
				list.CopyTo(arr, 0);
				return arr;
			}
			if (a_type.IsPrimitive || a_type.IsEnum || a_type == typeof(string) || a_type == typeof(decimal)) return a_json.Deserialize(a_type);
			JsonElement named;
			object o = a_json.TryGetProperty("$type", out named) ? ScriptableObject.CreateInstance(FindType(named.GetString())) : Activator.CreateInstance(a_type, true);
			FillFields(o, a_json);
			return o;
		}

		// The class of that name in the loaded assemblies.
		static Type FindType(string a_name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(a_name);
				if (t != null) return t;
			}
			throw new TypeLoadException(a_name);
		}

		// Nothing to free; the loaded assets stay cached. Done at once.
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
