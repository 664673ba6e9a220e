/*
 * Shows a large dialog whose title and body text are picked by MODE, with one close button. Init
 * must set the mode before BuildDialog runs, otherwise mMode stays AS. The button and the back key
 * both go through OnClosePushed. When the close finishes, the callback gets CLOSE and then the
 * object is destroyed.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	EULADialog.cs
	@brief	規約・表示事項のダイアログ。MODE で出す文を選び、閉じるボタンか戻るキーで閉じる。
			閉じ終わると呼び出し元に知らせて消える。
*/
//------------------------------------------------------------------------------
public class EULADialog : DialogBase
{
	public enum MODE
	{
		AS = 0,
		ASCT,
	}

	public enum SELECT_ITEM
	{
		CLOSE = 0,
	}

	public delegate void OnDialogClosed(SELECT_ITEM item);

	private MODE mMode;
	private OnDialogClosed mCallback;

	public void Init(MODE mode)
	{
		mMode = mode;
	}

	public void SetCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}

	public override void BuildDialog()
	{
		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		UIFont font = GameMain.LoadFont();
		InitDialogFrame(DIALOG_SIZE.XLARGE, null, null, 0, 0);
		// 題と本文は表示文字列の表から MODE ごとに引く(例: EULA_Title_ASCT、EULA_Desc_ASCT)
		InitDialogTitle(Localization.Get("EULA_Title_" + mMode), null, null, 0, 0);

		UILabel label = Util.CreateLabel("Desc", gameObject, font);
		Util.SetLabelInfo(label, Localization.Get("EULA_Desc_" + mMode), mBaseDepth + 4, new Vector3(0f, 40f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(label);
		label.fontSize = 22;
		// The text box is 40 narrower and 200 shorter than the frame, and ShrinkContent scales the
		// 22-point text down until it fits.
		label.SetDimensions(mDialogFrame.width - 40, mDialogFrame.height - 200);
		label.overflowMethod = UILabel.Overflow.ShrinkContent;

		UIButton button = Util.CreateJellyImageButton("ButtonClose", gameObject, image);
		Util.SetImageButtonInfo(button, "LC_button_close", "LC_button_close", "LC_button_close", mBaseDepth + 4, new Vector3(0f, -370f, 0f), Vector3.one);
		Util.AddImageButtonMessage(button, this, "OnClosePushed", UIButtonMessage.Trigger.OnClick);
	}

	public override void OnBackKeyPress()
	{
		OnClosePushed(null);
	}

	public void OnClosePushed(GameObject go)
	{
		// Presses while the dialog is busy are ignored, so repeated taps or the back key cannot
		// start a second close.
		if (!GetBusy())
		{
			mGame.PlaySe("SE_NEGATIVE", -1);
			Close();
		}
	}

	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			mCallback(SELECT_ITEM.CLOSE);
		}
		Destroy(gameObject);
	}
}
