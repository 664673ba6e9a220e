//------------------------------------------------------------------------------
/**
	@file	PlayerSendData.cs
	@brief	相手(ユーザー番号)ごとに、こちらから送ったものの記録
*/
//------------------------------------------------------------------------------
public class PlayerSendData
{
	/// <summary>
	/// The partner's user number. Both timestamps stay at DateTime.MinValue until assigned.
	/// </summary>
	public int UUID { get; set; }
	// 最後に助けを頼んだ日時
	public System.DateTime LastFriendHelpRequestTime { get; set; }
	// 最後にロードブロックの助けを頼んだ日時
	public System.DateTime LastRoadBlockRequestTime { get; set; }
}
