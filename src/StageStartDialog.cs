/*
 * Shows the panel that opens over a puzzle stage, either as a brief start banner or as a pause
 * menu, depending on the mode passed to Init. BuildResource waits for the assets, BuildDialog lays
 * out the title, the win-condition art and, when paused, the retry, give-up and option buttons.
 * The button handlers may open a confirmation dialog, whose closed callback records a choice in
 * mSelectItem and closes this panel. CloseProcess then unloads the HUD2 atlas, reports mSelectItem
 * through the callback set by SetClosedCallback, and destroys the object. Option toggles set
 * mOptionChanged so that options are saved once on the way out.
 */
using System;
using System.Collections;
using UnityEngine;

public class StageStartDialog : DialogBase
{
	public StageStartDialog()
	{
	}

	public override void Start()
	{
		// A three-second countdown that Update uses only in LEVEL_START mode.
		this.mTimer = 3f;
		base.Start();
	}

	public override void Update()
	{
		base.Update();
		// Nothing ticks while the base dialog reports busy, so the countdown starts only once that
		// state clears.
		if (!base.GetBusy())
		{
			if (this.mMode == StageStartDialog.MODE.LEVEL_START)
			{
				this.mTimer -= Time.deltaTime;
				if (this.mTimer <= 0f)
				{
					this.Close();
				}
				// The first half second ignores touches. For example, at 0.3 s elapsed mTimer is
				// 2.7, so a tap is ignored; at 0.6 s it is 2.4 and the tap closes the banner.
				// mSelectItem stays NONE on either automatic close.
				if (this.mGame.mTouchDownTrg && this.mTimer < 2.5f)
				{
					this.Close();
				}
			}
		}
	}

	/// <summary>
	/// Starts both async loads before the first yield so they run in parallel, then polls each one
	/// once per frame until it reports DONE.
	/// </summary>
	public override IEnumerator BuildResource()
	{
		ResImage image = ResourceManager.LoadImageAsync("HUD2", false);
		ResSsAnimation anim = ResourceManager.LoadSsAnimationAsync("EFFECT_SHINE", false);
		yield return 0;

		while (image.LoadState != ResourceInstance.LOADSTATE.DONE)
		{
			yield return 0;
		}

		while (anim.LoadState != ResourceInstance.LOADSTATE.DONE)
		{
			yield return 0;
		}

		yield break;
	}

	public override void BuildDialog()
	{
		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		UIFont atlasFont = GameMain.LoadFont();
		string title;
		// The title comes from the first matching case: daily challenge number, then the StarGet
		// label, then event name followed by the stage number, and otherwise the plain stage
		// number.
		if (this.mGame.IsDailyChallengePuzzle)
		{
			title = Util.MakeLText("LevelStart_Title", new object[]
			{
				this.mGame.SelectedDailyChallengeStageNo
			});
			if (this.mGame.mDebugDailyChallengeVisibleBaseStage)
			{
				string plainTitle = title;
				// Appends the series and display stage number as a superscript tag after the daily
				// challenge title.
				title = plainTitle + "[sup](" + this.mGame.mCurrentStage.Series + this.mGame.mCurrentStage.DisplayStageNumber + ")[/sup]";
			}
		}
		else if (this.mGame.mCurrentStage.WinType == Def.STAGE_WIN_CONDITION.STARGET)
		{
			title = Localization.Get("StarGet");
		}
		else if (this.mGame.mEventMode)
		{
			title = this.mGame.mEventName + this.mGame.mCurrentStage.DisplayStageNumber;
		}
		else
		{
			title = Util.MakeLText("LevelStart_Title", new object[]
			{
				this.mGame.mCurrentStage.DisplayStageNumber
			});
		}
		// text2 first holds the sprite name for the win-condition art; later it is reused for the
		// localized "Target_score" text.
		string text2 = string.Empty;
		if (this.mGame.mCurrentStage.WinType == Def.STAGE_WIN_CONDITION.EATEN)
		{
			text2 = "LC_ClearingConditions04";
		}
		else if (this.mGame.mCurrentStage.WinType == Def.STAGE_WIN_CONDITION.COLLECT)
		{
			text2 = "LC_ClearingConditions03";
		}
		else if (this.mGame.mCurrentStage.WinType == Def.STAGE_WIN_CONDITION.CLEAN && this.mGame.mCurrentStage.Paper0 + this.mGame.mCurrentStage.Paper1 + this.mGame.mCurrentStage.Paper2 > 0)
		{
			text2 = "LC_ClearingConditions02";
		}
		else if (this.mGame.mCurrentStage.WinType == Def.STAGE_WIN_CONDITION.TIMER || this.mGame.mCurrentStage.LimitTimeSec > 0)
		{
			text2 = "LC_ClearingConditions01";
		}
		else if (this.mGame.mCurrentStage.WinType == Def.STAGE_WIN_CONDITION.GROWUP)
		{
			text2 = "LC_ClearingConditions05";
		}
		else if (this.mGame.mCurrentStage.WinType == Def.STAGE_WIN_CONDITION.ENEMY)
		{
			text2 = "LC_ClearingConditions09";
		}
		else if (this.mGame.mCurrentStage.WinType == Def.STAGE_WIN_CONDITION.DEFEAT)
		{
			// BossID values 0, 1 and 2 each have their own art; every other ID shares
			// ClearingConditions12.
			if (this.mGame.mCurrentStage.BossID == 0)
			{
				text2 = "LC_ClearingConditions06";
			}
			else if (this.mGame.mCurrentStage.BossID == 1)
			{
				text2 = "LC_ClearingConditions08";
			}
			else if (this.mGame.mCurrentStage.BossID == 2)
			{
				text2 = "LC_ClearingConditions10";
			}
			else
			{
				text2 = "LC_ClearingConditions12";
			}
		}
		else if (this.mGame.mCurrentStage.WinType == Def.STAGE_WIN_CONDITION.FIND)
		{
			text2 = "LC_ClearingConditions07";
		}
		else if (this.mGame.mCurrentStage.WinType == Def.STAGE_WIN_CONDITION.PAIR)
		{
			text2 = "LC_ClearingConditions11";
		}
		else if (this.mGame.mCurrentStage.WinType == Def.STAGE_WIN_CONDITION.GOAL)
		{
			text2 = "LC_ClearingConditions13";
		}
		else if (this.mGame.mCurrentStage.WinType == Def.STAGE_WIN_CONDITION.TALISMAN)
		{
			text2 = "LC_ClearingConditions14";
		}
		else if (this.mGame.mCurrentStage.WinType == Def.STAGE_WIN_CONDITION.STARGET)
		{
			text2 = "LC_ClearingConditions15";
		}
		else
		{
			text2 = "LC_ClearingConditions00";
		}
		// The target shown is the stage's BronzeScore, formatted through the "Score_Data" text.
		string targetScoreText = Util.MakeLText("Score_Data", new object[]
		{
			this.mGame.mCurrentStage.BronzeScore
		});
		UISprite descParts;
		if (this.mMode == StageStartDialog.MODE.LEVEL_START)
		{
			// The start banner uses a medium frame with the art raised 20 units. StarGet stages
			// have no score row, so they use a small frame and lower the art to -15.
			DialogBase.DIALOG_SIZE size = DialogBase.DIALOG_SIZE.MEDIUM;
			float y = 20f;
			if (this.mGame.mCurrentStage.WinType == Def.STAGE_WIN_CONDITION.STARGET)
			{
				size = DialogBase.DIALOG_SIZE.SMALL;
				y = -15f;
			}
			base.InitDialogFrame(size, null, null, 0, 0);
			base.InitDialogTitle(title, null, null, 0, 0);
			JALTAROImage atlasTexture = ResourceManager.LoadImage("HUD2").Image;
			descParts = Util.CreateSprite("spritetitle", base.gameObject, atlasTexture);
			Util.SetSpriteInfo(descParts, text2, this.mBaseDepth + 3, new Vector3(0f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			descParts.transform.localPosition = new Vector3(0f, y, 0f);
			if (this.mGame.mCurrentStage.WinType != Def.STAGE_WIN_CONDITION.STARGET)
			{
				text2 = Localization.Get("Target_score");
				UILabel uilabel = Util.CreateLabel("TargetDesc", descParts.gameObject, atlasFont);
				Util.SetLabelInfo(uilabel, text2, this.mBaseDepth + 3, Vector3.zero, 26, 0, 0, UIWidget.Pivot.Center);
				DialogBase.SetDialogLabelEffect(uilabel);
				uilabel.SetDimensions(200, 30);
				uilabel.transform.localPosition = new Vector3(-80f, -126f, 0f);
				uilabel = Util.CreateLabel("ScoreDesc", descParts.gameObject, atlasFont);
				Util.SetLabelInfo(uilabel, targetScoreText, this.mBaseDepth + 3, Vector3.zero, 26, 0, 0, UIWidget.Pivot.Right);
				DialogBase.SetDialogLabelEffect(uilabel);
				uilabel.SetDimensions(200, 30);
				uilabel.overflowMethod = UILabel.Overflow.ShrinkContent;
				uilabel.transform.localPosition = new Vector3(126f, -126f, 0f);
				// descParts is reassigned to the divider line, which is parented under the
				// previous sprite. Any code after this point that uses descParts affects the line,
				// not the condition art.
				descParts = Util.CreateSprite("line", descParts.gameObject, image);
				Util.SetSpriteInfo(descParts, "line00", this.mBaseDepth + 5, new Vector3(0f, -139f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
				descParts.type = UIBasicSprite.Type.Sliced;
				descParts.SetDimensions(290, 6);
			}
		}
		else
		{
			// Pause layout: a large frame, with the condition art placed near the top at y 170, or
			// at 140 for StarGet, where the score row is left out.
			base.InitDialogFrame(DialogBase.DIALOG_SIZE.LARGE, null, null, 0, 0);
			base.InitDialogTitle(title, null, null, 0, 0);
			JALTAROImage atlasTexture = ResourceManager.LoadImage("HUD2").Image;
			descParts = Util.CreateSprite("spritetitle", base.gameObject, atlasTexture);
			Util.SetSpriteInfo(descParts, text2, this.mBaseDepth + 3, new Vector3(0f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			descParts.transform.localPosition = new Vector3(0f, 170f, 0f);
			if (this.mGame.mCurrentStage.WinType == Def.STAGE_WIN_CONDITION.STARGET)
			{
				descParts.transform.localPosition = new Vector3(0f, 140f, 0f);
			}
			else
			{
				text2 = Localization.Get("Target_score");
				UILabel uilabel = Util.CreateLabel("TargetDesc", descParts.gameObject, atlasFont);
				Util.SetLabelInfo(uilabel, text2, this.mBaseDepth + 3, Vector3.zero, 26, 0, 0, UIWidget.Pivot.Center);
				DialogBase.SetDialogLabelEffect(uilabel);
				uilabel.SetDimensions(200, 30);
				uilabel.transform.localPosition = new Vector3(-80f, -96f, 0f);
				uilabel = Util.CreateLabel("ScoreDesc", descParts.gameObject, atlasFont);
				Util.SetLabelInfo(uilabel, targetScoreText, this.mBaseDepth + 3, Vector3.zero, 30, 0, 0, UIWidget.Pivot.Right);
				DialogBase.SetDialogLabelEffect(uilabel);
				uilabel.SetDimensions(200, 30);
				uilabel.overflowMethod = UILabel.Overflow.ShrinkContent;
				uilabel.transform.localPosition = new Vector3(126f, -96f, 0f);
				descParts = Util.CreateSprite("line", descParts.gameObject, image);
				Util.SetSpriteInfo(descParts, "line00", this.mBaseDepth + 5, new Vector3(0f, -110f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
				descParts.type = UIBasicSprite.Type.Sliced;
				descParts.SetDimensions(290, 6);
			}
			// The buttons stack downward in steps of -105: retry at y -10, give-up at -115, then
			// the three option toggles in one row at -220, at x -140, 0 and 140.
			float buttonY = -10f;
			float buttonStepY = -105f;
			string retryPicture = "LC_button_replay";
			// StarGet takes priority over the heart-count art; the give-up button below picks its
			// art the same way.
			if (this.mGame.mCurrentStage.WinType == Def.STAGE_WIN_CONDITION.STARGET)
			{
				retryPicture = "LC_button_replay_starget";
			}
			else if (this.mGame.mPlayer.Data.mMugenHeart >= 3)
			{
				retryPicture = "LC_button_replay_heartinfinite";
			}
			UIButton normalButton = Util.CreateJellyImageButton("ButtonRetry", base.gameObject, image, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(normalButton, retryPicture, retryPicture, retryPicture, this.mBaseDepth + 4, new Vector3(0f, buttonY, 0f), Vector3.one);
			Util.AddImageButtonMessage(normalButton, this, "OnRetryPushed", UIButtonMessage.Trigger.OnClick);
			// Retry is disabled in NOMOVE_PAUSE mode and on StarGet stages. Otherwise it is
			// disabled only when the stage belongs to an event series whose season event has
			// expired; in that case a red outlined notice is also shown.
			if (this.mMode == StageStartDialog.MODE.NOMOVE_PAUSE)
			{
				normalButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(false);
			}
			else if (this.mGame.mCurrentStage.WinType == Def.STAGE_WIN_CONDITION.STARGET)
			{
				normalButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(false);
			}
			else
			{
				bool isEventExpired = false;
				if (Def.IsEventSeries(this.mGame.mCurrentStage.Series))
				{
					isEventExpired = this.mGame.IsSeasonEventExpired(this.mGame.mCurrentStage.EventID);
				}
				if (isEventExpired)
				{
					UILabel uilabel = Util.CreateLabel("ExpiredText", base.gameObject, atlasFont);
					Util.SetLabelInfo(uilabel, Localization.Get("EventExpired_Title"), this.mBaseDepth + 5, new Vector3(10f, 30f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
					uilabel.color = Color.red;
					uilabel.effectStyle = UILabel.Effect.Outline8;
					uilabel.effectColor = Color.white;
					uilabel.effectDistance = new Vector2(2f, 2f);
					normalButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(false);
				}
			}
			buttonY += buttonStepY;
			string giveupPicture = "LC_button_map2";
			if (this.mGame.mCurrentStage.WinType == Def.STAGE_WIN_CONDITION.STARGET)
			{
				giveupPicture = "LC_button_map2_starget";
			}
			else if (this.mGame.mPlayer.Data.mMugenHeart >= 3)
			{
				giveupPicture = "LC_button_map2_heartinfinite";
			}
			normalButton = Util.CreateJellyImageButton("ButtonGiveup", base.gameObject, image, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(normalButton, giveupPicture, giveupPicture, giveupPicture, this.mBaseDepth + 4, new Vector3(0f, buttonY, 0f), Vector3.one);
			Util.AddImageButtonMessage(normalButton, this, "OnGiveupPushed", UIButtonMessage.Trigger.OnClick);
			buttonY += buttonStepY;
			this.mBgmButton = Util.CreateJellyImageButton("ButtonBgm", base.gameObject, image, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(this.mBgmButton, "button_music_ON", "button_music_ON", "button_music_ON", this.mBaseDepth + 4, new Vector3(-140f, buttonY, 0f), Vector3.one);
			Util.AddImageButtonMessage(this.mBgmButton, this, "OnBgmPushed", UIButtonMessage.Trigger.OnClick);
			this.mSeButton = Util.CreateJellyImageButton("ButtonSe", base.gameObject, image, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(this.mSeButton, "button_sound_ON", "button_sound_ON", "button_sound_ON", this.mBaseDepth + 4, new Vector3(0f, buttonY, 0f), Vector3.one);
			Util.AddImageButtonMessage(this.mSeButton, this, "OnSePushed", UIButtonMessage.Trigger.OnClick);
			this.mComboButton = Util.CreateJellyImageButton("ButtonCombo", base.gameObject, image, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(this.mComboButton, "button_gesen", "button_gesen", "button_gesen", this.mBaseDepth + 4, new Vector3(140f, buttonY, 0f), Vector3.one);
			Util.AddImageButtonMessage(this.mComboButton, this, "OnComboPushed", UIButtonMessage.Trigger.OnClick);
			// Sets the three toggle graphics from the current option values, because they were
			// created with fixed ON art.
			this.UpdateBgmButtonImage();
			this.UpdateSeButtonImage();
			this.UpdateComboButtonImage();
			this.CreateCancelButton("OnReturnPushed");
		}
	}

	public override void OnOpenFinished()
	{
		base.OnOpenFinished();
		// Cleared once the opening finishes, so only toggles made while the panel is open cause
		// the options to be saved.
		this.mOptionChanged = false;
	}

	public override void Close()
	{
		base.Close();
	}

	public override void OnCloseFinished()
	{
		// Cleanup runs as a coroutine because asset unloading spans frames; the callback fires
		// only after that.
		base.StartCoroutine(this.CloseProcess());
	}

	public IEnumerator CloseProcess()
	{
		ResourceManager.UnloadImage("HUD2", false);
		// Waits one frame after releasing HUD2, then waits for UnloadUnusedAssets, before the
		// caller is told the result.
		yield return null;
		yield return base.StartCoroutine(base.UnloadUnusedAssets());
		if (this.mCallback != null)
		{
			// Passes NONE for an automatic close of the start banner, or else the choice recorded
			// by the handler that closed the panel.
			this.mCallback(this.mSelectItem);
		}
		UnityEngine.Object.Destroy(base.gameObject);
		yield break;
	}

	/// <summary>
	/// Should be called before the dialog builds. Without it, mMode stays LEVEL_START, the enum's
	/// zero value, and the jewel count stays 0. The jewel count is only forwarded to
	/// LabyrinthRetryDialog.
	/// </summary>
	public void Init(int jewel_count, StageStartDialog.MODE mode)
	{
		this.mMode = mode;
		this.mAcquireJewel = jewel_count;
	}

	public override void OnBackKeyPress()
	{
		this.OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		// Presses are ignored while busy or while either confirmation dialog is open, so only one
		// confirmation can exist at a time.
		if (base.GetBusy())
		{
			return;
		}
		if (this.mConfirmDialog != null)
		{
			return;
		}
		if (this.mConfirmImageDialog != null)
		{
			return;
		}
		this.mSelectItem = StageStartDialog.SELECT_ITEM.RETURN;
		this.mGame.PlaySe("SE_NEGATIVE", -1, 1f, 0f);
		this.Close();
		// Close is requested before saving, but both happen in the same call, so the options are
		// written before CloseProcess runs.
		if (this.mOptionChanged)
		{
			this.mGame.SaveOptions();
		}
	}

	public void OnGiveupPushed(GameObject go)
	{
		if (base.GetBusy())
		{
			return;
		}
		if (this.mConfirmDialog != null)
		{
			return;
		}
		if (this.mConfirmImageDialog != null)
		{
			return;
		}
		// There are three give-up paths. StarGet and NOMOVE_PAUSE ask through a plain yes/no
		// ConfirmDialog. Every other case uses an image dialog that shows the heart cost, routed
		// to OnGiveUpConfirmClosed.
		if (this.mGame.mCurrentStage.WinType == Def.STAGE_WIN_CONDITION.STARGET)
		{
			// The confirmation is created under this dialog's parent, so it is a sibling rather
			// than a child and outlives this panel's layout.
			this.mConfirmDialog = Util.CreateGameObject("ConfirmDialog", base.transform.parent.gameObject).AddComponent<ConfirmDialog>();
			string dlg_title = Localization.Get("Giveup_GiveupConfirmTitle");
			string dlg_message = Localization.Get("StarGet_Giveup");
			this.mConfirmDialog.Init(dlg_title, dlg_message, ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true, true);
			this.mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnGiveupConfirmClosed));
		}
		else if (this.mMode == StageStartDialog.MODE.NOMOVE_PAUSE)
		{
			this.mConfirmDialog = Util.CreateGameObject("ConfirmDialog", base.transform.parent.gameObject).AddComponent<ConfirmDialog>();
			string dlg_title = Localization.Get("Giveup_ReturnToMapTitle");
			string dlg_message = Localization.Get("Giveup_ReturnToMapDesc");
			this.mConfirmDialog.Init(dlg_title, dlg_message, ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true, true);
			this.mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnGiveupConfirmClosed));
		}
		else
		{
			string item_picture = "icon_heart-1";
			string item_caption = Localization.Get("GiveupHeartDesc");
			if (this.mGame.mPlayer.Data.mMugenHeart >= 3)
			{
				item_picture = "icon_heartinfinite";
				item_caption = Localization.Get("GiveupHeart_Mugen_Desc");
			}
			string dlg_title = Localization.Get("Giveup_GiveupConfirmTitle");
			string dlg_message = Localization.Get("Giveup_MapDesc");
			// Labyrinth event pages get LabyrinthRetryDialog, which also receives mAcquireJewel;
			// every other page, event or not, gets a plain ConfirmImageDialog.
			if (this.mGame.mCurrentMapPageData is SMEventPageData && (this.mGame.mCurrentMapPageData as SMEventPageData).EventSetting != null)
			{
				Def.EVENT_TYPE eventType = (this.mGame.mCurrentMapPageData as SMEventPageData).EventSetting.EventType;
				if (eventType != Def.EVENT_TYPE.SM_LABYRINTH)
				{
					this.mConfirmImageDialog = Util.CreateGameObject("ConfirmImageDialog", base.transform.parent.gameObject).AddComponent<ConfirmImageDialog>();
				}
				else
				{
					this.mConfirmImageDialog = Util.CreateGameObject("ConfirmImageDialog", base.transform.parent.gameObject).AddComponent<LabyrinthRetryDialog>();
				}
			}
			else
			{
				this.mConfirmImageDialog = Util.CreateGameObject("ConfirmImageDialog", base.transform.parent.gameObject).AddComponent<ConfirmImageDialog>();
			}
			if (this.mConfirmImageDialog is LabyrinthRetryDialog)
			{
				(this.mConfirmImageDialog as LabyrinthRetryDialog).Init(this.mAcquireJewel, dlg_title, dlg_message, item_caption, item_picture, ConfirmImageDialog.CONFIRM_IMAGE_DIALOG_STYLE.YES_NO, true);
			}
			else
			{
				this.mConfirmImageDialog.Init(dlg_title, dlg_message, item_caption, item_picture, ConfirmImageDialog.CONFIRM_IMAGE_DIALOG_STYLE.YES_NO, true);
			}
			this.mConfirmImageDialog.SetClosedCallback(new ConfirmImageDialog.OnDialogClosed(this.OnGiveUpConfirmClosed));
		}
	}

	public void OnRetryPushed(GameObject go)
	{
		if (base.GetBusy())
		{
			return;
		}
		if (this.mConfirmImageDialog != null)
		{
			return;
		}
		// The retry button can be visible but disabled (pause without moves, StarGet, or an
		// expired event), so a click is dropped here instead of opening a confirmation.
		if (!go.GetComponent<JellyImageButton>().IsEnable())
		{
			return;
		}
		string item_picture = "icon_heart-1";
		string item_caption = Localization.Get("GiveupHeartDesc");
		if (this.mGame.mPlayer.Data.mMugenHeart >= 3)
		{
			item_picture = "icon_heartinfinite";
			item_caption = Localization.Get("GiveupHeart_Mugen_Desc");
		}
		if (this.mGame.mCurrentMapPageData is SMEventPageData && (this.mGame.mCurrentMapPageData as SMEventPageData).EventSetting != null)
		{
			Def.EVENT_TYPE eventType = (this.mGame.mCurrentMapPageData as SMEventPageData).EventSetting.EventType;
			if (eventType != Def.EVENT_TYPE.SM_LABYRINTH)
			{
				this.mConfirmImageDialog = Util.CreateGameObject("ConfirmImageDialog", base.transform.parent.gameObject).AddComponent<ConfirmImageDialog>();
			}
			else
			{
				this.mConfirmImageDialog = Util.CreateGameObject("ConfirmImageDialog", base.transform.parent.gameObject).AddComponent<LabyrinthRetryDialog>();
			}
		}
		else
		{
			this.mConfirmImageDialog = Util.CreateGameObject("ConfirmImageDialog", base.transform.parent.gameObject).AddComponent<ConfirmImageDialog>();
		}
		if (this.mConfirmImageDialog is LabyrinthRetryDialog)
		{
			(this.mConfirmImageDialog as LabyrinthRetryDialog).Init(this.mAcquireJewel, Localization.Get("Giveup_RetryConfirmTitle"), Localization.Get("Giveup_RetryDesc"), item_caption, item_picture, ConfirmImageDialog.CONFIRM_IMAGE_DIALOG_STYLE.YES_NO, true);
		}
		else if (this.mConfirmImageDialog is ConfirmImageDialog)
		{
			this.mConfirmImageDialog.Init(Localization.Get("Giveup_RetryConfirmTitle"), Localization.Get("Giveup_RetryDesc"), item_caption, item_picture, ConfirmImageDialog.CONFIRM_IMAGE_DIALOG_STYLE.YES_NO, true);
		}
		this.mConfirmImageDialog.SetClosedCallback(new ConfirmImageDialog.OnDialogClosed(this.OnRetryConfirmClosed));
	}

	public void OnReturnPushed(GameObject go)
	{
		if (base.GetBusy())
		{
			return;
		}
		if (this.mConfirmDialog != null)
		{
			return;
		}
		this.mGame.PlaySe("SE_NEGATIVE", -1, 1f, 0f);
		this.mSelectItem = StageStartDialog.SELECT_ITEM.RETURN;
		this.Close();
		if (this.mOptionChanged)
		{
			this.mGame.SaveOptions();
		}
	}

	public void OnGiveupConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		// The reference is cleared before anything else so that the guard checks in the handlers
		// allow new presses if the player answers No.
		this.mConfirmDialog = null;
		if (item == ConfirmDialog.SELECT_ITEM.YES)
		{
			this.mGame.PlaySe("VOICE_027", 2, 1f, 0f);
			// Give-up via the plain yes/no dialog, which is used for StarGet and NOMOVE_PAUSE.
			this.mSelectItem = StageStartDialog.SELECT_ITEM.GIVEUP;
			this.Close();
			if (this.mOptionChanged)
			{
				this.mGame.SaveOptions();
			}
		}
	}

	public void OnGiveUpConfirmClosed(ConfirmImageDialog.SELECT_ITEM item)
	{
		// Matches OnGiveupConfirmClosed but handles the image dialog, whose accept value is
		// POSITIVE rather than YES.
		this.mConfirmImageDialog = null;
		if (item == ConfirmImageDialog.SELECT_ITEM.POSITIVE)
		{
			this.mGame.PlaySe("VOICE_027", 2, 1f, 0f);
			this.mSelectItem = StageStartDialog.SELECT_ITEM.GIVEUP;
			this.Close();
			if (this.mOptionChanged)
			{
				this.mGame.SaveOptions();
			}
		}
	}

	public void OnRetryConfirmClosed(ConfirmImageDialog.SELECT_ITEM item)
	{
		this.mConfirmImageDialog = null;
		// On accept, RETRY is recorded and handed to the closed callback after cleanup; any other
		// answer just returns to the pause menu.
		if (item == ConfirmImageDialog.SELECT_ITEM.POSITIVE)
		{
			this.mGame.PlaySe("VOICE_026", 2, 1f, 0f);
			this.mSelectItem = StageStartDialog.SELECT_ITEM.RETRY;
			this.Close();
			if (this.mOptionChanged)
			{
				this.mGame.SaveOptions();
			}
		}
	}

	public void OnBgmPushed()
	{
		if (base.GetBusy())
		{
			return;
		}
		if (this.mConfirmDialog != null)
		{
			return;
		}
		// Toggles the game option, then redraws from the new stored value, so the icon follows
		// mOptions rather than keeping a local state.
		this.mGame.ToggleBGM();
		this.UpdateBgmButtonImage();
		this.mOptionChanged = true;
		this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
	}

	public void OnSePushed()
	{
		if (base.GetBusy())
		{
			return;
		}
		if (this.mConfirmDialog != null)
		{
			return;
		}
		this.mGame.ToggleSE();
		this.UpdateSeButtonImage();
		this.mOptionChanged = true;
		this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
	}

	public void OnComboPushed()
	{
		if (base.GetBusy())
		{
			return;
		}
		if (this.mConfirmDialog != null)
		{
			return;
		}
		this.mGame.ToggleComboCutIn();
		this.UpdateComboButtonImage();
		this.mOptionChanged = true;
		this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
	}

	/// <summary>
	/// Shows ON or OFF art from mGame.mOptions.BGMEnable; the SE and combo versions below follow
	/// the same pattern.
	/// </summary>
	private void UpdateBgmButtonImage()
	{
		if (this.mGame.mOptions.BGMEnable)
		{
			Util.SetImageButtonGraphic(this.mBgmButton, "button_music_ON", "button_music_ON", "button_music_ON");
		}
		else
		{
			Util.SetImageButtonGraphic(this.mBgmButton, "button_music_OFF", "button_music_OFF", "button_music_OFF");
		}
	}

	private void UpdateSeButtonImage()
	{
		if (this.mGame.mOptions.SEEnable)
		{
			Util.SetImageButtonGraphic(this.mSeButton, "button_sound_ON", "button_sound_ON", "button_sound_ON");
		}
		else
		{
			Util.SetImageButtonGraphic(this.mSeButton, "button_sound_OFF", "button_sound_OFF", "button_sound_OFF");
		}
	}

	private void UpdateComboButtonImage()
	{
		if (this.mGame.mOptions.ComboCutIn)
		{
			Util.SetImageButtonGraphic(this.mComboButton, "button_combo_ON", "button_combo_ON", "button_combo_ON");
		}
		else
		{
			Util.SetImageButtonGraphic(this.mComboButton, "button_combo_OFF", "button_combo_OFF", "button_combo_OFF");
		}
	}

	/// <summary>
	/// The callback receives the recorded choice after assets are unloaded and just before the
	/// object is destroyed.
	/// </summary>
	public void SetClosedCallback(StageStartDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}

	private StageStartDialog.MODE mMode;

	private StageStartDialog.SELECT_ITEM mSelectItem;

	private StageStartDialog.OnDialogClosed mCallback;

	private bool mOptionChanged;

	private UIButton mBgmButton;

	private UIButton mSeButton;

	private UIButton mComboButton;

	/// <summary>
	/// Holds the yes/no confirmation while it is open; it is nulled by OnGiveupConfirmClosed.
	/// </summary>
	private ConfirmDialog mConfirmDialog;

	/// <summary>
	/// Holds the heart-cost confirmation, possibly a LabyrinthRetryDialog; it is nulled by the
	/// image-dialog callbacks.
	/// </summary>
	private ConfirmImageDialog mConfirmImageDialog;

	private float mTimer;

	private int mAcquireJewel;

	/// <summary>
	/// LEVEL_START is the timed banner. Both pause modes build the full menu, and NOMOVE_PAUSE also
	/// disables retry and changes the give-up confirmation.
	/// </summary>
	public enum MODE
	{
		LEVEL_START,
		NOMOVE_PAUSE,
		MOVE_PAUSE
	}

	public enum SELECT_ITEM
	{
		NONE,
		GIVEUP,
		RETRY,
		RETURN
	}

	public delegate void OnDialogClosed(StageStartDialog.SELECT_ITEM item);
}
