using System.Collections.Generic;

//------------------------------------------------------------------------------
/**
	@file	MissionManager.cs
	@brief	ミッション(達成目標)の管理。起動時に LoadMissionData で表を読む
*/
//------------------------------------------------------------------------------
public class MissionManager
{
	// ミッションの表のファイル(Resources の下)
	public const string MISSION_DATA_PATH = "Data/Mission.bin";

	// 表のファイルの中身(無ければ null。行はミッションのクラスが入る時に読む)
	private static byte[] mMissionData = null;

	public static void LoadMissionData()
	{
		UnityEngine.TextAsset asset = UnityEngine.Resources.Load<UnityEngine.TextAsset>(MISSION_DATA_PATH);
		mMissionData = (asset != null) ? asset.bytes : null;
	}
}
