//------------------------------------------------------------------------------
/**
	@file	MCSpendRequest.cs
	@brief	ジェムを使う(/currency/spend)の要求
*/
//------------------------------------------------------------------------------
public class MCSpendRequest
{
	public string udid;	// 端末の識別子
	public string uniq_id;	// 認証用の識別子
	public int uuid;	// ユーザー
	public int bhiveid;
	public int series;	// 今のシリーズ
	public int lvl;	// 今のレベル
	public int mc;	// 有償ジェム
	public int sc;	// 無償ジェム
	public int tgt_series;	// 最後に遊んだシリーズ
	public int tgt_stage;	// 最後に遊んだステージ
	public int itemid;	// 買う品物
	public bool retry;	// やり直しの送信か
	public long spend_time;	// 使った時刻(UNIX 時間)
}
