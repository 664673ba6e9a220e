/*
 * Tells the player they gained new characters (CHARA) or a higher medal limit (MEDAL). The mode
 * set by Init picks the title and message, and the close button or back key runs the callback and
 * destroys the dialog.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	AdvGetMMDialog.cs
	@brief	新しいキャラ(CHARA)またはメダルの上限(MEDAL)を得たことを知らせるダイアログ
*/
//------------------------------------------------------------------------------
public class AdvGetMMDialog : DialogBase
{
	public enum MODE
	{
		CHARA,
		MEDAL,
	}

	public delegate void OnDialogClosed();

	private MODE mMode;

	private OnDialogClosed mCallback;

	public void Init(MODE a_mode)
	{
		// Init must be called before BuildDialog. Without it the mode stays at the enum default,
		// CHARA.
		mMode = a_mode;
	}

	public override void BuildDialog()
	{
		UIFont font = GameMain.LoadFont();
		InitDialogFrame(DIALOG_SIZE.MEDIUM);
		string desc;
		if (mMode == MODE.CHARA)
		{
			InitDialogTitle(Localization.Get("AdvGetChara_Title"));
			// The message is filled with the count of new characters in
			// mGame.mAdvNewCharacterList; MEDAL shows the player's AdvMaxStamina instead.
			desc = string.Format(Localization.Get("AdvGetChara_Desc"), mGame.mAdvNewCharacterList.Count);
		}
		else
		{
			InitDialogTitle(Localization.Get("AdvGetMedal_Title"));
			desc = string.Format(Localization.Get("AdvGetMedal_Desc"), mGame.mPlayer.AdvMaxStamina);
		}
		UILabel label = Util.CreateLabel("Desc", base.gameObject, font);
		Util.SetLabelInfo(label, desc, mBaseDepth + 2, new Vector3(0f, 20f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
		CreateCancelButton("OnClosePushed");
	}

	public void OnClosePushed(GameObject go)
	{
		// Presses while the dialog is busy opening or closing are ignored, so Close runs only
		// once.
		if (!GetBusy())
		{
			mGame.PlaySe("SE_NEGATIVE", -1);
			Close();
		}
	}

	public override void OnBackKeyPress()
	{
		OnClosePushed(null);
	}

	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			mCallback();
		}
		Object.Destroy(base.gameObject);
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
}
