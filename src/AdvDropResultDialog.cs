/*
 * Shows the drops collected in the battle and asks whether to give up. BuildDialog draws the
 * title, a message with the drop count, a give-up button and a cancel button. Either button
 * records the choice and starts closing. OnCloseFinished then passes the choice to the callback
 * set through SetClosedCallback and destroys the dialog.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	AdvDropResultDialog.cs
	@brief	バトル中に手に入れたドロップ(報酬 ID)の数を見せ、諦めるかを聞く(AdvPauseDialog のギブアップ)。
			閉じ終えると GIVEUP か CANCEL をコールバックで返す
*/
//------------------------------------------------------------------------------
public class AdvDropResultDialog : DialogBase
{
	public enum MODE
	{
		PAUSE_GIVEUP,
	}

	public enum SELECT_ITEM
	{
		CANCEL,
		GIVEUP,
	}

	public delegate void OnDialogClosed(SELECT_ITEM i);

	private List<int> mDropItems;
	/// <summary>
	/// CANCEL is the default, so a close reached any other way reports cancel.
	/// </summary>
	private SELECT_ITEM mSelectItem = SELECT_ITEM.CANCEL;
	private OnDialogClosed mCallback;

	public static AdvDropResultDialog Make(GameObject _parent, string _objname, List<int> _dropItems, Vector3 _pos, int _depth, AdvPuzzleManager _pm, MODE _mode)
	{
		AdvDropResultDialog dialog = Util.CreateGameObject(_objname, _parent).AddComponent<AdvDropResultDialog>();
		dialog.mDropItems = _dropItems;
		dialog.SetBaseDepth(_depth);
		dialog.transform.localPosition = _pos;
		return dialog;
	}

	public override void BuildDialog()
	{
		JALTAROImage image = ResourceManager.LoadImage("ADVHUD").Image;
		UIFont font = GameMain.LoadFont();
		InitDialogFrame(DIALOG_SIZE.MEDIUM);
		InitDialogTitle(Localization.Get("AdvPzl_DropResultDlg_Giveup_Title00"));

		// 諦めると手に入れたドロップを失う
		UILabel label = Util.CreateLabel("Desc", gameObject, font);
		// Only the number of drop entries is shown, not what they are; the format string takes
		// that count as its argument.
		Util.SetLabelInfo(label, string.Format(Localization.Get("AdvPzl_DropResultDlg_Giveup_Desc00"), mDropItems.Count), mBaseDepth + 3, new Vector3(0f, 40f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
		label.color = Def.DEFAULT_MESSAGE_COLOR;

		UIButton button = Util.CreateJellyImageButton("ButtonGiveup", gameObject, image);
		Util.SetImageButtonInfo(button, "LC_button_giveup", "LC_button_giveup", "LC_button_giveup", mBaseDepth + 4, new Vector3(0f, -80f, 0f), Vector3.one);
		Util.AddImageButtonMessage(button, this, "OnGiveupPushed", UIButtonMessage.Trigger.OnClick);
		CreateCancelButton("OnCancelPushed");
	}

	public void OnGiveupPushed(GameObject go)
	{
		// GetBusy blocks a second press while the dialog is still opening or closing, so Close is
		// not called twice.
		if (GetBusy())
		{
			return;
		}
		mSelectItem = SELECT_ITEM.GIVEUP;
		Close();
	}

	public void OnCancelPushed(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}
		// Only cancel plays the negative sound effect; give-up closes silently.
		mGame.PlaySe("SE_NEGATIVE", -1);
		mSelectItem = SELECT_ITEM.CANCEL;
		Close();
	}

	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}

	public override void OnCloseFinished()
	{
		// The callback is optional; without one the dialog still destroys itself.
		if (mCallback != null)
		{
			mCallback(mSelectItem);
		}
		Object.Destroy(gameObject);
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
}
