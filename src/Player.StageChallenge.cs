//------------------------------------------------------------------------------
/**
	@file	Player.StageChallenge.cs
	@brief	Player のうちラビリンスとビンゴのイベントの分
*/
//------------------------------------------------------------------------------
public partial class Player
{
	/**	イベントのステージに挑んだ記録(勝ち負けの数。無ければ false)	*/
	public bool GetStageChallengeData(Def.SERIES a_series, int a_eventID, short a_courseID, int a_stageNo, out PlayerStageData a_data)
	{
		// a_data is cleared first, so it is null when the course record is missing or nothing
		// matches; otherwise it is the first entry whose StageNo matches.
		a_data = null;
		PlayerMapData mapData = GetEventMapData(a_eventID, a_courseID);
		if (mapData != null)
		{
			a_data = mapData.StageData.Find((PlayerStageData x) => x.StageNo == a_stageNo);
		}
		return a_data != null;
	}
}
