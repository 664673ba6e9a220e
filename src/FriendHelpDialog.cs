/*
 * Yes/no dialog asking whether to ask friends for help. Start fills the text with mStars, so it
 * must be set before Start runs. Start also puts OnConfirmClosed in as the base callback,
 * replacing any set earlier. That callback turns YES into OK and any other answer into CANCEL;
 * ERROR is never sent from here.
 */
using UnityEngine;

//---------------------------------------------------------------------------
/**
 *	@file	FriendHelpDialog.cs
 *	@brief	友達に助けを頼むかを聞くダイアログ。mStars は今のスコアで取れる星の数
 */
//---------------------------------------------------------------------------
public class FriendHelpDialog : ConfirmDialog
{
	public new enum SELECT_ITEM
	{
		OK = 0,
		CANCEL,
		ERROR,
	}

	public new delegate void OnDialogClosed(FriendHelpDialog.SELECT_ITEM i);

	/**	今のスコアで取れる星の数	*/
	public int mStars;

	private FriendHelpDialog.OnDialogClosed mHelpCallback;

	public override void Start()
	{
		base.Init(Localization.Get("FriendHelp_Title"), string.Format(Localization.Get("FriendHelp_Desc"), this.mStars), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true, true);
		base.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnConfirmClosed));
		base.Start();
	}

	private void OnConfirmClosed(ConfirmDialog.SELECT_ITEM i)
	{
		if (this.mHelpCallback != null)
		{
			this.mHelpCallback(i == ConfirmDialog.SELECT_ITEM.YES ? FriendHelpDialog.SELECT_ITEM.OK : FriendHelpDialog.SELECT_ITEM.CANCEL);
		}
	}

	public void SetClosedCallback(FriendHelpDialog.OnDialogClosed callback)
	{
		this.mHelpCallback = callback;
	}
}
