//------------------------------------------------------------------------------
/**
	@file	GDPRAcceptInfo.cs
	@brief	同意の項目ひとつへのプレイヤーの答え
*/
//------------------------------------------------------------------------------
public class GDPRAcceptInfo
{
	// 項目の種類(GDPRInfo.mKind)
	public int mKind;
	// 同意したか
	public bool mAccept;
	// 答えた項目の日時(GDPRInfo の開始日時か更新日時、UNIX 時間)
	public long mDate;
	// 同意を送るときのキー
	public string mAdjustKey;
}
