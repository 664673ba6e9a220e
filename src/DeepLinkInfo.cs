//------------------------------------------------------------------------------
/**
	@file	DeepLinkInfo.cs
	@brief	タップされたリンクバナー(GameMain.TappedDeepLink)。どのページのどこの何番のバナーか
*/
//------------------------------------------------------------------------------
public class DeepLinkInfo
{
	public int PageNo;
	public int InfoPlace;
	public int BannerID;
	/// <summary>
	/// This is private and set only by the constructor, so it cannot be replaced after creation.
	/// Read it through GetLinkBannerInfo.
	/// </summary>
	private LinkBannerInfo mInfo;

	/// <summary>
	/// Stores the arguments as given without checking them, so a null info is kept and returned.
	/// </summary>
	public DeepLinkInfo(LinkBannerInfo a_info, int a_pageNo, int a_infoPlace, int a_bannerID)
	{
		mInfo = a_info;
		PageNo = a_pageNo;
		InfoPlace = a_infoPlace;
		BannerID = a_bannerID;
	}

	public LinkBannerInfo GetLinkBannerInfo()
	{
		return mInfo;
	}
}
