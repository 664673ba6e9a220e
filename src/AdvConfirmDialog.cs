/*
 * A general confirmation dialog. The caller runs Init and any setters before DialogBase builds it,
 * and BuildDialog then lays out a wrapping description label and none, one or two image buttons
 * chosen by style, with vertical offsets chosen by size. The positive and negative handlers record
 * the choice and call Close, and OnCloseFinished passes that choice to the closed callback and
 * destroys the object. TIMER style draws no buttons and closes itself once mCloseTimer runs out or
 * the back key triggers.
 */
using UnityEngine;

public class AdvConfirmDialog : DialogBase
{
	/// <summary>
	/// Decides which buttons BuildDialog creates and which image keys they use.
	/// </summary>
	public enum CONFIRM_DIALOG_STYLE
	{
		OK_ONLY,
		YES_NO,
		CLOSEBUTTON,
		OK_CANCEL,
		CLOSE_ONLY,
		RETRY_CLOSE,
		CONFIRM_CLOSE,
		CONFIRM_ONLY,
        TIMER,
		IMAGE_CHOICE
	}
	
	public delegate void OnCreateButton(GameObject _go);
	
	public delegate void OnDialogClosed(SELECT_ITEM i);
	/// <summary>
	/// Runs at the moment of the positive press, before Close, unlike the closed callback, which
	/// waits for the close to finish.
	/// </summary>
	public delegate void OnPositivePushedCB();
	public enum SELECT_ITEM
	{
		POSITIVE,
		NEGATIVE
	}
	
	/// <summary>
	/// A TIMER dialog that closes by timeout reports POSITIVE, the enum's zero value, since no
	/// button sets it.
	/// </summary>
	private SELECT_ITEM mSelectItem;
	
	private CONFIRM_DIALOG_STYLE mConfirmStyle;
	private DIALOG_SIZE mDialogSize;
	private string mTitle;
	private string mDescription;
	private OnPositivePushedCB mPositivePushedCallBack;
	private OnCreateButton mCreateCallback;
	
	private OnDialogClosed mCallback = null;
    /// <summary>
    /// Seconds left for TIMER style, 1 by default or set with SetCloseTimer.
    /// </summary>
    private float mCloseTimer = 1.0f;
	
	/// <summary>
	/// Zero keeps the panel's own order; a positive value overrides both sortingOrder and depth in
	/// BuildDialog.
	/// </summary>
	private int ReservedSortingOrder;
	/// <summary>
	/// Image keys for the two IMAGE_CHOICE buttons, supplied through the long Init overload.
	/// </summary>
	private string mImagePOSIData = string.Empty;
	private string mImageNEGAData = string.Empty;
	
	public override void Start()
	{
		base.Start ();
	}
	
	public override void Update()
	{	
		base.Update();

        // The countdown only runs while not busy, so time spent opening does not count toward it.
        if (!GetBusy() && mConfirmStyle == CONFIRM_DIALOG_STYLE.TIMER) 
        {
            mCloseTimer -= Time.deltaTime;

            if ((mCloseTimer <= 0.0f) || mGame.mBackKeyTrg) 
            {
                Close();
            }
        }
	}
	
	public override void BuildDialog()
	{
		// Applied here, so SetSortOrder has an effect only if called before the dialog is built.
		if (ReservedSortingOrder > 0){
			mPanel.sortingOrder = ReservedSortingOrder;
			mPanel.depth = ReservedSortingOrder;
		}
		
		JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;	
		UIFont atlasFont = GameMain.LoadFont ();

		InitDialogFrame (mDialogSize);
		InitDialogTitle (mTitle);
		
		// 表示
		float descOffsetY = -110;
		float buttonOffsetY = -280;
		switch(mDialogSize){
		case DIALOG_SIZE.SMALL:
			descOffsetY = 16;
			buttonOffsetY = -40;
			break;
		case DIALOG_SIZE.MEDIUM:
			descOffsetY = 50;
			buttonOffsetY = -90;
			break;
		case DIALOG_SIZE.LARGE:
			descOffsetY = 60;
			buttonOffsetY = -210;
			break;
		case DIALOG_SIZE.XLARGE:
			descOffsetY =  60;
			buttonOffsetY = -370;
			break;
		default:
			break;
		}
		
		UILabel descLabel = Util.CreateLabel("Desc", gameObject, atlasFont);
		Util.SetLabelInfo(descLabel, mDescription, mBaseDepth  + 4, new Vector3(0f, descOffsetY), 26, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(descLabel);
		// Width and height are inset from the frame; ResizeHeight lets long text grow downward
		// rather than shrink.
		descLabel.SetDimensions(mDialogFrame.width - 30, mDialogFrame.height-50);
		descLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
		descLabel.spacingY = 6;
		
		// ボタンのラベル(yes, no, close)
		switch( mConfirmStyle ){
		case CONFIRM_DIALOG_STYLE.OK_ONLY:
		// OK_ONLY and CLOSE_ONLY share one centred button and differ only in its image key.
		case CONFIRM_DIALOG_STYLE.CLOSE_ONLY:{string atlaskey = "LC_button_yes";
			if(mConfirmStyle == CONFIRM_DIALOG_STYLE.CLOSE_ONLY){
				atlaskey = "LC_button_close";
			}
			UIButton posiButton = Util.CreateJellyImageButton("ButtonPositive", gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(posiButton, atlaskey, atlaskey, atlaskey, mBaseDepth + 4, new Vector3(0, buttonOffsetY, 0), Vector3.one);
			Util.AddImageButtonMessage(posiButton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);}
			break;			
		case CONFIRM_DIALOG_STYLE.CLOSEBUTTON:{string atlaskey = "LC_button_close";
			if(mConfirmStyle == CONFIRM_DIALOG_STYLE.CLOSE_ONLY){
				atlaskey = "LC_button_close";
			}
			UIButton posiButton = Util.CreateJellyImageButton("ButtonPositive", gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(posiButton, atlaskey, atlaskey, atlaskey, mBaseDepth + 4, new Vector3(0, buttonOffsetY, 0), Vector3.one);
			Util.AddImageButtonMessage(posiButton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);}
			break;
		case CONFIRM_DIALOG_STYLE.RETRY_CLOSE:{
			UIButton posiButton = Util.CreateJellyImageButton("ButtonPositive", gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(posiButton, "LC_button_retry", "LC_button_retry", "LC_button_retry", mBaseDepth + 4, new Vector3(-130, buttonOffsetY, 0), Vector3.one);
			Util.AddImageButtonMessage(posiButton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			
			UIButton negaButton = Util.CreateJellyImageButton("ButtonNegative", gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(negaButton, "LC_button_close", "LC_button_close", "LC_button_close", mBaseDepth + 4, new Vector3(130, buttonOffsetY, 0), Vector3.one);
			Util.AddImageButtonMessage(negaButton, this, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);}
			break;
		case CONFIRM_DIALOG_STYLE.CONFIRM_CLOSE:{
			UIButton posiButton = Util.CreateJellyImageButton("ButtonPositive", gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(posiButton, "LC_button_check", "LC_button_check", "LC_button_check", mBaseDepth + 4, new Vector3(-130, buttonOffsetY, 0), Vector3.one);
			Util.AddImageButtonMessage(posiButton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);

			UIButton negaButton = Util.CreateJellyImageButton("ButtonNegative", gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(negaButton, "LC_button_close", "LC_button_close", "LC_button_close", mBaseDepth + 4, new Vector3(130, buttonOffsetY, 0), Vector3.one);
			Util.AddImageButtonMessage(negaButton, this, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);}
			break;
		case CONFIRM_DIALOG_STYLE.CONFIRM_ONLY:{
			UIButton posiButton = Util.CreateJellyImageButton("ButtonPositive", gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(posiButton, "LC_button_check", "LC_button_check", "LC_button_check", mBaseDepth + 4, new Vector3(0, buttonOffsetY, 0), Vector3.one);
			Util.AddImageButtonMessage(posiButton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);}
			break;
        case CONFIRM_DIALOG_STYLE.TIMER:
            break;//No buttons
		case CONFIRM_DIALOG_STYLE.IMAGE_CHOICE:{
			// With both keys set, the buttons sit at x -130 and +130; if either key is empty, both
			// are placed at x 0.
			float xOffset = 130.0f;
			if (mImagePOSIData == string.Empty || mImageNEGAData == string.Empty)
			{
				xOffset = 0.0f;
			}
			UIButton posiButton = Util.CreateJellyImageButton("ButtonPositive", gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(posiButton, mImagePOSIData, mImagePOSIData, mImagePOSIData, mBaseDepth + 4, new Vector3(-xOffset, buttonOffsetY, 0), Vector3.one);
			Util.AddImageButtonMessage(posiButton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
			
			UIButton negaButton = Util.CreateJellyImageButton("ButtonNegative", gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(negaButton, mImageNEGAData, mImageNEGAData, mImageNEGAData, mBaseDepth + 4, new Vector3(xOffset, buttonOffsetY, 0), Vector3.one);
			Util.AddImageButtonMessage(negaButton, this, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);}
			break;
		// Covers YES_NO and OK_CANCEL; this is the only branch that passes the positive button to
		// mCreateCallback.
		default:{
			UIButton posiButton = Util.CreateJellyImageButton("ButtonPositive", gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(posiButton, "LC_button_yes", "LC_button_yes", "LC_button_yes", mBaseDepth + 4, new Vector3(-130, buttonOffsetY, 0), Vector3.one);
			Util.AddImageButtonMessage(posiButton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);

			if(mCreateCallback != null){
				mCreateCallback(posiButton.gameObject);
			}

			UIButton negaButton = Util.CreateJellyImageButton("ButtonNegative", gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(negaButton, "LC_button_no", "LC_button_no", "LC_button_no", mBaseDepth + 4, new Vector3(130, buttonOffsetY, 0), Vector3.one);
			Util.AddImageButtonMessage(negaButton, this, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);}
			break;
		}
	}
	
	public void Init(string title, string desc, CONFIRM_DIALOG_STYLE style, bool openSeEnable = true)
	{
		// Uses MEDIUM size and the current image fields, which are empty unless set earlier, and
		// then applies the open sound setting.
		Init(title, desc, style, DIALOG_SIZE.MEDIUM, mImagePOSIData, mImageNEGAData);
		SetOpenSeEnable(openSeEnable);
	}
	
	/// <summary>
	/// Only stores values; nothing is built until BuildDialog, so this must run before the dialog
	/// opens.
	/// </summary>
	public void Init(string title, string desc, CONFIRM_DIALOG_STYLE style, DIALOG_SIZE size, string ImagePOSI = "", string ImageNEGA = "")
	{
		mTitle = title;
		mDescription = desc;
		mConfirmStyle = style;
		mDialogSize = size;
		
		mImagePOSIData = ImagePOSI;
		mImageNEGAData = ImageNEGA;
	}
	
	public override void OnOpenFinished()
	{
		base.OnOpenFinished();
	}
	
	public override void OnCloseFinished()
	{
		// コールバック呼ぶ
		if (mCallback != null)
		{
			mCallback(mSelectItem);
		}
		
		Destroy(gameObject);
	}
	
	public override void OnBackKeyPress()
	{
		// The back key counts as a negative answer, even for single-button styles.
		OnNegativePushed(null);
	}

	public void OnPositivePushed(GameObject go)
	{		
		// Presses during busy phases are ignored, so a choice cannot be recorded twice.
		if(!GetBusy())
		{
			mGame.PlaySe("SE_POSITIVE", -1);
			mSelectItem = SELECT_ITEM.POSITIVE;
			if (mPositivePushedCallBack != null)
			{
				mPositivePushedCallBack();
			}
			Close();
		}
	}
	
	public void OnNegativePushed(GameObject go)
	{
		if(!GetBusy())
		{
			mGame.PlaySe("SE_NEGATIVE", -1);
			mSelectItem = SELECT_ITEM.NEGATIVE;
			Close();
		}
	}
	
	public void SetCreateCallBack(OnCreateButton callback){
		mCreateCallback = callback;
	}
	
	public void SetPositivePushedCallBack(OnPositivePushedCB callback)
	{
		mPositivePushedCallBack = callback;
	}
	
	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}

    public void SetCloseTimer(float timer)
    {
        mCloseTimer = timer;
    }

	public void SetSortOrder(int a_order)
	{
		ReservedSortingOrder = a_order;
	}
}
