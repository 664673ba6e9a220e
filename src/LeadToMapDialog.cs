/*
 * Shows a large dialog that points the player to the main map. It has a character sprite whose
 * balloon text is formatted with a count derived from the total of cleared stages, a go button and
 * a cancel button. BuildDialog sets the state to INIT, the first idle Update moves it to MAIN, and
 * the buttons ignore input until then. Each button bumps and saves GuideDialogDispCount, reports a
 * GuidanceDialog event whose place argument depends on the event id, plays a sound and closes.
 * OnCloseFinished then calls the callback with the choice and destroys the dialog.
 */
using UnityEngine;

public class LeadToMapDialog : DialogBase
{
	public delegate void OnDialogClosed(SELECT_ITEM i);
	
	public enum SELECT_ITEM
	{
		OK,
		CLOSE,
	}
	
	public enum STATE
	{
		INIT,
		MAIN,
		WAIT,
	}

	public STATE StateStatus;

	private SELECT_ITEM mSelectItem;

	private OnDialogClosed mCallback;

	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.WAIT);
	
	/// <summary>
	/// Default kept when Init gets no positive id; the handlers compare against it to pick the
	/// place argument.
	/// </summary>
	private int mEventId = 9999;

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
		if (!GetBusy())
		{
			// Mirrors the current state into the public field on every idle frame.
			StateStatus = mState.GetStatus();
			switch (mState.GetStatus())
			{
			case STATE.INIT:
				// The change happens only on a non-busy frame, so input stays blocked while the
				// dialog is still busy opening.
				mState.Change(STATE.MAIN);
				break;
			case STATE.MAIN:
				break;
			case STATE.WAIT:
				break;
			}
		}
		else
		{
			mState.Update();
			return;
		}
		mState.Update();
	}
	
	public void Init(int _eventId)
	{
		// Zero or negative ids keep the default 9999.
		if (_eventId > 0)
		{
			mEventId = _eventId;
		}
	}
	
	public override void BuildDialog()
	{
		JALTAROImage image = ResourceManager.LoadImage("ADVMENUPLAY").Image;
		UIFont font = GameMain.LoadFont();
		mState.Change(STATE.INIT);
		
		string key = Localization.Get("Medal0_MainMap_Induction_Title");
		
		InitDialogFrame(DialogBase.DIALOG_SIZE.LARGE);
		InitDialogTitle(key, null, null);
		
		UILabel uILabel = Util.CreateLabel("Desc", base.gameObject, font);
		Util.SetLabelInfo(uILabel, Localization.Get("Medal0_MainMap_Induction_Desc"), mBaseDepth + 4, new Vector3(0f, 200f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect2(uILabel);
		
		UILabel dialogLabel;

		UISprite sprite = Util.CreateSprite("CharaMainGo", base.gameObject, image);
		Util.SetSpriteInfo(sprite, "chara_maingo", mBaseDepth + 4, new Vector3(0f, 0f, 0f), Vector3.one, false);
		
		UIButton gomain_btn;
		
		// Counts down within each block of ADV_CONVERT_RATE clears past the border: with a rate of
		// 10 and 23 clears past the border, 23 % 10 = 3 gives 7. Below the border the C# remainder
		// is negative, so 3 clears short gives 10 + 3 = 13.
		int ADV_REWARD_NUM = Constants.ADV_CONVERT_RATE - (mGame.mPlayer.TotalClearStage - Constants.ADV_CLEARSTAGE_BORDER) % Constants.ADV_CONVERT_RATE;
		if (ADV_REWARD_NUM == 0)
		{
			ADV_REWARD_NUM = Constants.ADV_CONVERT_RATE;
		}
		
		dialogLabel = Util.CreateLabel("Desc", sprite.gameObject, font);
		Util.SetLabelInfo(dialogLabel, string.Format(Localization.Get("AdvHomeBaloon00"), ADV_REWARD_NUM), mBaseDepth + 5, new Vector3(100, 103, 0f), 24, 0, 0, UIWidget.Pivot.Center);
		dialogLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		dialogLabel.SetDimensions(220, 80);
		dialogLabel.spacingY = 5;
		dialogLabel.color = Def.DEFAULT_ADV_MESSAGE_COLOR;
		
		gomain_btn = Util.CreateJellyImageButton("GoMainMap", base.gameObject, image);
		Util.SetImageButtonInfo(gomain_btn, "LC_button_main_go", "LC_button_main_go", "LC_button_main_go", mBaseDepth + 4, new Vector3(0f, -210f, 0f), Vector3.one);
		Util.AddImageButtonMessage(gomain_btn, this, "OnGoMainMapPushed", UIButtonMessage.Trigger.OnClick);
		
		CreateCancelButton("OnCancelPushed");
	}

	public override void OnOpenFinished()
	{
		
	}
	
	/// <summary>
	/// The callback and the destroy run immediately here, with no asset unload step.
	/// </summary>
	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			mCallback(mSelectItem);
		}
		Object.Destroy(base.gameObject);
	}

	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		if (GetBusy() || mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		
		int lpsg = (int)mGame.mPlayer.Data.LastPlaySeries;
		int lpl = mGame.mPlayer.Data.LastPlayLevel;
		
		int lpsg2 = (int)mGame.mPlayer.AdvSaveData.LastPlaySeries;
		int lpl2 = mGame.mPlayer.AdvSaveData.LastPlayLevel;
		
		int adv_last = mGame.mPlayer.AdvLastStage;
		int adv_max = mGame.mPlayer.AdvMaxStamina;
		
		mGame.mPlayer.AdvSaveData.GuideDialogDispCount++;
		
		int gdc = mGame.mPlayer.AdvSaveData.GuideDialogDispCount;
		
		mGame.SaveAdvData();

		int place_id = 2;
		// A non-default event id switches the place argument from 2 to 3, and the id is sent along
		// with it.
		if (mEventId != 9999)
		{
			place_id = 3;
		}
		ServerCram.GuidanceDialog(lpsg, lpl, lpsg2, lpl2, place_id, mEventId, 0, 0, gdc);

		mGame.PlaySe("SE_NEGATIVE", -1);

		mSelectItem = SELECT_ITEM.CLOSE;
		Close();
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
	
	private void OnGoMainMapPushed()
	{
		if (GetBusy())
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		int lpsg = (int)mGame.mPlayer.Data.LastPlaySeries;
		int lpl = mGame.mPlayer.Data.LastPlayLevel;

		int lpsg2 = (int)mGame.mPlayer.AdvSaveData.LastPlaySeries;
		int lpl2 = mGame.mPlayer.AdvSaveData.LastPlayLevel;

		int adv_last = mGame.mPlayer.AdvLastStage;
		int adv_max = mGame.mPlayer.AdvMaxStamina;

		mGame.mPlayer.AdvSaveData.GuideDialogDispCount++;

		int gdc = mGame.mPlayer.AdvSaveData.GuideDialogDispCount;

		mGame.SaveAdvData();
		
		int place_id = 2;
		if (mEventId != 9999)
		{
			place_id = 3;
		}

		ServerCram.GuidanceDialog(lpsg, lpl, lpsg2, lpl2, place_id, mEventId, 0, 1, gdc);
		
		mGame.PlaySe("SE_POSITIVE", -1);

		mSelectItem = SELECT_ITEM.OK;

		Close();
	}
}
