/*
 * Holds the consent settings: a summary name and URL for the first tab, and the items to agree to.
 * mList starts empty, not null.
 */
using System.Collections.Generic;

//------------------------------------------------------------------------------
/**
	@file	GDPRSetting.cs
	@brief	同意を求める項目の設定(GameProfile.mGDPRSetting)
*/
//------------------------------------------------------------------------------
public class GDPRSetting
{
	// 最初のタブに出す概要の名前と URL
	public string mSummary;
	public string mSummaryURL;
	// 同意を求める項目
	public List<GDPRInfo> mList = new List<GDPRInfo>();
}
