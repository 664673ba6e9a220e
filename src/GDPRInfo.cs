//------------------------------------------------------------------------------
/**
	@file	GDPRInfo.cs
	@brief	同意を求める項目ひとつ(GameProfile の GDPR 設定の一行)
*/
//------------------------------------------------------------------------------
public class GDPRInfo
{
	// 項目の種類(-1 はチェックの無い項目)
	public int mKind;
	// タブに出す名前と、開くページの URL
	public string mName;
	/// <summary>
	/// These are plain fields filled from the settings; none are checked here.
	/// </summary>
	public string mURL;
	// 表示を始める日時、内容を更新した日時(UNIX 時間、0 は無し)
	public long mDate;
	public long mUpdateDate;
	// 同意を送るときのキー
	public string mAdjustKey;
}
