using System.Collections.Generic;

//------------------------------------------------------------------------------
/**
	@file	PlayerData.Rewards.cs
	@brief	PlayerData の報酬(トロフィー、スペシャルデイリー、デイリーチャレンジ、ストーリーデモ)まわり
*/
//------------------------------------------------------------------------------
public partial class PlayerData
{
	/**	持っているトロフィーの数	*/
	public int TrophyNum { get; set; }
	/**	スペシャルデイリーイベントで集めたスタンプの数(イベント番号 → 数)	*/
	public Dictionary<int, int> SPDailyCount { get; set; } = new Dictionary<int, int>();
	/**	見終わったストーリーデモの番号	*/
	public List<int> StoryCompleted { get; set; } = new List<int>();
	/**	デイリーチャレンジのシートごとの次に遊ぶステージ(シート番号 → 1..5、999 はシートを終えた)	*/
	public Dictionary<int, int> DailyChallengeStayStage { get; set; } = new Dictionary<int, int>();
	/**	デイリーチャレンジで最後に見ていたシート(1から)	*/
	public int DailyChallengeLastSelectSheetNo { get; set; } = 1;
}
