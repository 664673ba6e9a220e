/*
 * Shows a number that counts toward a target value, drawn as digit sprites with a plus sprite to
 * their left, and removes itself on request. Callers set tgValue, and each Update in state 0 steps
 * the displayed value toward it by 20 and redraws through UpdateNumber. Setting eraseReq starts a
 * one-second countdown during which alpha drops on every digit and on the plus sprite. Then the
 * GameObject is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using AdvEnum;

public class AdvRecoverNum : MonoBehaviour
{
    private const string NumKeyFormat = "adv_powhealnum_{0:D2}";

    private const int MAX_KETA = 5;
    private const float NUM_WIDTH  = 16.0f;
    private const float NUM_HEIGHT = 20.0f;

    private JALTAROImage mAtlas = null;
    private JALTAROImage mNumAtlas = null;
    private int mDepth = 0;
    private Color mColor = Color.white;
    private float alphaadder = 0;

    private UISprite mUnit = null;
    private List <UISprite> mNumbers = new List<UISprite>();

    private int state = 0;

    /// <summary>
    /// mDisplayValue starts at 0 and is redrawn only when it differs from mTgValue, so a target of
    /// 0 draws nothing.
    /// </summary>
    private int mTgValue;
    private int mDisplayValue;
    private int mOldValue = -1;
    public bool eraseReq;
    private bool[] mEraseCheckArray = new bool[MAX_KETA];

    private float mTime;
    
    public static AdvRecoverNum MakeWorld(GameObject _parent, string _objname, Vector3 _wpos, Vector3 _offsetpos, int _depth)
    {
        GameObject _obj = Util.CreateGameObject(_objname, _parent);
        AdvRecoverNum _temp = _obj.AddComponent<AdvRecoverNum>();

        _temp.mDepth = _depth;
		_temp.transform.position = _wpos;
        // The world position is set first, then the local z is set to 0 and the offset is added in
        // local space.
        _temp.transform.localPosition = new Vector3(_temp.transform.localPosition.x,_temp.transform.localPosition.y,0) + _offsetpos;

        return _temp;
    }

    public static AdvRecoverNum Make(GameObject _parent, string _objname, Vector3 _pos, int _depth)
    {
        GameObject _obj = Util.CreateGameObject(_objname, _parent);
        AdvRecoverNum _temp = _obj.AddComponent<AdvRecoverNum>();

        _temp.mDepth = _depth;
		_temp.transform.localPosition = _pos;

        return _temp;
    }

    public int tgValue
    {
        get
        {
            return mTgValue;
        }
        set
        {
            mTgValue = value;
        }
    }

    void Awake()
    {
        ResImage _re = ResourceManager.LoadImage("ADVPUZZLEHUD");
        mAtlas = _re.Image;

        ResImage _renum = ResourceManager.LoadImage("ADVPUZZLEHUDNUM");
        mNumAtlas = _renum.Image;

        state = 0;
    }

    // Use this for initialization
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {
        switch (state)
        {
            case 0:
                {
                    // Steps of 20 stop at the target; counting up from 0 to 45 shows 20, 40 and
                    // 45, and counting down from 100 to 30 shows 80, 60, 40 and 30.
                    if (mTgValue != mDisplayValue)
                    {
                        if (mTgValue > mDisplayValue)
                        {
                            mDisplayValue += 20;
                            if (mTgValue < mDisplayValue)
                            {
                                mDisplayValue = mTgValue;
                            }
                        }
                        else
                        {
                            mDisplayValue -= 20;
                            if (mTgValue > mDisplayValue)
                            {
                                mDisplayValue = mTgValue;
                            }
                        }
                        
                        UpdateNumber();

                    }

                    // Once eraseReq moves the state on, state 0 never runs again, so the count
                    // stops where it is.
                    if (eraseReq)
                    {
                        state = 0x10000;
                        goto case 0x10000;
                    }
                    break;
                }
            case 0x10000:
                {
					mTime = 1.0f;
                    // Alpha falls by 1 over about Def.TARGET_FRAMERATE frames, scaled each frame
                    // by GameMain.frameDeltaMul.
                    alphaadder = -1.0f / Def.TARGET_FRAMERATE;
                    
                    state = 0x11000;
                }
                goto case 0x11000;
            case 0x11000:
                {
                    mColor = new Color(mColor.r, mColor.g, mColor.b, mColor.a + alphaadder * GameMain.frameDeltaMul);
                    ChangeColor(mColor);


                    mTime -= Time.deltaTime;
                    if (mTime <= 0.0f)
                    {
                        GameMain.SafeDestroy(gameObject);
                        state = 0x12000;
                    }

                    break;
                }
            case 0x12000:
                {
                    break;
                }
        }
    }

    private void ChangeColor(Color _color)
    {
        for (int _i = 0, _max = mNumbers.Count; _i < _max; _i++)
        {
            mNumbers[_i].color = _color;
        }
        if (mUnit != null)
        {
            mUnit.color = _color;

        }
    }

    public void UpdateNumber()
    {
        int _num = 0;
        
        // Clears the used flags for the current sprites; any sprite left unflagged after the
        // layout pass is destroyed.
        for (int _i = 0, _max = mNumbers.Count; _i < _max; _i++)
        {
            mEraseCheckArray[_i] = false;
        }

        ////デジットまとめてやってみる。
        int _value = mDisplayValue;
        // The first pass only counts digits, with 0 counting as one; that count centres the row.
        int _digit = 0;

        //一旦桁数を求める
        do
        {
            int _numberValue = _value % 10;
            _num++;
            _value /= 10;

        }
        while (_value > 0);
        



            //基準点は中間だから/2
        _digit = _num;
        _num = 0;
        _value = mDisplayValue;



        do
        {
            //Numberの表示を行う
            int _numberValue = _value % 10;


            // Positions that already have a sprite reuse it by renaming and moving it.
            if (mNumbers.Count <= _num)
            {
                UISprite _mSprite = Util.CreateSprite("Num",
                    gameObject, mNumAtlas);

                // A newly made sprite uses NUM_WIDTH per half-digit in the offset, the same as an
                // existing one that is repositioned below.
                Util.SetSpriteInfo(_mSprite, string.Format(NumKeyFormat, _numberValue), mDepth, new Vector3(NUM_WIDTH * (_digit / 2.0f) - 10 - NUM_WIDTH * _num, 0, 0), Vector3.one);
                mEraseCheckArray[_num] = true;
                mNumbers.Add(_mSprite);
            }
            else
            {
                UISprite _mSprite = mNumbers[_num];
                _mSprite.spriteName = string.Format(NumKeyFormat, _numberValue);
                // With 16-pixel digits, 45 gives a _digit of 2, the ones digit at x 6 and the tens
                // digit at x -10.
                _mSprite.transform.localPosition = new Vector3(NUM_WIDTH * (_digit / 2.0f) - 10 - NUM_WIDTH * _num, 0, 0);
                mEraseCheckArray[_num] = true;
            }

            _num++;
            _value /= 10;
        }
        while (_value > 0);

        // Goes backward so that RemoveAt does not shift entries still to be checked; MAX_KETA
        // limits the row to five digits.
        for (int _i = mNumbers.Count - 1; 0 <= _i; _i--)
        {
            if (mEraseCheckArray[_i] == false)
            {
                GameMain.SafeDestroy(mNumbers[_i].gameObject);
                mNumbers.RemoveAt(_i);
            }
        }


        ////単位
        if (mUnit == null)
        {
            //			//単位
            UISprite _unit = Util.CreateSprite("Unit", this.gameObject, mNumAtlas);
            // After the loop, _num equals the digit count, so mNumbers[_num - 1] is the leftmost
            // digit and the plus sits one width to its left; for 45 that is x -26.
            Util.SetSpriteInfo(_unit, "adv_powhealnum_plus", mDepth, mNumbers[_num - 1].transform.localPosition + new Vector3(-NUM_WIDTH, 0.0f, 0.0f), Vector3.one);
            mUnit = _unit;
        }
        else
        {
            // An existing plus sprite is only moved, which keeps it beside the leftmost digit as
            // the digit count changes.
            mUnit.transform.localPosition = mNumbers[_num - 1].transform.localPosition + new Vector3(-NUM_WIDTH, 0.0f, 0.0f);
        }
    }
}
