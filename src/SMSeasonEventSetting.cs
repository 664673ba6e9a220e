//---------------------------------------------------------------------------
/**
 *	@file	SMSeasonEventSetting.cs
 *	@brief	開催中のイベント1つの設定(バナーのアトラス)
 */
//---------------------------------------------------------------------------
public class SMSeasonEventSetting
{
	/// <summary>
	/// Copied by SMSeasonEventData.Entry, which also uses it as the dictionary key.
	/// </summary>
	public int		EventID = 0;
	/**	イベントのタイトル(マップロゴ)を持つアトラスのキー	*/
	public string	BannerAtlas = string.Empty;
}
