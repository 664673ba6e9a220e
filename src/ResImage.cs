/*
 * Holds an atlas prefab resource and exposes its UIAtlas as an image on demand. The async loader
 * fills mPrefab and Atlas, and Image caches one wrapper tied to whichever Atlas is current.
 */
using UnityEngine;

//--------------------------------------------------------------
/*!
	@brief	画像(アトラスのprefab)の資源
*/
//--------------------------------------------------------------
public class ResImage : ResourceInstance
{
	public bool Preload;
	// prefabから作ったインスタンス
	public GameObject mPrefab;
	public UIAtlas Atlas;

	private BIJNGUIImage mImage;

	public ResImage(string a_name) : base(TYPE.IMAGE, a_name)
	{
		// アートの無いアトラスは空のアトラスにする
		// (Resourcesが返す代わりのprefabに空のUIAtlasを付けておく。同じパスは同じprefabが返る)
		GameObject original = Resources.Load(a_name, typeof(GameObject)) as GameObject;
		if (original != null && original.GetComponent<UIAtlas>() == null)
		{
			original.AddComponent<UIAtlas>();
		}
	}

	// アトラスを画像として扱う(アトラスが変わったら作り直す)
	public BIJNGUIImage Image
	{
		get
		{
			if (Atlas == null)
			{
				return null;
			}
			// The wrapper is rebuilt whenever Atlas is replaced, so Image never returns a wrapper
			// built for an older atlas; a null Atlas gives null above.
			if (mImage == null || mImage.Atlas != Atlas)
			{
				mImage = new BIJNGUIImage(Atlas);
			}
			return mImage;
		}
	}
}
