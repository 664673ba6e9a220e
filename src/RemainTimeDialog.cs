using System;
using UnityEngine;

/// <summary>
/// Shows countdowns for the friend-help and daily-event bonuses; a negative remaining time hides
/// that panel.
/// </summary>
public class RemainTimeDialog : DialogBase
{
	public delegate void OnDialogClosed();

	public enum STATE
	{
		MAIN,
		WAIT
	}

	private GameStateManager mGameState;

	private RemainTimeDialog.OnDialogClosed mCallback;

	private UILabel mRemainFriendHelpTime;

	private UILabel mRemainDailyEventTime;

	private StatusManager<RemainTimeDialog.STATE> mState = new StatusManager<RemainTimeDialog.STATE>(RemainTimeDialog.STATE.MAIN, false);

	public override void Start()
	{
		base.Start();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	public override void Update()
	{
		base.Update();
		if (base.GetBusy())
		{
			this.mState.Update();
			return;
		}
		RemainTimeDialog.STATE status = this.mState.GetStatus();
		if (status == RemainTimeDialog.STATE.MAIN)
		{
			// Labels refresh each frame only while MAIN and not busy.
			this.UpdateTime();
		}
		this.mState.Update();
	}

	public override void BuildDialog()
	{
		JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
		UIFont font = GameMain.LoadFont();
		float num2 = 0f;
		int num3 = 0;
		UIFont font2 = GameMain.LoadFont();
		string text = Localization.Get("LimitTimer_Title");
		base.InitDialogFrame(DialogBase.DIALOG_SIZE.MEDIUM, null, null, 0, 0);
		base.InitDialogTitle(text, null, null, 0, 0);
		int remainFriendHelpTime = this.GetRemainFriendHelpTime();
		int remainDailyEventTime = this.GetRemainDailyEventTime();
		// With both panels present the first starts at +40 and the second at -90; a single panel
		// is centred at 0.
		if (remainFriendHelpTime >= 0 && remainDailyEventTime >= 0)
		{
			num2 = 40f;
		}
		else
		{
			num2 = 0f;
		}
		num3 = remainFriendHelpTime;
		if (num3 >= 0)
		{
			GameObject gameObject = Util.CreateGameObject("FriendHelp", base.gameObject);
			gameObject.transform.localPosition = new Vector3(0f, num2, 0f);
			UISprite uisprite = Util.CreateSprite("Instruction", gameObject, atlas);
			Util.SetSpriteInfo(uisprite, "instruction_panel2", this.mBaseDepth + 2, new Vector3(0f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			uisprite.type = UIBasicSprite.Type.Sliced;
			uisprite.SetDimensions(510, 120);
			UILabel uilabel = Util.CreateLabel("Title", gameObject, font);
			Util.SetLabelInfo(uilabel, Localization.Get("LimitTimer_FriendHelp"), this.mBaseDepth + 3, new Vector3(40f, 20f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
			uilabel.color = Def.DEFAULT_MESSAGE_COLOR;
			UISprite uisprite2 = Util.CreateSprite("Icon", gameObject, atlas);
			Util.SetSpriteInfo(uisprite2, "icon_friendHelp", this.mBaseDepth + 3, new Vector3(-140f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			uisprite2 = Util.CreateSprite("LimitBase", gameObject, atlas);
			Util.SetSpriteInfo(uisprite2, "instruction_panel9", this.mBaseDepth + 3, new Vector3(40f, -20f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			UILabel uilabel2 = Util.CreateLabel("LimitTime", gameObject, font);
			Util.SetLabelInfo(uilabel2, string.Empty, this.mBaseDepth + 4, new Vector3(40f, -20f, 0f), 36, 0, 0, UIWidget.Pivot.Center);
			uilabel2.overflowMethod = UILabel.Overflow.ShrinkContent;
			uilabel2.color = Def.DEFAULT_MESSAGE_COLOR;
			uilabel2.SetDimensions(170, 36);
			// The label is filled at build time so it is not blank before the first Update.
			this.UpdateTimeLabel(uilabel2, num3);
			this.mRemainFriendHelpTime = uilabel2;
			// Each panel shifts the next one down by 130, just over the 120 panel height.
			num2 += -130f;
		}
		num3 = remainDailyEventTime;
		if (num3 >= 0)
		{
			GameObject gameObject2 = Util.CreateGameObject("DailyEvent", base.gameObject);
			gameObject2.transform.localPosition = new Vector3(0f, num2, 0f);
			UISprite uisprite3 = Util.CreateSprite("Instruction", gameObject2, atlas);
			Util.SetSpriteInfo(uisprite3, "instruction_panel2", this.mBaseDepth + 2, new Vector3(0f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			uisprite3.type = UIBasicSprite.Type.Sliced;
			uisprite3.SetDimensions(510, 120);
			UILabel uilabel3 = Util.CreateLabel("Title", gameObject2, font);
			Util.SetLabelInfo(uilabel3, Localization.Get("LimitTimer_DairyEvent"), this.mBaseDepth + 3, new Vector3(40f, 20f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
			uilabel3.color = Def.DEFAULT_MESSAGE_COLOR;
			UISprite uisprite4 = Util.CreateSprite("Icon0", gameObject2, atlas);
			Util.SetSpriteInfo(uisprite4, "icon_item00", this.mBaseDepth + 3, new Vector3(-158f, 20f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			uisprite4.SetDimensions(56, 56);
			uisprite4 = Util.CreateSprite("Icon1", gameObject2, atlas);
			Util.SetSpriteInfo(uisprite4, "icon_item02", this.mBaseDepth + 3, new Vector3(-122f, -20f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			uisprite4.SetDimensions(56, 56);
			uisprite4 = Util.CreateSprite("LimitBase", gameObject2, atlas);
			Util.SetSpriteInfo(uisprite4, "instruction_panel9", this.mBaseDepth + 3, new Vector3(40f, -20f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			UILabel uilabel4 = Util.CreateLabel("LimitTime", gameObject2, font);
			Util.SetLabelInfo(uilabel4, string.Empty, this.mBaseDepth + 4, new Vector3(40f, -20f, 0f), 36, 0, 0, UIWidget.Pivot.Center);
			uilabel4.overflowMethod = UILabel.Overflow.ShrinkContent;
			uilabel4.color = Def.DEFAULT_MESSAGE_COLOR;
			uilabel4.SetDimensions(170, 36);
			this.UpdateTimeLabel(uilabel4, num3);
			this.mRemainDailyEventTime = uilabel4;
			num2 += -130f;
		}
		base.CreateCancelButton("OnBackKeyPress");
	}

	private int GetRemainFriendHelpTime()
	{
		return this.mGame.GetRemainFriendHelpTime();
	}

	private int GetRemainDailyEventTime()
	{
		return this.mGame.GetRemainDailyEventTime();
	}

	private void UpdateTime()
	{
		int val = 0;
		if (this.mRemainFriendHelpTime != null)
		{
			val = this.GetRemainFriendHelpTime();
			// A bonus that expires while open stays visible and shows 00:00 instead of negative
			// time.
			if (val < 0)
			{
				val = 0;
			}
			this.UpdateTimeLabel(this.mRemainFriendHelpTime, val);
		}
		if (this.mRemainDailyEventTime != null)
		{
			val = this.GetRemainDailyEventTime();
			if (val < 0)
			{
				val = 0;
			}
			this.UpdateTimeLabel(this.mRemainDailyEventTime, val);
		}
	}

	private void UpdateTimeLabel(UILabel label, int timeSeconds)
	{
		// Splits seconds into h/m/s, e.g. 3725 gives 1, 2, 5.
		int num = timeSeconds / 3600;
		timeSeconds %= 3600;
		int num2 = timeSeconds / 60;
		int num3 = timeSeconds % 60;
		string text;
		// Under an hour shows mm:ss; otherwise hh:mm with seconds dropped and hours capped at 99,
		// e.g. 3725 shows 01:02 and 125 shows 02:05.
		if (num < 1)
		{
			text = string.Format("{1:00}:{2:00}", Mathf.Min(99, num), num2, num3);
		}
		else
		{
			text = string.Format("{0:00}:{1:00}", Mathf.Min(99, num), num2, num3);
		}
		label.text = text;
	}

	public override void OnOpenFinished()
	{
	}

	public override void OnCloseFinished()
	{
		if (this.mCallback != null)
		{
			this.mCallback();
		}
		// The callback runs before the object is destroyed.
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public override void Close()
	{
		base.Close();
	}

	public override void OnBackKeyPress()
	{
		this.OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		if (base.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != RemainTimeDialog.STATE.MAIN)
		{
			return;
		}
		this.mGame.PlaySe("SE_NEGATIVE", -1, 1f, 0f);
		this.Close();
	}

	public void SetClosedCallback(RemainTimeDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}
}
