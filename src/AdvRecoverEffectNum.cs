/*
 * Draws a healing number as a row of digit sprites that moves and then counts down before
 * destroying itself. Awake loads the ADVPUZZLEHUDNUM atlas and adds a SpeedTransformCompo, which
 * the factory methods then position; the value is set once at creation. Update runs a state
 * machine. State 0 builds the digits and sets v_pos to (0, 1.5, 0), 0x10000 reduces it, and
 * 0x11000 keeps reducing it while lowering alpha on every digit. After the second 1.5-second timer
 * the GameObject is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using AdvEnum;

public class AdvRecoverEffectNum : MonoBehaviour
{
    private const string NumKeyFormat = "adv_healnum_{0:D2}";

    private const int MAX_KETA = 5;
    private const float NUM_WIDTH  = 40.0f;
    private const float NUM_HEIGHT = 52.0f;

    private JALTAROImage mAtlas = null;
    private int mDepth = 0;
    private Color mColor = Color.white;
    private float alphaadder = 0;

    

    private List <UISprite> mNumbers = new List<UISprite>();

    private int state = 0;

    private int mValue;
    private int mOldValue = -1;
    public bool eraseReq;
    private SpeedTransformCompo mSpeedTransformCompo;
    /// <summary>
    /// One flag per digit slot; its size of MAX_KETA caps the number at five digits.
    /// </summary>
    private bool[] mEraseCheckArray = new bool[MAX_KETA];

    private float mTime;

    public static AdvRecoverEffectNum MakeWorld(GameObject _parent, string _objname, Vector3 _wpos, Vector3 _offsetpos, int _depth, int _value)
    {
        GameObject _obj = Util.CreateGameObject(_objname, _parent);
        AdvRecoverEffectNum _temp = _obj.AddComponent<AdvRecoverEffectNum>();

        _temp.mDepth = _depth;
        _temp.mSpeedTransformCompo._wpos = _wpos;
        // Only the x and y of the existing position are kept, z is set to 0, and the offset is
        // added.
        _temp.mSpeedTransformCompo._pos = new Vector3(_temp.mSpeedTransformCompo._pos.x, _temp.mSpeedTransformCompo._pos.y, 0) + _offsetpos;

        _temp.mValue = _value;

        return _temp;
    }

    public static AdvRecoverEffectNum Make(GameObject _parent, string _objname, Vector3 _pos, int _depth, int _value)
    {
        GameObject _obj = Util.CreateGameObject(_objname, _parent);
        AdvRecoverEffectNum _temp = _obj.AddComponent<AdvRecoverEffectNum>();

        _temp.mDepth = _depth;
        _temp.mSpeedTransformCompo._pos = _pos;

        _temp.mValue = _value;

        return _temp;
    }

    void Awake()
    {
        ResImage _re = ResourceManager.LoadImage("ADVPUZZLEHUDNUM");
        mAtlas = _re.Image;

        mSpeedTransformCompo = gameObject.AddComponent<SpeedTransformCompo>();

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
                    UpdateNumber();

                    float _scale = 1;
                    gameObject.transform.localScale = new Vector3(_scale, _scale, 1);

                    // Scale and speed are set once, because state 0 moves straight on to 0x10000
                    // in the same frame.
                    mSpeedTransformCompo.v_pos = new Vector3(0, 1.5f, 0);
                    mTime = 1.5f;
                    state = 0x10000;
                    goto case 0x10000;
                }
            case 0x10000:
                {
                    mSpeedTransformCompo.v_pos -= new Vector3(0, 0.07f, 0) * GameMain.frameDeltaMul;

                    mTime -= Time.deltaTime;
                    // The first stage ends on its timer or when v_posy drops to 0.1; at
                    // frameDeltaMul 1, v_pos.y takes about 20 frames to go from 1.5 to 0.1 in
                    // steps of 0.07.
                    if (mTime <= 0.0f || mSpeedTransformCompo.v_posy <= 0.1f)
                    {
                        mTime = 1.5f;
                        // The 1.5-second timer restarts for the fade stage, and alpha falls by 1
                        // over about Def.TARGET_FRAMERATE scaled frames.
                        alphaadder = -1.0f / Def.TARGET_FRAMERATE;
                        state = 0x11000;
                        goto case 0x11000;
                    }
                    break;
                }
            case 0x11000:
                {
                    mSpeedTransformCompo.v_pos -= new Vector3(0, 0.065f, 0) * GameMain.frameDeltaMul;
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
    }

    public void UpdateNumber()
    {
        int _num = 0;

        // Clears the used flag of every existing sprite, so any digit not rewritten below is
        // removed at the end.
        for (int _i = 0, _max = mNumbers.Count; _i < _max; _i++)
        {
            mEraseCheckArray[_i] = false;
        }

        ////デジットまとめてやってみる。
        int _value = mValue;
        // The first pass only counts digits, and 0 still counts as one digit.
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
        _value = mValue;



        do
        {
            //Numberの表示を行う
            int _numberValue = _value % 10;


            // Positions that already have a sprite reuse it by renaming and moving it; only
            // missing positions get a new sprite.
            if (mNumbers.Count <= _num)
            {
                UISprite _mSprite = Util.CreateSprite("Num",
                    gameObject, mAtlas);

                // Digits are placed from the ones digit leftward, centred on the count; for 123,
                // _digit is 3, and the ones, tens and hundreds land at x 50, 10 and -30.
                Util.SetSpriteInfo(_mSprite, string.Format(NumKeyFormat, _numberValue), mDepth + 1, new Vector3(NUM_WIDTH * (_digit / 2.0f) - 10 - NUM_WIDTH * _num, 0, 0), Vector3.one);
                mEraseCheckArray[_num] = true;
                mNumbers.Add(_mSprite);
            }
            else
            {
                UISprite _mSprite = mNumbers[_num];
                _mSprite.spriteName = string.Format(NumKeyFormat, _numberValue);
                _mSprite.transform.localPosition = new Vector3(NUM_WIDTH * (_digit / 2.0f) - 10 - NUM_WIDTH * _num, 0, 0);
                mEraseCheckArray[_num] = true;
            }

            _num++;
            _value /= 10;
        }
        while (_value > 0);
        
        // Walks backward so that RemoveAt does not shift sprites that are still to be checked.
        for (int _i = mNumbers.Count - 1; 0 <= _i; _i--)
        {

            if (mEraseCheckArray[_i] == false)
            {
                GameMain.SafeDestroy(mNumbers[_i].gameObject);
                mNumbers.RemoveAt(_i);
            }

        }
    }
}
