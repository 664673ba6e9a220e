/*
 * Shows a screenshot file in a dialog with one share button per enabled social network, and posts
 * the image through the chosen BIJSNS service. BuildDialog reads the file at Path into a texture
 * and builds the frame, description and buttons. SetLayout and LayoutSNSButtons then place them
 * for the current orientation. When a share button is pressed, Facebook and Twitter first save the
 * image to the photo album behind a permission check; DoSNS then uploads and either closes the
 * dialog or shows an error dialog. mState gates input, and Update drives a login and user-info
 * sequence through the two NETWORK_LOGIN states before uploading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Relies on DialogBase for GetBusy, mGame, mBaseDepth and Close; the button handlers, Update and
/// OnScreenChanged check GetBusy before acting.
/// </summary>
public class ScreenShotDialog : DialogBase
{
    /// <summary>
    /// Signature of the callback that runs after the closing coroutine has freed the screenshot
    /// texture.
    /// </summary>
    public delegate void OnDialogClosed();

    /// <summary>
    /// MAIN is the only state in which the share and close buttons respond. WAIT blocks them while
    /// an upload, a save or an error dialog is pending. Update processes NETWORK_LOGIN00 and
    /// NETWORK_LOGIN01 as a login step followed by a user-info step, using mSNS.
    /// </summary>
    public enum STATE
    {
        MAIN,
        WAIT,
        NETWORK_LOGIN00,
        NETWORK_LOGIN01
    }

    private const string II_TITLE = "instruction_panel2";

    private const string II_BACKGROUND = "instruction_panel";

    /// <summary>
    /// Path to the screenshot file. It must be set before BuildDialog, which reads the file. The
    /// same path is the image passed to the photo album save and to every post.
    /// </summary>
    public string Path { get; set; }

    private const float LOG_SSW = 480f;

    private const float LOG_SSH = 480f;

    private OnDialogClosed mCallback;

    protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

    /// <summary>
    /// Maps each share button's GameObject to its network so OnSNSButtonPushed can resolve the
    /// pressed button; presses from any other object are ignored.
    /// </summary>
    private Dictionary<GameObject, SNS> mButtons = new Dictionary<GameObject, SNS>();

    /// <summary>
    /// Offset of each button from the portrait grid origin (baseX, snsY). LayoutSNSButtons uses it
    /// to rebuild the portrait grid from any start point.
    /// </summary>
    private Dictionary<GameObject, Vector3> mButtonsPos = new Dictionary<GameObject, Vector3>();

    private Dictionary<GameObject, Vector3> mButtonsLabelPos = new Dictionary<GameObject, Vector3>();

    /// <summary>
    /// Network of the latest DoSNS call; the login states in Update read it.
    /// </summary>
    private BIJSNS mSNS;

    /// <summary>
    /// Error dialog that is currently open, or null; it is closed together with this dialog.
    /// </summary>
    private ConfirmDialog mConfirmDialog;

    private int mSNSCallCount;

    private UISprite mBackground;

    private UISprite mHeader;

    private UILabel mTitle;

    private UISprite mTitleBarL;

    private UISprite mTitleBarR;

    private UITexture mTex;

    /// <summary>
    /// Screenshot size after fitting into 446x446, reused by SetLayout as the widget dimensions.
    /// </summary>
    private Vector2 mTexScale = Vector2.one;

    private UIButton mButton;

    /// <summary>
    /// Shrink factor for wide screens: 1 at 16:9 and 0.85 at aspectMin. It stays 1 on other
    /// screens.
    /// </summary>
    private float mLandscapeScaleValue = 1f;

    public string imageUrl;

    /// <summary>
    /// True while a photo album save is running; PushSaveImage refuses new requests meanwhile.
    /// </summary>
    private bool isImageSave;

    /// <summary>
    /// Set by SaveImageResult from the native callback; SaveImage polls it together with
    /// isImageSaveError.
    /// </summary>
    private bool isImageSaveFinish;

    private bool isImageSaveError;

    private bool isSizeCheck;

    /// <summary>
    /// Set by OnRequestIOSPermissionResult; both permission waits yield until it turns true.
    /// </summary>
    private bool mPermissionCheckFinished;

    private bool mPermissionAllowed;

    public void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    public override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
        // While GetBusy() is true only the state manager is advanced, so queued login steps wait
        // until the dialog is idle.
        if (GetBusy())
        {
            mState.Update();
            return;
        }

        switch (mState.GetStatus())
        {
            case STATE.MAIN:
                break;
            case STATE.WAIT:
                break;
            case STATE.NETWORK_LOGIN00:
                {
                    // Switching to WAIT first keeps the next frame from starting a second login
                    // while this one is pending.
                    mState.Change(STATE.WAIT);
                    BIJSNS sns = mSNS;
                    sns.Login(delegate (BIJSNS.Response res, object userdata)
                    {
                        if (res != null && res.result == 0)
                        {
                            mState.Change(STATE.NETWORK_LOGIN01);
                        }
                        else
                        {
                            // After a failed login, the stored account info for this network is
                            // replaced with an empty ID and name. It is saved if UpdateOptions
                            // reports a change, and the error dialog is shown.
                            if (GameMain.UpdateOptions(sns, string.Empty, string.Empty))
                            {
                                mGame.SaveOptions();
                            }

                            SNSError(sns);
                        }
                    }, null);
                }
                break;
            case STATE.NETWORK_LOGIN01:
                {
                    mState.Change(STATE.WAIT);
                    BIJSNS sns = mSNS;
                    // Fetches the user's ID and name. Whether this succeeds, fails or throws, the
                    // upload is attempted afterwards through DoSNS.
                    sns.GetUserInfo(null, delegate (BIJSNS.Response res, object userdata)
                    {
                        try
                        {
                            if (res != null && res.result == 0)
                            {
                                IBIJSNSUser info = res.detail as IBIJSNSUser;
                                if (GameMain.UpdateOptions(sns, info.ID, info.Name))
                                {
                                    mGame.SaveOptions();
                                }

                                mGame.mPlayer.Data.LastGetSocialTime = DateTimeUtil.UnitLocalTimeEpoch;
                                mGame.mPlayer.Data.LastGetFriendTime = DateTimeUtil.UnitLocalTimeEpoch;
                            }
                        }
                        catch (Exception)
                        {
                            // エラー処理が面倒なんでキャッチして何もしないことにする。
                        }
                        DoSNS(sns);
                    }, null);
                }
                break;
            default:
                break;
        }

        mState.Update();
    }

    /// <summary>
    /// Hangs a tiled 20x32 chain sprite from topPos by its top pivot and places the charm image 30
    /// units below it, both under the background at mBaseDepth + 2. topPos is a copy, so the +=
    /// does not affect the caller.
    /// </summary>
    private void CreateCharm(Vector3 topPos, string charmImage, JALTAROImage atlas)
    {
        UISprite sp = Util.CreateSprite("Chain", mBackground.gameObject, atlas);
        Util.SetSpriteInfo(sp, "instruction_accessory00", mBaseDepth + 2, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
        sp.pivot = UIWidget.Pivot.Top;
        sp.type = UIBasicSprite.Type.Tiled;
        sp.SetDimensions(20, 32);
        sp.transform.localPosition = topPos;

        sp = Util.CreateSprite("Charm", mBackground.gameObject, atlas);
        Util.SetSpriteInfo(sp, charmImage, mBaseDepth + 2, topPos += new Vector3(0, -30), Vector3.one, false, UIWidget.Pivot.Center);
    }

    /// <summary>
    /// Builds every widget once. Most positions set here are provisional: the closing SetLayout
    /// call repositions the background, texture, title bars, close button and share buttons for the
    /// current orientation.
    /// </summary>
    public override void BuildDialog()
    {
        JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
        UIFont font = GameMain.LoadFont();

        //いろいろと初期化
        Vector2 t_screen = Util.LogScreenSize();
        float t_y = 0;
        float title_y = 0;
        float t_baseline = t_screen.y / 2f;

        mLandscapeScaleValue = 1f;
        if (Util.IsWideScreen())
        {
            // On wide screens the top of the screen from UIChildAnchor replaces half the logical
            // height as the baseline.
            t_baseline = UIChildAnchor.CalculateLocalPos(mGame.mRoot.manualHeight, mGame.mRoot.manualWidth, UIAnchor.Side.Top, Util.ScreenOrientation).y;
            float aspect = 0;
            // aspect is always the short side divided by the long side, so it is at most 1 in
            // either orientation.
            if (Screen.width > Screen.height)
            {
                aspect = (float)Screen.height / (float)Screen.width;
            }
            else
            {
                aspect = (float)Screen.width / (float)Screen.height;
            }

            float aspectMax = 0.5625f;   // 16:9
            float aspectMin = 0.4617052f;

            // Maps aspect linearly onto 0.85..1. At 0.5625 the value is 1, at 0.4617052 it is 1 -
            // 0.15 = 0.85, and halfway between them it is 0.925. Aspects wider than 16:9 give
            // values above 1.
            mLandscapeScaleValue = 1 - ((aspectMax - aspect) / (aspectMax - aspectMin) * 0.15f);
        }

        SetJellyTargetScale(1f);

        string txt = Localization.Get("ScreenShot_Title");

        // <<<<<<<<<<UIBG
        UISprite sp = Util.CreateSprite("BackGround", gameObject, atlas);
        Util.SetSpriteInfo(sp, "bg00", mBaseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
        sp.type = UIBasicSprite.Type.Tiled;
        sp.SetDimensions(1386, 1386);

        // 背景
        string image = II_BACKGROUND;
        sp = Util.CreateSprite("Background", gameObject, atlas);
        Util.SetSpriteInfo(sp, image, mBaseDepth + 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
        sp.type = UIBasicSprite.Type.Advanced;
        sp.fillDirection = UIBasicSprite.FillDirection.Radial360;
        sp.SetDimensions((int)t_screen.x, (int)t_screen.y);
        mBackground = sp;

        sp.centerType = UIBasicSprite.AdvancedType.Tiled;
        sp.leftType = UIBasicSprite.AdvancedType.Tiled;
        sp.topType = UIBasicSprite.AdvancedType.Tiled;
        sp.rightType = UIBasicSprite.AdvancedType.Tiled;
        sp.bottomType = UIBasicSprite.AdvancedType.Tiled;

        mTitleBarR = Util.CreateSprite("StatusR", gameObject, atlas);
        Util.SetSpriteInfo(mTitleBarR, "menubar_frame", mBaseDepth + 2, new Vector3(-2, t_baseline + 45f, 0), new Vector3(1, -1, 1), false, UIWidget.Pivot.BottomLeft);
        mTitleBarL = Util.CreateSprite("StatusL", gameObject, atlas);
        Util.SetSpriteInfo(mTitleBarL, "menubar_frame", mBaseDepth + 2, new Vector3(2, t_baseline + 45f, 0), new Vector3(-1, -1, 1), false, UIWidget.Pivot.BottomLeft);

        // タイトル
        UILabel lb = Util.CreateLabel("Title", mTitleBarR.gameObject, font);
        Util.SetLabelInfo(lb, string.Empty, mBaseDepth + 3, Vector3.zero, 38, 0, 0, UIWidget.Pivot.Center);
        Util.SetLabelText(lb, txt);
        lb.gameObject.transform.localPosition = new Vector3(2, -201, 0);
        DialogBase.SetDialogLabelEffect(lb);
        lb.color = Color.white;
        lb.overflowMethod = UILabel.Overflow.ShrinkContent;
        lb.SetDimensions(370, 38);
        lb.fontSize = 38;
        mTitle = lb;

        // calc picture full scale
        Texture2D screen_image = new Texture2D(0, 0, TextureFormat.ARGB32, false);
        using (JALTAROBinaryReader reader = new JALTAROFileBinaryReader(Path))
        {
            screen_image.LoadImage(reader.ReadAll());
        }

        float full_w = screen_image.width;
        float full_h = screen_image.height;
        float sw = 446f;
        float sh = 446f;
        // Fits the image inside 446x446 while keeping its aspect. For a 1080x1920 shot the two
        // ratios are 0.413 and 0.232; the smaller wins, giving about 251x446.
        float max_ratio = Mathf.Min(sw / full_w, sh / full_h);
        float new_w = full_w * max_ratio;
        float new_h = full_h * max_ratio;
        // With title_y at 0, this places the image 70 below its own half height, e.g. -293 for a
        // 446-high image; SetLayout later overrides the position.
        t_y -= title_y / 2f + new_h / 2f + 70f;
        mTex = Util.CreateGameObject("ScreenShot", gameObject).AddComponent<UITexture>();
        mTex.pivot = UIWidget.Pivot.Center;
        mTex.depth = mBaseDepth + 6;
        mTex.mainTexture = screen_image;
        mTex.transform.localPosition = new Vector3(0, t_y, 0);
        // Here the scale carries the fitted size. In portrait and landscape, SetLayout replaces it
        // with a unit or landscape scale and moves the size into the widget dimensions, so the
        // frame sprites parented below keep their own sizes.
        mTex.transform.localScale = new Vector3(new_w, new_h, 1);
        mTexScale = new Vector2(new_w, new_h);

        sp = Util.CreateSprite("MainBoard", mTex.gameObject, atlas);
        Util.SetSpriteInfo(sp, "instruction_panel12", mBaseDepth + 4, new Vector3(0, 0, 0), Vector3.one, false, UIWidget.Pivot.Center);
        sp.SetDimensions(500, 480);
        sp.type = UIBasicSprite.Type.Sliced;

        UISprite sp2 = Util.CreateSprite("BoosterBoardIn", mTex.gameObject, atlas);
        Util.SetSpriteInfo(sp2, "instruction_panel14", mBaseDepth + 5, new Vector3(0, 0, 0), Vector3.one, false, UIWidget.Pivot.Center);
        sp2.SetDimensions(490, 470);
        sp2.type = UIBasicSprite.Type.Sliced;

        // charm
        sp = Util.CreateSprite("Accessory9Top", mTex.gameObject, atlas);
        Util.SetSpriteInfo(sp, "instruction_accessory09", mBaseDepth + 3, new Vector3(0, 250, 0), Vector3.one, false, UIWidget.Pivot.Center);
        sp = Util.CreateSprite("Accessory9Down", mTex.gameObject, atlas);
        Util.SetSpriteInfo(sp, "instruction_accessory09", mBaseDepth + 3, new Vector3(0, -250, 0), Vector3.one, false, UIWidget.Pivot.Center);
        sp.transform.localRotation = Quaternion.Euler(0, 0, 180);

        txt = string.Format(Localization.Get("ScreenShot_Desc"));
        lb = Util.CreateLabel("Desc", gameObject, font);
        Util.SetLabelInfo(lb, txt, mBaseDepth + 3, new Vector3(0, -70, 0), 28, 0, 0, UIWidget.Pivot.Center);
        DialogBase.SetDialogLabelEffect(lb);

        // おすそ分けのボタン
        mButtons.Clear();
        mButtonsPos.Clear();
        mButtonsLabelPos.Clear();
        int c = 0;
        Vector3 t_gap = Vector3.zero;
        // Candidate networks in display order. Each is kept only if the Screenshot flag, the
        // service itself and its operation 9 are all enabled.
        SNS[] snses = new SNS[]{
            SNS.Facebook,
            SNS.GooglePlus,
            SNS.GameCenter,
            SNS.LINE,
            SNS.Twitter,
            SNS.Instagram,
            SNS.Mail
        };

        Dictionary<SNS, bool> snsEnables = new Dictionary<SNS, bool>();

        int snsCount = 0;
        foreach (SNS sns2 in snses)
        {
            bool screenshot = GameMain.IsSNSFunctionEnabled(SNS_FLAG.Screenshot, sns2)
                && SocialManager.Instance[sns2].IsEnabled()
                && SocialManager.Instance[sns2].IsOpEnabled(9/*ScreenShot*/);

            switch (sns2)
            {
                case SNS.Facebook:
                    {
                        screenshot = true && screenshot;
                        break;
                    }

                case SNS.GooglePlus:
                    {
                        screenshot = true && screenshot;
                        break;
                    }

                case SNS.Twitter:
                    {
                        screenshot = true && screenshot;
                        break;
                    }

                case SNS.Instagram:
                    {
                        screenshot = true && screenshot;
                        break;
                    }
            }

            // snsEnables records every candidate, enabled or not, while snsCount counts only the
            // enabled ones.
            snsEnables[sns2] = screenshot;

            if (screenshot)
            {
                snsCount++;
            }
        }

        float snsY = -180;
        float snsS = -160;
        float snsLabelS = -70;
        int columnLimit = 3;
        float baseX = -150;
        float gapX = 150;
        float offsetX = 0;
        // Disabled networks, and GameCenter (which has no icon case below), are skipped without
        // taking a grid slot.
        foreach (KeyValuePair<SNS, bool> snsEnable in snsEnables)
        {
            SNS sns = snsEnable.Key;
            if (!snsEnable.Value)
            {
                continue;
            }

            string buttonFileName;
            switch (sns)
            {
                case SNS.Facebook:
                    {
                        buttonFileName = "icon_sns00";
                        break;
                    }

                case SNS.GooglePlus:
                    {
                        buttonFileName = "icon_sns05";
                        break;
                    }

                case SNS.LINE:
                    {
                        buttonFileName = "icon_sns02";
                        break;
                    }

                case SNS.Twitter:
                    {
                        buttonFileName = "icon_sns03";
                        break;
                    }

                case SNS.Instagram:
                    {
                        buttonFileName = "icon_sns01";
                        break;
                    }

                case SNS.Mail:
                    {
                        buttonFileName = "icon_sns04";
                        break;
                    }

                default:
                    continue;
            }

            // Portrait grid with three per row. Slot c gives rowCount = c % 3 and columnCount = c
            // / 3, so x = -150 + 150*rowCount and y = -180 - 160*columnCount; slot 4 lands at (0,
            // -340). offsetX is 0, so the last-row term adds nothing.
            int rowCount = c % columnLimit;
            int columnCount = c / columnLimit;
            t_gap.x = baseX + rowCount * gapX + (columnCount == snsCount / columnLimit ? offsetX : 0f);
            t_gap.y = snsY + columnCount * snsS;

            c++;
            // Create one Sns
            UIButton btn = Util.CreateJellyImageButton(string.Empty + sns + "Button", gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
            Util.SetImageButtonInfo(btn, buttonFileName, buttonFileName, buttonFileName, mBaseDepth + 3, t_gap, Vector3.one);
            Util.AddImageButtonMessage(btn, this, "OnSNSButtonPushed", UIButtonMessage.Trigger.OnClick);

            mButtons[btn.gameObject] = sns;
            // Stores the slot relative to (baseX, snsY); slot 4 becomes (150, -160).
            mButtonsPos[btn.gameObject] = new Vector3(t_gap.x - baseX, t_gap.y - snsY, 0);
            t_gap.y += snsLabelS;
            // Each label's text comes from the localization key "ScreenShot_By_" plus the network
            // name.
            txt = string.Format(Localization.Get("ScreenShot_By_" + sns));
            lb = Util.CreateLabel(string.Empty + sns + "Label", btn.gameObject, font);
            Util.SetLabelInfo(lb, txt, mBaseDepth + 3, new Vector3(0, -70, 0), 16, 0, 0, UIWidget.Pivot.Center);
            lb.color = Def.DEFAULT_MESSAGE_COLOR;
            lb.overflowMethod = UILabel.Overflow.ResizeHeight;
            lb.SetDimensions(100, 32);
        }

        // Close button
        t_y = -490f;
        mButton = Util.CreateJellyImageButton("CloseButton", gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
        Util.SetImageButtonInfo(mButton, "button_back", "button_back", "button_back", mBaseDepth + 4, new Vector3(0, t_y, 0), Vector3.one);
        Util.AddImageButtonMessage(mButton, this, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
        BoxCollider bc = gameObject.AddComponent<BoxCollider>();
        bc.center = new Vector3(0, 0, 0);
        bc.size = new Vector3(t_screen.x, t_screen.y, 1f);
        // Applies the orientation layout once all widgets exist. SetLayout dereferences mTex,
        // mBackground, mButton and the title bars, so it must run last.
        SetLayout(Util.ScreenOrientation);
    }

    /// <summary>
    /// Re-layout is skipped while GetBusy() is true.
    /// </summary>
    public override void OnScreenChanged(ScreenOrientation o)
    {
        if (!GetBusy())
        {
            SetLayout(o);
        }
    }

    /// <summary>
    /// Portrait and landscape each set the background size, the texture position and scale, the
    /// close button offset and the SNS start point. Other orientations leave those widgets
    /// untouched and pass (0, 0, 1), which sends LayoutSNSButtons to its two-column grid.
    /// </summary>
    private void SetLayout(ScreenOrientation o)
    {
        UISprite sp;
        Vector2 t_screen = Util.LogScreenSize();
        float snsX = 0f;
        float snsY = 0f;
        float snsLayoutScaling = 1.0f;
        float baseline = t_screen.y / 2f;
        float closeButtonTop = -t_screen.y / 2f;
        float closeButtonLeft = -t_screen.x / 2f;
        if (Util.IsWideScreen())
        {
            // On wide screens, the top-left and bottom anchors from UIChildAnchor replace the
            // half-screen defaults for the title baseline and the close button corner.
            Vector2 basePoint = UIChildAnchor.CalculateLocalPos(mGame.mRoot.manualHeight, mGame.mRoot.manualWidth, UIAnchor.Side.TopLeft, o);
            Vector2 closeButtonBasePoint = UIChildAnchor.CalculateLocalPos(mGame.mRoot.manualHeight, mGame.mRoot.manualWidth, UIAnchor.Side.Bottom, o);
            baseline = basePoint.y;
            closeButtonTop = closeButtonBasePoint.y;
            closeButtonLeft = basePoint.x;
        }

        // mTex.mainTexture.width height
        float full_w = mTex.mainTexture.width;
        float full_h = mTex.mainTexture.height;
        float sw = 446f;
        float sh = 446f;
        float max_ratio = Mathf.Min(sw / full_w, sh / full_h);
        // バックボードとか。platformで微調整したいのはここ
        if (o == ScreenOrientation.Portrait || o == ScreenOrientation.PortraitUpsideDown)
        {
            sp = mBackground;
            sp.SetDimensions(620, 920);
            sp.transform.localPosition = new Vector3(0, 0);

            // TextureはBガジェとか入るんであんまり動かさない感じで
            mTex.transform.localPosition = new Vector3(0, 170, 0);
            mTex.transform.SetLocalScale(1, 1, 1);
            mTex.SetDimensions((int)mTexScale.x, (int)mTexScale.y);
            mButton.transform.localPosition = new Vector3(closeButtonLeft + 55, closeButtonTop + 55, 0);
            snsY = -180f;
            snsX = -150f;
        }
        else if (o == (ScreenOrientation.LandscapeLeft) || o == ScreenOrientation.LandscapeRight)
        {
            sp = mBackground;
            // For example, with a landscape scale of 0.85 the background becomes 782x472 and the
            // texture moves to x = -144.5.
            sp.SetDimensions((int)(920 * mLandscapeScaleValue), (int)(556 * mLandscapeScaleValue));
            sp.transform.localPosition = new Vector3(0, -15);
            mTex.transform.localPosition = new Vector3(-170 * mLandscapeScaleValue, -15, 0);
            mTex.transform.SetLocalScale(mLandscapeScaleValue, mLandscapeScaleValue, 1);
            mTex.SetDimensions((int)mTexScale.x, (int)mTexScale.y);
            mButton.transform.localPosition = new Vector3(closeButtonLeft + 60, closeButtonTop + 76, 0);
            snsY = 180f;
            snsX = 150f;
            snsLayoutScaling = mLandscapeScaleValue;
        }

        // In every orientation the title bars sit 168 above the baseline, mirrored left and right
        // by the -1 x scale set in BuildDialog.
        mTitleBarR.gameObject.transform.localPosition = new Vector3(-2, baseline + 45f + 123f, 0);
        mTitleBarL.gameObject.transform.localPosition = new Vector3(2, baseline + 45f + 123f, 0);
        LayoutSNSButtons(snsX, snsY, snsLayoutScaling);
    }

    /// <summary>
    /// A negative start_x (portrait, -150) rebuilds the three-column grid from the stored offsets:
    /// (-150, -180) plus (150, -160) restores slot 4 at (0, -340). Otherwise the start values are
    /// not used, and buttons fill a two-column grid in mButtonsPos order at (200,160), (355,160),
    /// (200,5), (355,5) and so on, each multiplied by scaling; with 0.85 the first lands at
    /// (170,136).
    /// </summary>
    private void LayoutSNSButtons(float start_x, float start_y, float scaling)
    {
        int rowCount = 0;
        int columnCount = 0;
        foreach (KeyValuePair<GameObject, Vector3> buttonPos in mButtonsPos)
        {
            GameObject button = buttonPos.Key;
            Vector3 basePos = buttonPos.Value;
            // Destroyed buttons are skipped without using a grid slot.
            if (button == null)
            {
                continue;
            }

            float baseZ = button.transform.localPosition.z;
            if (start_x < 0)
            {
                button.transform.localPosition = new Vector3(start_x + basePos.x, start_y + basePos.y, baseZ);
            }
            else
            {
                button.transform.localPosition = new Vector3((200 + rowCount * 155) * scaling, (160 + columnCount * -155) * scaling, baseZ);
                rowCount++;
                if (rowCount == 2)
                {
                    columnCount++;
                }

                rowCount %= 2;
            }
        }
    }

    /// <summary>
    /// Does nothing unless the dialog is idle and in MAIN, the object is a share button and the
    /// service exists. Twitter and Facebook first save the screenshot to the photo album; other
    /// networks upload straight away.
    /// </summary>
    public void OnSNSButtonPushed(GameObject go)
    {
        if (GetBusy())
        {
            return;
        }

        if (mState.GetStatus() != STATE.MAIN)
        {
            return;
        }

        SNS sns = SNS.None;
        if (!mButtons.TryGetValue(go, out sns))
        {
            return;
        }

        BIJSNS s = SocialManager.Instance[sns];
        if (s == null)
        {
            return;
        }

        bool b_imageSave = false;
        if (sns == SNS.Twitter || sns == SNS.Facebook)
        {
            b_imageSave = true;
        }

        if (b_imageSave)
        {
            PushSaveImage(delegate ()
            {
                // 画像保存に成功したのでそのまま投稿シーケンスへ
                mSNSCallCount = 0;
                DoSNS(s);
            },
                   delegate ()
            {
                // 画像を保存できなかった。権限が無い or メモリ不足 が主な原因とみられる
                // やむなく状態を戻す
                JALTAROLog.E("image save filed");
                mSNSCallCount = 0;
                // On save failure the state drops to WAIT, so the buttons stay locked until the OK
                // dialog is closed, which returns to MAIN.
                mState.Reset(STATE.WAIT, false);
                ConfirmDialog d = Util.CreateGameObject("ConfirmDialog", gameObject).AddComponent<ConfirmDialog>();
                string t = string.Format(Localization.Get("ScreenShotError_Desc"));
                d.Init(Localization.Get("ScreenShotError_Title"), t, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true, true);

                d.SetClosedCallback(delegate (ConfirmDialog.SELECT_ITEM a)
                {
                    mState.Change(STATE.MAIN);
                });
            });
        }
        else
        {
            mSNSCallCount = 0;
            DoSNS(s);
        }
    }

    private IBIJSNSPostData GetPostData(BIJSNS _sns)
    {
        BIJSNSPostData post = new BIJSNSPostData();
        // When Constants.POST_URL is set, a newline is prefixed so the link starts on its own
        // line; otherwise postUrl is empty.
        string postUrl = string.IsNullOrEmpty(Constants.POST_URL) ? string.Empty : ("\n" + Constants.POST_URL);
        string titlePostCode = Constants.POST_CODE;
        string fbName = mGame.mOptions.FbName;
        string userID = string.Empty;
        string screenShotPath = Path;

        string text_FileName = "SnoopyDrops.png";
        switch (_sns.Kind)
        {
            case SNS.Facebook:
                {
                    post.ImageURL = "file://" + screenShotPath;
                    post.Title = string.Format(Localization.Get("ScreenShot_Contents_Title"));
                    post.Message = string.Format(Localization.Get("ScreenShot_Contents_Desc"), "", titlePostCode, fbName, userID);
                    // Facebook's LinkURL is the raw POST_URL, without the newline prefix used for
                    // GooglePlus and the default case.
                    post.LinkURL = Constants.POST_URL;
                    post.FileName = text_FileName;
                    break;
                }

            case SNS.GooglePlus:
                {
                    post.ImageURL = "file://" + screenShotPath;
                    post.Title = string.Format(Localization.Get("ScreenShot_Contents_Title"));
                    post.Message = string.Format(Localization.Get("ScreenShot_Contents_Desc"), "", titlePostCode, fbName, userID);
                    post.LinkURL = postUrl;
                    post.FileName = text_FileName;
                    break;
                }

            case SNS.Twitter:
                {
                    post.ImageURL = screenShotPath;
                    post.Title = string.Format(Localization.Get("ScreenShot_Contents_Title"));
                    post.Message = string.Format(Localization.Get("ScreenShot_Contents_Desc"), "", titlePostCode, fbName, userID);
                    post.FileName = text_FileName;
                    break;
                }

            default:
                {
                    post.ImageURL = screenShotPath;
                    post.Title = string.Format(Localization.Get("ScreenShot_Contents_Title"));
                    post.Message = string.Format(Localization.Get("ScreenShot_Contents_Desc"), postUrl, titlePostCode, fbName, userID);
                    post.LinkURL = postUrl;
                    post.FileName = text_FileName;
                    break;
                }
        }

        return post;
    }

    /// <summary>
    /// Locks the dialog in WAIT, remembers the network in mSNS and starts the upload. On success,
    /// SNSSuccess closes the dialog. On failure, Facebook and Twitter open their external post page
    /// and are then handled as a success, while other networks show the error dialog. An exception
    /// thrown while starting the upload returns the state to MAIN.
    /// </summary>
    private void DoSNS(BIJSNS _sns)
    {
        ++mSNSCallCount;
        try
        {
            mState.Reset(STATE.WAIT, true);
            mSNS = _sns;

            IBIJSNSPostData post = GetPostData(_sns);
            _sns.UploadImage(post, delegate (BIJSNS.Response _res, object _userdata)
                 {
                     if (_res != null && _res.result == 0)
                     {
                         if (SNSSuccess(_sns))
                         {
                             return;
                         }
                     }
                     else
                     {
                         switch (_sns.Kind)
                         {
                             case SNS.Facebook:
                                 {
                                     Application.OpenURL(mGame.GameProfile.FacebookExternalPostURL);
                                     if (SNSSuccess(_sns))
                                     {
                                         return;
                                     }

                                     break;
                                 }

                             case SNS.Twitter:
                                 {
                                     Application.OpenURL(mGame.GameProfile.TwitterExternalPostURL);
                                     if (SNSSuccess(_sns))
                                     {
                                         return;
                                     }

                                     break;
                                 }

                             default:
                                 {
                                     if (SNSError(_sns))
                                     {
                                         return;
                                     }

                                     break;
                                 }
                         }
                     }
                     mState.Change(STATE.MAIN);
                 }, null);
        }
        catch (Exception)
        {
            mState.Change(STATE.MAIN);
        }
    }

    /// <summary>
    /// Records the friend-post achievement and closes this dialog directly. No confirm dialog is
    /// shown; the close handler is called with POSITIVE instead.
    /// </summary>
    private bool SNSSuccess(BIJSNS _sns)
    {
        mState.Reset(STATE.WAIT, true);
        mGame.AchievementFriendPost(true);
        OnSNSSuccessDialogClosed(ConfirmDialog.SELECT_ITEM.POSITIVE);
        return true;
    }

    void OnSNSSuccessDialogClosed(ConfirmDialog.SELECT_ITEM item)
    {
        mConfirmDialog = null;
        Close();
    }

    /// <summary>
    /// Opens a close-only error dialog under this dialog's parent, 70 depth levels higher, with the
    /// network name taken from the "SNS_" + Kind key. The state stays WAIT until that dialog is
    /// closed.
    /// </summary>
    private bool SNSError(BIJSNS _sns)
    {
        mState.Reset(STATE.WAIT, true);
        GameObject parent = transform.parent.gameObject;
        mConfirmDialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();
        string text = string.Format(Localization.Get("ScreenShot_Error_Desc"), Localization.Get("SNS_" + _sns.Kind));
        mConfirmDialog.Init(Localization.Get("ScreenShot_Error_Title"), text, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true, true);
        mConfirmDialog.SetClosedCallback(OnSNSErrorDialogClosed);
        mConfirmDialog.SetBaseDepth(mBaseDepth + 70);
        return true;
    }

    void OnSNSErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
    {
        mConfirmDialog = null;
        mState.Change(STATE.MAIN);
    }

    public override void OnOpenFinished()
    {
    }

    /// <summary>
    /// Cleanup runs as a coroutine because it waits a frame and then waits for the asset unload.
    /// </summary>
    public override void OnCloseFinished()
    {
        StartCoroutine(Closing());
    }

    /// <summary>
    /// Closes any error dialog and waits one frame. It then destroys the screenshot texture created
    /// in BuildDialog, since runtime textures are not freed by the garbage collector. Unused assets
    /// are unloaded, and only then does the closed callback run.
    /// </summary>
    IEnumerator Closing()
    {
        if (mConfirmDialog != null)
        {
            mConfirmDialog.Close();
        }

        yield return 0;
        Texture t = null;
        if (mTex != null)
        {
            if (mTex.mainTexture != null)
            {
                t = mTex.mainTexture;
                Destroy(mTex.mainTexture);
                mTex.mainTexture = null;
            }
        }

        yield return Resources.UnloadUnusedAssets();

        if (mCallback != null)
        {
            mCallback();
        }
    }

    /// <summary>
    /// Also closes any open error dialog before the base close runs.
    /// </summary>
    public override void Close()
    {
        if (mConfirmDialog != null)
        {
            mConfirmDialog.Close();
        }

        base.Close();
    }

    /// <summary>
    /// The back key acts like the close button, with the same busy and MAIN checks.
    /// </summary>
    public override void OnBackKeyPress()
    {
        OnCancelPushed(null);
    }

    public void OnCancelPushed(GameObject go)
    {
        if (GetBusy())
        {
            return;
        }

        if (mState.GetStatus() != STATE.MAIN)
        {
            return;
        }

        mGame.PlaySe("SE_NEGATIVE", -1);
        Close();
    }

    public void SetClosedCallback(OnDialogClosed callback)
    {
        mCallback = callback;
    }

    /// <summary>
    /// A request made while a save is running is dropped without calling either callback. The photo
    /// permission is checked first, and a denial calls _failCallback without attempting the save.
    /// </summary>
    public void PushSaveImage(Action _finishCallback, Action _failCallback)
    {
        if (isImageSave)
        {
            return;
        }

        StartCoroutine(CheckIOSPermission(() => {
            StartCoroutine(SaveImage(_finishCallback, _failCallback));
        }, () => {
            _failCallback();
        }));
    }

    /// <summary>
    /// 画像を保存する
    /// </summary>
    public IEnumerator SaveImage(Action _finishCallback, Action _failCallback, bool _dialogwait = false)
    {
        // Flags are reset before the native call so that a result left over from an earlier save
        // cannot end the wait early.
        isImageSaveFinish = false;
        isImageSaveError = false;
        isImageSave = true;

        imageUrl = Path;
        // The native save reports back by calling SaveImageResult on this gameObject. If the
        // request is refused, it is treated as an error without waiting.
        if(!JALTAROUnity.writeToPhotoAlbumAsync(imageUrl, gameObject, "SaveImageResult"))
        {
            //非同期呼び出しでもfalseというのはたぶん起動直後とかの内部的な理由でエラーになったと思っていいはず
            isImageSaveError = true;
        }
        else
        {
            // Polls once per frame until SaveImageResult marks the save as finished.
            while(true)
            {
                if(isImageSaveFinish) {break;}
                yield return (0);
            }
        }

        // After an error, the photo permission is queried again, and both outcomes end in
        // _failCallback. isImageSave is cleared on every path so that a later push can retry.
        if (isImageSaveError)
        {
            mPermissionCheckFinished = false;
            mPermissionAllowed = false;
            JALTAROUnity.checkPermissionPhoto(gameObject, "OnRequestIOSPermissionResult");
            while(!mPermissionCheckFinished)
            {
                yield return null;
            }
            if(!mPermissionAllowed)
            {
                isImageSave = false;
                if(_failCallback != null)
                {
                    _failCallback();
                }
            }
            else
            {
                isImageSave = false;
                if(_failCallback != null)
                {
                    _failCallback();
                }
            }
        }
        else
        {
            isImageSave = false;
            if(_finishCallback != null)
            {
                _finishCallback();
            }
        }
    }
    /// <summary>
    /// Native callback for the save: an empty or null message means success, and any other text is
    /// the error, which is logged.
    /// </summary>
    public void SaveImageResult(string message)
    {
        isImageSaveFinish = true;
        if (string.IsNullOrEmpty(message))
        {
            isImageSaveError = false;
        }
        else
        {
            isImageSaveError = true;
            Debug.LogError("ScreenShotStart : メッセージ開始\n" + message + "\nメッセージここまで");
        } 
    }
    /// <summary>
    /// Resets the result flags, asks the native layer about photo access and yields each frame
    /// until OnRequestIOSPermissionResult answers. It then calls the matching one of the two
    /// callbacks if that callback is not null.
    /// </summary>
    private IEnumerator CheckIOSPermission(Action _OkCallback, Action _failedCallback)
    {
        mPermissionCheckFinished = false;
        mPermissionAllowed = false;
        JALTAROUnity.checkPermissionPhoto(gameObject, "OnRequestIOSPermissionResult");
        while(!mPermissionCheckFinished)
        {
            yield return null;
        }
        if(mPermissionAllowed)
        {
            if(_OkCallback != null)
            {
                _OkCallback();
            }
        }
        else
        {
            if(_failedCallback != null)
            {
                _failedCallback();
            }
        }
    }
    /// <summary>
    /// Only the exact string "true" counts as granted; anything else, including null, is a denial.
    /// The finished flag is set last, so the waiting coroutines read the final value.
    /// </summary>
    public void OnRequestIOSPermissionResult(string result)
    {
        if(result == "true") { mPermissionAllowed = true; }
        else { mPermissionAllowed = false; }
        mPermissionCheckFinished = true;
    }
}
