/*
 * Describes one asset bundle: its name, the assets in it and the scenes that use it. Deserialize
 * fills it from a binary stream, and HasSceneName queries it by scene.
 */
using System.Collections.Generic;

//--------------------------------------------------------------
/*!
	@brief	アセットバンドル1つの情報
			(名前、中の資源の一覧、使用する画面の一覧)
*/
//--------------------------------------------------------------
public class AssetBundleInfo
{
	public string AssetBundleName = string.Empty;
	// バンドル内の資源名("ui/title.prefab"など)
	public List<string> AssetList = new List<string>();
	// このバンドルを使う画面名
	private List<string> mSceneList = new List<string>();

	public bool HasSceneName(string a_scene)
	{
		return mSceneList.Contains(a_scene);
	}

	// 辞書ファイルから読み込む(名前、資源数と資源名、画面数と画面名)
	public void Deserialize(JALTAROBinaryReader a_stream)
	{
		AssetBundleName = a_stream.ReadUTF();
		// Each list is cleared before reading, so calling Deserialize again replaces its contents;
		// a count of zero or less leaves that list empty.
		AssetList.Clear();
		int count = a_stream.ReadInt();
		for (int i = 0; i < count; i++)
		{
			AssetList.Add(a_stream.ReadUTF());
		}
		mSceneList.Clear();
		count = a_stream.ReadInt();
		for (int i = 0; i < count; i++)
		{
			mSceneList.Add(a_stream.ReadUTF());
		}
	}
}
