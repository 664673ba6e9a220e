/*
 * A general confirm or notice dialog whose frame, text and buttons depend on a style and a size
 * chosen through Init. Setter methods add an optional close callback, a callback for the created
 * yes button, a callback for the positive press, a sort order and a close timer. BuildDialog reads
 * all of these to size the frame, place the description and create the buttons for the style.
 * Every button is wired to OnPositivePushed or OnNegativePushed, which record POSITIVE or NEGATIVE
 * and close. OnCloseFinished reports the choice and destroys the object. The TIMER style has no
 * buttons and closes itself from Update.
 */
using System;
using UnityEngine;

public class AdvSkillUpDialog : DialogBase
{
	/// <summary>
	/// Result passed to the close callback; a TIMER dialog closed from Update reports whatever
	/// mSelectItem holds, which is POSITIVE unless a handler has set it.
	/// </summary>
	public enum SELECT_ITEM
	{
		POSITIVE,
		NEGATIVE,
	}
	public enum SKILLUP_DIALOG_STYLE
	{
		SKILL_LEVELUP,
		OK_ONLY,
		YES_NO,
		CLOSEBUTTON,
		OK_CANCEL,	//yes_noの解消
		CLOSE_ONLY,
		RETRY_CLOSE,
		SKILLUP_CLOSE,
		SKILLUP_ONLY,
		TIMER,
		IMAGE_CHOICE,
	}
	public delegate void OnDialogClosed(SELECT_ITEM i);
	/// <summary>
	/// Called on a positive press, before the dialog starts closing.
	/// </summary>
	public delegate void OnPositivePushedCB();
	/// <summary>
	/// Receives the GameObject of the yes button just after it is created.
	/// </summary>
	public delegate void OnCreateButton(GameObject _go);
	private SELECT_ITEM mSelectItem;
	private SKILLUP_DIALOG_STYLE mSkillUpStyle;
	private DIALOG_SIZE mDialogSize;
	private string mTitle;
	private string mDescription;
	/// <summary>
	/// Applied in BuildDialog only when greater than zero; the default 0 leaves the panel's order
	/// and depth unchanged.
	/// </summary>
	private int ReservedSortingOrder;
	private OnDialogClosed mCallback;
	private OnPositivePushedCB mPositivePushedCallBack = null;	//プレイモードで使う
	private OnCreateButton mCreateCallback = null;	//プレイモードで使う
	/// <summary>
	/// Seconds left before a TIMER dialog closes, reduced by Time.deltaTime.
	/// </summary>
	private float mCloseTimer = 1.0f;


	/// <summary>
	/// These image names are used only by IMAGE_CHOICE; if either one is empty, both buttons are
	/// centred.
	/// </summary>
	private string mImagePOSIData = string.Empty;
	private string mImageNEGAData = string.Empty;

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
		// Busy frames are not counted, so a 1.0 timer means one second of non-busy time. Reaching
		// zero or pressing the back key closes a TIMER dialog.
		if (!GetBusy())
		{
			if (mSkillUpStyle == SKILLUP_DIALOG_STYLE.TIMER)
			{
				mCloseTimer -= Time.deltaTime;
				if (mCloseTimer <= 0.0f || mGame.mBackKeyTrg)
				{
					this.Close();
				}
			}
		}
	}
	//-----------------------------------------------------------------
	// 生成
	//-----------------------------------------------------------------
	public override void BuildDialog()
	{
		// Both the sorting order and the depth are raised to the reserved value, for example 50.
		if(this.ReservedSortingOrder > 0) {
			mPanel.sortingOrder = ReservedSortingOrder;	//BackyardLayerを超えるとき
			mPanel.depth = ReservedSortingOrder;
		}


		JALTAROImage atlasH = ResourceManager.LoadImage("HUD").Image;
		UIFont atlasF = GameMain.LoadFont();


		// SKILL_LEVELUP passes 450 as the last frame argument; every other style passes 0.
		if (mSkillUpStyle == SKILLUP_DIALOG_STYLE.SKILL_LEVELUP)
		{
			InitDialogFrame(mDialogSize, null, null, 0, 450);
		}
		else
		{
			InitDialogFrame(mDialogSize, null, null, 0, 0);
		}

		InitDialogTitle(mTitle, null, null, 0, 0);
		UILabel label;
		UIButton button;


		// posy_button sets the description label's y and posy_frame sets the button row's y. For
		// example, MEDIUM puts the label at 50 and the buttons at -90. A size matched by no case
		// keeps -110 and -280.
		float posy_button = -110;
		float posy_frame = -280;
		switch (mDialogSize)
		{
		case DIALOG_SIZE.SMALL:
			posy_button = 16;
			posy_frame = -40;
			break;
		case DIALOG_SIZE.MEDIUM:
			posy_button = 50;
			posy_frame = -90;
			break;
		case DIALOG_SIZE.LARGE:
			posy_button = 60;
			posy_frame = -210;
			break;
		case DIALOG_SIZE.XLARGE:
			posy_button = 60;
			posy_frame = -370;
			break;
		}


		//スキル説明文
		if (mSkillUpStyle == SKILLUP_DIALOG_STYLE.SKILL_LEVELUP)
		{
			//左上のアイコン
			UISprite skillIcon = Util.CreateSprite( "skillup_icon", this.gameObject, atlasH );
			Util.SetSpriteInfo( skillIcon, "adv_item_skillup", mBaseDepth + 1, new Vector3( -175f, 113, 0 ), Vector3.one, false, UIWidget.Pivot.Center );
			skillIcon.type = UIBasicSprite.Type.Sliced;

			//レベルアップします
			label = Util.CreateLabel("Desc", gameObject, atlasF);
			Util.SetLabelInfo(label, Localization.Get("AdvSkillLevelUp_Confirm_Desc1"), mBaseDepth + 4, new Vector3(-120, 110, 0), 26, 0, 0, UIWidget.Pivot.Left);
			DialogBase.SetDialogLabelEffect(label);
			label.SetDimensions(400, 64);
			label.overflowMethod = UILabel.Overflow.ResizeHeight;
			label.spacingY = 6;
			
			
			
			//説明文背景
			UISprite bg = Util.CreateSprite( "panel", gameObject, atlasH );
			Util.SetSpriteInfo( bg, "instruction_panel2", mBaseDepth + 1, new Vector3( 0.0f, 0, 0 ), Vector3.one, false, UIWidget.Pivot.Center );
			bg.type = UIBasicSprite.Type.Sliced;
			bg.SetDimensions(450, 120);
			
			//本文
			label = Util.CreateLabel("Desc", bg.gameObject, atlasF);
			Util.SetLabelInfo(label, String.Format(Localization.Get("AdvSkillLevelUp_Confirm_Desc6")+"\n"+mDescription), mBaseDepth + 4, new Vector3(0, 0, 0), 26, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(label);
			label.SetDimensions(440, 90);
			label.overflowMethod = UILabel.Overflow.ResizeHeight;
			label.spacingY = 6;
		}
		else
		{
			label = Util.CreateLabel("Desc", gameObject, atlasF);
			Util.SetLabelInfo(label, mDescription, mBaseDepth + 4, new Vector3(0, posy_button, 0), 26, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect(label);
			// The label is kept 30 wide and 50 high inside the frame, and ResizeHeight lets longer
			// text grow downward.
			label.SetDimensions(mDialogFrame.width - 30, mDialogFrame.height - 50);
			label.overflowMethod = UILabel.Overflow.ResizeHeight;
			label.spacingY = 6;
		}





		switch (mSkillUpStyle)
		{
		// A single centred button, shown as yes or close, which reports POSITIVE.
		case SKILLUP_DIALOG_STYLE.OK_ONLY:
		case SKILLUP_DIALOG_STYLE.CLOSE_ONLY:
			button = Util.CreateJellyImageButton("ButtonPositive", gameObject, atlasH, Util.BUTTON_TYPE.NORMAL);
			string gn = "LC_button_yes";
			if(mSkillUpStyle == SKILLUP_DIALOG_STYLE.CLOSE_ONLY)
			{
				gn = "LC_button_close";
			}
			Util.SetImageButtonInfo(button, gn, gn, gn, mBaseDepth + 4, new Vector3(0, posy_frame, 0), Vector3.one);
			Util.AddImageButtonMessage(button, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			break;

		// A single centred close button, which reports POSITIVE just as OK_ONLY does.
		case SKILLUP_DIALOG_STYLE.CLOSEBUTTON:
			button = Util.CreateJellyImageButton("ButtonPositive", gameObject, atlasH, Util.BUTTON_TYPE.NORMAL);
			string scn = "LC_button_close";
			if (mSkillUpStyle == SKILLUP_DIALOG_STYLE.CLOSE_ONLY)
			{
				scn = "LC_button_close";
			}
			Util.SetImageButtonInfo(button, scn, scn, scn, mBaseDepth + 4, new Vector3(0, posy_frame, 0), Vector3.one);
			Util.AddImageButtonMessage(button, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			break;


		// Two buttons at x -130 and +130; retry reports POSITIVE and close reports NEGATIVE.
		case SKILLUP_DIALOG_STYLE.RETRY_CLOSE:
			button = Util.CreateJellyImageButton("ButtonPositive", gameObject, atlasH, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button, "LC_button_retry", "LC_button_retry", "LC_button_retry", mBaseDepth + 4, new Vector3(-130, posy_frame, 0), Vector3.one);
			Util.AddImageButtonMessage(button, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			button = Util.CreateJellyImageButton("ButtonNegative", gameObject, atlasH, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button, "LC_button_close", "LC_button_close", "LC_button_close", mBaseDepth + 4, new Vector3(130, posy_frame, 0), Vector3.one);
			Util.AddImageButtonMessage(button, this, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
			break;

		// The check button reports POSITIVE and close reports NEGATIVE.
		case SKILLUP_DIALOG_STYLE.SKILLUP_CLOSE:
			button = Util.CreateJellyImageButton("ButtonPositive", gameObject, atlasH, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button, "LC_button_check", "LC_button_check", "LC_button_check", mBaseDepth + 4, new Vector3(-130, posy_frame, 0), Vector3.one);
			Util.AddImageButtonMessage(button, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			button = Util.CreateJellyImageButton("ButtonNegative", gameObject, atlasH, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button, "LC_button_close", "LC_button_close", "LC_button_close", mBaseDepth + 4, new Vector3(130, posy_frame, 0), Vector3.one);
			Util.AddImageButtonMessage(button, this, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
			break;
		case SKILLUP_DIALOG_STYLE.SKILLUP_ONLY:
			button = Util.CreateJellyImageButton("ButtonPositive", gameObject, atlasH, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button, "LC_button_check", "LC_button_check", "LC_button_check", mBaseDepth + 4, new Vector3(0, posy_frame, 0), Vector3.one);
			Util.AddImageButtonMessage(button, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			break;
		// No buttons; Update closes the dialog when mCloseTimer runs out or the back key triggers.
		case SKILLUP_DIALOG_STYLE.TIMER:
			break;
		case SKILLUP_DIALOG_STYLE.IMAGE_CHOICE:
			float btn_x = 130;

			// With both image names set, the buttons sit at -130 and +130; if either name is
			// empty, both are placed at x 0, one on top of the other.
			if (this.mImagePOSIData == string.Empty || this.mImageNEGAData == string.Empty)
			{
				btn_x = 0;
			}

			button = Util.CreateJellyImageButton("ButtonPositive", gameObject, atlasH, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button, this.mImagePOSIData, this.mImagePOSIData, this.mImagePOSIData, mBaseDepth + 4, new Vector3(-btn_x, posy_frame, 0), Vector3.one);
			Util.AddImageButtonMessage(button, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);

			button = Util.CreateJellyImageButton("ButtonNegative", gameObject, atlasH, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button, this.mImageNEGAData, this.mImageNEGAData, this.mImageNEGAData, mBaseDepth + 4, new Vector3(btn_x, posy_frame, 0), Vector3.one);
			Util.AddImageButtonMessage(button, this, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
			break;
		case SKILLUP_DIALOG_STYLE.SKILL_LEVELUP:
			button = Util.CreateJellyImageButton("ButtonPositive", gameObject, atlasH, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button, "LC_button_yes", "LC_button_yes", "LC_button_yes", mBaseDepth + 4, new Vector3(-130, -130, 0), Vector3.one);
			Util.AddImageButtonMessage(button, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			//CallBack存在すれば実行
			if (this.mCreateCallback != null)
			{
				// The create callback receives only the yes button.
				this.mCreateCallback(button.gameObject);
			}

			button = Util.CreateJellyImageButton("ButtonNegative", gameObject, atlasH, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button, "LC_button_no", "LC_button_no", "LC_button_no", mBaseDepth + 4, new Vector3(130, -130, 0), Vector3.one);
			Util.AddImageButtonMessage(button, this, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
			break;
		// YES_NO and OK_CANCEL, which no case above names, fall here with yes and no sprites.
		default:	//yes_no等
			button = Util.CreateJellyImageButton("ButtonPositive", gameObject, atlasH, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button, "LC_button_yes", "LC_button_yes", "LC_button_yes", mBaseDepth + 4, new Vector3(-130, posy_frame, 0), Vector3.one);
			Util.AddImageButtonMessage(button, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			//CallBack存在すれば実行
			if(this.mCreateCallback != null)
			{
				this.mCreateCallback(button.gameObject);
			}

			button = Util.CreateJellyImageButton("ButtonNegative", gameObject, atlasH, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button, "LC_button_no", "LC_button_no", "LC_button_no", mBaseDepth + 4, new Vector3(130, posy_frame, 0), Vector3.one);
			Util.AddImageButtonMessage(button, this, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
			break;
		}
	}
	public void Init(string title, string desc, SKILLUP_DIALOG_STYLE style, bool openSeEnable = true)
	{
		// Uses MEDIUM size and passes back the stored image names, which are empty unless an
		// earlier call set them. It also sets whether the opening sound plays.
		Init(title, desc, style, DIALOG_SIZE.MEDIUM, mImagePOSIData, mImageNEGAData);
		SetOpenSeEnable(openSeEnable);
	}
	/// <summary>
	/// Only stores the values; BuildDialog reads them, so they must be set before the dialog is
	/// built.
	/// </summary>
	public void Init(string title, string desc, SKILLUP_DIALOG_STYLE style, DIALOG_SIZE size, string ImagePOSI = "", string ImageNEGA = "")
	{
		mTitle = title;
		mDescription = desc;
		mSkillUpStyle = style;
		mDialogSize = size;
		mImagePOSIData = ImagePOSI;
		mImageNEGAData = ImageNEGA;
	}
	public override void OnOpenFinished()
	{
		base.OnOpenFinished();
	}

	/// <summary>
	/// Reports the stored choice, if a close callback is set, and then destroys the object.
	/// </summary>
	public override void OnCloseFinished()
	{
		if (mCallback != null)
		{
			mCallback(mSelectItem);
		}
		Destroy(this.gameObject);
	}

	public override void OnBackKeyPress()
	{
		// The back key always reports NEGATIVE, even for styles whose only button is positive.
		OnNegativePushed(null);
	}

	public void OnPositivePushed(GameObject go)
	{
		// Presses while busy are ignored. The positive callback runs before Close, while the
		// dialog is still open.
		if (!GetBusy())
		{
			mGame.PlaySe("SE_POSITIVE", -1);
			mSelectItem = SELECT_ITEM.POSITIVE;
			if(this.mPositivePushedCallBack != null)
			{
				this.mPositivePushedCallBack();
			}
			this.Close();
		}
	}

	public void OnNegativePushed(GameObject go)
	{
		if (!GetBusy())
		{
			mGame.PlaySe("SE_NEGATIVE", -1);
			mSelectItem = SELECT_ITEM.NEGATIVE;
			this.Close();
		}
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}
	
	/// <summary>
	/// Replaces the 1.0 second default; only the TIMER style reads it.
	/// </summary>
	public void SetCloseTimer(float timer)
	{
		mCloseTimer = timer;
	}
	public void SetCreateCallBack(OnCreateButton callback)
	{
		mCreateCallback = callback;
	}
	public void SetPositivePushedCallBack(OnPositivePushedCB callback)
	{
		mPositivePushedCallBack = callback;
	}
	/// <summary>
	/// Takes effect only if greater than zero and set before BuildDialog runs.
	/// </summary>
	public void SetSortOrder(int a_order)
	{
		this.ReservedSortingOrder = a_order;
	}
}
