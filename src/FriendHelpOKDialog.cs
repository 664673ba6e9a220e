/*
 * OK-only dialog saying the help request was sent. Start puts OnConfirmClosed in as the base
 * callback, replacing any set earlier. That callback reports OK to the callback from
 * SetClosedCallback, whatever the base answer was.
 */
using UnityEngine;

//---------------------------------------------------------------------------
/**
 *	@file	FriendHelpOKDialog.cs
 *	@brief	友達に助けを頼んだことを知らせるダイアログ
 */
//---------------------------------------------------------------------------
public class FriendHelpOKDialog : ConfirmDialog
{
	public new enum SELECT_ITEM
	{
		OK = 0,
	}

	public new delegate void OnDialogClosed(FriendHelpOKDialog.SELECT_ITEM i);

	private FriendHelpOKDialog.OnDialogClosed mOKCallback;

	public override void Start()
	{
		base.Init(Localization.Get("FriendHelp_Title"), Localization.Get("FriendHelp_Sent_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true, true);
		base.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnConfirmClosed));
		base.Start();
	}

	private void OnConfirmClosed(ConfirmDialog.SELECT_ITEM i)
	{
		if (this.mOKCallback != null)
		{
			this.mOKCallback(FriendHelpOKDialog.SELECT_ITEM.OK);
		}
	}

	public void SetClosedCallback(FriendHelpOKDialog.OnDialogClosed callback)
	{
		this.mOKCallback = callback;
	}
}
