/*
 * Adapts ConfirmDialog to tutorial text. Init builds the two-image-button dialog with its title
 * and its body looked up by tutorial index, and routes the base closed callback through
 * OnConfirmClosed. That method maps POSITIVE to OK and any other choice to SKIP before calling the
 * callback stored by SetClosedCallback.
 */
using UnityEngine;

//---------------------------------------------------------------------------
/**
 *	@file	TutorialMessageDialog.cs
 *	@brief	チュートリアルの説明のダイアログ(TutorialManager.TutorialStart が開く)。
 *			OK で進み、SKIP でチュートリアルを飛ばす
 */
//---------------------------------------------------------------------------
public class TutorialMessageDialog : ConfirmDialog
{
	public new enum SELECT_ITEM
	{
		OK = 0,
		SKIP,
	}

	public new delegate void OnDialogClosed(TutorialMessageDialog.SELECT_ITEM i);

	private TutorialMessageDialog.OnDialogClosed mMessageCallback;

	public void Init(Def.TUTORIAL_INDEX a_index)
	{
		// The body key is "Tutorial_" followed by the enum member's name.
		base.Init(Localization.Get("Tutorial_Title"), Localization.Get("Tutorial_" + a_index), ConfirmDialog.CONFIRM_DIALOG_STYLE.IMAGE_CHOICE, DialogBase.DIALOG_SIZE.MEDIUM, "LC_button_ok2", "LC_button_skip", true);
		base.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnConfirmClosed));
	}

	private void OnConfirmClosed(ConfirmDialog.SELECT_ITEM i)
	{
		if (this.mMessageCallback != null)
		{
			this.mMessageCallback(i == ConfirmDialog.SELECT_ITEM.POSITIVE ? TutorialMessageDialog.SELECT_ITEM.OK : TutorialMessageDialog.SELECT_ITEM.SKIP);
		}
	}

	public void SetClosedCallback(TutorialMessageDialog.OnDialogClosed callback)
	{
		this.mMessageCallback = callback;
	}
}
