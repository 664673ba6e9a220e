/*
 * Shows countdown panels for up to two timers, friend help and daily event. Each panel appears
 * only when the game reports a non-negative remaining time for it. BuildDialog stacks the panels
 * and keeps each time label. Update then refreshes the kept labels every frame while the dialog is
 * idle in MAIN, using UpdateTimeLabel's format. Cancel or the back key closes the dialog, after
 * which the closed callback runs and the object is destroyed.
 */
using System;
using UnityEngine;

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

	/// <summary>
	/// Nothing here moves the state away from MAIN, so the per-frame refresh runs whenever the
	/// dialog is not busy.
	/// </summary>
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
		// While busy, the time labels are not refreshed.
		if (base.GetBusy())
		{
			this.mState.Update();
			return;
		}
		RemainTimeDialog.STATE status = this.mState.GetStatus();
		if (status == RemainTimeDialog.STATE.MAIN)
		{
			this.UpdateTime();
		}
		this.mState.Update();
	}

	public override void BuildDialog()
	{
		JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
		UIFont font = GameMain.LoadFont();
		float posY = 0f;
		int remainTime = 0;
		UIFont font2 = GameMain.LoadFont();
		string title = Localization.Get("LimitTimer_Title");
		base.InitDialogFrame(DialogBase.DIALOG_SIZE.MEDIUM, null, null, 0, 0);
		base.InitDialogTitle(title, null, null, 0, 0);
		int remainFriendHelpTime = this.GetRemainFriendHelpTime();
		int remainDailyEventTime = this.GetRemainDailyEventTime();
		// With both timers shown, the first panel sits at y = 40 and the second lands 130 lower at
		// -90. With one timer, its panel is centred at 0.
		if (remainFriendHelpTime >= 0 && remainDailyEventTime >= 0)
		{
			posY = 40f;
		}
		else
		{
			posY = 0f;
		}
		remainTime = remainFriendHelpTime;
		// A negative time means no panel for that timer, and its label field stays null;
		// UpdateTime checks for that.
		if (remainTime >= 0)
		{
			GameObject friendHelpRoot = Util.CreateGameObject("FriendHelp", base.gameObject);
			friendHelpRoot.transform.localPosition = new Vector3(0f, posY, 0f);
			UISprite panel = Util.CreateSprite("Instruction", friendHelpRoot, atlas);
			Util.SetSpriteInfo(panel, "instruction_panel2", this.mBaseDepth + 2, new Vector3(0f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			panel.type = UIBasicSprite.Type.Sliced;
			panel.SetDimensions(510, 120);
			UILabel titleLabel = Util.CreateLabel("Title", friendHelpRoot, font);
			Util.SetLabelInfo(titleLabel, Localization.Get("LimitTimer_FriendHelp"), this.mBaseDepth + 3, new Vector3(40f, 20f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
			titleLabel.color = Def.DEFAULT_MESSAGE_COLOR;
			UISprite sprite = Util.CreateSprite("Icon", friendHelpRoot, atlas);
			Util.SetSpriteInfo(sprite, "icon_friendHelp", this.mBaseDepth + 3, new Vector3(-140f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			sprite = Util.CreateSprite("LimitBase", friendHelpRoot, atlas);
			Util.SetSpriteInfo(sprite, "instruction_panel9", this.mBaseDepth + 3, new Vector3(40f, -20f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			UILabel timeLabel = Util.CreateLabel("LimitTime", friendHelpRoot, font);
			Util.SetLabelInfo(timeLabel, string.Empty, this.mBaseDepth + 4, new Vector3(40f, -20f, 0f), 36, 0, 0, UIWidget.Pivot.Center);
			timeLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
			timeLabel.color = Def.DEFAULT_MESSAGE_COLOR;
			timeLabel.SetDimensions(170, 36);
			// Fills the label now so it is not blank before the first Update.
			this.UpdateTimeLabel(timeLabel, remainTime);
			this.mRemainFriendHelpTime = timeLabel;
			// Moves the next panel 130 units down, just below this 120-high panel.
			posY += -130f;
		}
		remainTime = remainDailyEventTime;
		if (remainTime >= 0)
		{
			GameObject dailyEventRoot = Util.CreateGameObject("DailyEvent", base.gameObject);
			dailyEventRoot.transform.localPosition = new Vector3(0f, posY, 0f);
			UISprite panel = Util.CreateSprite("Instruction", dailyEventRoot, atlas);
			Util.SetSpriteInfo(panel, "instruction_panel2", this.mBaseDepth + 2, new Vector3(0f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			panel.type = UIBasicSprite.Type.Sliced;
			panel.SetDimensions(510, 120);
			UILabel titleLabel = Util.CreateLabel("Title", dailyEventRoot, font);
			Util.SetLabelInfo(titleLabel, Localization.Get("LimitTimer_DairyEvent"), this.mBaseDepth + 3, new Vector3(40f, 20f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
			titleLabel.color = Def.DEFAULT_MESSAGE_COLOR;
			UISprite sprite = Util.CreateSprite("Icon0", dailyEventRoot, atlas);
			Util.SetSpriteInfo(sprite, "icon_item00", this.mBaseDepth + 3, new Vector3(-158f, 20f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			sprite.SetDimensions(56, 56);
			sprite = Util.CreateSprite("Icon1", dailyEventRoot, atlas);
			Util.SetSpriteInfo(sprite, "icon_item02", this.mBaseDepth + 3, new Vector3(-122f, -20f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			sprite.SetDimensions(56, 56);
			sprite = Util.CreateSprite("LimitBase", dailyEventRoot, atlas);
			Util.SetSpriteInfo(sprite, "instruction_panel9", this.mBaseDepth + 3, new Vector3(40f, -20f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			UILabel timeLabel = Util.CreateLabel("LimitTime", dailyEventRoot, font);
			Util.SetLabelInfo(timeLabel, string.Empty, this.mBaseDepth + 4, new Vector3(40f, -20f, 0f), 36, 0, 0, UIWidget.Pivot.Center);
			timeLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
			timeLabel.color = Def.DEFAULT_MESSAGE_COLOR;
			timeLabel.SetDimensions(170, 36);
			this.UpdateTimeLabel(timeLabel, remainTime);
			this.mRemainDailyEventTime = timeLabel;
			posY += -130f;
		}
		// Cancel goes through OnBackKeyPress, which forwards to OnCancelPushed.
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

	/// <summary>
	/// Refreshes only the labels that BuildDialog created. Negative times are clamped to zero, so a
	/// timer that runs out while the dialog is open shows zero rather than disappearing.
	/// </summary>
	private void UpdateTime()
	{
		int remainTime = 0;
		if (this.mRemainFriendHelpTime != null)
		{
			remainTime = this.GetRemainFriendHelpTime();
			if (remainTime < 0)
			{
				remainTime = 0;
			}
			this.UpdateTimeLabel(this.mRemainFriendHelpTime, remainTime);
		}
		if (this.mRemainDailyEventTime != null)
		{
			remainTime = this.GetRemainDailyEventTime();
			if (remainTime < 0)
			{
				remainTime = 0;
			}
			this.UpdateTimeLabel(this.mRemainDailyEventTime, remainTime);
		}
	}

	/// <summary>
	/// Splits seconds into hours, minutes and seconds. Under an hour it shows minutes:seconds, so
	/// 125 gives 02:05. From one hour up it shows hours:minutes without seconds, so 3725 gives
	/// 01:02. Hours are capped at 99, so 360000 seconds shows 99:00.
	/// </summary>
	private void UpdateTimeLabel(UILabel label, int timeSeconds)
	{
		int hours = timeSeconds / 3600;
		timeSeconds %= 3600;
		int minutes = timeSeconds / 60;
		int seconds = timeSeconds % 60;
		string timeText;
		if (hours < 1)
		{
			timeText = string.Format("{1:00}:{2:00}", Mathf.Min(99, hours), minutes, seconds);
		}
		else
		{
			timeText = string.Format("{0:00}:{1:00}", Mathf.Min(99, hours), minutes, seconds);
		}
		label.text = timeText;
	}

	public override void OnOpenFinished()
	{
	}

	public override void OnCloseFinished()
	{
		// The callback runs before the game object is destroyed.
		if (this.mCallback != null)
		{
			this.mCallback();
		}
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
		// Ignored while busy or outside MAIN.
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
