using System.Collections.Generic;

//------------------------------------------------------------------------------
/**
	@file	TrophyMissionGuageUpListItem.cs
	@brief	ミッションのゲージ演出の一覧の1行(MissionGaugeUpDialog)
*/
//------------------------------------------------------------------------------
public class TrophyMissionGuageUpListItem : SMVerticalListItem
{
	public int id;							// ミッションの番号
	public string name;						// 名前(Localization のキー)
	public int maxMission;					// 段の数
	/// <summary>
	/// Entry 0 is the gauge before this update, and later entries follow on from it.
	/// </summary>
	public List<ShowGuageInfo> data;		// ゲージ演出の段(0 が今回の前)
}
