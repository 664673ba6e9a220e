//---------------------------------------------------------------------------
/**
 *	@file	SpecialDailyRewardData.cs
 *	@brief	スペシャルデイリーイベントのカード1枚を埋めた時の報酬(SpecialDailyEventData.RewardList の1件)
 */
//---------------------------------------------------------------------------
public class SpecialDailyRewardData
{
	/**	報酬のアクセサリ番号	*/
	public int RewardID;
}
