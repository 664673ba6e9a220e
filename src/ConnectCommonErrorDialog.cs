/*
 * Dialog for network errors and maintenance notices. Init sets the title, text and style that
 * BuildDialog reads, so Init must run first; empty strings fall back to localized texts chosen by
 * whether the style is a maintenance style. RETRY_CLOSE shows two buttons, CLOSE and
 * MAINTENANCE_CLOSE show only Close, and every other style shows only Retry. A press records the
 * choice and starts closing, and OnCloseFinished passes that choice and the state number from Init
 * to the callback, then destroys the dialog.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	ConnectCommonErrorDialog.cs
	@brief	通信エラー・メンテナンスのお知らせダイアログ。
			ボタンは STYLE で決まり、閉じ終わると選んだ項目と Init の状態番号を呼び出し元に返して消える。
			「閉じる」と戻るキーは GIVEUP、「再試行」は RETRY。
*/
//------------------------------------------------------------------------------
public class ConnectCommonErrorDialog : DialogBase
{
	public enum STYLE
	{
		RETRY = 0,
		CLOSE,
		RETRY_CLOSE,
		RETRY_COUNT,
		MAINTENANCE_CLOSE,
		MAINTENANCE_RETRY,
	}

	public enum SELECT_ITEM
	{
		RETRY = 0,
		GIVEUP,
	}

	public delegate void OnDialogClosed(SELECT_ITEM item, int a_state);

	// 題と本文が空の時に使う表示文字列のキー
	public const string TITLE_KEY = "ConnectError_Title";
	public const string DESC_KEY = "ConnectError_Desc";
	public const string MAINTENANCE_TITLE_KEY = "Maintenance_Title";
	public const string MAINTENANCE_DESC_KEY = "Maintenance_Desc";

	private string mTitle;
	private string mDescription;
	private STYLE mStyle;
	private int mState;
	/// <summary>
	/// Starts as GIVEUP, so a close that did not go through the Retry button reports GIVEUP.
	/// </summary>
	private SELECT_ITEM mSelectItem = SELECT_ITEM.GIVEUP;
	private OnDialogClosed mCallback;

	// title と desc が空なら STYLE に合った文を出す。a_state は閉じた時に呼び出し元へそのまま返す
	public void Init(string title, string desc, STYLE style, int a_state)
	{
		// Only the two maintenance styles switch the fallback texts to the maintenance keys.
		bool maintenance = (style == STYLE.MAINTENANCE_CLOSE || style == STYLE.MAINTENANCE_RETRY);
		mTitle = string.IsNullOrEmpty(title) ? Localization.Get(maintenance ? MAINTENANCE_TITLE_KEY : TITLE_KEY) : title;
		mDescription = string.IsNullOrEmpty(desc) ? Localization.Get(maintenance ? MAINTENANCE_DESC_KEY : DESC_KEY) : desc;
		mStyle = style;
		mState = a_state;
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}

	public override void BuildDialog()
	{
		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		UIFont font = GameMain.LoadFont();
		InitDialogFrame(DIALOG_SIZE.MEDIUM, null, null, 0, 0);
		InitDialogTitle(mTitle, null, null, 0, 0);

		UILabel label = Util.CreateLabel("Desc", gameObject, font);
		Util.SetLabelInfo(label, mDescription, mBaseDepth + 4, new Vector3(0f, 50f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
		SetDialogLabelEffect(label);
		// The text box is the frame's size less 30 wide and 50 high, so long messages wrap inside
		// the frame.
		label.SetDimensions(mDialogFrame.width - 30, mDialogFrame.height - 50);

		// Buttons sit in one row at y = -90. A pair is placed 130 either side of center, and a
		// single button is centered.
		float y = -90f;
		switch (mStyle)
		{
		case STYLE.RETRY_CLOSE:
			CreateButton("ButtonRetry", image, "LC_button_retry", new Vector3(-130f, y, 0f), "OnRetryPushed");
			CreateButton("ButtonClose", image, "LC_button_close", new Vector3(130f, y, 0f), "OnClosePushed");
			break;
		case STYLE.CLOSE:
		case STYLE.MAINTENANCE_CLOSE:
			CreateButton("ButtonClose", image, "LC_button_close", new Vector3(0f, y, 0f), "OnClosePushed");
			break;
		// Covers RETRY, RETRY_COUNT and MAINTENANCE_RETRY, which all get only the Retry button.
		default:
			CreateButton("ButtonRetry", image, "LC_button_retry", new Vector3(0f, y, 0f), "OnRetryPushed");
			break;
		}
	}

	private void CreateButton(string name, JALTAROImage image, string spriteName, Vector3 pos, string func)
	{
		UIButton button = Util.CreateJellyImageButton(name, gameObject, image);
		Util.SetImageButtonInfo(button, spriteName, spriteName, spriteName, mBaseDepth + 4, pos, Vector3.one);
		Util.AddImageButtonMessage(button, this, func, UIButtonMessage.Trigger.OnClick);
	}

	// 閉じるボタンのある形だけ戻るキーで閉じる
	public override void OnBackKeyPress()
	{
		// Styles that show only Retry ignore the back key, so those dialogs close only through
		// Retry.
		if (mStyle == STYLE.CLOSE || mStyle == STYLE.RETRY_CLOSE || mStyle == STYLE.MAINTENANCE_CLOSE)
		{
			OnClosePushed(null);
		}
	}

	public void OnRetryPushed(GameObject go)
	{
		// Presses are ignored while the dialog reports itself busy, so a second press cannot
		// change the recorded choice.
		if (!GetBusy())
		{
			mGame.PlaySe("SE_POSITIVE", -1);
			mSelectItem = SELECT_ITEM.RETRY;
			Close();
		}
	}

	public void OnClosePushed(GameObject go)
	{
		if (!GetBusy())
		{
			mGame.PlaySe("SE_NEGATIVE", -1);
			mSelectItem = SELECT_ITEM.GIVEUP;
			Close();
		}
	}

	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			// The callback runs before the dialog object is destroyed.
			mCallback(mSelectItem, mState);
		}
		Destroy(gameObject);
	}
}
