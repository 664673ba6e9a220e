using System.Collections.Generic;

//------------------------------------------------------------------------------
/**
	@file	SCChargeRequest.cs
	@brief	サブ通貨の反映(/sub-currency/charge)の要求
*/
//------------------------------------------------------------------------------
public class SCChargeRequest
{
	public string udid;	// 端末の識別子
	public string uniq_id;	// 認証用の識別子
	public int uuid;	// ユーザー
	public int bhiveid;
	/// <summary>
	/// The current series, level, gem counts and last played stage are sent along with the targets
	/// to apply.
	/// </summary>
	public int series;	// 今のシリーズ
	public int lvl;	// 今のレベル
	public int mc;	// 有償ジェム
	public int sc;	// 無償ジェム
	public int tgt_series;	// 最後に遊んだシリーズ
	public int tgt_stage;	// 最後に遊んだステージ
	public List<SCTarget> targets;	// 反映するもの
}
