// Stand-in for the Unity engine: AssetBundleRequest. Written from the game's callers; the result of AssetBundle.LoadAssetAsync.
namespace UnityEngine
{
	public class AssetBundleRequest : AsyncOperation
	{
		Object mAsset;

		internal AssetBundleRequest(Object asset) { mAsset = asset; }

		public Object asset { get { return mAsset; } }
	}
}
