// Stand-in for the Unity engine: AssetBundleCreateRequest. Written from the game's callers; the result of AssetBundle.CreateFromMemory.
namespace UnityEngine
{
	public class AssetBundleCreateRequest : AsyncOperation
	{
		AssetBundle mBundle;

		internal AssetBundleCreateRequest(AssetBundle bundle) { mBundle = bundle; }

		public AssetBundle assetBundle { get { return mBundle; } }
	}
}
