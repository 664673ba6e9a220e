using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	JewelUpChanceDialog.cs
	@brief	ラビリンスの結果で出すダブルアップチャンスの案内。今の宝石の数を見せ、チャンスを使う(CONSUME)か
			使わない(CANCEL)かを選ぶ。選んだものは閉じ終えた時に SetClosedEvent の全部へ伝える
*/
//------------------------------------------------------------------------------
public class JewelUpChanceDialog : DialogBase
{
	public enum SELECT_ITEM
	{
		CONSUME = 0,
		CANCEL,
	}

	public enum STATE
	{
		MAIN,
		WAIT,
	}

	/// <summary>
	/// Defaults to CANCEL, so a close without a choice reports CANCEL.
	/// </summary>
	private SELECT_ITEM mSelectItem = SELECT_ITEM.CANCEL;
	private UnityEngine.Events.UnityAction<SELECT_ITEM>[] mClosedEvents;
	private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);
	private int mAcquireJewel;

	// a_acquireJewel: 倍にする前の宝石の数
	public void Init(int a_acquireJewel)
	{
		mAcquireJewel = a_acquireJewel;
	}

	public void SetClosedEvent(UnityEngine.Events.UnityAction<SELECT_ITEM>[] a_events)
	{
		mClosedEvents = a_events;
	}

	public override void BuildDialog()
	{
		JALTAROImage hud = ResourceManager.LoadImage("HUD").Image;
		UIFont font = GameMain.LoadFont();
		InitDialogFrame(DIALOG_SIZE.MEDIUM);
		InitDialogTitle(Localization.Get("Labyrinth_DoubleUpChance_Title"));
		UILabel label = Util.CreateLabel("Desc", base.gameObject, font);
		// The text gets the current count and the doubled count. For example, 15 and 30.
		Util.SetLabelInfo(label, string.Format(Localization.Get("Labyrinth_DoubleUpChance_Desc"), mAcquireJewel, mAcquireJewel * 2), mBaseDepth + 2, new Vector3(0f, 40f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
		Util.SetLabelColor(label, Def.DEFAULT_MESSAGE_COLOR);
		UIButton button = Util.CreateJellyImageButton("ButtonConsume", base.gameObject, hud, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(button, "LC_button_use", "LC_button_use", "LC_button_use", mBaseDepth + 3, new Vector3(-130f, -120f, 0f), Vector3.one);
		// The message is sent by method name, so renaming OnConsumePushed breaks the button.
		Util.AddImageButtonMessage(button, this, "OnConsumePushed", UIButtonMessage.Trigger.OnClick);
		button = Util.CreateJellyImageButton("ButtonCancel", base.gameObject, hud, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(button, "LC_button_no", "LC_button_no", "LC_button_no", mBaseDepth + 3, new Vector3(130f, -120f, 0f), Vector3.one);
		Util.AddImageButtonMessage(button, this, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
	}

	public void OnConsumePushed(GameObject go)
	{
		Select(SELECT_ITEM.CONSUME, "SE_POSITIVE");
	}

	public void OnCancelPushed(GameObject go)
	{
		Select(SELECT_ITEM.CANCEL, "SE_NEGATIVE");
	}

	private void Select(SELECT_ITEM a_item, string a_se)
	{
		// Once a choice is made the state is WAIT. Further presses and the back key are then
		// ignored.
		if (GetBusy() || mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		mGame.PlaySe(a_se, -1);
		// The choice is stored before Close so that OnCloseFinished reports it.
		mSelectItem = a_item;
		mState.Reset(STATE.WAIT, true);
		Close();
	}

	public override void OnBackKeyPress()
	{
		// The back key counts as cancel and goes through the same guard.
		OnCancelPushed(null);
	}

	public override void OnCloseFinished()
	{
		if (mClosedEvents != null)
		{
			for (int i = 0; i < mClosedEvents.Length; i++)
			{
				// Null entries are skipped. Every callback gets the same choice, in array order.
				if (mClosedEvents[i] != null)
				{
					mClosedEvents[i](mSelectItem);
				}
			}
		}
	}
}
