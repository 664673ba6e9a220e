/*
 * Shows a medium dialog confirming that another player's save data was loaded. It lists that
 * player's UUID and SearchID, a description, and a red notice when
 * GameMain.mGetSaveDataOfOthersCXSucceed is false. Init must supply the Player before BuildDialog,
 * because the labels read it directly. The close button and the back key both play a sound and
 * close the dialog. OnCloseFinished then calls the optional callback and destroys the object.
 */
using System;
using UnityEngine;

public class SaveDataOfOthersDialog : DialogBase
{
	public delegate void OnDialogClosed();

	private Player mPlayerData;

	private SaveDataOfOthersDialog.OnDialogClosed mCallback;

	public SaveDataOfOthersDialog()
	{
	}

	public override void Start()
	{
		base.Start();
	}

	public override void BuildDialog()
	{
		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		UIFont atlasFont = GameMain.LoadFont();
		string title = Localization.Get("Debug_SaveDataOfOthers_Success_Title");
		string buttonImageName = "LC_button_close";
		base.InitDialogFrame(DialogBase.DIALOG_SIZE.MEDIUM, null, null, 0, 0);
		base.InitDialogTitle(title, null, null, 0, 0);
		UILabel uILabel = Util.CreateLabel("uuid", base.gameObject, atlasFont);
		string labelText = string.Format("UUID : " + this.mPlayerData.UUID, new object[0]);
		Util.SetLabelInfo(uILabel, labelText, this.mBaseDepth + 3, new Vector3(0f, 80f, 0f), 35, 0, 0, UIWidget.Pivot.Center);
		uILabel.color = Def.DEFAULT_MESSAGE_COLOR;
		uILabel = Util.CreateLabel("searchid", base.gameObject, atlasFont);
		// A null SearchID is shown as the literal text "null" rather than as an empty value.
		if (this.mPlayerData.SearchID == null)
		{
			labelText = "SearchID : null";
		}
		else
		{
			labelText = string.Format("SearchID : " + this.mPlayerData.SearchID, new object[0]);
		}
		// The SearchID label is offset 24 units left, unlike the centred UUID label above it.
		Util.SetLabelInfo(uILabel, labelText, this.mBaseDepth + 3, new Vector3(-24f, 30f, 0f), 35, 0, 0, UIWidget.Pivot.Center);
		uILabel.color = Def.DEFAULT_MESSAGE_COLOR;
		uILabel = Util.CreateLabel("desc", base.gameObject, atlasFont);
		Util.SetLabelInfo(uILabel, Localization.Get("Debug_SaveDataOfOthers_Success_Desc"), this.mBaseDepth + 3, new Vector3(0f, -30f, 0f), 25, 0, 0, UIWidget.Pivot.Center);
		uILabel.color = Def.DEFAULT_MESSAGE_COLOR;
		// The notice depends on a static GameMain flag, not on the Player passed to Init.
		if (!GameMain.mGetSaveDataOfOthersCXSucceed)
		{
			uILabel = Util.CreateLabel("desc2", base.gameObject, atlasFont);
			// Placed at y -45, just below the description at y -30, in red.
			Util.SetLabelInfo(uILabel, Localization.Get("Debug_OfOther_CX_NotFound"), this.mBaseDepth + 3, new Vector3(0f, -45f, 0f), 25, 0, 0, UIWidget.Pivot.Center);
			uILabel.color = Color.red;
		}
		UIButton closeButton = Util.CreateJellyImageButton("Button", base.gameObject, image, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(closeButton, buttonImageName, buttonImageName, buttonImageName, this.mBaseDepth + 3, new Vector3(0f, -117f, 0f), Vector3.one);
		// Clicking the button sends OnCancelPushed, the same handler the back key uses.
		Util.AddImageButtonMessage(closeButton, this, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
	}

	public void Init(Player p)
	{
		this.mPlayerData = p;
	}

	public override void OnBackKeyPress()
	{
		this.OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		// Input is ignored while the base dialog is busy, so repeated presses do not close it
		// twice.
		if (base.GetBusy())
		{
			return;
		}
		string seName = "SE_POSITIVE";
		this.mGame.PlaySe(seName, -1, 1f, 0f);
		base.Close();
	}

	public override void OnOpenFinished()
	{
		base.OnOpenFinished();
	}

	public override void OnCloseFinished()
	{
		if (this.mCallback != null)
		{
			// The callback takes no arguments, because this dialog has only one way to close.
			this.mCallback();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void SetClosedCallback(SaveDataOfOthersDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}
}
