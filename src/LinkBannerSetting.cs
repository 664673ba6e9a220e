using System.Collections.Generic;

//------------------------------------------------------------------------------
/**
	@file	LinkBannerSetting.cs
	@brief	リンクバナーの取得設定。BaseURL の下にある BannerList のバナーを取得する。
*/
//------------------------------------------------------------------------------
public class LinkBannerSetting
{
	// バナー画像の置き場所(末尾の / を含む)。呼び出し元は空文字で「未設定」を見る
	public string BaseURL = string.Empty;
	public List<LinkBannerDetail> BannerList = new List<LinkBannerDetail>();
}
