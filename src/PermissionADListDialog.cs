/*
 * Dialog that shows a localized title and one centered line for each key in PermissionKeyArray,
 * with an OK button under them. Pressing OK closes it; when the close finishes, the registered
 * callback runs and the object is destroyed. Both key fields are read in BuildDialog, so they must
 * be set before it runs.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	PermissionADListDialog.cs
	@brief	アプリに要る権限の説明ダイアログ。見出し(HEADER_PERMISSION_KEY)の下に
			足りない権限の説明(PermissionKeyArray)を並べ、OK で閉じるとコールバックを呼ぶ
*/
//------------------------------------------------------------------------------
public class PermissionADListDialog : DialogBase
{
	public delegate void OnDialogClosed();

	// 見出しと各権限の説明の表示文字列のキー
	public string HEADER_PERMISSION_KEY = string.Empty;
	public string[] PermissionKeyArray = new string[0];

	private OnDialogClosed mCallback;

	public override void BuildDialog()
	{
		UIFont font = GameMain.LoadFont();
		InitDialogFrame(DIALOG_SIZE.MEDIUM);
		InitDialogTitle(Localization.Get(HEADER_PERMISSION_KEY));

		// Lines step down 40 units from y 60, so three keys sit at 60, 20 and -20, above the OK
		// button at -110.
		float y = 60f;
		for (int i = 0; i < PermissionKeyArray.Length; i++)
		{
			UILabel label = Util.CreateLabel("Permission" + i, gameObject, font);
			Util.SetLabelInfo(label, Localization.Get(PermissionKeyArray[i]), mBaseDepth + 4, new Vector3(0f, y, 0f), 24, 0, 0, UIWidget.Pivot.Center);
			y -= 40f;
		}

		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		UIButton button = Util.CreateJellyImageButton("ButtonOK", gameObject, image);
		Util.SetImageButtonInfo(button, "LC_button_ok2", "LC_button_ok2", "LC_button_ok2", mBaseDepth + 4, new Vector3(0f, -110f, 0f), Vector3.one);
		Util.AddImageButtonMessage(button, this, "OnOKPushed", UIButtonMessage.Trigger.OnClick);
	}

	public void OnOKPushed(GameObject go)
	{
		// Presses that arrive while GetBusy reports true are ignored.
		if (!GetBusy())
		{
			Close();
		}
	}

	public override void OnCloseFinished()
	{
		// The callback runs before Destroy; only the last one passed to SetClosedCallback is kept,
		// and none runs if it was never set.
		if (mCallback != null)
		{
			mCallback();
		}
		Destroy(gameObject);
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
}
