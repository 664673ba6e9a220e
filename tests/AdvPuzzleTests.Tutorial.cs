using UnityEngine;
using Xunit;
using static TestScene;

// Tutorial steps that chain: the OK on a step's message starts the step that follows, once.
public partial class AdvPuzzleTests
{
	// The map's road block before level 31, opened by a player who may play past it, shows step 31_0;
	// its OK starts 31_2 once (its message stays open after 31_0's has gone), whose OK ends the tutorial.
	[Fact]
	public void RoadBlockTutorialGoesFrom31_0To31_2Once()
	{
		mManager = CreateStart(mDir);
		RunUntil(() => GameMain.IsLoaded);
		GameMain game = GameMain.Instance;
		game.InitNetwork();
		game.mPlayer.SetPlayableMaxLevel(Def.SERIES.SM_FIRST, Def.GetStageNo(40, 0));
		Open<RoadBlockDialog>().Init(new SMRoadBlockSetting { RoadBlockID = 1, RoadBlockLevel = Def.GetStageNo(31, 0), UnlockSD = 10, UnlockTicket = 1, UnlockStars = 3, UnlockFriends = 2 });
		TutorialMessageDialog first = TutorialMessage(Def.TUTORIAL_INDEX.MAP_LEVEL31_0);
		Tap(first.gameObject, "ButtonPositive");
		TutorialMessageDialog second = TutorialMessage(Def.TUTORIAL_INDEX.MAP_LEVEL31_2);
		RunUntil(() => first == null);
		Assert.False(second.IsClosing());
		Tap(second.gameObject, "ButtonPositive");
		RunUntil(() => second == null);
		Assert.True(game.mTutorialManager.IsTutorialCompleted(Def.TUTORIAL_INDEX.MAP_LEVEL31_2));
		Assert.Null(GameObject.Find("TutorialMessageDialog"));
	}
}
