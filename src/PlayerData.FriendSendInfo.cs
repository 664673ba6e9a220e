/*
 * Holds PlayerData's friend-related timestamps and per-partner send records. It also has a series
 * lookup that builds a fresh PlayerMapData from the PlayStage list instead of reading any stored
 * map record.
 */
using System.Collections.Generic;

//---------------------------------------------------------------------------
/**
 *	@file	PlayerData.FriendSendInfo.cs
 *	@brief	保存データのうちデバッグダイアログが使う分: 取得・送信の時刻、相手ごとの送信記録、シリーズのマップの記録
 */
//---------------------------------------------------------------------------
public partial class PlayerData
{
	/**	最後に友達に助けを頼んだ日時、最後に申請を受けた日時、最後に贈り物の期限を調べた日時	*/
	public System.DateTime LastSentFriendHelpTime { get; set; }
	public System.DateTime LastGetApplyTime { get; set; }
	public System.DateTime LastGiftExpiredCheckTime { get; set; }
	/**	相手のユーザー番号 → こちらから送ったものの記録(Player.SendInfo)	*/
	public Dictionary<int, PlayerSendData> SendInfo { get; set; } = new Dictionary<int, PlayerSendData>();

	/**	シリーズのマップの記録(遊べる最大レベルは PlayStage から)。記録が無ければ false で 1-0 から	*/
	public bool GetMapData(Def.SERIES a_series, out PlayerMapData a_data)
	{
		a_data = new PlayerMapData();
		// This is the default when no PlayStage entry matches. The caller still gets a usable
		// object, with the playable max level set to stage 1-0 as encoded by Def.GetStageNo.
		a_data.PlayableMaxLevel = Def.GetStageNo(1, 0);
		// The first entry whose Series equals the requested series decides the level. Any later
		// entries for the same series are never reached.
		foreach (PlayStageParam param in PlayStage)
		{
			if (param.Series == (int)a_series)
			{
				a_data.PlayableMaxLevel = param.Level;
				return true;
			}
		}
		return false;
	}
}
