/*
 * Shows the pause menu of an adventure puzzle stage, offering give up, return and sound toggles,
 * and reports the player's choice through a SELECT_ITEM callback. BuildResource waits for its
 * atlases and effect animation to load before BuildDialog places the controls. Give up opens a
 * child dialog: a ConfirmDialog, or an AdvDropResultDialog listing collected drops. That dialog's
 * closed callback clears the child field and closes the pause menu only when the player confirms.
 * While a child dialog is open its field is non-null, which several handlers check so they can
 * ignore input. OnCloseFinished passes mSelectItem to the callback and destroys the dialog.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

public class AdvPauseDialog : DialogBase
{
	public enum MODE
	{
		MOVE_PAUSE
	}

	public enum SELECT_ITEM
	{
		NONE,
		GIVEUP,
		RETRY,
		RETURN
	}

	public delegate void OnDialogClosed(SELECT_ITEM item);

	private MODE mMode;

	/// <summary>
	/// Supplies the collected drops and puzzle manager for the give-up path. It is set through
	/// Init, which must run before give up is pushed, because OnGiveupPushed dereferences it
	/// outside event stages.
	/// </summary>
	public GameStateAdvPuzzle mGameStateAdvPuzzle;

	private SELECT_ITEM mSelectItem;

	private OnDialogClosed mCallback;

	/// <summary>
	/// Reset in OnOpenFinished and set by the sound toggles; each closing path saves options only
	/// when it is true.
	/// </summary>
	private bool mOptionChanged;

	private UIButton mBgmButton;

	private UIButton mSeButton;

	private ConfirmDialog mConfirmDialog;

	private ConfirmImageDialog mConfirmImageDialog;

	/// <summary>
	/// Non-null while the drop result dialog is open; OnCancelPushed ignores the back key until
	/// OnGiveUpConfirmClosed clears it.
	/// </summary>
	private AdvDropResultDialog mAdvDropResultDialog;

	private float mTimer;

	public override void Start()
	{
		mTimer = 3f;
		base.Start();
	}

	public override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// All three loads start at once, then each is waited on in turn, yielding one frame per check.
	/// The coroutine ends only when all three report DONE, so the loads overlap instead of running
	/// one after another.
	/// </summary>
	public override IEnumerator BuildResource()
	{
		ResImage advHudImage = ResourceManager.LoadImageAsync("ADVHUD");
		ResImage advPuzzleHudImage = ResourceManager.LoadImageAsync("ADVPUZZLEHUD");
		ResSsAnimation anim = ResourceManager.LoadSsAnimationAsync("EFFECT_SHINE");
		while (advHudImage.LoadState != ResourceInstance.LOADSTATE.DONE)
		{
			yield return 0;
		}
		while (advPuzzleHudImage.LoadState != ResourceInstance.LOADSTATE.DONE)
		{
			yield return 0;
		}
		while (anim.LoadState != ResourceInstance.LOADSTATE.DONE)
		{
			yield return 0;
		}
	}

	public override void BuildDialog()
	{
		JALTAROImage hudImage = ResourceManager.LoadImage("HUD").Image;
		JALTAROImage advPuzzleHudImage = ResourceManager.LoadImage("ADVPUZZLEHUD").Image;
		JALTAROImage advHudImage = ResourceManager.LoadImage("ADVHUD").Image;
		UIFont atlasFont = GameMain.LoadFont();
		string title = mGame.mCurrentAdvStageData.name;
		string empty = string.Empty;
		InitDialogFrame(DIALOG_SIZE.MEDIUM, null, null, 0, 450);
		InitDialogTitle(title, null, null, 0, 0);
		// Controls stack downward from y = 90. The attribute panel sits at 90 and the give-up
		// button at 90 - 150 + 10 = -50. The sound buttons sit side by side at x = ±60, y = -60 -
		// 90 = -150.
		float posY = 90f;
		float stepY = -150f;
		UISprite attributePanel = Util.CreateSprite("AttributePanel", base.gameObject, advPuzzleHudImage);
		Util.SetSpriteInfo(attributePanel, "adv_attribute", mBaseDepth + 4, new Vector3(0f, posY, 0f), Vector3.one, false);
		posY += stepY;
		UIButton giveupButton = Util.CreateJellyImageButton("ButtonGiveup", base.gameObject, advHudImage);
		Util.SetImageButtonInfo(giveupButton, "LC_button_giveup", "LC_button_giveup", "LC_button_giveup", mBaseDepth + 4, new Vector3(0f, posY + 10f, 0f), Vector3.one);
		Util.AddImageButtonMessage(giveupButton, this, "OnGiveupPushed", UIButtonMessage.Trigger.OnClick);
		posY += -90f;
		mBgmButton = Util.CreateJellyImageButton("ButtonBgm", base.gameObject, hudImage);
		Util.SetImageButtonInfo(mBgmButton, "button_music_ON", "button_music_ON", "button_music_ON", mBaseDepth + 4, new Vector3(-60f, posY, 0f), Vector3.one);
		Util.AddImageButtonMessage(mBgmButton, this, "OnBgmPushed", UIButtonMessage.Trigger.OnClick);
		mSeButton = Util.CreateJellyImageButton("ButtonSe", base.gameObject, hudImage);
		Util.SetImageButtonInfo(mSeButton, "button_sound_ON", "button_sound_ON", "button_sound_ON", mBaseDepth + 4, new Vector3(60f, posY, 0f), Vector3.one);
		Util.AddImageButtonMessage(mSeButton, this, "OnSePushed", UIButtonMessage.Trigger.OnClick);
		// The sound buttons are created with ON icons, and these two calls correct them from the
		// current options.
		UpdateBgmButtonImage();
		UpdateSeButtonImage();
		// The cancel button routes to OnReturnPushed and the back key to OnCancelPushed; both
		// report RETURN.
		CreateCancelButton("OnReturnPushed");
	}

	public override void OnOpenFinished()
	{
		base.OnOpenFinished();
		// Cleared here so that only toggles made after opening cause a save on close.
		mOptionChanged = false;
	}

	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			mCallback(mSelectItem);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void Init(MODE mode, GameStateAdvPuzzle _gsap)
	{
		mMode = mode;
		mGameStateAdvPuzzle = _gsap;
	}

	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		// The back key is ignored while any child dialog is open, so it cannot close the pause
		// menu underneath a confirmation.
		if (GetBusy() || mConfirmDialog != null || mConfirmImageDialog != null || mAdvDropResultDialog != null)
		{
			return;
		}
		mSelectItem = SELECT_ITEM.RETURN;
		mGame.PlaySe("SE_NEGATIVE", -1);
		Close();
		if (mOptionChanged)
		{
			mGame.SaveOptions();
		}
	}

	public void OnGiveupPushed(GameObject go)
	{
		if (GetBusy() || mConfirmDialog != null || mConfirmImageDialog != null)
		{
			return;
		}
		// If the stage is an event stage with point data for the current event id, the
		// confirmation gains a red warning line. Otherwise, collected drops are shown in the drop
		// result dialog, and with no drops a plain confirmation is used.
		if (mGame.mAdvEventMode && mGame.mAdvPointGetEventDataDict != null && mGame.mAdvPointGetEventDataDict.ContainsKey((short)mGame.mAdvEventId))
		{
			Color32 color = Def.DEFAULT_MESSAGE_COLOR;
			StringBuilder stringBuilder = new StringBuilder();
			// The colour is written as an NGUI hex tag closed by [-]; for example, (255, 128, 0)
			// becomes [FF8000].
			stringBuilder.Append(string.Format("[{0:X2}{1:X2}{2:X2}]", color.r, color.g, color.b)).AppendLine(Localization.Get("AdvPzl_Pause_GiveUp_Desc")).Append("[-]\n[ff0f0f]")
				.Append(Localization.Get("AdvEvPointAttention06"))
				.Append("[-]");
			// Child dialogs are made siblings of the pause dialog, not its children.
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", base.transform.parent.gameObject).AddComponent<ConfirmDialog>();
			mConfirmDialog.Init(Localization.Get("AdvPzl_DropResultDlg_Giveup_Title00"), stringBuilder.ToString(), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, DIALOG_SIZE.MEDIUM, string.Empty, string.Empty);
			mConfirmDialog.SetClosedCallback(OnGiveUpNoItemConfirmClosed);
			mConfirmDialog.SetDescColor(Color.white);
		}
		else if (mGameStateAdvPuzzle.GetDropItems.Count > 0)
		{
			mAdvDropResultDialog = AdvDropResultDialog.Make(base.transform.parent.gameObject, "AdvDropResultDialog", mGameStateAdvPuzzle.GetDropItems, Vector3.zero, 60, mGameStateAdvPuzzle.mPuzzleManager, AdvDropResultDialog.MODE.PAUSE_GIVEUP);
			mAdvDropResultDialog.SetClosedCallback(OnGiveUpConfirmClosed);
		}
		else
		{
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", base.transform.parent.gameObject).AddComponent<ConfirmDialog>();
			mConfirmDialog.Init(Localization.Get("AdvPzl_DropResultDlg_Giveup_Title00"), Localization.Get("AdvPzl_Pause_GiveUp_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, DIALOG_SIZE.MEDIUM, string.Empty, string.Empty);
			mConfirmDialog.SetClosedCallback(OnGiveUpNoItemConfirmClosed);
		}
	}

	public void OnRetryPushed(GameObject go)
	{
		if (!GetBusy() && !(mConfirmImageDialog != null) && go.GetComponent<JellyImageButton>().IsEnable())
		{
			string imageEnergy = "icon_heart-1";
			mConfirmDialog = Util.CreateGameObject("ConfirmDialog", base.transform.parent.gameObject).AddComponent<ConfirmDialog>();
			mConfirmDialog.Init(Localization.Get("AdvPzl_Pause_Retry_Title"), Localization.Get("AdvPzl_Pause_Retry_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, DIALOG_SIZE.SMALL, string.Empty, string.Empty);
			mConfirmDialog.SetClosedCallback(OnRetryConfirmClosed);
		}
	}

	public void OnReturnPushed(GameObject go)
	{
		if (!GetBusy() && !(mConfirmDialog != null))
		{
			mGame.PlaySe("SE_NEGATIVE", -1);
			mSelectItem = SELECT_ITEM.RETURN;
			Close();
			if (mOptionChanged)
			{
				mGame.SaveOptions();
			}
		}
	}

	public void OnGiveUpConfirmClosed(AdvDropResultDialog.SELECT_ITEM item)
	{
		// The field is cleared whatever the choice, so the pause menu accepts input again if the
		// player backs out.
		mAdvDropResultDialog = null;
		if (item == AdvDropResultDialog.SELECT_ITEM.GIVEUP)
		{
			mGame.PlaySe("VOICE_008", -1);
			mSelectItem = SELECT_ITEM.GIVEUP;
			Close();
			if (mOptionChanged)
			{
				mGame.SaveOptions();
			}
		}
	}

	public void OnGiveUpNoItemConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mConfirmDialog = null;
		// Only YES closes with GIVEUP; NO leaves the pause menu open and unchanged.
		if (item == ConfirmDialog.SELECT_ITEM.YES)
		{
			mGame.PlaySe("VOICE_008", -1);
			mSelectItem = SELECT_ITEM.GIVEUP;
			Close();
			if (mOptionChanged)
			{
				mGame.SaveOptions();
			}
		}
	}

	public void OnRetryConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		mConfirmImageDialog = null;
		if (item == ConfirmDialog.SELECT_ITEM.YES)
		{
			mGame.PlaySe("VOICE_026", 2);
			mSelectItem = SELECT_ITEM.RETRY;
			Close();
			if (mOptionChanged)
			{
				mGame.SaveOptions();
			}
		}
	}

	/// <summary>
	/// The toggle takes effect at once; only saving waits until the dialog closes.
	/// </summary>
	public void OnBgmPushed()
	{
		if (!GetBusy() && !(mConfirmDialog != null))
		{
			mGame.ToggleBGM();
			UpdateBgmButtonImage();
			mOptionChanged = true;
			mGame.PlaySe("SE_POSITIVE", -1);
		}
	}

	public void OnSePushed()
	{
		if (!GetBusy() && !(mConfirmDialog != null))
		{
			mGame.ToggleSE();
			UpdateSeButtonImage();
			mOptionChanged = true;
			mGame.PlaySe("SE_POSITIVE", -1);
		}
	}

	/// <summary>
	/// Picks the icon from the option's current value, so it must run after ToggleBGM to show the
	/// new state.
	/// </summary>
	private void UpdateBgmButtonImage()
	{
		if (mGame.mOptions.BGMEnable)
		{
			Util.SetImageButtonGraphic(mBgmButton, "button_music_ON", "button_music_ON", "button_music_ON");
		}
		else
		{
			Util.SetImageButtonGraphic(mBgmButton, "button_music_OFF", "button_music_OFF", "button_music_OFF");
		}
	}

	private void UpdateSeButtonImage()
	{
		if (mGame.mOptions.SEEnable)
		{
			Util.SetImageButtonGraphic(mSeButton, "button_sound_ON", "button_sound_ON", "button_sound_ON");
		}
		else
		{
			Util.SetImageButtonGraphic(mSeButton, "button_sound_OFF", "button_sound_OFF", "button_sound_OFF");
		}
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
}
