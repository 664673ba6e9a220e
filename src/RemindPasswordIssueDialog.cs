/*
 * Shows a red-tinted description, a second description and an issue button. It reports POSITIVE or
 * NEGATIVE through the callback given to Init once closing has finished, then destroys itself.
 * BuildResource loads the TITLE atlas asynchronously, and BuildDialog draws the issue button from
 * it. The issue button chooses POSITIVE, while the cancel button and the back key choose NEGATIVE.
 */
using System;
using System.Collections;
using UnityEngine;

public class RemindPasswordIssueDialog : DialogBase
{
	public delegate void OnDialogClosed(RemindPasswordIssueDialog.SELECT_ITEM i);

	public enum SELECT_ITEM
	{
		POSITIVE,
		NEGATIVE
	}

	/// <summary>
	/// Defaults to POSITIVE, the first enum value. Both button handlers overwrite it before
	/// closing.
	/// </summary>
	private RemindPasswordIssueDialog.SELECT_ITEM mSelectItem;

	private RemindPasswordIssueDialog.OnDialogClosed mCallback;

	private JALTAROImage mTitleAtlas;

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
	}

	public void Init(RemindPasswordIssueDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}

	/// <summary>
	/// Yields one frame at a time until the TITLE atlas reports DONE, then keeps the image for the
	/// issue button.
	/// </summary>
	public override IEnumerator BuildResource()
	{
		ResImage resTitleImage = ResourceManager.LoadImageAsync("TITLE", false);
		while (resTitleImage.LoadState != ResourceInstance.LOADSTATE.DONE)
		{
			yield return 0;
		}
		this.mTitleAtlas = resTitleImage.Image;
		yield break;
	}

	public override void BuildDialog()
	{
		base.BuildDialog();
		UIFont font = GameMain.LoadFont();
		base.InitDialogFrame(DialogBase.DIALOG_SIZE.LARGE, null, null, 0, 450);
		base.InitDialogTitle(Localization.Get("Transfer_RemindPassword_Title"), null, null, 0, 0);
		UILabel uilabel = Util.CreateLabel("Desc02", base.gameObject, font);
		Util.SetLabelInfo(uilabel, Localization.Get("Transfer_RemindPassword_Desc02"), this.mBaseDepth + 1, new Vector3(0f, 90f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
		uilabel.spacingY = 8;
		uilabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		uilabel.color = new Color32(198, 0, 0, byte.MaxValue);
		uilabel.SetDimensions(560, 200);
		uilabel = Util.CreateLabel("Desc03", base.gameObject, font);
		Util.SetLabelInfo(uilabel, Localization.Get("Transfer_RemindPassword_Desc03"), this.mBaseDepth + 1, new Vector3(0f, -40f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
		uilabel.spacingY = 8;
		uilabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		uilabel.color = Def.DEFAULT_MESSAGE_COLOR;
		uilabel.SetDimensions(560, 200);
		UIButton uibutton = Util.CreateJellyImageButton("ButtonPositive", base.gameObject, this.mTitleAtlas, Util.BUTTON_TYPE.NORMAL);
		// Drawn from mTitleAtlas, which BuildResource fills.
		Util.SetImageButtonInfo(uibutton, "LC_button_issue", "LC_button_issue", "LC_button_issue", this.mBaseDepth + 4, new Vector3(0f, -150f, 0f), Vector3.one);
		Util.AddImageButtonMessage(uibutton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
		base.CreateCancelButton("OnCancelPushed");
	}

	public override void OnOpenFinished()
	{
	}

	public override void OnCloseFinished()
	{
		if (this.mCallback != null)
		{
			this.mCallback(this.mSelectItem);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public override void OnBackKeyPress()
	{
		this.OnCancelPushed(null);
	}

	public void OnPositivePushed(GameObject go)
	{
		// Ignored while the dialog is busy.
		if (!base.GetBusy())
		{
			this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
			this.mSelectItem = RemindPasswordIssueDialog.SELECT_ITEM.POSITIVE;
			this.Close();
		}
	}

	public void OnCancelPushed(GameObject go)
	{
		if (!base.GetBusy())
		{
			// NEGATIVE is stored before closing so OnCloseFinished passes it to the callback.
			this.mGame.PlaySe("SE_NEGATIVE", -1, 1f, 0f);
			this.mSelectItem = RemindPasswordIssueDialog.SELECT_ITEM.NEGATIVE;
			this.Close();
		}
	}
}
