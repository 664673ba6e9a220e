//------------------------------------------------------------------------------
/**
	@file	LinkBannerDetail.cs
	@brief	リンクバナー1枚の設定(ファイル名、タップした時の動作とその引数)。
			LinkBannerSetting.BannerList に並べ、LinkBannerRequest が LinkBannerInfo にする。
*/
//------------------------------------------------------------------------------
public class LinkBannerDetail
{
	// バナー画像のファイル名(LinkBannerSetting.BaseURL からの相対)
	public string FileName = string.Empty;
	// LinkBannerInfo.ACTION の名前
	public string Action = string.Empty;
	// 動作の引数
	public int Param = 0;
}
