/*
 * Shows the characters obtained from an adv gacha draw as a grid of icons with a next button, and
 * reports back when it closes. Make builds the component and stores the character list and the
 * result info list, which are read by the same index, so the info list must be at least as long as
 * the character list. BuildResource waits for every character's icon atlas before BuildDialog lays
 * out at most twelve icons, four per row over three rows. The state starts in INIT and moves to
 * MAIN on the first Update that is not busy. The next button, the back key and icon clicks act
 * only in MAIN, and each switches to WAIT so that later presses are ignored. When closing
 * finishes, the closed callback runs, the object is destroyed and the character icon atlases are
 * released.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdvGachaResultDialog : DialogBase
{
    public enum SELECT_ITEM : int
    {
        NEXT	= 0,
    }

    public enum STATE : int
    {
        INIT = 0,
        MAIN,
        WAIT,
    }


    public delegate void OnDialogClosed(AdvGachaResultDialog.SELECT_ITEM i);
    public delegate void OnClickCallback(AdvIconInstance _icon);


    List<AdvCharacter> mCharacterList;
    List<SubGameStateAdvGacha.ResultInfo> mInfoList;

    AdvGachaResultDialog.SELECT_ITEM mSelectItem = AdvGachaResultDialog.SELECT_ITEM.NEXT;
    ConnectAuthParam.OnUserTransferedHandler mAuthErrorCallback = null;
    OnDialogClosed mCallback = null;
    protected OnClickCallback mOnClickCallback = null;

    protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);
    public STATE StateStatus = STATE.INIT;
    public STATE OverwriteState = STATE.WAIT;
    private STATE mPrevStateError = STATE.MAIN;

    DIALOG_SIZE mDialogSize = DIALOG_SIZE.LARGE;


    private bool mHide = false;
    private float mTime = 0.0f;
    public Vector3 mTgPosition = new Vector3(0, 0, 0);
    private int mPrice = 0;
    private int mContinueCount = 0;
    private UISprite mFilter = null;
    private UIButton mNextButton = null;
    private ConfirmDialog mErrorDialog = null;
    /// <summary>
    /// Creates the next button the first time only and afterwards just swaps its sprites, so
    /// calling it again never adds a second button; true selects the first sprite name and false
    /// selects the skip sprite, for all four button states.
    /// </summary>
    private void UpdateNextButton(bool _next)
    {
        string ButtonRes = _next ? "adv_btn_sort_aging" : "LC_button_skip";
        if(mNextButton == null)
        {
            JALTAROImage NewImage = ResourceManager.LoadImage("ADVHUD").Image;
            UIButton NewButton = Util.CreateJellyImageButton(" NextButton", this.gameObject, NewImage, Util.BUTTON_TYPE.NORMAL);
            Util.SetImageButtonInfo(NewButton, ButtonRes, ButtonRes, ButtonRes, mBaseDepth + 4, new Vector3(0, -mDialogFrame.height / 2 + 100), Vector3.one);
            Util.AddImageButtonMessage(NewButton, this, "OnNextPushed", UIButtonMessage.Trigger.OnClick);
            mNextButton = NewButton;
        }
        mNextButton.normalSprite = ButtonRes;
        mNextButton.hoverSprite = ButtonRes;
        mNextButton.pressedSprite = ButtonRes;
        mNextButton.disabledSprite = ButtonRes;
    }

    /// <summary>
    /// mHide makes OnNextPushed ignore presses while the dialog is slid 2000 units to the left.
    /// </summary>
    public void HideTween()
    {
        mHide = true;
        TweenUtil.MoveBy(gameObject, new Vector3(-2000, 0, 0), iTween.EaseType.easeInOutSine, iTween.LoopType.none, 0.5f);
    }
    /// <summary>
    /// Puts the state back to MAIN, so a dialog left in WAIT by an icon click accepts input again
    /// once it slides back to the origin.
    /// </summary>
    public void HideRetTween()
    {
        mState.Change(STATE.MAIN);
        TweenUtil.MoveTo(gameObject, new Vector3(0, 0, 0), iTween.EaseType.easeInOutSine, iTween.LoopType.none, 0.5f);
        mHide = false;
    }

    /// <summary>
    /// The frame size depends on the list length: one character uses LARGE and any other count uses
    /// XLARGE_M, so a null character list throws here.
    /// </summary>
    public static AdvGachaResultDialog Make(GameObject _parent, string _objname, List<AdvCharacter> _charlist, List<SubGameStateAdvGacha.ResultInfo> _infolist, Vector3 _pos, int _depth)
    {
        GameObject go = Util.CreateGameObject(_objname, _parent);
        AdvGachaResultDialog dialog = go.AddComponent<AdvGachaResultDialog>();
        dialog.mCharacterList = _charlist;
        dialog.mInfoList = _infolist;
        dialog.mTgPosition = _pos;
        dialog.mBaseDepth = _depth;
        dialog.mDialogSize = (dialog.mCharacterList.Count == 1) ? DIALOG_SIZE.LARGE : DIALOG_SIZE.XLARGE_M;
        return dialog;
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();

        // While busy, the status manager still updates but no state transition is taken.
        if (GetBusy() == true)
        {
            mState.Update();
            return;
        }

        StateStatus = mState.GetStatus();
        switch (StateStatus)
        {
            case STATE.INIT:
            {
                mState.Change(STATE.MAIN);
                break;
            }

            case STATE.MAIN:
            {
                break;
            }

            case STATE.WAIT:
            {
                break;
            }
        }

        mState.Update();
    }

    public override void Awake()
    {
        mJellyflg = Def.DIALOG_PRODUCT.NONE;
        mJellyDialogOpenSpeed = 0.3f;
        mJellyDialogCloseSpeed = 0.25f;
        mParticleFeather = false;

        mPrice = 3;

        base.Awake();
    }

    public override IEnumerator BuildResource()
    {
        List<ResourceInstance> resList = new List<ResourceInstance>();

        // Null characters request no atlas, so resList can be shorter than the character list.
        for (int i = 0; i < mCharacterList.Count; i++)
        {
            AdvCharacter chara = mCharacterList[i];
            if (chara == null)
            {
                continue;
            }

            resList.Add(mGame.AtlasManager_CharaIcon.LoadRequest(chara.Data.AtlasIdx));
        }

        // The coroutine finishes only after every requested atlas reports DONE, checked one at a
        // time in list order.
        for (int i = 0; i < resList.Count; i++)
        {
            while (resList[i].LoadState != ResourceInstance.LOADSTATE.DONE)
            {
                yield return null;
            }
        }
    }

    protected GameObject mCharacterIconsParentGO;
    private List<AdvIconInstance> mCharacterIcons = new List<AdvIconInstance>();
    public override void BuildDialog()
    {
        JALTAROImage InvImage = ResourceManager.LoadImage("HUD").Image;
        JALTAROImage NewImage = ResourceManager.LoadImage("ADVHUD").Image;
        UIFont atlasFont = GameMain.LoadFont();

        string TitleString = Localization.Get("AdvGacha_Rslt_Title00");
        InitDialogFrame(mDialogSize);
        InitDialogTitle(TitleString);

        // フィルタ部分がタッチできないように
        BoxCollider Collider = base.gameObject.GetComponent<BoxCollider>();
        Collider.size = new Vector3(3000, 3000, 1);

        int Depth = mBaseDepth;

        // Destroys the previous icon parent before making a new one, so building the dialog again
        // does not stack duplicate icons.
        if(mCharacterIconsParentGO != null)
        {
            GameMain.SafeDestroy(mCharacterIconsParentGO);
            mCharacterIconsParentGO = null;
        }
        mCharacterIconsParentGO = Util.CreateGameObject("CharacterIconsParentGO", mDialogFrame.gameObject);

        int iconCountH = 4;
        int iconCount = 0;
        int iconCountV = 3;
        int rowCount = 0;
        int iconCountInDialog = iconCountH *  iconCountV;
        int TabViewNumber = 0;

        // TabViewNumber is fixed at 0, so listIndex is 0 and only the first twelve characters are
        // shown.
        int listIndex = iconCountInDialog * TabViewNumber;
        float adjX_w = 140.0f;
        float adjY_h = -135.0f;
        // Centres four columns 140 apart: -(140 * 3) / 2 = -210, which gives x positions of -210,
        // -70, 70 and 210. offsetY keeps this -210 as the x value at the start of each row.
        float offsetX = -(adjX_w * (iconCountH - 1)) / 2.0f;
        float offsetY = offsetX;
        float MarginY = mDialogFrame.height / 2 - 130;

        // A single character is centred at x 0 and placed 30 units lower than the grid's first
        // row.
        if(mCharacterList.Count == 1)
        {
            offsetX = 0;
            MarginY = mDialogFrame.height / 2 - 160;
        }

        mCharacterIcons.Clear();
        for (int i = 0, j = iconCountInDialog; i < j; i++)
        {
            int listid = listIndex + i;
            if (mCharacterList.Count <= listid)
            {
                break;
            }

            AdvCharacter chara = mCharacterList[listid];
            SubGameStateAdvGacha.ResultInfo Info = mInfoList[listid];
            // A null character is skipped without taking a grid slot, because iconCount is not
            // advanced, so the icons after it move up into its place.
            if (chara == null)
            {
                continue;
            }

            var mixacive = false;
            if(Info.mixflag){ mixacive = false; }

            AdvIconInstance icon = AdvIconInstance.Make(mCharacterIconsParentGO.gameObject, "Icon" + i, chara, new Vector3(offsetX, MarginY, 0), Depth+2, true, mixacive, AdvIconInstance.DISPLAY_UNDER.NONE, true);
            // Newly obtained characters get a small NEW badge that pulses between normal size and
            // 1.1 times that size.
            if(Info.newflag)
            {
                UISprite Spr = Util.CreateSprite("NEW", icon.gameObject, NewImage);
                Util.SetSpriteInfo(Spr, "gsy_icon_new_small", Depth + 6, new Vector3(30, -60, 0), Vector3.one, false, UIWidget.Pivot.Center);
                TweenUtil.ScaleTo(Spr.gameObject, new Vector3(1.1f, 1.1f, 1.0f), iTween.EaseType.spring, iTween.LoopType.pingPong, 0.5f);

            }

            icon.SetCallbacks(null, OnClick_Icon, null, null);
            icon.mKind = AdvIconInstance.KIND.IN_CHARS_WINDOW;
            mCharacterIcons.Add(icon);

            offsetX += adjX_w;

            ++iconCount;
            // After the fourth icon in a row, x returns to -210 and y drops by 135; once the third
            // row fills, the loop stops even if more characters remain.
            if (iconCount >= iconCountH)
            {
                iconCount = 0;
                ++rowCount;
                if (rowCount >= iconCountV)
                {
                    break;
                }

                offsetX = offsetY;
                MarginY += adjY_h;
            }
        }

        //UI部品呼出し
        string str = "LC_button_next";

        UIButton dialogButtonNext = Util.CreateJellyImageButton(" NextButton", this.gameObject, NewImage, Util.BUTTON_TYPE.NORMAL);
        Util.SetImageButtonInfo(dialogButtonNext, str, str, str, mBaseDepth + 1, new Vector3(0, -mDialogFrame.height / 2 + 70, 0), Vector3.one);
        Util.AddImageButtonMessage(dialogButtonNext, this, "OnNextPushed", UIButtonMessage.Trigger.OnClick);
        // Storing the button here lets UpdateNextButton reuse it instead of creating a second one.
        mNextButton = dialogButtonNext;
    }

    public void OnNextPushed(GameObject go)
    {
        if (GetBusy() == true)
        {
            return;
        }

        if(mState.GetStatus() != STATE.MAIN || mHide == true)
        {
            return;
        }
        // Switching to WAIT before Close means repeated clicks during the close animation fail the
        // MAIN check and do nothing.
        mState.Reset(STATE.WAIT, true);
        mGame.PlaySe("SE_POSITIVE");

        Close();
    }

    public void OnCancelPushed(GameObject go)
    {
    }

    public void SetCallback(OnDialogClosed callback, OnClickCallback _clickCallBack)
    {
        mCallback = callback;
        mOnClickCallback = _clickCallBack;
    }

    public override void OnOpening()
    {
        base.OnOpening();
    }
    public override void Close()
    {
        base.Close();
    }
    public override void OnOpenFinished()
    {
        base.OnOpenFinished();
    }
    /// <summary>
    /// The callback receives mSelectItem, which this class leaves at NEXT. It runs before the
    /// object is destroyed, and the atlas unload check comes last.
    /// </summary>
    public override void OnCloseFinished()
    {
        if (mCallback != null)
        {
            mCallback(mSelectItem);
        }

        Destroy(this.gameObject);
        mGame.AtlasManager_CharaIcon.CheckRefAndUnload();
    }

    /// <summary>
    /// The back key goes through the same busy, state and hide checks as the next button.
    /// </summary>
    public override void OnBackKeyPress()
    {
        OnNextPushed(null);
    }

    /// <summary>
    /// Without a click callback the state stays in MAIN and the click has no effect; with one, the
    /// dialog moves to WAIT before handing over the icon.
    /// </summary>
    private void OnClick_Icon(AdvIconInstance _icon)
    {
        if (mState.GetStatus() != STATE.MAIN)
        {
            return;
        }

        if (mOnClickCallback != null)
        {
            mState.Reset(STATE.WAIT, true);
            mOnClickCallback.Invoke(_icon);
        }
    }
}
