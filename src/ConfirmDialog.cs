/*
 * Builds a modal confirmation dialog with a title, a description and a button set chosen by style.
 * Init stores the texts, style, size and image keys. BuildDialog then lays out the frame, title
 * and description, and calls TryCreateButton unless button creation was deferred. A button push or
 * the back key records POSITIVE or NEGATIVE and closes the dialog. OnCloseFinished passes that
 * choice to the callback and destroys the object. The TIMER style has no buttons and closes
 * itself.
 */
using UnityEngine;

public class ConfirmDialog : DialogBase
{
    public enum SELECT_ITEM
    {
        POSITIVE,
        NEGATIVE,
        // 「はい」は肯定のボタン
        YES = POSITIVE,
        // 「OK」も肯定のボタン
        OK = POSITIVE
    }

    public enum CONFIRM_DIALOG_STYLE
    {
        OK_ONLY,
        YES_NO,
        CLOSEBUTTON,
        OK_CANCEL,
        CLOSE_ONLY,
        RETRY_CLOSE,
        RETRY_ONLY,
        CONFIRM_CLOSE,
        CONFIRM_ONLY,
        TIMER,
        IMAGE_CHOICE,
        MANUAL_CLOSE
    }

    public delegate void OnDialogClosed(SELECT_ITEM i);

    /// <summary>
    /// Holds POSITIVE, the enum's zero value, until a push handler changes it. A TIMER dialog
    /// closed by its countdown therefore reports POSITIVE.
    /// </summary>
    private SELECT_ITEM mSelectItem;

    protected CONFIRM_DIALOG_STYLE mConfirmStyle;

    protected DIALOG_SIZE mDialogSize;

    protected string mTitle;

    private string mDescription;

    /// <summary>
    /// A value of zero or less leaves the panel's sorting order and depth untouched.
    /// </summary>
    protected int ReservedSortingOrder;

    /// <summary>
    /// The TIMER style's countdown in seconds, reduced in Update. It defaults to one second unless
    /// SetCloseTimer changes it.
    /// </summary>
    private float mCloseTimer = 1f;

    private UILabel mDescLabel;

    /// <summary>
    /// Set by SetDescColor when called before the label exists, so BuildDialog applies the stored
    /// color later.
    /// </summary>
    private bool mChangeDescColor;

    /// <summary>
    /// Set once buttons have been built, so TryCreateButton never creates a second set.
    /// </summary>
    private bool mCreateButton;

    protected OnDialogClosed mCallback;

    private string mImagePOSIData = string.Empty;

    private string mImageNEGAData = string.Empty;

    private Color mDescColor = Color.white;

    protected bool mButtonSeEnable = true;

    /// <summary>
    /// When false, BuildDialog skips the buttons, and the caller can add them later through
    /// TryCreateButton.
    /// </summary>
    protected bool mRequestCreateButton = true;

    protected bool mIsUseTitle = true;

    public ConfirmDialog()
    {
    }

    public void SetUseTitle(bool a_flg)
    {
        this.mIsUseTitle = a_flg;
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
        // The countdown runs only for the TIMER style and only while the base is not busy.
        // Reaching zero or the back-key trigger closes the dialog.
        if (!base.GetBusy() && this.mConfirmStyle == CONFIRM_DIALOG_STYLE.TIMER)
        {
            this.mCloseTimer -= Time.deltaTime;
            if (this.mCloseTimer <= 0f || this.mGame.mBackKeyTrg)
            {
                base.Close();
            }
        }
    }

    public override void BuildDialog()
    {
        if (this.ReservedSortingOrder > 0)
        {
            this.mPanel.sortingOrder = this.ReservedSortingOrder;
            this.mPanel.depth = this.ReservedSortingOrder;
        }
        UIFont atlasFont = GameMain.LoadFont();
        base.InitDialogFrame(this.mDialogSize, null, null, 0, 0);
        if (this.mIsUseTitle)
        {
            base.InitDialogTitle(this.mTitle, null, null, 0, 0);
        }
        // The description's vertical offset depends on the size: SMALL 16, MEDIUM 50, LARGE and
        // XLARGE 60, and any other size keeps -110.
        float num = -110f;
        DIALOG_SIZE dialogSize = this.mDialogSize;
        if (dialogSize != DIALOG_SIZE.SMALL)
        {
            if (dialogSize != DIALOG_SIZE.MEDIUM)
            {
                if (dialogSize != DIALOG_SIZE.LARGE)
                {
                    if (dialogSize == DIALOG_SIZE.XLARGE)
                    {
                        num = 60f;
                    }
                }
                else
                {
                    num = 60f;
                }
            }
            else
            {
                num = 50f;
            }
        }
        else
        {
            num = 16f;
        }
        this.mDescLabel = Util.CreateLabel("Desc", base.gameObject, atlasFont);
        Util.SetLabelInfo(this.mDescLabel, this.mDescription, this.mBaseDepth + 4, new Vector3(0f, num, 0f), 26, 0, 0, UIWidget.Pivot.Center);
        DialogBase.SetDialogLabelEffect(this.mDescLabel);
        // The label fills the frame minus margins of 30 and 50 and grows in height with the text
        // rather than shrinking it.
        this.mDescLabel.SetDimensions(this.mDialogFrame.width - 30, this.mDialogFrame.height - 50);
        this.mDescLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
        this.mDescLabel.spacingY = 6;
        // Applies a color that SetDescColor stored before the label existed.
        if (this.mChangeDescColor)
        {
            this.mDescLabel.color = this.mDescColor;
        }
        if (this.mRequestCreateButton)
        {
            this.TryCreateButton();
        }
    }

    public void Init(string title, string desc, CONFIRM_DIALOG_STYLE style, bool openSeEnable = true, bool createButton = true)
    {
        // Uses the MEDIUM size and the image keys already stored, which are empty unless set
        // earlier. Unlike the other overload, it also sets whether the open sound plays.
        this.Init(title, desc, style, DIALOG_SIZE.MEDIUM, this.mImagePOSIData, this.mImageNEGAData, createButton);
        this.SetOpenSeEnable(openSeEnable);
    }

    /// <summary>
    /// Only stores values; nothing is built until BuildDialog runs. Call this before BuildDialog.
    /// </summary>
    public void Init(string title, string desc, CONFIRM_DIALOG_STYLE style, DIALOG_SIZE size, string ImagePOSI = "", string ImageNEGA = "", bool createButton = true)
    {
        this.mTitle = title;
        this.mDescription = desc;
        this.mConfirmStyle = style;
        this.mDialogSize = size;
        this.mImagePOSIData = ImagePOSI;
        this.mImageNEGAData = ImageNEGA;
        this.mRequestCreateButton = createButton;
    }

    /// <summary>
    /// Returns false without doing anything if buttons already exist; otherwise it builds them and
    /// returns true. The row height depends on the size: SMALL -40, MEDIUM -90, LARGE -210, XLARGE
    /// -370, and any other size keeps -280. Single buttons sit at x 0, and pairs sit at x -130 and
    /// 130.
    /// </summary>
    public bool TryCreateButton()
    {
        if (this.mCreateButton)
        {
            return false;
        }
        JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
        UIButton uibutton = null;
        float y = -280f;
        DIALOG_SIZE dialogSize = this.mDialogSize;
        if (dialogSize != DIALOG_SIZE.SMALL)
        {
            if (dialogSize != DIALOG_SIZE.MEDIUM)
            {
                if (dialogSize != DIALOG_SIZE.LARGE)
                {
                    if (dialogSize == DIALOG_SIZE.XLARGE)
                    {
                        y = -370f;
                    }
                }
                else
                {
                    y = -210f;
                }
            }
            else
            {
                y = -90f;
            }
        }
        else
        {
            y = -40f;
        }
        switch (this.mConfirmStyle)
        {
            // OK_ONLY shows the yes sprite and CLOSE_ONLY shows the close sprite. Both report
            // POSITIVE.
            case CONFIRM_DIALOG_STYLE.OK_ONLY:
            case CONFIRM_DIALOG_STYLE.CLOSE_ONLY:
                {
                    uibutton = Util.CreateJellyImageButton("ButtonPositive", base.gameObject, image);
                    string key = "LC_button_yes";
                    if (this.mConfirmStyle == CONFIRM_DIALOG_STYLE.CLOSE_ONLY)
                    {
                        key = "LC_button_close";
                    }
                    Util.SetImageButtonInfo(uibutton, key, key, key, this.mBaseDepth + 4, new Vector3(0f, y, 0f), Vector3.one);
                    Util.AddImageButtonMessage(uibutton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
                    break;
                }

            case CONFIRM_DIALOG_STYLE.CLOSEBUTTON:
                {
                    uibutton = Util.CreateJellyImageButton("ButtonPositive", base.gameObject, image);
                    string key2 = "LC_button_close";
                    Util.SetImageButtonInfo(uibutton, key2, key2, key2, this.mBaseDepth + 4, new Vector3(0f, y, 0f), Vector3.one);
                    Util.AddImageButtonMessage(uibutton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
                    break;
                }

            case CONFIRM_DIALOG_STYLE.RETRY_CLOSE:
                uibutton = Util.CreateJellyImageButton("ButtonPositive", base.gameObject, image);
                Util.SetImageButtonInfo(uibutton, "LC_button_retry", "LC_button_retry", "LC_button_retry", this.mBaseDepth + 4, new Vector3(-130f, y, 0f), Vector3.one);
                Util.AddImageButtonMessage(uibutton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
                uibutton = Util.CreateJellyImageButton("ButtonNegative", base.gameObject, image);
                Util.SetImageButtonInfo(uibutton, "LC_button_close", "LC_button_close", "LC_button_close", this.mBaseDepth + 4, new Vector3(130f, y, 0f), Vector3.one);
                Util.AddImageButtonMessage(uibutton, this, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
                break;
            case CONFIRM_DIALOG_STYLE.RETRY_ONLY:
                uibutton = Util.CreateJellyImageButton("ButtonPositive", base.gameObject, image);
                Util.SetImageButtonInfo(uibutton, "LC_button_retry", "LC_button_retry", "LC_button_retry", this.mBaseDepth + 4, new Vector3(0f, y, 0f), Vector3.one);
                Util.AddImageButtonMessage(uibutton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
                break;
            case CONFIRM_DIALOG_STYLE.CONFIRM_CLOSE:
                uibutton = Util.CreateJellyImageButton("ButtonPositive", base.gameObject, image);
                Util.SetImageButtonInfo(uibutton, "LC_button_check", "LC_button_check", "LC_button_check", this.mBaseDepth + 4, new Vector3(-130f, y, 0f), Vector3.one);
                Util.AddImageButtonMessage(uibutton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
                uibutton = Util.CreateJellyImageButton("ButtonNegative", base.gameObject, image);
                Util.SetImageButtonInfo(uibutton, "LC_button_close", "LC_button_close", "LC_button_close", this.mBaseDepth + 4, new Vector3(130f, y, 0f), Vector3.one);
                Util.AddImageButtonMessage(uibutton, this, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
                break;
            case CONFIRM_DIALOG_STYLE.CONFIRM_ONLY:
                uibutton = Util.CreateJellyImageButton("ButtonPositive", base.gameObject, image);
                Util.SetImageButtonInfo(uibutton, "LC_button_check", "LC_button_check", "LC_button_check", this.mBaseDepth + 4, new Vector3(0f, y, 0f), Vector3.one);
                Util.AddImageButtonMessage(uibutton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
                break;
            case CONFIRM_DIALOG_STYLE.IMAGE_CHOICE:
                {
                    // The pair spreads to ±130 only when both image keys are non-empty. If either
                    // is empty, both buttons are created at x 0.
                    float num = 130f;
                    if (this.mImagePOSIData == string.Empty || this.mImageNEGAData == string.Empty)
                    {
                        num = 0f;
                    }
                    uibutton = Util.CreateJellyImageButton("ButtonPositive", base.gameObject, image);
                    Util.SetImageButtonInfo(uibutton, this.mImagePOSIData, this.mImagePOSIData, this.mImagePOSIData, this.mBaseDepth + 4, new Vector3(-num, y, 0f), Vector3.one);
                    Util.AddImageButtonMessage(uibutton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
                    uibutton = Util.CreateJellyImageButton("ButtonNegative", base.gameObject, image);
                    Util.SetImageButtonInfo(uibutton, this.mImageNEGAData, this.mImageNEGAData, this.mImageNEGAData, this.mBaseDepth + 4, new Vector3(num, y, 0f), Vector3.one);
                    Util.AddImageButtonMessage(uibutton, this, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
                    break;
                }

            // These styles get no buttons. TIMER closes through Update, and MANUAL_CLOSE only by
            // the back key or an outside Close.
            case CONFIRM_DIALOG_STYLE.TIMER:
            case CONFIRM_DIALOG_STYLE.MANUAL_CLOSE:
                break;

            // YES_NO and OK_CANCEL reach this case, and both get the yes and no sprites.
            default:
                uibutton = Util.CreateJellyImageButton("ButtonPositive", base.gameObject, image);
                Util.SetImageButtonInfo(uibutton, "LC_button_yes", "LC_button_yes", "LC_button_yes", this.mBaseDepth + 4, new Vector3(-130f, y, 0f), Vector3.one);
                Util.AddImageButtonMessage(uibutton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
                uibutton = Util.CreateJellyImageButton("ButtonNegative", base.gameObject, image);
                Util.SetImageButtonInfo(uibutton, "LC_button_no", "LC_button_no", "LC_button_no", this.mBaseDepth + 4, new Vector3(130f, y, 0f), Vector3.one);
                Util.AddImageButtonMessage(uibutton, this, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
                break;
        }
        // Set even for the styles that create no buttons, so a later call still returns false.
        this.mCreateButton = true;
        return true;
    }

    public override void OnOpenFinished()
    {
        base.OnOpenFinished();
    }

    public override void OnCloseFinished()
    {
        if (this.mCallback != null)
        {
            this.mCallback(this.mSelectItem);
        }
        GameObject.Destroy(base.gameObject);
    }

    public override void OnBackKeyPress()
    {
        // The back key counts as a negative choice, with its sound and the same busy check.
        this.OnNegativePushed(null);
    }

    public void OnPositivePushed(GameObject go)
    {
        // Ignored while the base reports busy, so a push during a transition neither changes the
        // selection nor calls Close again.
        if (!base.GetBusy())
        {
            if (this.mButtonSeEnable)
            {
                this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
            }
            this.mSelectItem = SELECT_ITEM.POSITIVE;
            base.Close();
        }
    }

    public void OnNegativePushed(GameObject go)
    {
        if (!base.GetBusy())
        {
            if (this.mButtonSeEnable)
            {
                this.mGame.PlaySe("SE_NEGATIVE", -1, 1f, 0f);
            }
            this.mSelectItem = SELECT_ITEM.NEGATIVE;
            base.Close();
        }
    }

    public void SetClosedCallback(OnDialogClosed callback)
    {
        this.mCallback = callback;
    }

    public void SetCloseTimer(float timer)
    {
        this.mCloseTimer = timer;
    }

    public void SetButtonSeEnable(bool enable)
    {
        this.mButtonSeEnable = enable;
    }

    public void SetDescColor(Color color)
    {
        // Colors the label at once if it exists. Otherwise the color is stored for BuildDialog to
        // apply.
        if (this.mDescLabel != null)
        {
            this.mDescLabel.color = color;
        }
        else
        {
            this.mDescColor = color;
            this.mChangeDescColor = true;
        }
    }

    public void SetSortOrder(int a_order)
    {
        // Takes effect only at the next BuildDialog, and only for values above zero, which set
        // both the sorting order and the depth.
        this.ReservedSortingOrder = a_order;
    }

    public ConfirmDialog.SELECT_ITEM GetSelectItem()
    {
        return this.mSelectItem;
    }
}
