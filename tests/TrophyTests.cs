using System;
using UnityEngine;
using Xunit;
using static TestScene;

// The trophy exchange screen (GameStateTrophy), opened by the adventure menu's trophy button in the
// start's scene, with the shipped exchange table (two boosters, a partner).
[Collection("Engine")]
public class TrophyTests : IDisposable
{
	private readonly string mDir = NewFolder("trophy");
	private readonly GameServer mServer = StartServer(new GameServer());
	private GameStateManager mManager;
	private GameMain mGame;

	public void Dispose()
	{
		mServer.Stop();
	}

	// The adventure menu's home, then its trophy button's message (no first-commit screen holds the
	// button). The count is set as a trophy accessory grant would leave it.
	private void OpenTrophy(int a_trophy)
	{
		mManager = StartAdvMenu(mDir);
		mGame = GameMain.Instance;
		RunUntil(() => mManager.mGameState is GameStateAdvMenuParent menu && menu.mState.GetStatus() == GameStateAdvMenuParent.STATE.HOME_MAIN);
		mGame.mPlayer.Data.TrophyNum = a_trophy;
		((GameStateAdvMenuParent)mManager.mGameState).OnTrophyPushed();
		RunUntil(() => mManager.mGameState is GameStateTrophy && GameObject.Find("Item_2") != null);
	}

	// taps an item and waits for its dialog to be open
	private GameObject OpenItem(int a_index, string a_dialog)
	{
		UICamera.Tap(GameObject.Find("Item_" + a_index));
		RunUntil(() => GameObject.Find(a_dialog) != null && GameObject.Find(a_dialog).GetComponent<DialogBase>().GetBusy() == false);
		return GameObject.Find(a_dialog);
	}

	// taps the exchange dialog's OK once it shows and waits for it to go
	private void CloseExchange()
	{
		RunUntil(() => GameObject.Find("ButtonPositive") != null);
		UICamera.Tap(GameObject.Find("ButtonPositive"));
		RunUntil(() => GameObject.Find("TrophyExchangeDialog") == null);
	}

	// One row per item of the table: its name and the trophies it takes.
	[Fact]
	public void TrophyScreenListsTheExchangeItems()
	{
		OpenTrophy(0);
		for (int i = 0; i < mGame.mTrophyItemData.Count; i++)
		{
			GameObject row = GameObject.Find("Item_" + i).transform.parent.gameObject;
			Assert.Equal(Localization.Get(mGame.mTrophyItemData[i].Name), Text(row, "Name"));
			Assert.Equal(mGame.mTrophyItemData[i].UseTrophy.ToString(), Text(row, "Price"));
		}
		Assert.Equal(3, mGame.mTrophyItemData.Count);
	}

	// 30 trophies buy 3 rainbows: the trophies go, the boosters come, both saved; the exchange dialog shows.
	[Fact]
	public void ExchangeWithEnoughTrophiesGivesTheItemAndSaves()
	{
		OpenTrophy(30);
		int rainbows = mGame.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.RAINBOW);
		Tap(OpenItem(0, "TrophyDetailDialog"), "BuyButton");
		RunUntil(() => GameObject.Find("TrophyExchangeDialog") != null);
		CloseExchange();
		Assert.Equal("0", Text(mManager.mGameState.mRoot, "TrophyNum"));
		mGame.LoadPlayerData();
		Assert.Equal(0, mGame.mPlayer.GetTrophy());
		Assert.Equal(rainbows + 3, mGame.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.RAINBOW));
	}

	// 29 trophies: the exchange button is a gray picture; a tap on it gives nothing.
	[Fact]
	public void ExchangeWithTooFewTrophiesIsRefused()
	{
		OpenTrophy(29);
		int rainbows = mGame.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.RAINBOW);
		GameObject dialog = OpenItem(0, "TrophyDetailDialog");
		Assert.Null(Find(dialog, "BuyButton").GetComponent<UIButton>());
		Tap(dialog, "BuyButton");
		Tap(dialog, "ButtonCancel");
		RunUntil(() => GameObject.Find("TrophyDetailDialog") == null);
		Assert.Null(GameObject.Find("TrophyExchangeDialog"));
		Assert.Equal(29, mGame.mPlayer.GetTrophy());
		Assert.Equal(rainbows, mGame.mPlayer.GetBoosterNum(Def.BOOSTER_KIND.RAINBOW));
	}

	// The back button returns to the adventure menu it came from.
	[Fact]
	public void BackReturnsToTheAdventureMenu()
	{
		OpenTrophy(0);
		Tap(mManager.mGameState.mRoot, "BackButton");
		RunUntil(() => mManager.mGameState is GameStateAdvMenuParent menu && menu.mState.GetStatus() == GameStateAdvMenuParent.STATE.HOME_MAIN);
	}

	// The partner item: not owned, its detail dialog and the exchange gives the partner; owned, the
	// already-partner dialog and the exchange raises its level.
	[Fact]
	public void PartnerItemGivesThePartnerThenRaisesItsLevel()
	{
		OpenTrophy(100);
		Tap(OpenItem(2, "TrophyDetailPartnerDialog"), "ButtonClose");
		RunUntil(() => GameObject.Find("TrophyExchangeDialog") != null);
		Assert.Equal(1, mGame.mPlayer.GetCompanionLevel(1));
		CloseExchange();
		Tap(OpenItem(2, "TrophyAlreadyPartnerDialog"), "ButtonClose");
		RunUntil(() => GameObject.Find("TrophyExchangeDialog") != null);
		Assert.Equal(2, mGame.mPlayer.GetCompanionLevel(1));
		Assert.Equal(0, mGame.mPlayer.GetTrophy());
	}
}
