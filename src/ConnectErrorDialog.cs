//------------------------------------------------------------------------------
/**
	@file	ConnectErrorDialog.cs
	@brief	通信エラーのダイアログの種類。GameMain.CreateConnectErrorDialog に int で渡し、
			リトライの時にそのまま返ってくる値なので、ADVメニューの通信の状態
			(GameStateAdvMenuParent.NetworkState)のやり直す段と同じ数にしてある
*/
//------------------------------------------------------------------------------
public class ConnectErrorDialog
{
	/// <summary>
	/// Values are GameStateAdvMenuParent.NetworkState numbers, not a sequence. Renumbering would
	/// send a retry to the wrong step.
	/// </summary>
	public enum TYPE
	{
		STR_AUTH_ERROR_RETRY = 6,				// NETWORK_AUTH
		STR_GAMEINFO_FAILED_RETRY = 8,			// NETWORK_GAMEINFO
		STR_GET_BONUS_FAILED_RETRY = 10,		// NETWORK_GETLOGINBONUS
		STR_SEGMENTINFO_FAILED_RETRY = 12,		// NETWORK_SEGMENTINFO
		STR_GET_ALL_ITEM_FAILED_RETRY = 14,		// NETWORK_GETALLITEM
		STR_CHECK_MASTERTABLE_FAILED_RETRY = 16,	// NETWORK_CHECKMASTERTABLE
		STR_GET_MASTERTABLE_FAILED_RETRY = 18,	// NETWORK_GETMASTERTABLE
		STR_GET_GASHA_INFO_FAILED_RETRY = 20,	// NETWORK_GETGASHAINFO
		STR_GET_REWARD_BENNER_FAILED_RETRY = 22,	// NETWORK_GETREWARDINFO
		STR_SET_REWARD_FAILED_RETRY = 24,		// NETWORK_SET_REWARD
		STR_GET_GEM_COUNT__FAILED_RETRY = 32,	// NETWORK_GEMCHECK
		STR_GET_MAIL_FAILED_RETRY = 34,			// NETWORK_ADV_GET_MAIL
		STR_GET_EVENT_POINT_FAILED_RETRY = 36,	// NETWORK_GETEVENTPOINT
	}
}
