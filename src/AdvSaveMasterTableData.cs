/*
 * Compares the locally held master-table version with the server's and, when the local one is
 * older, lists every table name to fetch at the server's version.
 */
using System.Collections.Generic;

//------------------------------------------------------------------------------
/**
	@file	AdvSaveMasterTableData.cs
	@brief	端末に持っているアドベンチャーのマスターテーブルの版。
			サーバーの版(GameMain.mAdvServerMTVersion)より古ければ読み直す表を作る
*/
//------------------------------------------------------------------------------
public class AdvSaveMasterTableData
{
	// マスターテーブルの名前(キャラクター、スキル、経験値、報酬)
	public static readonly string[] TABLE_NAMES = new string[] { "chara", "skill", "experience", "reward" };

	// 持っている表の版
	public int mVersion = 0;

	// サーバーに新しい版があるか(持っている版がサーバーの版より古い。ダンジョン選択は新しい版があればクエストを始めずホームへ戻す)
	public bool CheckMasterTableVersion()
	{
		return mVersion < GameMain.Instance.mAdvServerMTVersion;
	}

	// サーバーから読む表の一覧(読む物が無ければ null)
	public List<AdvMasterDataInfo> CreateGetMasterTableInfo()
	{
		if (!CheckMasterTableVersion())
		{
			return null;
		}
		List<AdvMasterDataInfo> list = new List<AdvMasterDataInfo>();
		foreach (string name in TABLE_NAMES)
		{
			// Every table is requested at the same server version; for example, mVersion 3 with
			// server version 5 yields four entries, each at version 5.
			list.Add(new AdvMasterDataInfo(name, GameMain.Instance.mAdvServerMTVersion));
		}
		return list;
	}
}
