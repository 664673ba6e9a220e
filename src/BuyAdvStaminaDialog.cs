/*
 * Dialog that shows the player's current and maximum ADV stamina as "current/max", with only a
 * cancel button. Cancel, which is ignored while the dialog is busy, and the back key both record
 * CANCEL and close the dialog. When closing finishes, the stored closed callback gets the
 * selection and the object is destroyed.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	BuyAdvStaminaDialog.cs
	@brief	メダル(ADVのスタミナ)の残りと回復までの時間を出すダイアログ。
			通信エラー(認証、メンテナンス)の時はそれぞれのコールバックで知らせる
*/
//------------------------------------------------------------------------------
public class BuyAdvStaminaDialog : DialogBase
{
	public enum SELECT_ITEM
	{
		BUY,
		CANCEL,
	}

	public delegate void OnDialogClosed(SELECT_ITEM i);

	public delegate void OnErrorClosed();

	// 開いた場所(0: ADVメニュー)
	public int Place;

	/// <summary>
	/// Defaults to CANCEL, so the callback gets CANCEL unless BUY is set.
	/// </summary>
	private SELECT_ITEM mSelectItem = SELECT_ITEM.CANCEL;

	private OnDialogClosed mCallback;

	private OnErrorClosed mAuthErrorCallback;

	private OnErrorClosed mMaintenanceErrorCallback;

	public override void BuildDialog()
	{
		UIFont font = GameMain.LoadFont();
		InitDialogFrame(DIALOG_SIZE.MEDIUM);
		InitDialogTitle(Localization.Get("AdvBuyStamina_Title"));
		UILabel label = Util.CreateLabel("StaminaNum", base.gameObject, font);
		// For example, 3 of 5 stamina shows as 3/5, centered 20 units above the dialog's middle.
		Util.SetLabelInfo(label, mGame.mPlayer.AdvStamina + "/" + mGame.mPlayer.AdvMaxStamina, mBaseDepth + 2, new Vector3(0f, 20f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
		CreateCancelButton("OnCancelPushed");
	}

	public void OnCancelPushed(GameObject go)
	{
		if (!GetBusy())
		{
			mGame.PlaySe("SE_NEGATIVE", -1);
			mSelectItem = SELECT_ITEM.CANCEL;
			Close();
		}
	}

	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}

	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			mCallback(mSelectItem);
		}
		Object.Destroy(base.gameObject);
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}

	public void SetAuthErrorClosedCallback(OnErrorClosed callback)
	{
		mAuthErrorCallback = callback;
	}

	public void SetMaintenanceErrorClosedCallback(OnErrorClosed callback)
	{
		mMaintenanceErrorCallback = callback;
	}
}
