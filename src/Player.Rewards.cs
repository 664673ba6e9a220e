//------------------------------------------------------------------------------
/**
	@file	Player.Rewards.cs
	@brief	Player の報酬(トロフィー、スペシャルデイリーのスタンプ、ストーリーデモ)まわり
*/
//------------------------------------------------------------------------------
public partial class Player
{
	/**	持っているトロフィーの数	*/
	public int GetTrophy()
	{
		return Data.TrophyNum;
	}

	/**	スペシャルデイリーイベント a_eventID で集めたスタンプの数	*/
	public int GetSPDailyCount(int a_eventID)
	{
		int num;
		// Events with no stamps yet give 0.
		return Data.SPDailyCount.TryGetValue(a_eventID, out num) ? num : 0;
	}

	/**	ストーリーデモ a_index を見終わっているか	*/
	public bool IsStoryCompleted(int a_index)
	{
		// Contains scans the whole list.
		return Data.StoryCompleted.Contains(a_index);
	}
}
