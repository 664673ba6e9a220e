using System;
using System.IO;
using UnityEngine;
using Xunit;
using static TestScene;

[Collection("Engine")]
public class StageDialogTests
{
	private readonly GameMain mGame;

	public StageDialogTests()
	{
		mGame = Boot("stage");
		// The stage being played.
		mGame.mCurrentStage = new SMStageDataImpl { StageNumber = 1200, WinType = Def.STAGE_WIN_CONDITION.SCORE, BronzeScore = 1000, SilverScore = 5000, GoldScore = 20000 };
	}

	private PuzzleManager MakePuzzleManager(int a_score)
	{
		PuzzleManager manager = new GameObject("PuzzleManager").AddComponent<PuzzleManager>();
		manager.mScore = a_score;
		manager.mFieldWidth = 3;
		manager.mFieldHeight = 3;
		return manager;
	}

	// The lost stage's score is shown; retry with a life reports RETRY.
	[Fact]
	public void FinishDialogShowsTheScoreAndReportsTheChoice()
	{
		MakePuzzleManager(12345);
		mGame.mPlayer.AddLifeCount(1);
		FinishDialog dialog = Open<FinishDialog>();
		int calls = 0;
		FinishDialog.SELECT_ITEM got = (FinishDialog.SELECT_ITEM)(-1);
		dialog.SetClosedCallback(i => { calls++; got = i; });
		EngineHost.RunFrames(30);
		Assert.Equal(12345, FindAny(dialog.gameObject, "Score").GetComponent<NumberImageString>().GetNum());

		UICamera.Tap(FindAny(dialog.gameObject, "ButtonRetry"));
		EngineHost.RunFrames(60);
		Assert.Equal(1, calls);
		Assert.Equal(FinishDialog.SELECT_ITEM.RETRY, got);
	}

	// With no lives, retry opens the heart dialog and waits; once it closes the dialog answers again.
	[Fact]
	public void FinishDialogOpensBuyHeartDialogOnRetryWithNoLives()
	{
		MakePuzzleManager(10);
		FinishDialog dialog = Open<FinishDialog>();
		int calls = 0;
		dialog.SetClosedCallback(i => calls++);
		EngineHost.RunFrames(30);

		UICamera.Tap(FindAny(dialog.gameObject, "ButtonRetry"));
		EngineHost.RunFrames(30);
		BuyHeartDialog heart = mGame.mAnchor.GetComponentInChildren<BuyHeartDialog>();
		Assert.NotNull(heart);
		Assert.Equal(1, heart.Place);
		// While the heart dialog is open, the map button is refused.
		UICamera.Tap(FindAny(dialog.gameObject, "ButtonNo"));
		EngineHost.RunFrames(30);
		Assert.Equal(0, calls);

		UICamera.Tap(FindAny(heart.gameObject, "ButtonCancel"));
		EngineHost.RunFrames(60);
		Assert.True(heart == null);
		UICamera.Tap(FindAny(dialog.gameObject, "ButtonNo"));
		EngineHost.RunFrames(60);
		Assert.Equal(1, calls);
	}

	// The partner list shows one icon per partner (question mark when not owned); a tap reports its number.
	[Fact]
	public void StageCharaDialogListsThePartnersAndReturnsTheChosenOne()
	{
		mGame.mPlayer.Data.CompanionLevel[2] = 1;
		StageCharaDialog dialog = Open<StageCharaDialog>();
		int calls = 0;
		dialog.SetClosedCallback(i => calls++);
		EngineHost.RunFrames(30);

		Assert.Equal("icon_chara_question", FindAny(dialog.gameObject, "Icon_0").GetComponent<UISprite>().spriteName);
		Assert.Equal("icon_chara02", FindAny(dialog.gameObject, "Icon_2").GetComponent<UISprite>().spriteName);
		UICamera.Tap(FindAny(dialog.gameObject, "Icon_2"));
		EngineHost.RunFrames(60);
		Assert.Equal(1, calls);
		Assert.Equal(2, dialog.SelectedPartnerNo);
	}

	// Floor tiles alternate in a checkerboard, an edge takes the sprite of its floor side (or the
	// diagonal corner), and a route tile turns toward its open sides; all show once updated.
	[Fact]
	public void PuzzleBackGroundsDrawsFloorEdgeAndRouteTiles()
	{
		string[] names = { "puzzle_grid1", "puzzle_grid2", "edge_N", "edge_corner_NW", "footstamp_grid01" };
		UIAtlas uiAtlas = new GameObject("Atlas").AddComponent<UIAtlas>();
		uiAtlas.spriteMaterial = new Material(GameMain.DefaultShader);
		uiAtlas.spriteMaterial.mainTexture = new Texture2D(16 * names.Length, 16);
		for (int i = 0; i < names.Length; i++)
		{
			uiAtlas.spriteList.Add(new UISpriteData { name = names[i], x = 16 * i, width = 16, height = 16 });
		}
		Def.TILE_KIND E = Def.TILE_KIND.EDGE, N = Def.TILE_KIND.NORMAL, R = Def.TILE_KIND.DIANA_ROUTE;
		// [row, column]; row 1 is above row 0.
		PuzzleAttributeInfo[,] grid = new PuzzleAttributeInfo[3, 3];
		Def.TILE_KIND[] row0 = { E, E, E }, row1 = { N, N, R };
		for (int c = 0; c < 3; c++)
		{
			grid[0, c] = new PuzzleAttributeInfo { kind = row0[c] };
			grid[1, c] = new PuzzleAttributeInfo { kind = row1[c] };
		}
		PuzzleBackGrounds bg = PuzzleBackGrounds.Make(mGame.mAnchor.gameObject, mGame, MakePuzzleManager(0), new BIJNGUIImage(uiAtlas), grid, Vector3.zero);
		Mesh mesh = bg.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(6 * 4, mesh.vertices.Length);
		Assert.Equal(new Color32(0, 0, 0, 0), mesh.colors32[0]);

		EngineHost.RunFrame();
		// Floor and route first, then the edges: the sprite index is the quad's smallest u / 0.2.
		string[] expected = { "puzzle_grid2", "puzzle_grid1", "footstamp_grid01", "edge_N", "edge_N", "edge_corner_NW" };
		for (int q = 0; q < expected.Length; q++)
		{
			float u = Mathf.Min(Mathf.Min(mesh.uv[q * 4].x, mesh.uv[q * 4 + 1].x), Mathf.Min(mesh.uv[q * 4 + 2].x, mesh.uv[q * 4 + 3].x));
			Assert.Equal(expected[q], names[Mathf.RoundToInt(u / 0.2f)]);
			Assert.Equal(new Color32(255, 255, 255, 255), mesh.colors32[q * 4]);
		}
		// The route's open sides are south and west, so its sprite is turned 180 degrees.
		Assert.True(mesh.uv[2 * 4].x > mesh.uv[2 * 4 + 1].x);
		// Quads sit at the board coordinates: column 0 of a 3-wide board is one pitch left.
		Assert.Equal(-Def.TILE_PITCH_H - (Def.TILE_PITCH_H + 0.5f) / 2f, mesh.vertices[0].x, 3);
	}

	// A collected tile flies from its start to the target, calls back once with its kind and goes;
	// a present box stays at the goal under the stay parent.
	[Theory]
	[InlineData(Def.TILE_KIND.COLOR1, false)]
	[InlineData(Def.TILE_KIND.PRESENTBOX3, true)]
	public void CollectPresentFliesTheTileToItsTarget(Def.TILE_KIND kind, bool stays)
	{
		GameObject stayParent = Util.CreateGameObject("Goal", mGame.mAnchor.gameObject);
		CollectPresent present = Util.CreateGameObject("Present", mGame.mAnchor.gameObject).AddComponent<CollectPresent>();
		int calls = 0;
		present.SetFinishedCallback(k => { calls++; Assert.Equal(kind, k); });
		present.Init(new Vector3(0f, 0f, 0f), new Vector3(300f, 200f, 0f), new PuzzleTile { Kind = kind }, false, false, 0f, stayParent);
		Assert.Equal(string.Format("tile_{0:00}", (int)kind), present.GetComponentInChildren<UISprite>().spriteName);

		EngineHost.RunFrames(20);
		Assert.Equal(0, calls);
		Assert.InRange(present.transform.localPosition.x, 1f, 299f);
		EngineHost.RunFrames(40);
		Assert.Equal(1, calls);
		if (stays)
		{
			Assert.True(present != null);
			Assert.Same(stayParent.transform, present.transform.parent);
		}
		else
		{
			Assert.True(present == null);
		}
	}

	// A combo above 1 shows the title and its digits and swells; when the combo ends they hide after 1.5 s.
	[Fact]
	public void ComboEffectShowsTheComboAndHidesItWhenFinished()
	{
		ComboEffect effect = Open<ComboEffect>();
		EngineHost.RunFrame();
		effect.OnCombo(12);
		Assert.True(FindAny(effect.gameObject, "Combo").GetComponent<UISprite>().enabled);
		Assert.True(FindAny(effect.gameObject, "Num1").GetComponent<UISprite>().enabled);
		Assert.False(FindAny(effect.gameObject, "Num2").GetComponent<UISprite>().enabled);
		EngineHost.RunFrames(5);
		Assert.True(effect.transform.localScale.x > 1f);
		EngineHost.RunFrames(30);
		Assert.Equal(1f, effect.transform.localScale.x, 3);

		effect.OnComboFinished();
		EngineHost.RunFrames(60);
		Assert.True(FindAny(effect.gameObject, "Combo").GetComponent<UISprite>().enabled);
		EngineHost.RunFrames(40);
		Assert.False(FindAny(effect.gameObject, "Combo").GetComponent<UISprite>().enabled);
	}

	// The number steps by 10 while more than 10 away, then by 1, and lands on the target.
	[Fact]
	public void SDUpDownDialogStepsTheNumberToItsTarget()
	{
		SDUpDownDialog dialog = SDUpDownDialog.Make(mGame.mAnchor.gameObject, Vector3.zero, 35, 12);
		EngineHost.RunFrames(2);
		Assert.Equal("25", dialog.mLabel.text);
		EngineHost.RunFrames(30);
		Assert.Equal("15", dialog.mLabel.text);
		EngineHost.RunFrames(200);
		Assert.Equal("12", dialog.mLabel.text);
		Assert.True(dialog.endAnimed);
	}

	// The score, the stars one by one and the collected items (an accessory turns into its icon);
	// once shown, next answers MAP, as does the back key.
	[Theory]
	[InlineData("ButtonNext", WinDialog.SELECT_ITEM.MAP)]
	[InlineData(null, WinDialog.SELECT_ITEM.MAP)]
	public void WinDialogShowsScoreStarsAndItemsAndAnswers(string button, WinDialog.SELECT_ITEM expected)
	{
		MakePuzzleManager(25000);
		WinDialog dialog = Open<WinDialog>();
		dialog.Init(3, new SpecialSpawnData[]
		{
			new SpecialSpawnData(Def.TILE_KIND.PRESENTBOX0, Def.ITEM_CATEGORY.CONSUME, 1, Def.UNLOCK_TYPE.NONE, 0),
			new SpecialSpawnData(Def.TILE_KIND.PRESENTBOX1, Def.ITEM_CATEGORY.ACCESSORY, 5, Def.UNLOCK_TYPE.NONE, 0),
		});
		int calls = 0;
		WinDialog.SELECT_ITEM got = (WinDialog.SELECT_ITEM)(-1);
		dialog.SetClosedCallback(i => { calls++; got = i; });
		EngineHost.RunFrames(30);
		Assert.Equal(25000, FindAny(dialog.gameObject, "Score").GetComponent<NumberImageString>().GetNum());
		Assert.Equal(string.Format("tile_{0:00}", (int)Def.TILE_KIND.PRESENTBOX1), FindAny(dialog.gameObject, "Box1").GetComponent<UISprite>().spriteName);
		// Buttons wait for the animations.
		UICamera.Tap(FindAny(dialog.gameObject, "ButtonNext"));
		EngineHost.RunFrames(150);
		Assert.Equal(0, calls);

		int gold = 0;
		foreach (UISprite sprite in dialog.GetComponentsInChildren<UISprite>())
		{
			gold += sprite.spriteName == "star_gold" ? 1 : 0;
		}
		Assert.Equal(3, gold);
		Assert.Equal(string.Format("tile_{0:00}", (int)Def.TILE_KIND.PRESENTBOX0), FindAny(dialog.gameObject, "Box0").GetComponent<UISprite>().spriteName);
		Assert.Equal("icon_heart", FindAny(dialog.gameObject, "Box1").GetComponent<UISprite>().spriteName);
		if (button == null)
		{
			dialog.OnBackKeyPress();
		}
		else
		{
			UICamera.Tap(FindAny(dialog.gameObject, button));
		}
		EngineHost.RunFrames(60);
		Assert.Equal(1, calls);
		Assert.Equal(expected, got);
	}

	// Each countdown shows in its own row (hours:minutes, or minutes:seconds under an hour); a
	// countdown that is not running has no row.
	[Fact]
	public void RemainTimeDialogShowsTheCountdowns()
	{
		mGame.mFriendHelpEndTime = DateTimeUtil.Now().AddSeconds(2 * 3600 + 5 * 60 + 30);
		mGame.mDailyEventEndTime = DateTimeUtil.Now().AddSeconds(610.5);
		RemainTimeDialog dialog = Open<RemainTimeDialog>();
		EngineHost.RunFrames(30);
		Assert.Equal("02:05", FindAny(FindAny(dialog.gameObject, "FriendHelp"), "LimitTime").GetComponent<UILabel>().text);
		Assert.StartsWith("10:", FindAny(FindAny(dialog.gameObject, "DailyEvent"), "LimitTime").GetComponent<UILabel>().text);

		mGame.mFriendHelpEndTime = DateTime.MinValue;
		RemainTimeDialog other = Util.CreateGameObject("RemainTimeDialog2", mGame.mAnchor.gameObject).AddComponent<RemainTimeDialog>();
		EngineHost.RunFrames(30);
		Assert.Null(FindAny(other.gameObject, "FriendHelp"));
		Assert.NotNull(FindAny(other.gameObject, "DailyEvent"));
	}

	private static SpecialChanceConditionItem MakeCondition(params object[] a_fields)
	{
		SpecialChanceConditionItem item = ScriptableObject.CreateInstance<SpecialChanceConditionItem>();
		for (int i = 0; i < a_fields.Length; i += 2)
		{
			typeof(SpecialChanceConditionItem).GetField((string)a_fields[i], System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(item, a_fields[i + 1]);
		}
		return item;
	}

	// The series must be among the effect points; an owned booster counts from either pool; a
	// continue rule needs the count; a packed star rule (4001: 0 to 3 stars) bounds the stars.
	[Theory]
	[InlineData("series", false)]
	[InlineData("booster", true)]
	[InlineData("nobooster", false)]
	[InlineData("continue", true)]
	[InlineData("nocontinue", false)]
	[InlineData("stars", true)]
	[InlineData("toomanystars", false)]
	public void SpecialChanceConditionItemIsAchieveFollowsItsRules(string a_case, bool expected)
	{
		mGame.mCurrentStage = new SMStageDataImpl { Series = Def.SERIES.SM_R, StageNumber = 1200 };
		SpecialChanceConditionItem.EffectPoint r = SpecialChanceConditionItem.EffectPoint.R;
		SpecialChanceConditionItem.Option opt = default(SpecialChanceConditionItem.Option);
		SpecialChanceConditionItem item = null;
		switch (a_case)
		{
		case "series":
			item = MakeCondition("mEffectPoint", SpecialChanceConditionItem.EffectPoint.First);
			break;
		case "booster":
		case "nobooster":
			if (a_case == "booster")
			{
				mGame.mPlayer.Data.FreeBoosters[Def.BOOSTER_KIND.WAVE_BOMB] = 1;
			}
			item = MakeCondition("mEffectPoint", r, "mIsPossessBooster", true, "mPossessBooster", new Def.BOOSTER_KIND[] { Def.BOOSTER_KIND.WAVE_BOMB });
			break;
		case "continue":
		case "nocontinue":
			opt.ContinueCount = (a_case == "continue") ? 2 : (int?)null;
			item = MakeCondition("mEffectPoint", r, "mContinueType", SpecialChanceConditionItem.ContinueType.MinOnly, "mContinueRange", new Vector2(2f, 0f));
			break;
		default:
			opt.IsLose = false;
			opt.IsLittleBitMore = false;
			opt.GetStarCount = (a_case == "stars") ? 3 : 4;
			item = MakeCondition("mEffectPoint", r, "mIsPlaySituation", new bool[] { false, false, true }, "mPlaySituation", new int[] { 2, 2, 4001 });
			break;
		}
		Assert.Equal(expected, item.IsAchieve(opt));
	}

	private StageStartDialog OpenStageStart(StageStartDialog.MODE a_mode, Action<StageStartDialog.SELECT_ITEM> a_closed)
	{
		StageStartDialog dialog = Open<StageStartDialog>();
		dialog.Init(0, a_mode);
		dialog.SetClosedCallback(i => a_closed(i));
		EngineHost.RunFrames(30);
		return dialog;
	}

	// LEVEL_START shows the clear condition and the target score, then closes by itself after 3 s.
	[Fact]
	public void StageStartDialogShowsTheConditionAndClosesItself()
	{
		mGame.mCurrentStage = new SMStageDataImpl { StageNumber = 1200, WinType = Def.STAGE_WIN_CONDITION.COLLECT, BronzeScore = 1000 };
		int calls = 0;
		StageStartDialog dialog = OpenStageStart(StageStartDialog.MODE.LEVEL_START, i => { calls++; Assert.Equal(StageStartDialog.SELECT_ITEM.NONE, i); });
		Assert.Equal("LC_ClearingConditions03", FindAny(dialog.gameObject, "spritetitle").GetComponent<UISprite>().spriteName);
		Assert.Equal("1000", FindAny(dialog.gameObject, "ScoreDesc").GetComponent<UILabel>().text);
		EngineHost.RunFrames(120);
		Assert.Equal(0, calls);
		EngineHost.RunFrames(120);
		Assert.Equal(1, calls);
		Assert.True(dialog == null);
	}

	// Retry asks first and answers on yes; return answers at once. In the no-move pause
	// retry is off and give-up asks with the plain confirm.
	[Theory]
	[InlineData(StageStartDialog.MODE.MOVE_PAUSE, "ButtonRetry", StageStartDialog.SELECT_ITEM.RETRY)]
	[InlineData(StageStartDialog.MODE.MOVE_PAUSE, "ButtonCancel", StageStartDialog.SELECT_ITEM.RETURN)]
	[InlineData(StageStartDialog.MODE.NOMOVE_PAUSE, "ButtonRetry", StageStartDialog.SELECT_ITEM.NONE)]
	[InlineData(StageStartDialog.MODE.NOMOVE_PAUSE, "ButtonGiveup", StageStartDialog.SELECT_ITEM.GIVEUP)]
	public void StageStartDialogPauseAnswersRetryGiveupAndReturn(StageStartDialog.MODE mode, string button, StageStartDialog.SELECT_ITEM expected)
	{
		int calls = 0;
		StageStartDialog.SELECT_ITEM got = StageStartDialog.SELECT_ITEM.NONE;
		StageStartDialog dialog = OpenStageStart(mode, i => { calls++; got = i; });
		UICamera.Tap(FindAny(dialog.gameObject, button));
		EngineHost.RunFrames(30);
		DialogBase confirm = (mode == StageStartDialog.MODE.NOMOVE_PAUSE) ? (DialogBase)mGame.mAnchor.GetComponentInChildren<ConfirmDialog>() : mGame.mAnchor.GetComponentInChildren<ConfirmImageDialog>();
		if (confirm != null)
		{
			UICamera.Tap(FindAny(confirm.gameObject, "ButtonPositive"));
			EngineHost.RunFrames(30);
		}
		EngineHost.RunFrames(60);
		Assert.Equal(expected == StageStartDialog.SELECT_ITEM.NONE ? 0 : 1, calls);
		Assert.Equal(expected, got);
	}

	// The sound, effect and combo toggles flip the options and their pictures at once.
	[Fact]
	public void StageStartDialogTogglesSoundAndCombo()
	{
		StageStartDialog dialog = OpenStageStart(StageStartDialog.MODE.MOVE_PAUSE, i => { });
		foreach (string button in new string[] { "ButtonBgm", "ButtonSe", "ButtonCombo" })
		{
			UICamera.Tap(FindAny(dialog.gameObject, button));
		}
		EngineHost.RunFrames(5);
		Assert.False(mGame.mOptions.BGMEnable);
		Assert.False(mGame.mOptions.SEEnable);
		Assert.False(mGame.mOptions.ComboCutIn);
		Assert.Equal("button_combo_OFF", FindAny(dialog.gameObject, "ButtonCombo").GetComponent<UISprite>().spriteName);
		UICamera.Tap(FindAny(dialog.gameObject, "ButtonCombo"));
		Assert.True(mGame.mOptions.ComboCutIn);
		Assert.Equal("button_combo_ON", FindAny(dialog.gameObject, "ButtonCombo").GetComponent<UISprite>().spriteName);
	}

	// The accessory is granted and saved before the dialog shows; OK appears after 0.8 s and closes it.
	[Fact]
	public void GoodJobDialogGrantsTheAccessorySavesAndClosesOnOk()
	{
		string save = Path.Combine(JALTARODataBinaryReader.GetBasePath(), Constants.SAVE_FILE);
		File.Delete(save);
		AccessoryData heart = mGame.GetAccessoryData(5);
		GoodJobDialog dialog = Open<GoodJobDialog>();
		dialog.Init(heart, 0);
		Assert.Equal(3, mGame.mPlayer.LifeCount);
		Assert.True(mGame.mPlayer.IsAccessoryUnlock(5));
		Assert.True(File.Exists(save));
		int calls = 0;
		dialog.SetClosedCallback(i => calls++);
		EngineHost.RunFrames(30);
		Assert.Equal("icon_heart", FindAny(dialog.gameObject, "IconImage").GetComponent<UISprite>().spriteName);
		Assert.Null(FindAny(dialog.gameObject, "ButtonOK"));
		// The back key does not close it.
		dialog.OnBackKeyPress();
		EngineHost.RunFrames(60);
		UICamera.Tap(FindAny(dialog.gameObject, "ButtonOK"));
		EngineHost.RunFrames(60);
		Assert.Equal(1, calls);
	}
}
