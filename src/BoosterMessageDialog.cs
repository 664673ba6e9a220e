/*
 * Shows a small booster message dialog. Init picks the localized message and text color from the
 * booster's data. BuildDialog lays out a label, an optional confirm button and a cancel button.
 * Closing passes the booster kind and a canceled flag to the callback set by SetClosedCallback.
 * Init must run before BuildDialog, because the layout reads the message, color, kind and tutorial
 * flag that Init stores.
 */
using UnityEngine;

public class BoosterMessageDialog : DialogBase
{
	public delegate void OnDialogClosed(Def.BOOSTER_KIND b, bool cancel);

	public delegate void CencelPushedDelegate();

	private BoosterMessageDialog.OnDialogClosed mCallback;

	private Def.BOOSTER_KIND mBoosterKind;

	private string mMessage;

	private bool mCanceled;

	private bool mTutorialMode;

	private Color mTextColor;

	/// <summary>
	/// Starts as an empty delegate so OnCancelPushed can invoke it before Init replaces it.
	/// </summary>
	private BoosterMessageDialog.CencelPushedDelegate OnCancelPushedTrigger = delegate()
	{
	};

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
		if (GetBusy())
		{
			return;
		}
	}

	public override void BuildDialog()
	{
		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		UIFont atlasFont = GameMain.LoadFont();
		InitDialogFrame(DialogBase.DIALOG_SIZE.SMALL, "DIALOG_BASE", "instruction_panel11", 470, 180);
		UILabel uILabel = Util.CreateLabel("Desc", base.gameObject, atlasFont);
		Util.SetLabelInfo(uILabel, this.mMessage, this.mBaseDepth + 3, Vector3.zero, 24, 0, 0, UIWidget.Pivot.Center);
		uILabel.color = Def.DEFAULT_MESSAGE_COLOR;
		uILabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		uILabel.SetDimensions(0x19A, 0x30);
		// This overrides the default color set above, so the color chosen in Init is the one
		// shown.
		uILabel.color = this.mTextColor;
		// Only the two crush boosters get a confirm button at y -46, and the label moves up to y
		// 15 to leave room for it.
		if (this.mBoosterKind == Def.BOOSTER_KIND.BLOCK_CRUSH || this.mBoosterKind == Def.BOOSTER_KIND.ALL_CRUSH)
		{
			UIButton uIButton = Util.CreateJellyImageButton("Enter", base.gameObject, image, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(uIButton, "LC_button_invocation", "LC_button_invocation", "LC_button_invocation", this.mBaseDepth + 3, new Vector3(0f, -46f, 0f), Vector3.one);
			Util.AddImageButtonMessage(uIButton, this, "OnEnterPushed", UIButtonMessage.Trigger.OnClick);
			uILabel.transform.localPosition = new Vector3(0f, 15f, 0f);
		}
		// In tutorial mode no cancel button is built, and OnBackKeyPress skips canceling too, so
		// neither can cancel the dialog.
		if (!this.mTutorialMode)
		{
			base.CreateCancelButton("OnCancelPushed");
		}
		this.SetLayout(Util.ScreenOrientation);
	}

	public void Init(Def.BOOSTER_KIND boosterKind, bool tutorialMode, BoosterMessageDialog.CencelPushedDelegate onCancelPushedTrigger, bool usable = true)
	{
		this.mBoosterKind = boosterKind;
		// A usable booster shows useMessage in dark text, and an unusable one shows useNgMessage
		// in red.
		if (usable)
		{
			this.mMessage = Localization.Get(this.mGame.mBoosterData[(int)boosterKind].useMessage);
			this.mTextColor = new Color(0.2509804f, 0.20784314f, 0.07058824f, 1f);
		}
		else
		{
			this.mMessage = Localization.Get(this.mGame.mBoosterData[(int)boosterKind].useNgMessage);
			this.mTextColor = new Color(0.7764706f, 0f, 0f, 1f);
		}
		this.mCanceled = false;
		this.mTutorialMode = tutorialMode;
		this.OnCancelPushedTrigger = onCancelPushedTrigger;
	}

	public override void OnScreenChanged(ScreenOrientation o)
	{
		this.SetLayout(o);
	}

	private void SetLayout(ScreenOrientation o)
	{
		if (o == ScreenOrientation.Portrait || o == ScreenOrientation.PortraitUpsideDown)
		{
			base.gameObject.transform.localPosition = new Vector3(0f, 200f, 0f);
		}
		else if (o == ScreenOrientation.LandscapeLeft || o == ScreenOrientation.LandscapeRight)
		{
			// In landscape, y is the bottom-anchor position for the root's manual size plus 76,
			// with x fixed at -360. Other orientations keep the current position.
			Vector2 vector = UIChildAnchor.CalculateLocalPos(this.mGame.mRoot.manualHeight, this.mGame.mRoot.manualWidth, UIAnchor.Side.Bottom, o);
			base.gameObject.transform.localPosition = new Vector3(-360f, vector.y + 76f, 0f);
		}
	}

	public override void OnOpenFinished()
	{
	}

	public override void OnCloseFinished()
	{
		// Runs after closing finishes. mCanceled is false after confirm and true after cancel.
		if (this.mCallback != null)
		{
			this.mCallback(this.mBoosterKind, this.mCanceled);
		}
	}

	public override void OnBackKeyPress()
	{
		if (!this.mTutorialMode)
		{
			this.OnCancelPushed(null);
		}
	}

	private void OnEnterPushed(GameObject go)
	{
		if (this.GetBusy())
		{
			return;
		}
		this.mCanceled = false;
		this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
		this.Close();
	}

	public void OnCancelPushed(GameObject go)
	{
		if (this.GetBusy())
		{
			return;
		}
		this.mCanceled = true;
		// The trigger fires before the sound and Close, while the dialog is still open.
		this.OnCancelPushedTrigger();
		this.mGame.PlaySe("SE_NEGATIVE", -1, 1f, 0f);
		this.Close();
	}

	public void SetClosedCallback(BoosterMessageDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}
}
