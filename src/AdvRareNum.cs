/*
 * Shows one sprite from the ADVHUD atlas, chosen by a display value, and removes itself on
 * request. Make adds the component, then sets the value, depth and position. Update compares the
 * value with the last drawn one and calls UpdateNumber. Once eraseReq is set, it runs a one-second
 * countdown and then destroys the GameObject.
 */
using UnityEngine;
using AdvEnum;

public class AdvRareNum : MonoBehaviour
{
    private const int MAX_KETA = 1;
    private const float NUM_WIDTH  = 22.0f;
    private const float NUM_HEIGHT = 28.0f;

    private JALTAROImage mAtlas = null;
    private int mDepth = 0;
    private Color mColor = Color.white;
    private float alphaadder = 0;

    private UISprite mUnit = null;

    private int state = 0;

    private int mDisplayValue;
    /// <summary>
    /// Starts at -1, so the first Update draws unless the display value is also -1.
    /// </summary>
    private int mOldValue = -1;
    public bool eraseReq;

    private bool[] mEraseCheckArray = new bool[MAX_KETA];

    private float mTime;


    /// <summary>
    /// Awake runs inside AddComponent, so the atlas is loaded before Make sets these fields.
    /// </summary>
    public static AdvRareNum Make(GameObject _parent, string _objname, int _v, Vector3 _pos, int _depth)
    {
        GameObject _obj = Util.CreateGameObject(_objname, _parent);
        AdvRareNum _temp = _obj.AddComponent<AdvRareNum>();

        _temp.mDisplayValue = _v;
        _temp.mDepth = _depth;
        _temp.transform.localPosition = _pos;

        return _temp;
    }

    public void SetAtlas(JALTAROImage a_atlas)
    {
        mAtlas = a_atlas;
    }


    void Awake()
    {
        ResImage _re = ResourceManager.LoadImage("ADVHUD");
        mAtlas = _re.Image;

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
                    if (mDisplayValue != mOldValue)
                    {
                        mOldValue = mDisplayValue;
                        UpdateNumber();
                    }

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
                    // An alpha step that removes one full unit over Def.TARGET_FRAMERATE frames,
                    // scaled each frame by GameMain.frameDeltaMul.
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
                        // State 0x12000 does nothing, so Update does no more work once destroy has
                        // been requested.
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

    public void SetDisplayValue(int _v)
    {
        mDisplayValue = _v;
    }

    private void ChangeColor(Color _color)
    {
    }

    public void UpdateNumber()
    {
        ////単位
        if (mUnit == null)
        {
            //			//単位
            UISprite _unit = Util.CreateSprite("Base", this.gameObject, this.mAtlas);
            // The sprite name is the value as at least two digits, for example 7 gives adv_rare07;
            // a value of 100 or more gives three digits.
            Util.SetSpriteInfo(_unit, string.Format("adv_rare{0:D2}", mDisplayValue), mDepth, new Vector3(0, 0.0f, 0.0f), Vector3.one);
            mUnit = _unit;
        }
        else
        {
            // Later calls only move the existing sprite and leave its name as it is, so a new
            // display value does not change the image.
            mUnit.transform.localPosition = new Vector3(0, 3, 0);
        }
    }
}
