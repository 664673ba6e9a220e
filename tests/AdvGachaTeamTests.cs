using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using static TestScene;

// The adventure menu's gacha (SubGameStateAdvGacha) and team (SubGameStateAdvTeam) screens in the
// start's scene, against the server stand-in, which offers its data file's gacha 1 (character 2 for
// 50 gems, its banner a blank image) once the player has drawn the free tutorial gacha (character 3).
[Collection("Engine")]
public class AdvGachaTeamTests : IDisposable
{
	private readonly string mDir = NewFolder("advgacha");
	private GameServer mServer;

	public void Dispose()
	{
		mServer.Stop();
	}

	// the stand-in giving a new player a_gem free gems, and the start's scene run to the adventure home
	private GameStateAdvMenuParent StartMenu(int a_gem)
	{
		mServer = StartServer(new GameServer { StartFreeGem = a_gem });
		return Menu();
	}

	private GameStateAdvMenuParent Menu()
	{
		GameStateManager manager = StartAdvMenu(mDir);
		RunUntil(() => manager.mGameState is GameStateAdvMenuParent);
		GameStateAdvMenuParent menu = (GameStateAdvMenuParent)manager.mGameState;
		RunUntil(() => menu.mState.GetStatus() == GameStateAdvMenuParent.STATE.HOME_MAIN);
		return menu;
	}

	// the bottom bar's gacha button opens the gacha menu once its banner is downloaded; the banner
	// of gacha 1 opens its gacha screen
	private static void OpenGacha(GameStateAdvMenuParent a_menu)
	{
		UICamera.Tap(GameObject.Find("GasyaButton"));
		RunUntil(() => a_menu.mState.GetStatus() == GameStateAdvMenuParent.STATE.GACHA_MENU_MAIN);
		UICamera.Tap(GameObject.Find("MenuButton1"));
		RunUntil(() => a_menu.mState.GetStatus() == GameStateAdvMenuParent.STATE.GACHA_MAIN && !a_menu.IsBusy());
	}

	// the draw button: the character's get effect, then the result dialog once it waits for Next
	internal static AdvGachaResultDialog Draw()
	{
		UICamera.Tap(GameObject.Find("DrawButton"));
		RunUntil(() => GameObject.Find("GachaGetEffect") != null);
		RunUntil(() => GameObject.Find("AdvGachaResultDialog") != null);
		AdvGachaResultDialog dialog = GameObject.Find("AdvGachaResultDialog").GetComponent<AdvGachaResultDialog>();
		RunUntil(() => dialog.StateStatus == AdvGachaResultDialog.STATE.MAIN);
		return dialog;
	}

	internal static void CloseResult(GameStateAdvMenuParent a_menu, AdvGachaResultDialog a_dialog)
	{
		Tap(a_dialog.gameObject, " NextButton");
		RunUntil(() => GameObject.Find("AdvGachaResultDialog") == null && !a_menu.IsBusy());
	}

	private static void OpenTeam(GameStateAdvMenuParent a_menu)
	{
		UICamera.Tap(GameObject.Find("TeamButton"));
		RunUntil(() => a_menu.mState.GetStatus() == GameStateAdvMenuParent.STATE.TEAM_MAIN && GameObject.Find("Figure1") != null);
	}

	// A new player (characters 1 and 3) draws character 2 from gacha 1 and opens the team screen.
	private static void DrawAndOpenTeam(GameStateAdvMenuParent a_menu)
	{
		OpenGacha(a_menu);
		CloseResult(a_menu, Draw());
		OpenTeam(a_menu);
	}

	// ... and puts character 2 into the party's slot 1.
	public static void DrawIntoParty(GameStateAdvMenuParent a_menu)
	{
		DrawAndOpenTeam(a_menu);
		Drag(GameObject.Find("Figure2"), GameObject.Find("Slot1"));
		EngineHost.RunFrame();
	}

	private static AdvCharacter SlotCharacter(string a_slot)
	{
		return GameObject.Find(a_slot).GetComponent<AdvIconInstance>().mCharacter;
	}

	// With enough gems a draw takes the price on the server, gives character 2, saved and shown NEW
	// after its get effect; Next closes the result and the gem count shows what is left. A second
	// draw gives it again, not new: it goes to the mix (its skill level goes up).
	[Fact]
	public void DrawWithEnoughGemsAddsACharacterNewThenMixedAndTakesTheGems()
	{
		GameStateAdvMenuParent menu = StartMenu(120);
		GameMain game = GameMain.Instance;
		GameServer.User user = mServer.Users[game.mPlayer.Data.UUID];
		OpenGacha(menu);

		AdvGachaResultDialog dialog = Draw();
		Assert.NotNull(Find(dialog.gameObject, "Icon0").transform.Find("NEW"));
		Assert.Equal(70, user.FreeGem);
		Assert.Equal(70, game.mPlayer.Dollar);
		game.LoadAdvSaveData();
		Assert.True(game.mPlayer.AdvSaveData.CharacterDictionary.ContainsKey(2));
		CloseResult(menu, dialog);
		Assert.Equal("70", Text(menu.mRoot, "GemNum"));

		dialog = Draw();
		Assert.Null(Find(dialog.gameObject, "Icon0").transform.Find("NEW"));
		Assert.Equal(20, user.FreeGem);
		Assert.Equal(3, game.mPlayer.AdvSaveData.CharacterDictionary.Count);
		Assert.Equal(2, game.mPlayer.AdvSaveData.CharacterDictionary[2].skillLevel);
	}

	// A gacha with no banner that shares gacha 1's sort value and comes before it in the server's list
	// does not keep gacha 1's banner out of the gacha menu.
	[Fact]
	public void GachaWithoutABannerLeavesTheBannerOfItsSortValueListed()
	{
		JsonNode data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameServerData.json")));
		data["Gasha"].AsArray().Insert(0, JsonNode.Parse("{ \"id\": 3, \"category\": \"normal\", \"price\": 50, \"Characters\": [2], \"manifest\": { \"sort\": 5 } }"));
		string dataFile = Path.Combine(mDir, "GameServerData.json");
		File.WriteAllText(dataFile, data.ToJsonString());
		mServer = StartServer(new GameServer { DataFile = dataFile });
		GameStateAdvMenuParent menu = Menu();

		UICamera.Tap(GameObject.Find("GasyaButton"));
		RunUntil(() => menu.mState.GetStatus() == GameStateAdvMenuParent.STATE.GACHA_MENU_MAIN);
		Assert.Equal(new[] { 3, 1 }, new List<int>(GameMain.Instance.mAdvGashaInfoDict.Keys).ToArray());
		Assert.NotNull(GameObject.Find("MenuButton1"));
	}

	// With fewer gems than the price the draw shows the gem shortage message; its No goes back to the
	// gacha with nothing drawn and no gems taken.
	[Fact]
	public void DrawWithTooFewGemsShowsTheMessageAndChangesNothing()
	{
		GameStateAdvMenuParent menu = StartMenu(30);
		GameMain game = GameMain.Instance;
		OpenGacha(menu);

		UICamera.Tap(GameObject.Find("DrawButton"));
		RunUntil(() => GameObject.Find("ConfirmDialog") != null);
		GameObject confirm = GameObject.Find("ConfirmDialog");
		RunUntil(() => Find(confirm, "ButtonNegative") != null);
		Assert.Equal(Localization.Get("NoMoreSD_Title"), Text(confirm, "Title"));
		EngineHost.RunFrames(60);
		Tap(confirm, "ButtonNegative");
		RunUntil(() => GameObject.Find("ConfirmDialog") == null && !menu.IsBusy());
		Assert.Equal(GameStateAdvMenuParent.STATE.GACHA_MAIN, menu.mState.GetStatus());
		Assert.Equal(2, game.mPlayer.AdvSaveData.CharacterDictionary.Count);
		Assert.Equal(30, mServer.Users[game.mPlayer.Data.UUID].FreeGem);
	}

	// The team screen shows the party (character 1 in the centre, empty slots) and the owned
	// characters; character 2 dragged into slot 1 is in the saved party and there after a restart.
	[Fact]
	public void TeamShowsThePartyAndCharactersAndKeepsACharacterPutInASlot()
	{
		GameStateAdvMenuParent menu = StartMenu(50);
		DrawAndOpenTeam(menu);
		Assert.Equal(1, SlotCharacter("Slot2").Data.ID);
		Assert.NotNull(GameObject.Find("Slot1").GetComponent<AdvFigureInstanceTeamIconSlot>());
		Assert.NotNull(GameObject.Find("Figure2"));

		Drag(GameObject.Find("Figure2"), GameObject.Find("Slot1"));
		EngineHost.RunFrame();
		Assert.Equal(2, SlotCharacter("Slot1").Data.ID);

		menu = Menu();
		OpenTeam(menu);
		Assert.Equal(new int[] { -1, 2, 1, -1, -1 }, GameMain.Instance.mPlayer.AdvSaveData.mPartySaveData.GetPartyInfo(0));
		Assert.Equal(2, SlotCharacter("Slot1").Data.ID);
		Assert.Equal(1, SlotCharacter("Slot2").Data.ID);
	}

	// The sort button opens AdvSortRuleDialog through the menu; its ATK button lists the characters by
	// attack (character 1 first) instead of by rarity (character 2 first).
	[Fact]
	public void SortDialogReordersTheCharacters()
	{
		GameStateAdvMenuParent menu = StartMenu(50);
		DrawAndOpenTeam(menu);
		Assert.True(GameObject.Find("Figure2").transform.localPosition.x < GameObject.Find("Figure1").transform.localPosition.x);

		UICamera.Tap(GameObject.Find("SortButton"));
		RunUntil(() => GameObject.Find("AdvSortRuleDialog") != null);
		AdvSortRuleDialog dialog = GameObject.Find("AdvSortRuleDialog").GetComponent<AdvSortRuleDialog>();
		RunUntil(() => dialog.StateStatus == AdvSortRuleDialog.STATE.MAIN);
		Tap(dialog.gameObject, "ATKButton");
		RunUntil(() => GameObject.Find("AdvSortRuleDialog") == null && !menu.IsBusy());
		Assert.True(GameObject.Find("Figure1").transform.localPosition.x < GameObject.Find("Figure2").transform.localPosition.x);
	}
}
