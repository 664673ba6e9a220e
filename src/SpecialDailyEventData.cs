using System.Collections.Generic;

//---------------------------------------------------------------------------
/**
 *	@file	SpecialDailyEventData.cs
 *	@brief	スペシャルデイリーイベントの絵の設定(GameMain.mSpecialDailyEventData の1件)
 */
//---------------------------------------------------------------------------
public class SpecialDailyEventData
{
	/**	イベントの番号	*/
	public int ID;
	/**	スタンプの絵の番号(icon_specialdaily_stamp0N)	*/
	public int ImageID;
	/**	後ろの板の色(R, G, B, A)	*/
	public List<int> BackImageRGBA = new List<int>();
	/**	カードごとの報酬(1枚目から順に)	*/
	public List<SpecialDailyRewardData> RewardList = new List<SpecialDailyRewardData>();
}
