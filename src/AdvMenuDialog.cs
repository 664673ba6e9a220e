/*
 * Shows a menu with notice, help and map buttons plus music and sound toggles, and reports which
 * one the player chose. BuildDialog lays the buttons out on a three-column grid. Each choice
 * handler records a SELECT_MENU value in mSelectItem and calls Close. OnCloseFinished then passes
 * that value to the callback set through SetClosedCallback and destroys the dialog. Toggling music
 * or sound only sets mOptionChanged, so options are saved when the dialog closes rather than on
 * every toggle.
 */
using System;
using UnityEngine;

public class AdvMenuDialog : DialogBase
{
	/// <summary>
	/// The value handed to the closed callback; NONE means the player cancelled.
	/// </summary>
	public enum SELECT_MENU
	{
		NONE = -1,
		NOTICE,
		HELP,
		MAP
	}

	public delegate void OnDialogClosed(SELECT_MENU i);

	private SELECT_MENU mSelectItem;

	private DIALOG_SIZE mDialogSize;

	private string mTitle;

	private string mDescription;

	private OnDialogClosed mCallback;

	private UISprite mCheatTimeBack;

	private bool mCheatflag;

	/// <summary>
	/// Set by either sound toggle; each closing handler saves options only when it is true.
	/// </summary>
	private bool mOptionChanged;

	public override void Start()
	{
		base.Start();
	}

	public override void BuildDialog()
	{
		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		UIFont atlasFont = GameMain.LoadFont();
		mDialogSize = DIALOG_SIZE.MEDIUM;
		mTitle = Localization.Get("AdvMode_Other00");
		InitDialogFrame(mDialogSize);
		InitDialogTitle(mTitle);
		// Buttons fill the grid left to right, three per row: column c and row r give x = -150 +
		// 140c and y = 70 - 130r. The five buttons therefore land at (-150,70), (-10,70),
		// (130,70), then (-150,-60) and (-10,-60).
		int column = 0;
		int row = 0;
		float startX = -150f;
		float startY = 70f;
		float stepX = 140f;
		float stepY = -130f;
		float posX = startX + stepX * (float)column;
		float posY = startY + stepY * (float)row;
		UIButton uIButton = Util.CreateJellyImageButton("ButtonNotice", base.gameObject, image);
		Util.SetImageButtonInfo(uIButton, "button_information", "button_information", "button_information", mBaseDepth + 1, new Vector3(posX, posY, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIButton, this, "OnNoticePushed", UIButtonMessage.Trigger.OnClick);
		// Advance to the next cell, wrapping to a new row after the third column; the same step
		// follows every button.
		column++;
		if (column % 3 == 0)
		{
			column = 0;
			row++;
		}
		// When notices are hidden, the button stays visible, but both its jelly state and its
		// collider are turned off so it looks disabled and gets no clicks.
		if (InformationManager.Instance.Adv_Hide)
		{
			JellyImageButton jellyButton = uIButton.gameObject.GetComponent<JellyImageButton>();
			if (jellyButton != null)
			{
				jellyButton.SetButtonEnable(false);
			}
			BoxCollider buttonCollider = uIButton.gameObject.GetComponent<BoxCollider>();
			if (buttonCollider != null)
			{
				buttonCollider.enabled = false;
			}
		}
		posX = startX + stepX * (float)column;
		posY = startY + stepY * (float)row;
		uIButton = Util.CreateJellyImageButton("ButtonHelp", base.gameObject, image);
		Util.SetImageButtonInfo(uIButton, "button_help", "button_help", "button_help", mBaseDepth + 1, new Vector3(posX, posY, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIButton, this, "OnHelpPushed", UIButtonMessage.Trigger.OnClick);
		column++;
		if (column % 3 == 0)
		{
			column = 0;
			row++;
		}
		posX = startX + stepX * (float)column;
		posY = startY + stepY * (float)row;
		uIButton = Util.CreateJellyImageButton("ButtonMap", base.gameObject, image);
		Util.SetImageButtonInfo(uIButton, "button_exit", "button_exit", "button_exit", mBaseDepth + 1, new Vector3(posX, posY, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIButton, this, "OnMapPushed", UIButtonMessage.Trigger.OnClick);
		column++;
		if (column % 3 == 0)
		{
			column = 0;
			row++;
		}
		string bgmImageName = string.Empty;
		posX = startX + stepX * (float)column;
		posY = startY + stepY * (float)row;
		// The icon shows the option's current state, so the player sees what they will toggle
		// from.
		bgmImageName = ((!mGame.mOptions.BGMEnable) ? "button_music_OFF" : "button_music_ON");
		uIButton = Util.CreateJellyImageButton("ButtonBGM", base.gameObject, image);
		Util.SetImageButtonInfo(uIButton, bgmImageName, bgmImageName, bgmImageName, mBaseDepth + 1, new Vector3(posX, posY, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIButton, this, "OnBgmPushed", UIButtonMessage.Trigger.OnClick);
		column++;
		if (column % 3 == 0)
		{
			column = 0;
			row++;
		}
		string seImageName = string.Empty;
		posX = startX + stepX * (float)column;
		posY = startY + stepY * (float)row;
		seImageName = ((!mGame.mOptions.SEEnable) ? "button_sound_OFF" : "button_sound_ON");
		uIButton = Util.CreateJellyImageButton("ButtonSE", base.gameObject, image);
		Util.SetImageButtonInfo(uIButton, seImageName, seImageName, seImageName, mBaseDepth + 1, new Vector3(posX, posY, 0f), Vector3.one);
		Util.AddImageButtonMessage(uIButton, this, "OnSePushed", UIButtonMessage.Trigger.OnClick);
		column++;
		if (column % 3 == 0)
		{
			column = 0;
			row++;
		}
		// The cancel button and the back key both end in OnCancelPushed, which reports NONE.
		CreateCancelButton("OnCancelPushed");
	}

	public void OnHelpPushed(GameObject go)
	{
		if (!GetBusy())
		{
			mGame.PlaySe("SE_POSITIVE", -1);
			mSelectItem = SELECT_MENU.HELP;
			Close();
			// The save runs after Close has been started and only if a toggle happened while the
			// dialog was open.
			if (mOptionChanged)
			{
				mGame.SaveOptions();
			}
		}
	}

	public void OnMapPushed(GameObject go)
	{
		if (!GetBusy())
		{
			// The sprite is destroyed before closing, and the field is cleared so a later handler
			// does not try to destroy it again.
			if (mCheatTimeBack != null)
			{
				UnityEngine.Object.Destroy(mCheatTimeBack.gameObject);
				mCheatTimeBack = null;
			}
			mGame.PlaySe("SE_POSITIVE", -1);
			mSelectItem = SELECT_MENU.MAP;
			Close();
			if (mOptionChanged)
			{
				mGame.SaveOptions();
			}
		}
	}

	public void OnNoticePushed(GameObject go)
	{
		if (!GetBusy())
		{
			if (mCheatTimeBack != null)
			{
				UnityEngine.Object.Destroy(mCheatTimeBack.gameObject);
				mCheatTimeBack = null;
			}
			mGame.PlaySe("SE_POSITIVE", -1);
			mSelectItem = SELECT_MENU.NOTICE;
			Close();
			if (mOptionChanged)
			{
				mGame.SaveOptions();
			}
		}
	}

	public void OnBgmPushed(GameObject go)
	{
		if (!GetBusy())
		{
			// The option is flipped first, so the icon chosen below reads the new value: turning
			// music off shows button_music_OFF.
			mGame.ToggleBGM();
			mOptionChanged = true;
			mGame.PlaySe("SE_POSITIVE", -1);
			string bgmImageName = ((!mGame.mOptions.BGMEnable) ? "button_music_OFF" : "button_music_ON");
			Util.SetImageButtonGraphic(go.GetComponent<UIButton>(), bgmImageName, bgmImageName, bgmImageName);
		}
	}

	public void OnSePushed(GameObject go)
	{
		if (!GetBusy())
		{
			mGame.ToggleSE();
			mOptionChanged = true;
			mGame.PlaySe("SE_POSITIVE", -1);
			string seImageName = ((!mGame.mOptions.SEEnable) ? "button_sound_OFF" : "button_sound_ON");
			Util.SetImageButtonGraphic(go.GetComponent<UIButton>(), seImageName, seImageName, seImageName);
		}
	}

	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		if (!GetBusy())
		{
			if (mCheatTimeBack != null)
			{
				UnityEngine.Object.Destroy(mCheatTimeBack.gameObject);
				mCheatTimeBack = null;
			}
			mSelectItem = SELECT_MENU.NONE;
			mGame.PlaySe("SE_NEGATIVE", -1);
			Close();
			if (mOptionChanged)
			{
				mGame.SaveOptions();
			}
		}
	}

	public override void OnOpenFinished()
	{
		base.OnOpenFinished();
	}

	public override void OnCloseFinished()
	{
		// The callback runs before the GameObject is destroyed; with no callback set, the choice
		// is dropped.
		if (mCallback != null)
		{
			mCallback(mSelectItem);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
}
