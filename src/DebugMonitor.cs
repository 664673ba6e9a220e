/*
 * Builds a translucent strip across the top of the screen holding memory, battery and signal
 * labels, and refreshes them from JALTAROUnity readings at most once per INTERVAL. Awake creates
 * the panel, the background and the labels. Start registers diagnostic sampling at the same
 * interval in milliseconds, and OnDestroy unregisters it. Update waits until the game is loaded
 * and a player exists, then throttles on real time. The Show properties blank individual labels
 * without stopping the readings.
 */
using UnityEngine;
using System;

/**
 * デバッグ用モニタの表示
 */
public class DebugMonitor : MonoBehaviour
{
    //-------------------------------------------------
    // constant
    //-------------------------------------------------
    
    private const float INTERVAL = 1.0f;    // デバッグ表示の更新間隔(秒)
    
    //-------------------------------------------------
    // field
    //-------------------------------------------------
    private GameMain mGame;
    
    /// <summary>
    /// Real time in seconds of the last refresh, starting at 0 so the first refresh happens once
    /// INTERVAL seconds have passed since startup.
    /// </summary>
    private float mLastUpdate;
    private UISprite mBackground;
    private UILabel mUsedMemory;
    private UILabel mBatteryPower;
    private UILabel mSignalStrength;
    private Material mUsedMemoryMaterial;
    private LineRenderer mUsedMemoryRenderer;
    private Rect mUsedMemoryRect;
    
    /// <summary>
    /// Labels are drawn at this depth plus one, above the background sprite at depth 0.
    /// </summary>
    public int   mBaseDepth = 300;
    
    //-------------------------------------------------
    // property
    //-------------------------------------------------
    
    public bool ShowUsedMemory { get; set; }
    
    public bool ShowBatteryPower { get; set; }
    
    public bool ShowSignalStrength { get; set; }
    
    
    //-------------------------------------------------
    // method
    //-------------------------------------------------
    private void Awake()
    {
        mGame = GameMain.Instance;
        
        ShowUsedMemory     = true;
        ShowBatteryPower   = true;
        ShowSignalStrength = true;
        
        Color bl = new Color(0.0f, 0.0f, 0.0f, 0.5f);
        Color wh = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        
        gameObject.isStatic = true;
        UIPanel uiPanel = gameObject.GetComponent<UIPanel>();
        if(uiPanel == null)
        {
            uiPanel = gameObject.AddComponent<UIPanel>();
        }
        // The panel takes the main camera's layer so that camera renders it, which requires a
        // camera tagged MainCamera during Awake.
        uiPanel.gameObject.layer = Camera.main.gameObject.layer;
        JALTAROLog.I("DebugMonitor LAYER=" + uiPanel.gameObject.layer);
        // A high sorting order draws this panel above panels with lower orders.
        uiPanel.sortingOrder = 10000;

        // 背景矩形
        JALTAROImage spAtlas           = ResourceManager.LoadImage("FADE").Image;
        mBackground                = Util.CreateSprite("Background", gameObject, spAtlas);
        Util.SetSpriteInfo(mBackground, "bg_white", 0, new Vector3(0, 0, Def.FADE_BASE_Z), Vector3.one, false);
        // Sliced so the bg_white sprite stretches to the strip size.
        mBackground.type           = UIBasicSprite.Type.Advanced;
 		mBackground.leftType       = UIBasicSprite.AdvancedType.Sliced;
		mBackground.rightType      = UIBasicSprite.AdvancedType.Sliced;
		mBackground.topType        = UIBasicSprite.AdvancedType.Sliced;
		mBackground.bottomType     = UIBasicSprite.AdvancedType.Sliced;
		mBackground.centerType     = UIBasicSprite.AdvancedType.Sliced;
        mBackground.color          = bl;

        {
            Vector2 s = Util.LogScreenSize();
            // With a logical screen of 640x1136, width is 704, height 40 and y is (1136 - 40) / 2
            // = 548. The centered strip's top edge then sits at 568, the screen's top, while the
            // 1.1 factor overshoots both sides.
            float sw = s.x * 1.1f;
            float sh = 40.0f;
            mBackground.pivot = UIWidget.Pivot.Center;
            mBackground.transform.localPosition = new Vector3(0.0f, ((float)s.y - sh) / 2.0f, 0.0f);
            mBackground.SetDimensions(Mathf.FloorToInt(sw), Mathf.FloorToInt(sh));
        }
        
        // ラベル
        UIFont hudFont = GameMain.LoadFont();
        GameObject parent = mBackground.gameObject;
        // Labels sit at x -60, 80 and 220 relative to the strip's center. Each is 125 wide and
        // shrinks its text to fit.
        const float x  = 80.0f;
        
        mUsedMemory = Util.CreateLabel("UsedMemory", parent, hudFont);
        Util.SetLabelInfo(mUsedMemory, string.Empty, mBaseDepth + 1, new Vector3(x - 140.0f, 0.0f, 0.0f),
            28, 0, 0, UIWidget.Pivot.Center);
        mUsedMemory.overflowMethod = UILabel.Overflow.ShrinkContent;
        mUsedMemory.color = wh;
        mUsedMemory.SetDimensions(125, 36);
        
        mBatteryPower = Util.CreateLabel("BatteryPower", parent, hudFont);
        Util.SetLabelInfo(mBatteryPower, string.Empty, mBaseDepth + 1, new Vector3(x, 0.0f, 0.0f),
            28, 0, 0, UIWidget.Pivot.Center);
        mBatteryPower.overflowMethod = UILabel.Overflow.ShrinkContent;
        mBatteryPower.color = wh;
        mBatteryPower.SetDimensions(125, 36);
        
        mSignalStrength = Util.CreateLabel("SignalStrength", parent, hudFont);
        Util.SetLabelInfo(mSignalStrength, string.Empty, mBaseDepth + 1, new Vector3(x + 140.0f, 0.0f, 0.0f),
            28, 0, 0, UIWidget.Pivot.Center);
        mSignalStrength.overflowMethod = UILabel.Overflow.ShrinkContent;
        mSignalStrength.color = wh;
        mSignalStrength.SetDimensions(125, 36);
    }
        
    // Use this for initialization
    private void Start()
    {
        JALTAROLog.I("JALTARO_Diagnostic.Start");
        // An INTERVAL of 1.0 seconds gives 1000 ms.
        int sampling = Mathf.FloorToInt(INTERVAL * 1000);
        JALTAROUnity.registerDiagnostic(sampling);
        mLastUpdate = 0.0f;
    }

    //破棄
    private void OnDestroy()
    {
        JALTAROLog.I("JALTARO_Diagnostic.End");
        // Pairs with registerDiagnostic in Start.
        JALTAROUnity.unregisterDiagnostic();
        
        GameMain.SafeDestroy(mUsedMemoryRenderer);
        GameMain.SafeDestroy(mUsedMemoryMaterial);
    }

    // Update is called once per frame
    private void Update()
    {
        if (!GameMain.IsLoaded)
        {
            return;
        }
        
        if (mGame.mPlayer == null)
        {
            return;
        }

        // realtimeSinceStartup ignores Time.timeScale, so the once-per-second refresh continues
        // while the game is paused.
        float curTime = Time.realtimeSinceStartup;
        if ((curTime - mLastUpdate) < INTERVAL)
        {
            return;
        }
        mLastUpdate = curTime;
        
        // 情報取得
        float usedMemory         = JALTAROUnity.getUsedMemory();
        float batteryPower       = JALTAROUnity.getBatteryPower();
        int signalType          = JALTAROUnity.getSignalType();
        float signalStrength    = JALTAROUnity.getSignalStrength();
        
        // 表示更新
        string str;
        
        if(ShowUsedMemory)
        {
            // Floors the reading, so 123.9 shows as "123M".
            str = "" + Mathf.FloorToInt(usedMemory) + "M";
        }
        else
        {
            str = "";
        }
        mUsedMemory.text = str;

        if(ShowBatteryPower)
        {
            // Treats the reading as a fraction, so 0.875 shows as "87%".
            str = "" + Mathf.FloorToInt(batteryPower * 100) + "%";
        }
        else
        {
            str = "";
        }
        mBatteryPower.text = str;
        
        if(ShowSignalStrength)
        {
            // Signal type 5 with strength 0.6 shows as "WiFi HI".
            str = GetSignalTypeString(signalType) + " " + GetSignalStrengthString(signalStrength);
        }
        else
        {
            str = "";
        }
        mSignalStrength.text = str;
    }
    
    private string GetSignalTypeString(int n)
    {
        // Codes outside 0 to 5 fall through to "??".
        string str = "??";
        switch(n)
        {
        case 0:
            str = "--";
            break;
        case 1:
            str = "2G";
            break;
        case 2:
            str = "3G";
            break;
        case 3:
            str = "4G";
            break;
        case 4:
            str = "LTE";
            break;
        case 5:
            str = "WiFi";
            break;
        default:
            str = "??";
            break;
        }
   

        return str;
    }

    private string GetSignalStrengthString(float n)
    {
        string str = "??";
        // Zero or below shows "--", then bands of 0.25 apply with each boundary going to the
        // higher band. So 0.25 gives MI, and anything from 0.75 up, including values above 1,
        // gives MAX.
        if(n <= 0)
        {
            str = "--";
        }
        else if(n < 0.25f)
        {
            str = "LO";
        }
        else if(n < 0.50f)
        {
            str = "MI";
        }
        else if(n < 0.75f)
        {
            str = "HI";
        }
        else
        {
            str = "MAX";
        }
   
        return str;
    }
}
