/*
 * Shows an enemy as a Live2D model that is drawn into an offscreen render target and then shown as
 * a texture. Awake asks GameMain for the render object. Start creates a Live2DInstance under it,
 * starts it on the enemy's idle animation key and registers it. Update then polls each frame until
 * the model has loaded. At that point it starts the idle motion, points this SimpleTexture at the
 * render texture and stops polling. Until loading finishes, setAnim_Idle, ColorChange and
 * ForceAlpha return without doing anything.
 */
using UnityEngine;

/// <summary>
/// 敵 sprite の Display 用クラス
/// Main Component とかではない
/// </summary>
public class AdvEnemyLive2D :
    SimpleTexture,
    IAdvEnemyDisplayInterface
{
    /// <summary>
    /// The value is kept in the int field state, which starts at 0 and so begins in WAIT; Update
    /// moves it to LOADFINISHED once and never back.
    /// </summary>
    private enum STATE
    {
        WAIT = 0,
        LOADFINISHED = 4096,
    }

    private Live2DRender mL2DRender;
    private Live2DInstance mL2DInstance;

    public bool hide = false;
    public AdvEnemyInstance mEnemyInstance = null;
    private SimpleTexture mScreen;

    public string mCurrentAnimation = null;
    bool firstChangeAnime = true;

    /// <summary>
    /// Becomes true in the same frame that Update leaves WAIT; IsLoadFinished reports it.
    /// </summary>
    private bool loadfinished = false;
    private int state;
    /// <summary>
    /// AddComponent runs Awake at once, so the render object exists when Make returns;
    /// mEnemyInstance is set here before Unity calls Start, which reads the enemy's idle animation
    /// key from it.
    /// </summary>
    public static AdvEnemyLive2D Make(
        GameObject _parent,
        string _objname,
        AdvEnemyInstance _enemyInstance)
    {
        GameObject obj = Util.CreateGameObject(_objname, _parent);
        AdvEnemyLive2D eObject = obj.AddComponent<AdvEnemyLive2D>();
        eObject.transform.localPosition = Vector3.zero;
        eObject.mEnemyInstance = _enemyInstance;
        
        return eObject;
    }

    public GameObject _gameobject
    {
        get { return this.gameObject; }
    }

    /** Awake. */
    public void Awake()
    {
        // Created in Awake so that Start can parent the model instance under it.
        mL2DRender = SingletonMonoBehaviour<GameMain>.Instance.CreateLive2DRender(568, 568);
    }

    /** Start. */
    protected override void Start()
    {
        // The instance is a child of the render object, so destroying that object in OnDestroy
        // also removes the instance.
        mL2DInstance = Util.CreateGameObject("enemyl2dinstance", mL2DRender.gameObject).AddComponent<Live2DInstance>();
        mL2DInstance.Init(mEnemyInstance.enemy.Data.AnimeKey_Idle, new Vector3(0, 0, 0), 0.8f, Live2DInstance.PIVOT.CENTER, new Color(1, 1, 1, 1), true);
        mL2DRender.ResisterInstance(mL2DInstance);

        base.Start();
    }

    public bool IsLoadFinished()
    {
        return loadfinished;
    }

    /** OnDestroy */
    protected override void OnDestroy()
    {
        // Guards the case where Awake failed to obtain a render object.
        if (mL2DRender != null)
        {
            GameObject.Destroy(mL2DRender.gameObject);
        }
        base.OnDestroy();
    }

    /// <summary>
    /// MonoBehaviourのUpdate
    /// </summary>
    protected override void Update()
    {
        switch (state)
        {
            case (int)STATE.WAIT:
                {                
                    // Both checks are needed: Start may not have run yet, and the model loads over
                    // several frames.
                    if(mL2DInstance!= null && mL2DInstance.IsLoadFinished()){
                        loadfinished = true;
                        setAnim_Idle();
                        // The texture is initialised only after loading, with the full UV
                        // rectangle of the render target.
                        Init(mL2DRender.RenderTexture, new Vector2(568, 568), new Rect(0, 0, 1, 1));
                        SetTexture();
                        state = (int)STATE.LOADFINISHED;
                    }
                }break;
            case (int)STATE.LOADFINISHED:
                {	//常駐処理
                    
                }break;
        }
        
        base.Update();
    }

    public void Pause()
    {

    }
	
	#region IAdvEnemyDisplayInterface Members

	public bool EqulasAnime(string name)
	{
		return mCurrentAnimation == name;
	}

	public bool ChangeAnime(string name)
	{
		return true;
	}

	public bool ForceChangeAnime(string name)
	{
		return true;
	}
	
	#endregion

    #region ssAnime

    /// <summary>
    /// アイドル状態
    /// </summary>
    public void setAnim_Idle(bool isInitPos=true)
    {
        // Called before the model has loaded, this returns without effect; Update calls it again
        // once loading completes.
        if(mL2DInstance == null || !mL2DInstance.IsLoadFinished()){return;}
        mL2DInstance.StartMotion("motions/talk00.mtn", true, -1); 
    }


    /// <summary>
    /// 攻撃
    /// </summary>
    public void setAnim_Attack()
    {
    }

    /// <summary>
    /// ダメージ
    /// </summary>
    public void setAnim_Hit()
    {
    }

    /// <summary>
    /// 死亡
    /// </summary>
    public void setAnim_Death()
    {
    }
    #endregion
    /// <summary>
    /// 色をかける
    /// </summary>
    public void ColorChange(Color _color)
    {
        // Colours set before loading finishes are dropped, not stored, so callers must apply them
        // again after IsLoadFinished is true.
        if(mL2DInstance == null || !mL2DInstance.IsLoadFinished()){return;}
        mL2DInstance.SetBaseColor(_color);
    }

    public void ForceAlpha(float alpha)
    {
        if(mL2DInstance == null || !mL2DInstance.IsLoadFinished()){return;}
        // The colour channels are kept at white, the base colour given at Init, so only the
        // transparency changes.
        Color _color = new Color(1, 1, 1);
        _color.a = alpha;
        mL2DInstance.SetBaseColor(_color);
    }

    /// <summary>
    /// 個別設定
    /// </summary>
    public void SetInfo()
    {
    }
}
