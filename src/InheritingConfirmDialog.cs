/*
 * Asks the player to pick between SELECT_ITEM.NEWGAME and SELECT_ITEM.INHERITING, either as a
 * startup prompt or after one of the error reasons. Init must run first to store the reason, an
 * integer code and the close callback. BuildResource then loads the "TITLE" atlas that BuildDialog
 * needs for the banner and both buttons. BuildDialog picks one of two layouts from the stored
 * reason. A button press records the choice and closes the dialog, and OnCloseFinished passes the
 * choice, reason and code to the callback before destroying the dialog object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InheritingConfirmDialog : DialogBase
{
	/// <summary>
	/// REASON chooses the layout in BuildDialog: STARTUP gets the medium frame with a banner, and
	/// every other value gets the large frame with a title; AUTH_ERROR and AUTHKEY_ERROR share the
	/// same texts.
	/// </summary>
	public enum REASON
	{
		NONE = 0,
		STARTUP,
		LOAD_ERROR,
		AUTH_ERROR,
		AUTHKEY_ERROR
	}
	public enum SELECT_ITEM
	{
		NEWGAME = 0,
		INHERITING,
	}

	/// <summary>
	/// Receives the chosen item, the reason given to Init, and the integer given to Init,
	/// unchanged.
	/// </summary>
	public delegate void OnDialogClosed(SELECT_ITEM i, REASON reason, int maltaReason);

	private REASON mReason;
	private SELECT_ITEM mSelectItem;
	private OnDialogClosed mCallback;
	private JALTAROImage mTitleAtlas;
	/// <summary>
	/// Stays 9999 only if Init is never called; the value is never read here except to forward it
	/// to the callback.
	/// </summary>
	private int mMaltaReason = 9999;

	public InheritingConfirmDialog()
	{
	}

	public override void Start()
	{
		// Prepare
		base.Start();
	}

	public override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Call before the dialog is built, since BuildDialog branches on mReason; a null callback is
	/// allowed and is skipped on close.
	/// </summary>
	public void Init(REASON reason, int maltaReason, OnDialogClosed callback)
	{
		mReason = reason;
		mMaltaReason = maltaReason;
		mCallback = callback;
	}

	/** リソース構築が必要な場合はオーバーライドしてください */
	public override IEnumerator BuildResource()
	{
		ResImage resTitleImage = ResourceManager.LoadImageAsync("TITLE");
		// Polls once per frame until the load is done; mTitleAtlas stays null until then, and
		// BuildDialog uses it for every image.
		while (resTitleImage.LoadState != ResourceInstance.LOADSTATE.DONE)
			yield return 0;

		mTitleAtlas = resTitleImage.Image;
	}

	/** サイズ調整をする場合はオーバーライドしてください */
	public override void BuildDialog()
	{
		base.BuildDialog();
		UIFont font = GameMain.LoadFont();
		if (mReason == REASON.STARTUP)
		{
			InitDialogFrame(DIALOG_SIZE.MEDIUM, null, null, 0, 0);

			// バナー
			UISprite banner = Util.CreateSprite("Banner", gameObject, mTitleAtlas);
			// Depths climb from mBaseDepth (banner +1, text +2, buttons +4 and +5), so the buttons
			// sort above the text and banner.
			Util.SetSpriteInfo(banner, "LC_start_banner00", mBaseDepth + 1, new Vector3(0, 135, 0), Vector3.one, false);

			// Desc
			UILabel desc = Util.CreateLabel("Desc01", gameObject, font);
			float offsetY = 0;
			Util.SetLabelInfo(desc, Localization.Get("Inheriting_Confirm_New_Desc"), mBaseDepth + 2, new Vector3(0, offsetY, 0), 26, 0, 0, UIWidget.Pivot.Center);
			// ShrinkContent scales the text down to fit the 500 by 120 box instead of letting it
			// overflow.
			desc.overflowMethod = UILabel.Overflow.ShrinkContent;
			desc.spacingY = 6;
			desc.SetDimensions(500, 120);

			// ボタン
			UIButton button_ok = Util.CreateJellyImageButton("ButtonPositive", gameObject, mTitleAtlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button_ok, "LC_button_startNew", "LC_button_startNew", "LC_button_startNew", mBaseDepth + 4, new Vector3(-130, -110, 0), Vector3.one);
			Util.AddImageButtonMessage(button_ok, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			UIButton button_cancel = Util.CreateJellyImageButton("ButtonNegative", gameObject, mTitleAtlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button_cancel, "LC_button_TakeoverData", "LC_button_TakeoverData", "LC_button_TakeoverData", mBaseDepth + 5, new Vector3(130, -110, 0), Vector3.one);
			Util.AddImageButtonMessage(button_cancel, this, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
		}
		else
		{
			InitDialogFrame(DIALOG_SIZE.LARGE, null, null, 0, 460);

			string reason = string.Empty;
			string desc = string.Empty;
			switch (mReason)
			{
			// NONE gets a literal "NONE" title and leaves both reason and desc empty, so Desc01 is
			// created with empty text.
			case REASON.NONE:
				InitDialogTitle("NONE", null, null, 0, 0);
				break;
			case REASON.LOAD_ERROR:
				InitDialogTitle(Localization.Get("Inheriting_Confirm_Title01"), null, null, 0, 0);
				reason = Localization.Get("Inheriting_Confirm_Reason01");
				desc = Localization.Get("Inheriting_Confirm_Desc01b");
				break;
			case REASON.AUTH_ERROR:
			case REASON.AUTHKEY_ERROR:
				InitDialogTitle(Localization.Get("Inheriting_Confirm_Title02"), null, null, 0, 0);
				reason = Localization.Get("Inheriting_Confirm_Reason02");
				desc = Localization.Get("Inheriting_Confirm_Desc01b");
				break;
			default:
				break;
			}

			float offsetY = 0;
			// Example: for NONE the reason is empty, so offsetY becomes 70 and the two description
			// labels move from y 40 and -50 up to 110 and 20, taking the space of the missing red
			// line.
			if (!string.IsNullOrEmpty(reason))
			{
				// 理由
				UILabel _reason = Util.CreateLabel("Reason", gameObject, font);
				Util.SetLabelInfo(_reason, reason, mBaseDepth + 1, new Vector3(0, 130, 0), 26, 0, 0, UIWidget.Pivot.Center);
				_reason.overflowMethod = UILabel.Overflow.ShrinkContent;
				// Opaque red, set with byte channels.
				_reason.color = new Color32(198, 0, 0, 255);
				_reason.SetDimensions(500, 100);
			}
			else
			{
				offsetY = 70;
			}

			// Desc
			UILabel label = Util.CreateLabel("Desc01", gameObject, font);
			Util.SetLabelInfo(label, desc, mBaseDepth + 2, new Vector3(0, 40 + offsetY, 0), 26, 0, 0, UIWidget.Pivot.Center);
			label.overflowMethod = UILabel.Overflow.ShrinkContent;
			label.color = Def.DEFAULT_MESSAGE_COLOR;
			label.SetDimensions(470, 120);

			label = Util.CreateLabel("Desc02", gameObject, font);
			Util.SetLabelInfo(label, Localization.Get("Inheriting_Confirm_Desc02"), mBaseDepth + 2, new Vector3(0, -50 + offsetY, 0), 26, 0, 0, UIWidget.Pivot.Center);
			label.overflowMethod = UILabel.Overflow.ShrinkContent;
			label.color = Def.DEFAULT_MESSAGE_COLOR;
			label.SetDimensions(470, 120);

			// ボタン
			UIButton button_ok = Util.CreateJellyImageButton("ButtonPositive", gameObject, mTitleAtlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button_ok, "LC_button_startNew", "LC_button_startNew", "LC_button_startNew", mBaseDepth + 4, new Vector3(-130, -140, 0), Vector3.one);
			Util.AddImageButtonMessage(button_ok, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			UIButton button_cancel = Util.CreateJellyImageButton("ButtonNegative", gameObject, mTitleAtlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button_cancel, "LC_button_TakeoverData", "LC_button_TakeoverData", "LC_button_TakeoverData", mBaseDepth + 5, new Vector3(130, -140, 0), Vector3.one);
			Util.AddImageButtonMessage(button_cancel, this, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
		}
	}

	/** 開いた後のフローチェイン処理が必要な場合はオーバーライドしてください */
	public override void OnOpenFinished()
	{
	}

	/** 閉じた後のフローチェイン処理が必要な場合はオーバーライドしてください */
	public override void OnCloseFinished()
	{
		// The callback runs before Destroy, so the dialog object still exists during it; if no
		// button was pressed, mSelectItem still holds its default, NEWGAME.
		if (mCallback != null)
			mCallback(mSelectItem, mReason, mMaltaReason);
		UnityEngine.Object.Destroy(gameObject);
	}

	/// <summary>
	/// Left empty, so the back key does not close the dialog; only the two buttons do.
	/// </summary>
	public override void OnBackKeyPress()
	{
	}

	// ----------------------------------------------------------------
	// Event procedure on UI.
	// ----------------------------------------------------------------

	/** ダイアログ中のボタンプッシュコールバック関数 */
	public void OnPositivePushed(GameObject go)
	{
		// Presses are ignored while GetBusy() is true, so neither the choice nor Close is touched
		// then.
		if (GetBusy())
			return;
		mGame.PlaySe("SE_POSITIVE", -1);
		// The positive button reports NEWGAME; the value is read in OnCloseFinished once the close
		// completes.
		mSelectItem = SELECT_ITEM.NEWGAME;
		Close();
	}

	public void OnNegativePushed(GameObject go)
	{
		if (GetBusy())
			return;
		mGame.PlaySe("SE_NEGATIVE", -1);
		// The negative button reports INHERITING through the same path.
		mSelectItem = SELECT_ITEM.INHERITING;
		Close();
	}
}
