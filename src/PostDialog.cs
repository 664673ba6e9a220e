/*
 * Shows a dialog for posting a fixed promotional message to a social network. BuildDialog makes an
 * icon button for each network enabled for posting and records, in mButtons, which network each
 * button object stands for. A click looks up that network and switches the state to WAIT, so
 * further clicks and Cancel are ignored. If the network needs a login, it logs in first, then
 * posts. A successful post, or an exception thrown by PostMessage, returns the dialog to MAIN. A
 * failed login or post opens an error ConfirmDialog, and closing that dialog returns to MAIN. The
 * closed callback runs only after this dialog has finished closing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	PostDialog.cs
	@brief	SNS への投稿ダイアログ。投稿を使える SNS ごとにボタンを出し、押された SNS に
			ゲームの紹介文を投稿する(要ログインならログインしてから)。失敗はエラーダイアログで知らせる。
*/
//------------------------------------------------------------------------------
public class PostDialog : DialogBase
{
	public enum STATE
	{
		MAIN = 0,
		WAIT,
	}

	public delegate void OnDialogClosed();

	/// <summary>
	/// MAIN accepts input. WAIT blocks the SNS and Cancel buttons while a login, a post or the
	/// error dialog is pending.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);
	private OnDialogClosed mCallback = null;
	private Dictionary<GameObject, SNS> mButtons = new Dictionary<GameObject, SNS>();
	private ConfirmDialog mConfirmDialog = null;

	public override void Update()
	{
		base.Update();
		mState.Update();
	}

	public override void BuildDialog()
	{
		JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
		UIFont font = GameMain.LoadFont();

		InitDialogFrame(DIALOG_SIZE.MEDIUM);
		InitDialogTitle(Localization.Get("Post_Title"));

		UILabel label = Util.CreateLabel("Desc", gameObject, font);
		Util.SetLabelInfo(label, Localization.Get("Post_Desc"), mBaseDepth + 3, new Vector3(0, -70, 0),
			28, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(label);

		// 投稿を使える SNS のボタン(横に並べる)
		mButtons.Clear();
		// snsList and iconList are parallel arrays: index i picks both the network and its icon
		// sprite.
		SNS[] snsList = { SNS.Facebook, SNS.GooglePlus, SNS.LINE, SNS.Twitter, SNS.Instagram, SNS.Mail };
		string[] iconList = { "icon_sns00", "icon_sns05", "icon_sns02", "icon_sns03", "icon_sns01", "icon_sns04" };
		int count = 0;
		for (int i = 0; i < snsList.Length; i++)
		{
			SNS kind = snsList[i];
			BIJSNS sns = SocialManager.Instance[kind];
			// Skips a network that is switched off for posting, missing from SocialManager,
			// disabled, or unable to post messages. A skipped network takes no grid slot.
			if (!GameMain.IsSNSFunctionEnabled(SNS_FLAG.Post, kind) || sns == null || !sns.IsEnabled()
				|| !sns.IsOpEnabled((int)BIJSNS.OP_TYPE.POSTMESSAGE))
			{
				continue;
			}
			// count is the position among buttons actually shown: three per row, 166 apart
			// starting at x=-166, with rows 130 apart starting at y=70. For example, the fourth
			// button shown (count 3) sits at (-166, -60).
			Vector3 pos = new Vector3(-166.0f + (count % 3) * 166.0f, 70.0f - (count / 3) * 130.0f, 0.0f);
			count++;

			UIButton button = Util.CreateJellyImageButton(kind + "Button", gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button, iconList[i], iconList[i], iconList[i], mBaseDepth + 3, pos, Vector3.one);
			Util.AddImageButtonMessage(button, this, "OnSNSButtonPushed", UIButtonMessage.Trigger.OnClick);
			// Keyed by the button's GameObject because OnSNSButtonPushed receives the object that
			// was pressed.
			mButtons[button.gameObject] = kind;
		}

		CreateCancelButton("OnCancelPushed");
	}

	// SNS ボタンが押された
	public void OnSNSButtonPushed(GameObject go)
	{
		// While the dialog is busy or in WAIT, a repeated click does nothing, so a second post
		// cannot start before the first one ends.
		if (GetBusy() || mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		SNS kind;
		if (!mButtons.TryGetValue(go, out kind))
		{
			return;
		}
		BIJSNS sns = SocialManager.Instance[kind];
		if (sns == null)
		{
			return;
		}
		// The state changes to WAIT before any network call is made.
		mState.Reset(STATE.WAIT, true);
		if (GameMain.IsSNSNeedLogin(sns))
		{
			sns.Login(delegate(BIJSNS.Response res, object userdata)
			{
				// A result of 0 counts as success for both login and post. Any other result, or a
				// null response, shows the error dialog.
				if (res != null && res.result == 0)
				{
					DoPost(sns);
				}
				else
				{
					SNSError(sns);
				}
			});
			return;
		}
		DoPost(sns);
	}

	private void DoPost(BIJSNS a_sns)
	{
		BIJSNSPostData pd = new BIJSNSPostData();
		pd.Title = Localization.Get("Post_Contents_Title");
		pd.Message = Localization.Get("Post_Contents_Desc");
		pd.LinkURL = Constants.POST_URL;
		pd.ImageURL = string.Empty;
		// If PostMessage throws, the dialog returns to MAIN without showing an error.
		try
		{
			a_sns.PostMessage(pd, delegate(BIJSNS.Response res, object userdata)
			{
				if (res != null && res.result == 0)
				{
					mState.Change(STATE.MAIN);
				}
				else
				{
					SNSError(a_sns);
				}
			}, null);
		}
		catch (Exception)
		{
			mState.Change(STATE.MAIN);
		}
	}

	private void SNSError(BIJSNS a_sns)
	{
		// Keeps WAIT while the error dialog is open, so this dialog ignores input beneath it.
		mState.Reset(STATE.WAIT, true);
		// The error dialog is created under this dialog's parent, with its depth set 70 above this
		// dialog's base.
		GameObject parent = transform.parent.gameObject;
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();
		// Post_Error_Desc is a format string. Its placeholder is filled with the localized network
		// name looked up from the key "SNS_" plus the network kind.
		string desc = string.Format(Localization.Get("Post_Error_Desc"), Localization.Get("SNS_" + a_sns.Kind));
		mConfirmDialog.Init(Localization.Get("Post_Error_Title"), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true, true);
		mConfirmDialog.SetClosedCallback(OnSNSErrorDialogClosed);
		mConfirmDialog.SetBaseDepth(mBaseDepth + 70);
	}

	private void OnSNSErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		// Clearing the reference stops OnCloseFinished from closing a dialog that has already
		// closed.
		mConfirmDialog = null;
		mState.Change(STATE.MAIN);
	}

	public override void OnCloseFinished()
	{
		// An error dialog that is still open when this dialog finishes closing is closed along
		// with it.
		if (mConfirmDialog != null)
		{
			mConfirmDialog.Close();
		}
		if (mCallback != null)
		{
			mCallback();
		}
	}

	public override void OnBackKeyPress()
	{
		// The back key goes through the same checks as Cancel, so it is ignored during WAIT.
		OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		if (GetBusy() || mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		mGame.PlaySe("SE_NEGATIVE", -1);
		Close();
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
}
