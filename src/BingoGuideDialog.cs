/*
 * Shows one page of a bingo event guide, picked by a guide number. Init stores the number, and
 * BuildDialog turns it into a localized title, a description, an optional picture from the event
 * map atlas and an OK button. OK and the back key both go through OnClosePushed. Close then moves
 * the state to WAIT, and when closing finishes, any callback set with SetClosedCallback receives
 * the guide number.
 */
using UnityEngine;

public class BingoGuideDialog : DialogBase
{
	public enum STATE
	{
		MAIN,
		WAIT
	}

	private class RewardSpriteData
	{
		public string mImgName;
		public int mNum;

		public RewardSpriteData()
		{
			this.mImgName = string.Empty;
			this.mNum = 0;
		}
	}

	public delegate void OnDialogClosed(int i);

	private BingoGuideDialog.OnDialogClosed mCallback;

	private int mGuideNum;

	/// <summary>
	/// Starts in MAIN; only MAIN accepts a close request, and Close switches to WAIT.
	/// </summary>
	protected StatusManager<BingoGuideDialog.STATE> mState = new StatusManager<BingoGuideDialog.STATE>(BingoGuideDialog.STATE.MAIN);

	private Vector2 mLogScreen = Util.LogScreenSize();

	public BingoGuideDialog()
	{
	}

	public override void Start()
	{
		base.Start();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	/// <summary>
	/// Skipped while the dialog is busy; SetLayout only re-reads the logical screen size.
	/// </summary>
	public override void OnScreenChanged(ScreenOrientation o)
	{
		if (!this.GetBusy())
		{
			this.SetLayout(o);
		}
	}

	private void SetLayout(ScreenOrientation o)
	{
		this.mLogScreen = Util.LogScreenSize();
	}

	public override void Update()
	{
		base.Update();
		if (this.GetBusy())
		{
			this.mState.Update();
		}
		else
		{
			this.mState.Update();
		}
	}

	/// <summary>
	/// Call before BuildDialog, since the number chooses the content; only 0 to 5 have content.
	/// </summary>
	public void Init(int _guideNum)
	{
		this.mGuideNum = _guideNum;
	}

	public override void BuildDialog()
	{
		base.gameObject.transform.localPosition = new Vector3(0f, 0f, this.mBaseZ);
		JALTAROImage hudImage = ResourceManager.LoadImage("HUD").Image;
		UIFont font = GameMain.LoadFont();
		SMEventPageData currentEventPageData = GameMain.GetCurrentEventPageData();
		JALTAROImage eventMapImage = ResourceManager.LoadImage(currentEventPageData.EventSetting.MapAtlasKey).Image;
		string title = string.Empty;
		string description = string.Empty;
		string imageName = string.Empty;
		// Any number outside 0 to 5 leaves title, description and image name empty, which takes
		// the text-only branch below. Guides 2 and 5 share one picture but have different text.
		switch (this.mGuideNum)
		{
		case 0:
			title = Localization.Get("BINGO_Guide00_Title");
			description = Localization.Get("BINGO_Guide00_Desc");
			imageName = "LC_label_howto04";
			break;
		case 1:
			title = Localization.Get("BINGO_Guide01_Title");
			description = Localization.Get("BINGO_Guide01_Desc");
			imageName = "LC_label_howto05";
			break;
		case 2:
			title = Localization.Get("BINGO_Guide02_Title");
			description = Localization.Get("BINGO_Guide02_Desc");
			imageName = "LC_label_howto03";
			break;
		case 3:
			title = Localization.Get("BINGO_Guide03_Title");
			description = Localization.Get("BINGO_Guide03_Desc");
			imageName = "LC_label_howto00";
			break;
		case 4:
			title = Localization.Get("BINGO_Guide04_Title");
			description = Localization.Get("BINGO_Guide04_Desc");
			imageName = "LC_label_howto01";
			break;
		case 5:
			title = Localization.Get("BINGO_Guide05_Title");
			description = Localization.Get("BINGO_Guide05_Desc");
			imageName = "LC_label_howto03";
			break;
		}
		base.InitDialogFrame(DialogBase.DIALOG_SIZE.MEDIUM, null, null, 0, 0);
		base.InitDialogTitle(title, null, null, 0, 0);
		// With a picture, the text sits below it at y -44 in a 500 by 100 box that shrinks to fit.
		// Without one, a larger 27-point label sits near the centre.
		if (imageName != string.Empty)
		{
			UISprite sprite = Util.CreateSprite("Img", base.gameObject, eventMapImage);
			Util.SetSpriteInfo(sprite, imageName, this.mBaseDepth + 2, new Vector3(0f, 67f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			UILabel label = Util.CreateLabel("Text", base.gameObject, font);
			Util.SetLabelInfo(label, description, this.mBaseDepth + 2, new Vector3(0f, -44f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
			Util.SetLabelColor(label, Def.DEFAULT_MESSAGE_COLOR);
			label.overflowMethod = UILabel.Overflow.ShrinkContent;
			label.SetDimensions(500, 100);
			label.spacingY = 8;
		}
		else
		{
			UILabel label2 = Util.CreateLabel("Text", base.gameObject, font);
			Util.SetLabelInfo(label2, description, this.mBaseDepth + 2, new Vector3(0f, 20f, 0f), 27, 0, 0, UIWidget.Pivot.Center);
			Util.SetLabelColor(label2, Def.DEFAULT_MESSAGE_COLOR);
		}
		UIButton okButton = Util.CreateJellyImageButton("ButtonOK", base.gameObject, hudImage, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(okButton, "LC_button_ok2", "LC_button_ok2", "LC_button_ok2", this.mBaseDepth + 3, new Vector3(0f, -131f, 0f), Vector3.one);
		// The button calls OnClosePushed by its name as a string, so renaming that method breaks
		// the button.
		Util.AddImageButtonMessage(okButton, this, "OnClosePushed", UIButtonMessage.Trigger.OnClick);
	}

	public void OnClosePushed()
	{
		if (this.GetBusy())
		{
			return;
		}
		// Once Close has run, the state is WAIT, so repeated presses play no sound and do not
		// close again.
		if (this.mState.GetStatus() != BingoGuideDialog.STATE.MAIN)
		{
			return;
		}
		this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
		this.Close();
	}

	public override void Close()
	{
		// The state is set before base.Close so that input arriving during the close animation is
		// rejected by the MAIN check.
		this.mState.Reset(BingoGuideDialog.STATE.WAIT, true);
		base.Close();
	}

	public override void OnOpenFinished()
	{
		base.OnOpenFinished();
	}

	/// <summary>
	/// Passes the guide number so the caller can tell which page was closed; having no callback is
	/// allowed.
	/// </summary>
	public override void OnCloseFinished()
	{
		if (this.mCallback != null)
		{
			this.mCallback(this.mGuideNum);
		}
	}

	/// <summary>
	/// Uses the same busy and state checks as the OK button, including its sound.
	/// </summary>
	public override void OnBackKeyPress()
	{
		this.OnClosePushed();
	}

	public void SetClosedCallback(BingoGuideDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}
}
