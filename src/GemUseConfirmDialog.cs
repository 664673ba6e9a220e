/*
 * Asks whether to spend gems. Init stores the price, a value to pass back and whether to play the
 * open sound. BuildDialog draws the price text, the yes and no buttons and the gem window. Each
 * button records its choice and closes the dialog. When closing finishes, OnCloseFinished hands
 * the choice and the stored value to the callback and destroys the dialog; the back key counts as
 * no.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GemUseConfirmDialog.cs
	@brief	ジェムを使うかの確認。値段と今のジェムの数を出し、はい/いいえを
			Init で受けた値と一緒に返す(呼んだ側はその値で次の状態を決める)。
*/
//------------------------------------------------------------------------------
public class GemUseConfirmDialog : DialogBase
{
	public enum SELECT_ITEM
	{
		YES = 0,
		NO,
		// 「はい」は肯定のボタン
		POSITIVE = YES,
	}

	public delegate void OnDialogClosed(SELECT_ITEM i, int a_value);

	/// <summary>
	/// Defaults to NO, so a close without any button press reports NO.
	/// </summary>
	private SELECT_ITEM mSelectItem = SELECT_ITEM.NO;
	private OnDialogClosed mCallback;
	// 使うジェムの数
	private int mPrice;
	// 閉じた時に返す値
	private int mValue;

	// a_price: 使うジェムの数、a_value: 閉じた時に返す値、a_openSeEnable: 開く時の音を鳴らすか
	public void Init(int a_price, int a_value, bool a_openSeEnable)
	{
		mPrice = a_price;
		// Returned unchanged, which lets the caller tell apart what the confirmation was for.
		mValue = a_value;
		SetOpenSeEnable(a_openSeEnable);
	}

	public override void BuildDialog()
	{
		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		UIFont atlasFont = GameMain.LoadFont();
		InitDialogFrame(DIALOG_SIZE.MEDIUM, null, null, 0, 0);
		InitDialogTitle(Localization.Get("GemUse_Title"), null, null, 0, 0);
		UILabel desc = Util.CreateLabel("Desc", gameObject, atlasFont);
		// The price fills {0} in the GemUse_Desc text.
		Util.SetLabelInfo(desc, string.Format(Localization.Get("GemUse_Desc"), mPrice), mBaseDepth + 4, new Vector3(0f, 50f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(desc);
		UIButton button = Util.CreateJellyImageButton("ButtonPositive", gameObject, image);
		Util.SetImageButtonInfo(button, "LC_button_yes", "LC_button_yes", "LC_button_yes", mBaseDepth + 4, new Vector3(-130f, -90f, 0f), Vector3.one);
		Util.AddImageButtonMessage(button, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
		button = Util.CreateJellyImageButton("ButtonNegative", gameObject, image);
		Util.SetImageButtonInfo(button, "LC_button_no", "LC_button_no", "LC_button_no", mBaseDepth + 4, new Vector3(130f, -90f, 0f), Vector3.one);
		Util.AddImageButtonMessage(button, this, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
		CreateGemWindow(false);
	}

	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			// The callback runs before the object is destroyed; with no callback set, the choice
			// is simply dropped.
			mCallback(mSelectItem, mValue);
		}
		Object.Destroy(gameObject);
	}

	public override void OnBackKeyPress()
	{
		OnNegativePushed(null);
	}

	public void OnPositivePushed(GameObject go)
	{
		// Ignored while GetBusy reports true, so a second press cannot change the recorded choice.
		if (GetBusy())
		{
			return;
		}
		mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
		mSelectItem = SELECT_ITEM.YES;
		Close();
	}

	public void OnNegativePushed(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}
		mGame.PlaySe("SE_NEGATIVE", -1, 1f, 0f);
		mSelectItem = SELECT_ITEM.NO;
		Close();
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
}
