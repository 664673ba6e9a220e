using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static TestScene;

[Collection("Engine")]
public class AccountTests
{
	private readonly GameMain mGame;

	public AccountTests()
	{
		mGame = CreateGame("account");
		Localization.Load();
	}

	private static GDPRInfo Info(int kind, long date, long update)
	{
		GDPRInfo info = new GDPRInfo();
		info.mKind = kind;
		info.mName = "Item" + kind;
		info.mURL = "http://127.0.0.1/gdpr/" + kind;
		info.mAdjustKey = "key" + kind;
		info.mDate = date;
		info.mUpdateDate = update;
		return info;
	}

	// Only items that have started and are new, or changed since the player's answer, come back,
	// each dated by the start or the started update that the answer will be stored with.
	[Fact]
	public void CheckGDPRAcceptReturnsItemsNewOrUpdatedSinceTheAnswers()
	{
		long now = DateTimeUtil.DateTimeToUnixTimeStamp(DateTimeUtil.Now(), true);
		GDPRSetting setting = new GDPRSetting();
		setting.mList.Add(Info(1, now - 100, 0));			// never answered
		setting.mList.Add(Info(2, now - 100, 0));			// answered after it started
		setting.mList.Add(Info(3, now - 100, now - 10));	// updated after the answer
		setting.mList.Add(Info(4, now - 100, now + 1000));	// update not started yet
		setting.mList.Add(Info(5, now + 1000, 0));			// not started yet
		setting.mList.Add(Info(-1, now - 100, 0));			// no consent to give
		PlayerData player = new PlayerData();
		foreach (int kind in new int[] { 2, 3, 4 })
		{
			GDPRAcceptInfo answer = new GDPRAcceptInfo();
			answer.mKind = kind;
			answer.mDate = now - 50;
			player.GDPRAcceptDict[kind] = answer;
		}

		List<GDPRInfo> list = GDPRAcceptDialog.CheckGDPRAccept(setting, player);

		Assert.Equal(new int[] { 1, 3 }, list.ConvertAll(i => i.mKind).ToArray());
		Assert.Equal(now - 100, list[0].mDate);
		Assert.Equal(now - 10, list[1].mDate);
	}

	// The summary tab comes first; the consent items follow. Ticking item 2 (a tap to show it, a
	// tap to tick it) and sending the selection accepts only it; all-accept and all-reject answer
	// every item alike.
	[Theory]
	[InlineData("SelectAcceptButton", false, true)]
	[InlineData("AllAcceptButton", true, true)]
	[InlineData("AllRejectButton", false, false)]
	public void GDPRAcceptDialogHandsTheChoicesToItsCallback(string button, bool accept1, bool accept2)
	{
		GDPRAcceptDialog dialog = Open<GDPRAcceptDialog>();
		dialog.SetGDPRInfo(new List<GDPRInfo> { Info(1, 100, 0), Info(2, 200, 300) });
		List<GDPRAcceptInfo> got = null;
		dialog.SetClosedCallback(list => got = list);
		EngineHost.RunFrames(30);
		Assert.True(dialog.IsOpend);

		UICamera.Tap(FindAny(dialog.gameObject, "CheckBox@2"));
		UICamera.Tap(FindAny(dialog.gameObject, "CheckBox@2"));
		UICamera.Tap(FindAny(dialog.gameObject, button));
		EngineHost.RunFrames(60);

		Assert.Equal(2, got.Count);
		Assert.Equal(new int[] { 1, 2 }, got.ConvertAll(i => i.mKind).ToArray());
		Assert.Equal(new bool[] { accept1, accept2 }, got.ConvertAll(i => i.mAccept).ToArray());
		Assert.Equal(new long[] { 100, 200 }, got.ConvertAll(i => i.mDate).ToArray());
		Assert.Equal("key2", got[1].mAdjustKey);
	}

	[Fact]
	public void AgeGateDialogShowsItsTitleAndClosesWithCancel()
	{
		AgeGateDialog dialog = Open<AgeGateDialog>();
		List<AgeGateDialog.SELECT_ITEM> got = new List<AgeGateDialog.SELECT_ITEM>();
		dialog.SetClosedCallback(i => got.Add(i));
		EngineHost.RunFrames(30);
		Assert.Equal(Localization.Get("Rules_Title00"), Text(dialog.gameObject, "Title"));

		UICamera.Tap(FindAny(dialog.gameObject, "ButtonCancel"));
		EngineHost.RunFrames(60);

		Assert.Equal(new[] { AgeGateDialog.SELECT_ITEM.CANCEL }, got);
		Assert.True(dialog == null);
	}

	[Fact]
	public void RemindPasswordIssueDialogReportsTheChoice()
	{
		RemindPasswordIssueDialog dialog = Open<RemindPasswordIssueDialog>();
		List<RemindPasswordIssueDialog.SELECT_ITEM> got = new List<RemindPasswordIssueDialog.SELECT_ITEM>();
		dialog.Init(i => got.Add(i));
		EngineHost.RunFrames(30);

		UICamera.Tap(FindAny(dialog.gameObject, "ButtonPositive"));
		EngineHost.RunFrames(60);

		Assert.Equal(new[] { RemindPasswordIssueDialog.SELECT_ITEM.POSITIVE }, got);
	}

	// The red notice is there only when the companion CX file was not read.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void SaveDataOfOthersDialogShowsTheSaveAndTheMissingCXNotice(bool cxRead)
	{
		GameMain.mGetSaveDataOfOthersCXSucceed = cxRead;
		Player player = new Player();
		player.Data.UUID = 4321;
		player.Data.SearchID = "ABCDEFGH";
		SaveDataOfOthersDialog dialog = Open<SaveDataOfOthersDialog>();
		dialog.Init(player);
		EngineHost.RunFrames(30);

		Assert.Equal("UUID : 4321", Text(dialog.gameObject, "uuid"));
		Assert.Equal("SearchID : ABCDEFGH", Text(dialog.gameObject, "searchid"));
		GameObject notice = FindAny(dialog.gameObject, "desc2");
		Assert.Equal(cxRead, notice == null);
		if (!cxRead)
		{
			Assert.Equal(Color.red, notice.GetComponent<UILabel>().color);
		}
	}
}
