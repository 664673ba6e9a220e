/*
 * Shows a dialog that invites the player to log in to Facebook, in either a medium layout or a
 * large layout with an extra picture, and hands the login and close events to callbacks from the
 * caller. Init has to set the type and the callbacks before BuildDialog runs, because BuildDialog
 * picks the layout from mType. A MAIN/WAIT state gates input: while the state is WAIT (set through
 * SetInputRejection), the login button, the cancel button and the back key do nothing. When
 * closing finishes, the close callback runs and then the dialog's GameObject is destroyed.
 */
using System;
using UnityEngine;

public class FacebookInductionDialog : DialogBase
{
    public delegate void OnDialogClosed();
    public delegate void OnLoginPushed();
    /// <summary>
    /// MAIN accepts button presses; WAIT ignores them until SetInputRejection(false) puts the
    /// dialog back in MAIN.
    /// </summary>
    public enum STATE : int
    {
        MAIN = 0,
        WAIT
    }
    /// <summary>
    /// SIMPLE builds a medium frame with text and a button; LUXURY builds a large frame and adds a
    /// picture between the text and the button.
    /// </summary>
    public enum TYPE : int
    {
        SIMPLE = 0,
        LUXURY
    }
    protected FacebookInductionDialog.TYPE mType = TYPE.SIMPLE;
    private FacebookInductionDialog.OnDialogClosed mCloseDialogCallback;
    private FacebookInductionDialog.OnLoginPushed mLoginCallback;
    protected StatusManager<FacebookInductionDialog.STATE> mState = new StatusManager<FacebookInductionDialog.STATE>(FacebookInductionDialog.STATE.MAIN);
    /// <summary>
    /// Loaded once when the component is created and shared by every label this dialog builds.
    /// </summary>
    private UIFont font = GameMain.LoadFont();

    /// <summary>
    /// Either callback may be null, because both handlers check before invoking. type defaults to
    /// SIMPLE, so callers that only need the plain layout can leave it out.
    /// </summary>
    public void Init(FacebookInductionDialog.OnLoginPushed login_callback, FacebookInductionDialog.OnDialogClosed close_callback, FacebookInductionDialog.TYPE type = TYPE.SIMPLE)
    {
        this.mType = type;
        this.mLoginCallback = login_callback;
        this.mCloseDialogCallback = close_callback;
    }

    public override void Start()
    {
        base.Start();
        switch (this.mState.GetStatus())
        {
            case STATE.MAIN:
                break;
            case STATE.WAIT:
                break;
        }
        this.mState.Update();
    }

    public override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Both layouts end up with a cancel button that sends "OnCancelPushed" to this dialog by name,
    /// so renaming that method would silently break the button.
    /// </summary>
    public override void BuildDialog()
    {
        switch (this.mType)
        {
            case TYPE.SIMPLE:
                this.BuildDialog_Simple();
                break;
            case TYPE.LUXURY:
                this.BuildDialog_Luxury();
                break;
        }
        this.CreateCancelButton("OnCancelPushed");
    }

    private void BuildDialog_Simple()
    {
        this.InitDialogFrame(DIALOG_SIZE.MEDIUM);
        this.InitDialogTitle(Localization.Get("FacebookLogin_Title"));
        // With a start of y -140 and a pitch of 45, the three text lines sit at -140, -185 and
        // -230, just above the button at -285.
        this.CreateFacebookDesc(new Vector3(0f, -140f, 0f), 45f);
        this.CreateFacebookButton(new Vector3(0f, -285f, 0f));
    }

    private void BuildDialog_Luxury()
    {
        JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
        this.InitDialogFrame(DIALOG_SIZE.LARGE);
        this.InitDialogTitle(Localization.Get("FacebookLogin_Title"));
        // In the large frame the lines sit at -95, -140 and -185, which leaves room for the
        // picture at -340 above the button at -510.
        this.CreateFacebookDesc(new Vector3(0f, -95f, 0f), 45f);
        this.CreateFacebookButton(new Vector3(0f, -510f, 0f));
        UISprite friendsSprite = Util.CreateSprite("FriendsImage", base.gameObject, atlas);
        Util.SetSpriteInfo(friendsSprite, "313", this.mBaseDepth + 1, new Vector3(0f, -340f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
    }

    /// <summary>
    /// Stacks three localized lines downward from pos, each one pitch lower than the one before.
    /// Vector3 is a struct, so moving localPosition never changes the caller's vector. Each label
    /// is fixed at 480×35 and shrinks its text to fit instead of overflowing.
    /// </summary>
    private void CreateFacebookDesc(Vector3 pos, float pitch = 45f)
    {
        UnityEngine.Vector3 localPosition = pos;
        UILabel descLabel1 = Util.CreateLabel("Desc", base.gameObject, font);
        Util.SetLabelInfo(descLabel1, Localization.Get("FacebookLogin_Desc1"), this.mBaseDepth + 3, localPosition, 22, 0, 0, UIWidget.Pivot.Center);
        DialogBase.SetDialogLabelEffect(descLabel1);
        descLabel1.overflowMethod = UILabel.Overflow.ShrinkContent;
        descLabel1.SetDimensions(480, 35);
        localPosition.y -= pitch;
        UILabel descLabel2 = Util.CreateLabel("Desc", base.gameObject, font);
        Util.SetLabelInfo(descLabel2, Localization.Get("FacebookLogin_Desc2"), this.mBaseDepth + 3, localPosition, 22, 0, 0, UIWidget.Pivot.Center);
        DialogBase.SetDialogLabelEffect(descLabel2);
        descLabel2.overflowMethod = UILabel.Overflow.ShrinkContent;
        descLabel2.SetDimensions(480, 35);
        localPosition.y -= pitch;
        UILabel descLabel3 = Util.CreateLabel("Desc", base.gameObject, font);
        Util.SetLabelInfo(descLabel3, Localization.Get("FacebookLogin_Desc3"), this.mBaseDepth + 3, localPosition, 22, 0, 0, UIWidget.Pivot.Center);
        DialogBase.SetDialogLabelEffect(descLabel3);
        descLabel3.overflowMethod = UILabel.Overflow.ShrinkContent;
        descLabel3.SetDimensions(480, 35);
    }

    private void CreateFacebookButton(Vector3 pos)
    {
        JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
        UIButton facebookButton = Util.CreateJellyImageButton("FacebookButton", base.gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
        // The button image is drawn at depth +3; the label below is at +4 so it renders on top of
        // it.
        Util.SetImageButtonInfo(facebookButton, "146", "146", "146", this.mBaseDepth + 3, pos, Vector3.one);
        JellyImageButton jellyButton = facebookButton.gameObject.GetComponent<JellyImageButton>();
        Util.AddImageButtonMessage(facebookButton, this, "OnFacebookButtonPushed", UIButtonMessage.Trigger.OnClick);
        // The label is a child of the button, so it moves with the button; it is offset 20 to the
        // right of the button's centre.
        UILabel buttonLabel = Util.CreateLabel("FacebookName", facebookButton.gameObject, font);
        string buttonText = Localization.Get("Scrounge_Desc");
        Util.SetLabelInfo(buttonLabel, buttonText, this.mBaseDepth + 4, new Vector3(20f, 0f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
        buttonLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
        buttonLabel.SetDimensions(155, 50);
    }


    /// <summary>
    /// The close callback runs before Destroy is called; in Unity the object is actually removed
    /// only at the end of the frame.
    /// </summary>
    public override void OnCloseFinished()
    {
        if (this.mCloseDialogCallback != null)
        {
            this.mCloseDialogCallback();
        }
        UnityEngine.Object.Destroy(base.gameObject);
    }

    /// <summary>
    /// The back key goes through the same busy and state checks as the cancel button.
    /// </summary>
    public override void OnBackKeyPress()
    {
        this.OnCancelPushed(null);
    }

    /// <summary>
    /// go is null when the call comes from the back key. Nothing happens while the base dialog is
    /// busy or the state is WAIT, so a close can't start while input is rejected.
    /// </summary>
    public void OnCancelPushed(GameObject go)
    {
        if (this.GetBusy())
        {
            return;
        }
        if (this.mState.GetStatus() != STATE.MAIN)
        {
            return;
        }
        this.PlaySE("SE_NEGATIVE", Res.SE_CHANNEL.AUTO, 1f);
        this.Close();
    }

    private void PlaySE(string key, Res.SE_CHANNEL cannel = Res.SE_CHANNEL.AUTO, float vol = 1f)
    {
        this.mGame.PlaySe(key, (int)cannel, vol, 0f);
    }

    /// <summary>
    /// Only reports the press: the dialog neither closes nor changes state here, so the caller
    /// decides whether to reject input or close it.
    /// </summary>
    private void OnFacebookButtonPushed(GameObject go)
    {
        if (this.mState.GetStatus() != STATE.MAIN)
        {
            return;
        }
        if (this.mLoginCallback != null)
        {
            this.mLoginCallback();
        }
    }

    public void SetInputRejection(bool flag)
    {
        if (flag)
        {
            this.mState.Reset(STATE.WAIT, true);
        }
        else
        {
            this.mState.Reset(STATE.MAIN, true);
        }
    }
}
