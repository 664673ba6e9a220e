// Stand-in for the Unity engine: AssetBundle. Written from the game's callers; holds the bytes it was made from.
// Bundle files of the engine cannot be read here, so it holds no assets: LoadAsset gives null, which the callers
// treat as a missing asset.
namespace UnityEngine
{
	public class AssetBundle : Object
	{
		byte[] mData;

		internal byte[] data { get { return mData; } }

		// Made at once; the request is already done.
		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			AssetBundle ab = null;
			if (binary != null)
			{
				ab = new AssetBundle();
				ab.mData = binary;
			}
			return new AssetBundleCreateRequest(ab);
		}

		public Object LoadAsset(string name) { return null; }
		public Object LoadAsset(string name, System.Type type) { return null; }
		public AssetBundleRequest LoadAssetAsync(string name, System.Type type) { return new AssetBundleRequest(LoadAsset(name, type)); }

		// Frees the bundle; the object then equals null.
		public void Unload(bool unloadAllLoadedObjects)
		{
			mData = null;
			OnDestroyObject();
		}
	}
}
