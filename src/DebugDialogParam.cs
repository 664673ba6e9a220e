/*
 * A MonoBehaviour row for a debug dialog that shows a description label, a value label and push,
 * up and down image buttons. Every Init overload funnels into the full Init. That Init resets the
 * state, builds the widgets and uses TYPE to choose which buttons are visible and what the down
 * button does. Clicks arrive by message name at OnPushPushed, OnUpPushed and OnDownPushed, which
 * change the value within min and max, refresh the value label and raise IsChanged. Callers poll
 * IsChanged, mToggle or CheckPushed, then call DoProcess to acknowledge a change.
 */
using UnityEngine;

public class DebugDialogParam : MonoBehaviour
{
    //-------------------------------------------------------------------
    // 定数定義

    // パラメータの種類
    public enum TYPE
    {
        /// <summary>
        /// NONE hides all three buttons, leaving only the two labels.
        /// </summary>
        NONE,
        /// <summary>
        /// UPDOWN: up adds mParamPitch up to max, and down subtracts it down to min.
        /// </summary>
        UPDOWN,
        PUSH,
        /// <summary>
        /// UPUP: both buttons increase the value, with the down button using mParamPitch2 and
        /// showing the up-arrow graphic.
        /// </summary>
        UPUP,
        /// <summary>
        /// TOGGLE: the push button flips mToggle, and an initial value of 1 or more starts it on.
        /// </summary>
        TOGGLE
    }

    private TYPE mType;

    //-------------------------------------------------------------------
    // パラメータ表示
    public UILabel mDesc;       // 説明文
    UILabel mValue;             // パラメータ

    UIButton mPush;             // プッシュ式
    UIButton mUp;               // 増加ボタン
    UIButton mDown;             // 減少ボタン
    /// <summary>
    /// Public, so writing it directly bypasses IsChanged and leaves the value label stale.
    /// </summary>
    public float mParamValue;     // 現在値
    float mParamPitch;          // 増減数(増加)
    /// <summary>
    /// Read only by OnDownPushed in UPUP mode.
    /// </summary>
    float mParamPitch2;         // 増減数(減少時)
    float mParamMin;            // 最小値
    float mParamMax;            // 最大値
    /// <summary>
    /// Set by OnPushPushed and cleared by CheckPushed (unless mRepeat) or by Unpushed.
    /// </summary>
    bool mPushed;               // 押された
    bool mRepeat;               // リピート

    /// <summary>
    /// Toggling changes only this flag, never mParamValue, so callers of a TOGGLE row read mToggle.
    /// </summary>
    public bool mToggle;        // トグル用

    int mBaseDepth = 200; // デバッグダイアログの基本深度

    /// <summary>
    /// Raised by value changes and toggles, and cleared only by Init and DoProcess.
    /// </summary>
    public bool IsChanged { get; protected set; }   // 更新されたか

    void Start()
    {
    }

    void Update()
    {
    }
    
    // 上下数値の初期化
    public void Init(string desc, float initValue, float pitch, float min, float max)
    {
        // UPDOWN passes the same pitch for both directions.
        Init(TYPE.UPDOWN, desc, initValue, pitch, min, max, pitch, false);
    }

    // プッシュ用初期化
    public void Init(string desc, float initValue)
    {
        Init(TYPE.PUSH, desc, initValue, 0.0f, 0.0f, 0.0f, 0.0f, false);
    }
    public void Init(string desc, float initValue, bool repeat)
    {
        // With repeat true, CheckPushed keeps returning true after one click until Unpushed is
        // called.
        Init(TYPE.PUSH, desc, initValue, 0.0f, 0.0f, 0.0f, 0.0f, repeat);
    }

    // 上下別数値の初期化
    public void Init(string desc, float initValue, float pitch, float min, float max, float pitch2)
    {
        Init(TYPE.UPUP, desc, initValue, pitch, min, max, pitch2, false);
    }
    
    public void Init(string desc, bool initFlag)
    {
        // Maps the flag to 1 or 0 so the TOGGLE branch of Init can read it back from initValue.
        float init = 0.0f;
        if (initFlag)
            init = 1.0f;

        Init(TYPE.TOGGLE, desc, init, 0.0f, 0.0f, 0.0f, 0.0f, false);
    }

    // 初期化
    public void Init(TYPE _type, string desc, float initValue, float pitch, float min, float max, float pitch2, bool repeat)
    {
        mType = _type;
        mParamValue = initValue;
        mParamPitch = pitch;
        mParamPitch2 = pitch2;
        mParamMin = min;
        mParamMax = max;
        mPushed = false;
        mRepeat = repeat;
        // Cleared here so the initial value does not count as a change.
        IsChanged = false;

        string gp;
        JALTAROImage atlasImage = ResourceManager.LoadImage("HUD").Image;
        UIFont hudFont = GameMain.LoadFont();

        // パラメータ説明文
        {
            mDesc = Util.CreateLabel("Desc", gameObject, hudFont);
            Util.SetLabelInfo(mDesc, desc, mBaseDepth, new Vector3(8.0f, 0.0f, 0.0f),
                18, 0, 0, UIWidget.Pivot.Center);
            DialogBase.SetDialogLabelEffect(mDesc);
            mDesc.overflowMethod = UILabel.Overflow.ResizeHeight;
            // Width stays fixed at 300 while a long description grows the label's height.
            mDesc.SetDimensions(300, 22);
        }

        // パラメータ数値
        {
            mValue = Util.CreateLabel("Value", gameObject, hudFont);
            // Layout along x: value at 200, description at 8, up at -230, push at -200 and down at
            // -175.
            Util.SetLabelInfo(mValue, mParamValue.ToString(), mBaseDepth, new Vector3(200.0f, 0.0f, 0.0f),
                22, 0, 0, UIWidget.Pivot.Center);
            mValue.color = Def.DEFAULT_MESSAGE_COLOR;
        }

        // 押す
        {
            // All three buttons are always created, and the switch below hides the ones the type
            // does not use.
            mPush = Util.CreateJellyImageButton("PushButton", gameObject, atlasImage);
            Util.SetImageButtonInfo(mPush, "Level_Frame_Green", "Level_Frame_Green", "Level_Frame_Green", mBaseDepth,
                new Vector3(-200.0f, 0.0f, 0.0f), new Vector3(0.6f, 0.6f, 1.0f));
            mPush.gameObject.GetComponent<JellyImageButton>().SetBaseScale(0.6f);
            Util.AddImageButtonMessage(mPush, this, "OnPushPushed", UIButtonMessage.Trigger.OnClick);
        }

        // 増やすボタン
        {
            gp = "Allow_up";
            mUp = Util.CreateJellyImageButton("UpButton", gameObject, atlasImage);
            Util.SetImageButtonInfo(mUp, gp, gp, gp, mBaseDepth,
                new Vector3(-230.0f, 0.0f, 0.0f), new Vector3(0.6f, 0.6f, 1.0f));
            mUp.gameObject.GetComponent<JellyImageButton>().SetBaseScale(0.6f);
            Util.AddImageButtonMessage(mUp, this, "OnUpPushed", UIButtonMessage.Trigger.OnClick);
        }

        // 減るボタン
        {
            gp = "Allow_down";
            mDown = Util.CreateJellyImageButton("DownButton", gameObject, atlasImage);
            Util.SetImageButtonInfo(mDown, gp, gp, gp, mBaseDepth,
                new Vector3(-175.0f, 0.0f, 0.0f), new Vector3(0.6f, 0.6f, 1.0f));
            mDown.gameObject.GetComponent<JellyImageButton>().SetBaseScale(0.6f);
            Util.AddImageButtonMessage(mDown, this, "OnDownPushed", UIButtonMessage.Trigger.OnClick);
        }

        switch (mType)
        {
            case TYPE.NONE:
                NGUITools.SetActive(mPush.gameObject, false);
                NGUITools.SetActive(mUp.gameObject, false);
                NGUITools.SetActive(mDown.gameObject, false);
                break;
            case TYPE.UPDOWN:
                NGUITools.SetActive(mPush.gameObject, false);
                NGUITools.SetActive(mUp.gameObject, true);
                NGUITools.SetActive(mDown.gameObject, true);
                break;
            case TYPE.PUSH:
                NGUITools.SetActive(mPush.gameObject, true);
                NGUITools.SetActive(mUp.gameObject, false);
                NGUITools.SetActive(mDown.gameObject, false);
                break;
            case TYPE.UPUP:
                NGUITools.SetActive(mPush.gameObject, false);
                NGUITools.SetActive(mUp.gameObject, true);
                NGUITools.SetActive(mDown.gameObject, true);
                // In UPUP the down button also increases the value, so it gets the up-arrow
                // graphic.
                Util.SetImageButtonGpathic(mDown, "Allow_up", "Allow_up", "Allow_up");
                break;
            case TYPE.TOGGLE:
                NGUITools.SetActive(mPush.gameObject, true);
                NGUITools.SetActive(mUp.gameObject, false);
                NGUITools.SetActive(mDown.gameObject, false);

                // A value of 0.7 gives off and 1.0 gives on, and an off toggle is tinted 50% grey.
                if (initValue < 1.0f)
                    mToggle = false;
                else
                    mToggle = true;

                if (! mToggle)
                    Util.SetImageButtonColor(mPush, new Color(0.5f, 0.5f, 0.5f));

                break;
        }
    }

    // 説明文設定
    public void SetDesc(string text)
    {
        if (mDesc != null)
        {
            mDesc.text = text;
        }
    }

    // パラメータ設定(指定位置)
    public void SetValue(float a_value)
    {
        // Does not clamp to min or max, and it raises IsChanged only when the value actually
        // differs.
        float old = mParamValue;
        mParamValue = a_value;
        if (old != mParamValue)
            IsChanged = true;

        Util.SetLabelText(mValue, mParamValue.ToString());
    }

    // 範囲指定変更
    public void SetRange(float _value, float pitch, float min, float max)
    {
        // Clamps into range, so a value of 12 with min 0 and max 10 stores 10. IsChanged is not
        // raised and mParamPitch2 is kept.
        mParamValue = Mathf.Max(min, Mathf.Min(_value, max));
        mParamPitch = pitch;
        mParamMin = min;
        mParamMax = max;

        Util.SetLabelText(mValue, mParamValue.ToString());
    }

    // 増やすボタンが押された
    public void OnUpPushed()
    {
        float old = mParamValue;
        // Value 9, pitch 2 and max 10 gives 11, which is clamped to 10. A second press leaves 10,
        // so IsChanged stays as it was.
        mParamValue += mParamPitch;
        if (mParamValue > mParamMax) mParamValue = mParamMax;
        if (old != mParamValue)
            IsChanged = true;

        Util.SetLabelText(mValue, mParamValue.ToString());
    }

    // 減らすボタンが押された
    public void OnDownPushed()
    {
        float old = mParamValue;
        // In PUSH, TOGGLE and NONE modes the value is left unchanged.
        switch (mType)
        {
            case TYPE.UPDOWN:
                mParamValue -= mParamPitch;
                if (mParamValue < mParamMin) mParamValue = mParamMin;
                break;
            case TYPE.UPUP:
                // UPUP example: value 3, pitch2 5 and max 6 gives 8, which is clamped to 6.
                mParamValue += mParamPitch2;
                if (mParamValue > mParamMax) mParamValue = mParamMax;
                break;
        }
        if (old != mParamValue)
            IsChanged = true;

        Util.SetLabelText(mValue, mParamValue.ToString());
    }

    // 実行ボタンが押された
    public void OnPushPushed()
    {
        // Set for every type, TOGGLE included.
        mPushed = true;
        if (mType == TYPE.TOGGLE)
        {
            mToggle = !mToggle;
            // A toggle always counts as a change.
            IsChanged = true;

            if (mToggle)
                Util.SetImageButtonColor(mPush, new Color(1.0f, 1.0f, 1.0f));
            else
                Util.SetImageButtonColor(mPush, new Color(0.5f, 0.5f, 0.5f));
        }
    }

    // 実行ボタンが押されたか
    public bool CheckPushed()
    {
        // Read-and-clear, so without repeat each click is reported once.
        bool b;
        b = mPushed;
        if (!mRepeat)
            Unpushed();

        return b;
    }

    // ボタン無効化
    public void Unpushed()
    {
        mPushed = false;
    }
    
    // パラメータ変更を受け取った
    public void DoProcess()
    {
        // Called by the owner after reacting, so the next poll sees only new changes.
        IsChanged = false;
    }
}
