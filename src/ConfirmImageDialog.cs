/*
 * Builds a confirmation dialog with a title, an icon on a panel, one or two description labels and
 * one or two buttons, then reports which choice closed it. A caller fills the fields through Init
 * or ConsumeInit, and optionally SetAtlasImage and SetClosedCallback, before BuildDialog reads
 * them. Button presses and the back key store POSITIVE or NEGATIVE in mSelectItem and call Close.
 * When the close finishes, CloseProcess hands that choice to the callback and destroys the dialog
 * object.
 */
using System;
using System.Collections;
using UnityEngine;

public class ConfirmImageDialog : DialogBase
{
	/// <summary>
	/// Receives the choice that closed the dialog.
	/// </summary>
	public delegate void OnDialogClosed(ConfirmImageDialog.SELECT_ITEM i);

	public enum CONFIRM_IMAGE_DIALOG_STYLE
	{
		OK_ONLY,
		CLOSE_ONLY,
		YES_NO,
		TROPHY,
		CONSUME
	}

	public enum SELECT_ITEM
	{
		POSITIVE,
		NEGATIVE
	}

	/// <summary>
	/// Starts as POSITIVE, the enum's zero value, until a press or the back key sets it.
	/// </summary>
	protected ConfirmImageDialog.SELECT_ITEM mSelectItem;

	protected ConfirmImageDialog.CONFIRM_IMAGE_DIALOG_STYLE mConfirmStyle;

	protected DialogBase.DIALOG_SIZE mDialogSize;

	protected string mTitle;

	protected string mDescriptionA;

	protected string mDescriptionB;

	/// <summary>
	/// When true, BuildDialog skips the red bottom label; only ConsumeInit sets it.
	/// </summary>
	protected bool mDescBoff;

	protected string mImage;

	protected UISprite mBoardSprite;

	protected UILabel LabelTop;

	protected UILabel LabelBot;

	/// <summary>
	/// Line spacing for both labels; ConsumeInit can replace the default of 6.
	/// </summary>
	protected int mSpecing = 6;

	protected UISprite mImagesprite;

	/// <summary>
	/// Atlas for the icon sprite only; the board, sub panel and buttons always come from "HUD".
	/// </summary>
	public string mImageAtlasKey = "HUD";

	/// <summary>
	/// When null, closing only destroys the dialog.
	/// </summary>
	private ConfirmImageDialog.OnDialogClosed mCallback;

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
		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		UIFont atlasFont = GameMain.LoadFont();
		this.InitDialogFrame(this.mDialogSize, null, null, 0, 0);
		this.InitDialogTitle(this.mTitle, null, null, 0, 0);
		this.mBoardSprite = Util.CreateSprite("BoosterBoard", base.gameObject, image);
		Util.SetSpriteInfo(this.mBoardSprite, "instruction_panel2", this.mBaseDepth + 2, new Vector3(0f, 27f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		this.mBoardSprite.SetDimensions(510, 104);
		this.mBoardSprite.type = UIBasicSprite.Type.Sliced;
		UIButton uIButton;
		float topLabelY = 0f;
		float buttonY = -280f;
		float bottomLabelY = 0f;
		// These are per-size offsets for the top label (topLabelY), the button row (buttonY) and the bottom
		// label (bottomLabelY). A size not listed keeps both labels at y=0 and the buttons at -280. Only
		// MEDIUM moves the bottom label off centre.
		switch (this.mDialogSize)
		{
		case DialogBase.DIALOG_SIZE.SMALL:
			topLabelY = -10f;
			buttonY = -130f;
			break;
		case DialogBase.DIALOG_SIZE.MEDIUM:
			topLabelY = 90f;
			bottomLabelY = -55f;
			buttonY = -117f;
			break;
		case DialogBase.DIALOG_SIZE.LARGE:
			topLabelY = -180f;
			buttonY = -205f;
			break;
		}
		this.LabelTop = Util.CreateLabel("Desc", base.gameObject, atlasFont);
		Util.SetLabelInfo(this.LabelTop, this.mDescriptionA, this.mBaseDepth + 4, new Vector3(0f, topLabelY, 0f), 26, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(this.LabelTop);
		// Both labels are 30 narrower and 50 shorter than the frame, and ResizeHeight keeps that
		// width while the height grows to fit the text.
		this.LabelTop.SetDimensions(this.mDialogFrame.width - 30, this.mDialogFrame.height - 50);
		this.LabelTop.overflowMethod = UILabel.Overflow.ResizeHeight;
		this.LabelTop.spacingY = this.mSpecing;
		JALTAROImage iconAtlasImage = ResourceManager.LoadImage(this.mImageAtlasKey).Image;
		// The icon is a child of the board, so it moves with the board when a style repositions
		// it.
		this.mImagesprite = Util.CreateSprite("IconImage", this.mBoardSprite.gameObject, iconAtlasImage);
		Util.SetSpriteInfo(this.mImagesprite, this.mImage, this.mBaseDepth + 4, new Vector3(0f, 1f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		if (!this.mDescBoff)
		{
			this.LabelBot = Util.CreateLabel("Desc", base.gameObject, atlasFont);
			Util.SetLabelInfo(this.LabelBot, this.mDescriptionB, this.mBaseDepth + 4, new Vector3(0f, bottomLabelY, 0f), 26, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(this.LabelBot);
			this.LabelBot.SetDimensions(this.mDialogFrame.width - 30, this.mDialogFrame.height - 50);
			this.LabelBot.overflowMethod = UILabel.Overflow.ResizeHeight;
			this.LabelBot.spacingY = this.mSpecing;
			this.LabelBot.color = Color.red;
		}
		// OK_ONLY, CLOSE_ONLY, TROPHY and CONSUME get one centred button. YES_NO falls to the
		// default case and gets two buttons at x=-130 and x=130 on the same buttonY row.
		switch (this.mConfirmStyle)
		{
		case ConfirmImageDialog.CONFIRM_IMAGE_DIALOG_STYLE.OK_ONLY:
		case ConfirmImageDialog.CONFIRM_IMAGE_DIALOG_STYLE.CLOSE_ONLY:
		{
			uIButton = Util.CreateJellyImageButton("ButtonPositive", base.gameObject, image, Util.BUTTON_TYPE.NORMAL);
			string imageName = "LC_button_yes";
			if (this.mConfirmStyle == ConfirmImageDialog.CONFIRM_IMAGE_DIALOG_STYLE.CLOSE_ONLY)
			{
				imageName = "LC_button_close";
			}
			Util.SetImageButtonInfo(uIButton, imageName, imageName, imageName, this.mBaseDepth + 4, new Vector3(0f, buttonY, 0f), Vector3.one);
			Util.AddImageButtonMessage(uIButton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			break;
		}
		case ConfirmImageDialog.CONFIRM_IMAGE_DIALOG_STYLE.TROPHY:
		{
			uIButton = Util.CreateJellyImageButton("ButtonPositive", base.gameObject, image, Util.BUTTON_TYPE.NORMAL);
			string imageName = "LC_button_yes";
			// TROPHY replaces the size-based positions: the board moves to y=70 and the labels to
			// -16 and -55.
			this.mBoardSprite.transform.localPosition = new Vector3(0f, 70f, 0f);
			this.LabelTop.transform.localPosition = new Vector3(0f, -16f, 0f);
			this.LabelBot.transform.localPosition = new Vector3(0f, -55f, 0f);
			Util.SetImageButtonInfo(uIButton, imageName, imageName, imageName, this.mBaseDepth + 4, new Vector3(0f, buttonY, 0f), Vector3.one);
			Util.AddImageButtonMessage(uIButton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			break;
		}
		case ConfirmImageDialog.CONFIRM_IMAGE_DIALOG_STYLE.CONSUME:
		{
			// ShrinkContent scales text down to fit the fixed 510x215 box instead of growing it.
			this.LabelTop.overflowMethod = UILabel.Overflow.ShrinkContent;
			this.LabelTop.SetDimensions(510, 215);
			uIButton = Util.CreateJellyImageButton("ButtonPositive", base.gameObject, image, Util.BUTTON_TYPE.NORMAL);
			string imageName = "LC_button_close";
			this.mBoardSprite.transform.localPosition = new Vector3(0f, 145f, 0f);
			this.LabelTop.transform.localPosition = new Vector3(0f, -47f, 0f);
			// The sub panel is a child of the top label, so it sits at the label's y=-47. At
			// 510x220 it is slightly larger than the label box, and depth +2 draws it under the +4
			// text.
			UISprite subPanel = Util.CreateSprite("BoardSubSprite", this.LabelTop.gameObject, image);
			Util.SetSpriteInfo(subPanel, "instruction_panel2", this.mBaseDepth + 2, new Vector3(0f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			subPanel.SetDimensions(510, 220);
			subPanel.type = UIBasicSprite.Type.Sliced;
			Util.SetImageButtonInfo(uIButton, imageName, imageName, imageName, this.mBaseDepth + 4, new Vector3(0f, buttonY, 0f), Vector3.one);
			Util.AddImageButtonMessage(uIButton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			break;
		}
		default:
		{
			uIButton = Util.CreateJellyImageButton("ButtonPositive", base.gameObject, image, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(uIButton, "LC_button_yes", "LC_button_yes", "LC_button_yes", this.mBaseDepth + 4, new Vector3(-130f, buttonY, 0f), Vector3.one);
			Util.AddImageButtonMessage(uIButton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			uIButton = Util.CreateJellyImageButton("ButtonNegative", base.gameObject, image, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(uIButton, "LC_button_no", "LC_button_no", "LC_button_no", this.mBaseDepth + 4, new Vector3(130f, buttonY, 0f), Vector3.one);
			Util.AddImageButtonMessage(uIButton, this, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
			break;
		}
		}
	}

	public void Init(string title, string descA, string descB, string image, ConfirmImageDialog.CONFIRM_IMAGE_DIALOG_STYLE style, bool openSeEnable = true)
	{
		// Forwards to the full overload with MEDIUM size, then stores the open sound flag.
		this.Init(title, descA, descB, image, style, DialogBase.DIALOG_SIZE.MEDIUM);
		this.SetOpenSeEnable(openSeEnable);
	}

	public void Init(string title, string descA, string descB, string image, ConfirmImageDialog.CONFIRM_IMAGE_DIALOG_STYLE style, DialogBase.DIALOG_SIZE size)
	{
		this.mTitle = title;
		this.mDescriptionA = descA;
		this.mDescriptionB = descB;
		this.mConfirmStyle = style;
		this.mDialogSize = size;
		this.mImage = image;
	}

	/// <summary>
	/// Leaves mDescriptionB as it was because the bottom label is turned off.
	/// </summary>
	public void ConsumeInit(string title, string descA, string image, ConfirmImageDialog.CONFIRM_IMAGE_DIALOG_STYLE style, DialogBase.DIALOG_SIZE size, int Specing = 6)
	{
		this.mTitle = title;
		this.mDescriptionA = descA;
		this.mConfirmStyle = style;
		this.mDialogSize = size;
		this.mImage = image;
		this.mSpecing = Specing;
		this.mDescBoff = true;
	}

	/// <summary>
	/// The callback runs before Destroy, and Unity delays the actual destruction to the end of the
	/// frame, so the callback can still reach this dialog.
	/// </summary>
	public virtual IEnumerator CloseProcess()
	{
		if (this.mCallback != null)
		{
			this.mCallback(this.mSelectItem);
		}
		UnityEngine.Object.Destroy(base.gameObject);
		yield return null;
	}

	public override void OnOpenFinished()
	{
		base.OnOpenFinished();
	}

	public override void OnCloseFinished()
	{
		// Runs the callback and destruction as a coroutine once the base close has finished.
		base.StartCoroutine(this.CloseProcess());
	}

	public override void OnBackKeyPress()
	{
		// The back key counts as a negative choice, even for styles that show only one button.
		this.OnNegativePushed(null);
	}

	public void OnPositivePushed(GameObject go)
	{
		// Presses are ignored while GetBusy reports true.
		if (!base.GetBusy())
		{
			base.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
			this.mSelectItem = ConfirmImageDialog.SELECT_ITEM.POSITIVE;
			this.Close();
		}
	}

	public void OnNegativePushed(GameObject go)
	{
		if (!base.GetBusy())
		{
			base.mGame.PlaySe("SE_NEGATIVE", -1, 1f, 0f);
			this.mSelectItem = ConfirmImageDialog.SELECT_ITEM.NEGATIVE;
			this.Close();
		}
	}

	public void SetClosedCallback(ConfirmImageDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}

	public void SetAtlasImage(string a_atlasKey, string a_imageName)
	{
		// Both Init overloads and ConsumeInit overwrite mImage, so call this after them and before
		// BuildDialog.
		this.mImageAtlasKey = a_atlasKey;
		this.mImage = a_imageName;
	}
}
