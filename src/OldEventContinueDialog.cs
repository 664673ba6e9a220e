/*
 * Asks, when an old event's time runs out, whether to extend it. BuildDialog creates the title, a
 * description giving the extension length in hours, and yes/no buttons wired by method name to
 * OnPositivePushed and OnNegativePushed. A press stores the choice and closes the dialog. When
 * closing finishes, OnCloseFinished passes the stored choice to the callback set through
 * SetClosedCallback.
 */
using System;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	OldEventContinueDialog.cs
	@brief	過去のイベントの期限が切れた時に、延長して続けるか(POSITIVE)マップへ戻るか(NEGATIVE)を聞くダイアログ
*/
//------------------------------------------------------------------------------
public class OldEventContinueDialog : DialogBase
{
	public enum PLACE
	{
		EVENT_MAP = 0,
	}

	public enum SELECT_ITEM
	{
		POSITIVE = 0,
		NEGATIVE,
		ERROR,
	}

	/// <summary>
	/// Defaults to NEGATIVE, so a close that did not go through a button reports NEGATIVE. ERROR is
	/// never set in this class.
	/// </summary>
	private SELECT_ITEM mSelectItem = SELECT_ITEM.NEGATIVE;
	private Action<SELECT_ITEM> mCallback;

	public void Init(short a_eventID, PLACE a_place, bool a_focus)
	{
		mFocus = a_focus;
	}

	public void SetClosedCallback(Action<SELECT_ITEM> a_callback)
	{
		mCallback = a_callback;
	}

	public override void BuildDialog()
	{
		JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
		UIFont font = GameMain.LoadFont();
		InitDialogFrame(DIALOG_SIZE.MEDIUM);
		InitDialogTitle(Localization.Get("OldEventExtensionOffer_A_Title"));
		UILabel label = Util.CreateLabel("Desc", gameObject, font);
		// The two minute constants are added and then integer-divided by 60, so a total of 90
		// minutes shows as 1.
		Util.SetLabelInfo(label, string.Format(Localization.Get("OldEventExtensionOffer_A_Desc"), (Def.OLD_EVENT_UNLOCKMINUTES + Def.OLD_EVENT_CONTINUE_ADDITIONALMINUTES) / 60),
			mBaseDepth + 4, new Vector3(0, 40, 0), 26, 0, 0, UIWidget.Pivot.Center);
		label.color = Def.DEFAULT_MESSAGE_COLOR;

		UIButton button = Util.CreateJellyImageButton("Positive", gameObject, atlas);
		Util.SetImageButtonInfo(button, "LC_button_yes", "LC_button_yes", "LC_button_yes", mBaseDepth + 4, new Vector3(-130, -90, 0), Vector3.one);
		// The string must match the public handler's method name below.
		Util.AddImageButtonMessage(button, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
		button = Util.CreateJellyImageButton("Negative", gameObject, atlas);
		Util.SetImageButtonInfo(button, "LC_button_no", "LC_button_no", "LC_button_no", mBaseDepth + 4, new Vector3(130, -90, 0), Vector3.one);
		Util.AddImageButtonMessage(button, this, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
	}

	public void OnPositivePushed()
	{
		// Presses are ignored while GetBusy() is true, which leaves the stored choice unchanged.
		if (GetBusy())
		{
			return;
		}
		mSelectItem = SELECT_ITEM.POSITIVE;
		Close();
	}

	public void OnNegativePushed()
	{
		if (GetBusy())
		{
			return;
		}
		mSelectItem = SELECT_ITEM.NEGATIVE;
		Close();
	}

	public override void OnBackKeyPress()
	{
		// The back key counts as choosing no.
		OnNegativePushed();
	}

	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			mCallback(mSelectItem);
		}
	}
}
