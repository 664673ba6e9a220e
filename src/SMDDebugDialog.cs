/*
 * Debug dialog that keeps the game state and start page given to it, titles itself from both, and
 * offers only a cancel button. Cancel or the back key closes it unless it is busy, and when
 * closing finishes it reports CLOSE to the callback, if one is set, and then destroys its own
 * GameObject.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	SMDDebugDialog.cs
	@brief	デバッグメニュー(GameMain.USE_DEBUG_DIALOG の時だけ開く)。
			開いた画面(SetGameState)と最初のページを持ち、閉じるとコールバックを呼ぶ
*/
//------------------------------------------------------------------------------
public class SMDDebugDialog : DialogBase
{
	public enum PAGE
	{
		TOP,
		BOOK,
	}

	public enum SELECT_ITEM
	{
		CLOSE,
	}

	public delegate void OnDialogClosed(SELECT_ITEM item);

	private GameState mGameState;

	private PAGE mPage = PAGE.TOP;

	private OnDialogClosed mCallback;

	public void SetGameState(GameState a_state)
	{
		mGameState = a_state;
	}

	public void SetInitializePage(PAGE a_page)
	{
		mPage = a_page;
	}

	public override void BuildDialog()
	{
		InitDialogFrame(DIALOG_SIZE.MEDIUM);
		// mGameState must be set before BuildDialog, because reading the type name of a null state
		// throws here.
		InitDialogTitle("Debug " + mPage + " (" + mGameState.GetType().Name + ")");
		CreateCancelButton("OnCancelPushed");
	}

	public void OnCancelPushed(GameObject go)
	{
		if (!GetBusy())
		{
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
			mCallback(SELECT_ITEM.CLOSE);
		}
		Object.Destroy(base.gameObject);
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
}
