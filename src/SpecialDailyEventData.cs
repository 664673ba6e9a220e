/*
 * Holds one special daily event's stamp, background color and card rewards, read from a binary row
 * by deserialize.
 */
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

	/**	表の1行を読む(番号、絵、色の数と色、報酬の数と報酬のアクセサリ番号)	*/
	public void deserialize(JALTAROBinaryReader stream)
	{
		ID = stream.ReadInt();
		ImageID = stream.ReadInt();
		// Both lists are appended to, not replaced, so a second call on the same object adds to
		// the earlier entries.
		BackImageRGBA.AddRange(stream.ReadIntArray());
		foreach (int reward in stream.ReadIntArray())
		{
			// Each int becomes a reward in read order, so list position n holds the reward for
			// card n+1.
			RewardList.Add(new SpecialDailyRewardData { RewardID = reward });
		}
	}
}
