/*
 * Shows the player's account transfer ID and password in a large dialog, and closes it with an OK
 * button. BuildDialog reads both values from mGame.mUserUniqueID, lays them out on a tiled
 * background and wires the button to OnPositivePushed by name. Close then leads to
 * OnCloseFinished, which runs the callback stored by Init and destroys the dialog object.
 */
using System;
using UnityEngine;

public class TransferPasswordDialog : DialogBase
{
	public delegate void OnDialogClosed();

	/// <summary>
	/// Set by Init and may stay null; in that case, closing only destroys the dialog.
	/// </summary>
	private TransferPasswordDialog.OnDialogClosed mCallback;

	public TransferPasswordDialog()
	{
	}

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Only stores the delegate, so it must be called before the dialog closes for the callback to
	/// run.
	/// </summary>
	public void Init(TransferPasswordDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}

	public override void BuildDialog()
	{
		base.BuildDialog();
		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		UIFont atlasFont = GameMain.LoadFont();
		base.InitDialogFrame(DialogBase.DIALOG_SIZE.LARGE, null, null, 0, 0);
		base.InitDialogTitle(Localization.Get("Transfer_ShowPassword_Title"), null, null, 0, 0);
		UISprite sprite = Util.CreateSprite("BackGround", base.gameObject, image);
		// Depths climb from mBaseDepth + 1 to + 10 in creation order, so each later widget draws
		// above the earlier ones and every label sits over its frame.
		Util.SetSpriteInfo(sprite, "bg00", this.mBaseDepth + 1, new Vector3(0f, 20f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		sprite.type = UIBasicSprite.Type.Tiled;
		sprite.SetDimensions(520, 430);
		UILabel uilabel = Util.CreateLabel("Desc", sprite.gameObject, atlasFont);
		Util.SetLabelInfo(uilabel, Localization.Get("Transfer_ShowPassword_Desc01"), this.mBaseDepth + 2, new Vector3(0f, 130f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
		uilabel.color = Color.yellow;
		uilabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		uilabel.spacingY = 4;
		uilabel.SetDimensions(490, 130);
		uilabel = Util.CreateLabel("UserID_Title", sprite.gameObject, atlasFont);
		Util.SetLabelInfo(uilabel, Localization.Get("Transfer_ShowPassword_Id"), this.mBaseDepth + 3, new Vector3(0f, 20f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
		uilabel.color = new Color(0.66015625f, 0.5234375f, 0.98046875f);
		UISprite uisprite = Util.CreateSprite("UserID_Frame", sprite.gameObject, image);
		Util.SetSpriteInfo(uisprite, "instruction_panel2", this.mBaseDepth + 4, new Vector3(0f, -20f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		uisprite.type = UIBasicSprite.Type.Sliced;
		uisprite.SetDimensions(420, 50);
		uilabel = Util.CreateLabel("UserID", uisprite.gameObject, atlasFont);
		// This label is a child of UserID_Frame, so its (0, -3) position is relative to that frame
		// and not to the background.
		Util.SetLabelInfo(uilabel, this.mGame.mUserUniqueID.TransferId, this.mBaseDepth + 5, new Vector3(0f, -3f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
		uilabel.color = Def.DEFAULT_MESSAGE_COLOR;
		uilabel = Util.CreateLabel("UserID_Desc", sprite.gameObject, atlasFont);
		Util.SetLabelInfo(uilabel, Localization.Get("Transfer_ShowPassword_Desc02"), this.mBaseDepth + 6, new Vector3(0f, -60f, 0f), 18, 0, 0, UIWidget.Pivot.Center);
		uilabel = Util.CreateLabel("Password_Title", sprite.gameObject, atlasFont);
		Util.SetLabelInfo(uilabel, Localization.Get("Transfer_ShowPassword_Pass"), this.mBaseDepth + 7, new Vector3(0f, -130f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
		uilabel.color = new Color(0.66015625f, 0.5234375f, 0.98046875f);
		uisprite = Util.CreateSprite("Password_Frame", sprite.gameObject, image);
		Util.SetSpriteInfo(uisprite, "instruction_panel2", this.mBaseDepth + 8, new Vector3(0f, -170f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		uisprite.type = UIBasicSprite.Type.Sliced;
		uisprite.SetDimensions(420, 50);
		// The password is split into four 4-character groups for the localized format string.
		// TransferPass needs at least 16 characters, because Substring throws
		// ArgumentOutOfRangeException when start plus length passes the end. For example,
		// ABCDEFGHIJKLMNOP gives ABCD, EFGH, IJKL and MNOP, and any characters after the 16th are
		// not shown.
		string arg = this.mGame.mUserUniqueID.TransferPass.Substring(0, 4);
		string arg2 = this.mGame.mUserUniqueID.TransferPass.Substring(4, 4);
		string arg3 = this.mGame.mUserUniqueID.TransferPass.Substring(8, 4);
		string arg4 = this.mGame.mUserUniqueID.TransferPass.Substring(12, 4);
		string text = string.Format(Localization.Get("Transfer_ShowPassword_PassFormat"), new object[]
		{
			arg,
			arg2,
			arg3,
			arg4
		});
		uilabel = Util.CreateLabel("Password", uisprite.gameObject, atlasFont);
		Util.SetLabelInfo(uilabel, text, this.mBaseDepth + 9, new Vector3(0f, -3f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
		uilabel.color = Def.DEFAULT_MESSAGE_COLOR;
		UIButton uibutton = Util.CreateJellyImageButton("ButtonPositive", base.gameObject, image, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(uibutton, "LC_button_ok2", "LC_button_ok2", "LC_button_ok2", this.mBaseDepth + 10, new Vector3(0f, -240f, 0f), Vector3.one);
		// The click is routed by the method name string, so renaming OnPositivePushed breaks the
		// button.
		Util.AddImageButtonMessage(uibutton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
	}

	public override void OnOpenFinished()
	{
	}

	public override void OnCloseFinished()
	{
		// The callback runs before Destroy, so the dialog's object still exists while it executes.
		if (this.mCallback != null)
		{
			this.mCallback();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// The back key has no effect in this override.
	/// </summary>
	public override void OnBackKeyPress()
	{
	}

	public void OnPositivePushed(GameObject go)
	{
		// Presses are dropped while GetBusy is true; otherwise the press plays the positive sound
		// and starts Close.
		if (this.GetBusy())
		{
			return;
		}
		this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
		this.Close();
	}
}
