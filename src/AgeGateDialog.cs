/*
 * Shows a large frame with a title and a cancel button, and after closing reports the choice to
 * the callback and destroys itself. Cancel and the back key both set CANCEL and close when not
 * busy. mSelectItem is only assigned CANCEL here and otherwise keeps its default, OK.
 */
using UnityEngine;

public class AgeGateDialog : DialogBase
{
	private SELECT_ITEM mSelectItem;

	private OnDialogClosed mCallback;

	public enum SELECT_ITEM
	{
		OK,
		CANCEL,
	}

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
	}

	public override void BuildDialog()
	{
		// Sprite data
		JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;

		// Frame
		InitDialogFrame(DIALOG_SIZE.LARGE);
		InitDialogTitle(Localization.Get("Rules_Title00"));

		//戻るボタン
		CreateCancelButton("OnCancelPushed");
	}

	public override void OnOpenFinished()
	{
	}

	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			mCallback(mSelectItem);
		}
		Destroy(gameObject);
	}

	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		if (!GetBusy())
		{
			mSelectItem = SELECT_ITEM.CANCEL;
			Close();
		}
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}

	public delegate void OnDialogClosed(SELECT_ITEM i);
}
