/*
 * Keeps the enemies of the current wave in two arrays that share the same slot index, one of base
 * GameObjects and one of AdvEnemyInstance. SetEnemys reads the wave from GameMain and builds one
 * AdvEnemy per table entry. It then creates a base object and an instance for each slot, totals
 * max HP and calls SetLayout, which places the bases for the screen orientation. The other public
 * methods loop over mEnemyArray and skip empty slots. They handle turn countdowns, attack setup,
 * target search, death checks and HP totals. Make must supply the GameStateAdvPuzzle before
 * SetEnemys is called, because SetEnemys parents everything under its mRoot.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// エネミー揮発オブジェクトの管理クラス
/// </summary>
public class AdvEnemyManager : MonoBehaviour
{
	[SerializeField] public GameObject mPuzzle;
	private GameStateAdvPuzzle mGameStateAdvPuzzle;

	private int gamestate;

	private int mBaseDepth = 0;

	public  Vector2 mLogScreen;

	/// <summary>
	/// Holds -1 until CalTotalMaxHP runs; GetCompletePer divides by it, and SetEnemys calls
	/// CalTotalMaxHP for that reason.
	/// </summary>
	private float mTotalMaxHP = -1;

	/// <summary>
	/// Both arrays are sized to Constants.MAX_ENEMY_NUM in Awake; index i of each refers to the
	/// same enemy, and DestroyEnemyInstances clears both together.
	/// </summary>
	public GameObject[] mEnemyBaseGOArray;
	public AdvEnemyInstance[] mEnemyArray;

	/// <summary>
	/// Counted in SetEnemys; SetLayout divides its width by this number.
	/// </summary>
	public int ExistEnemyNum = 0;
    public GameObject mEnemyCenterBaseGO;
	
	/// <summary>
	/// AddComponent runs Awake at once, so the arrays and mLogScreen are ready when Make returns.
	/// </summary>
	public static AdvEnemyManager Make(
		GameObject _parent,
		 string _objname, 
		GameStateAdvPuzzle _gsp, 
		int _depth)
	{
		GameObject obj = Util.CreateGameObject(_objname, _parent);
		AdvEnemyManager mgr = obj.AddComponent<AdvEnemyManager>();
		mgr.mGameStateAdvPuzzle = _gsp;
		mgr.mBaseDepth = _depth;

		return mgr;
	}

	#region MonoBehaviour functions
	void Awake()
	{
		mEnemyBaseGOArray = new GameObject[Constants.MAX_ENEMY_NUM];
		mEnemyArray = new AdvEnemyInstance[Constants.MAX_ENEMY_NUM];

		mLogScreen = Util.LogScreenSize();
	}

	void Start()
	{

	}

	public void OnDestroy()
	{

	}

	/// <summary>
	/// Update
	/// </summary>
	void Update()
	{

	}

	#endregion

	/// <summary>
	/// AdvWaveDataから生成
	/// </summary>
	public void SetEnemys()
	{
		bool isBoss = (SingletonMonoBehaviour<GameMain>.Instance.CurrentWaveData.WaveKind == AdvWaveData.WAVEKIND.BOSS);
		AdvStageData stageData = SingletonMonoBehaviour<GameMain>.Instance.mCurrentAdvStageData;

		// The wave's EnemyTable must have no more entries than MAX_ENEMY_NUM, because slot i is
		// written into arrays of that size.
		AdvEnemy[] enemy = new AdvEnemy[SingletonMonoBehaviour<GameMain>.Instance.CurrentWaveData.EnemyTable.Length];
        for (int i = 0, j = enemy.Length; i < j; i++)
		{
            AdvWaveData.EnemyPutData enemy_data = SingletonMonoBehaviour<GameMain>.Instance.CurrentWaveData.EnemyTable[i];
			AdvEnemyData eData = SingletonMonoBehaviour<GameMain>.Instance.mAdvEnemysDataDict[enemy_data.index];
			// The wave level is the default, and an entry whose level is not 1 overrides it: wave
			// level 5 with entry level 1 gives 5, with entry level 3 gives 3.
			short level = SingletonMonoBehaviour<GameMain>.Instance.CurrentWaveData.Level;
			if(enemy_data.level != 1)
			{
				level = enemy_data.level;
			}
			enemy[i] = new AdvEnemy(eData, AdvBelong.BELONG.ENEMY,enemy_data.mDropData, level, enemy_data.attack_pattern, enemy_data.spattack_pattern);	

			enemy[i].SetScale(enemy_data.scale);
		}

		float w_all = 840; // 全長
		float x_base = 0;
		// Example with 3 enemies: w_1 = 840/4 = 210 and x starts at -210. Instances are created at
		// Vector3.zero under their base objects, and SetLayout sets the base positions afterwards.
		float w_1 = w_all/(1+enemy.Length);
		float x = x_base - w_1 * (enemy.Length - 1) / 2.0f;
		float x_start = x;

		mEnemyCenterBaseGO = Util.CreateGameObject("enemycenterbase", mGameStateAdvPuzzle.mRoot);

		ExistEnemyNum = 0;
		for (int i = 0, j = enemy.Length; i < j; i++)
		{
			AdvEnemy ener = enemy[i];
			if (ener == null)
			{
				continue;
			}
			mEnemyBaseGOArray[i] = Util.CreateGameObject("enemybase" + i, mGameStateAdvPuzzle.mRoot);
			AdvEnemyInstance eInstance = AdvEnemyInstance.Make(mEnemyBaseGOArray[i], 
                                                                                  "enemy" + i, 
                                                                                  ener, 
																				  Vector3.zero,
                                                                                  new Vector3(ener.scale, ener.scale, 1),
                                                                                  mGameStateAdvPuzzle.mRoot, 
                                                                                  mBaseDepth + 1,
                                                                                  mGameStateAdvPuzzle.mPuzzleManager);

			// Each enemy gets its first attack data as soon as it is created.
			eInstance.SetAtkData();
			mEnemyArray[i] = eInstance;
			ExistEnemyNum ++;
			x += w_1;
		}
		// The total must be ready before layout and before any GetCompletePer call.
		CalTotalMaxHP();

		this.SetLayout(Util.ScreenOrientation);
	}
    
    /// <summary>
    /// Spreads the bases evenly around x_base: w_1 = width / ExistEnemyNum, and the first x is
    /// -w_1*(n-1)/2. Orientations other than the four listed leave positions unchanged.
    /// </summary>
    public void SetLayout(ScreenOrientation o)
    {
		if (o == ScreenOrientation.Portrait || o == ScreenOrientation.PortraitUpsideDown){//縦置き
			float w_all = 580; // 全長
			float x_base = 0;  // 縦でのエネミー空白が存在しないので
	        // Portrait example with 2 enemies: w_1 = 580/2 = 290, x = -145, then 145.
	        float w_1 = w_all/ExistEnemyNum;
	        float x = x_base - w_1 * (ExistEnemyNum - 1) / 2.0f;
	        float x_start = x;
	        
	        // The portrait anchor is the top edge; the landscape branch uses the left edge.
	        Vector2 parentPos = UIChildAnchor.CalculateLocalPos(SingletonMonoBehaviour<GameMain>.Instance.mRoot.manualHeight, SingletonMonoBehaviour<GameMain>.Instance.mRoot.manualWidth,UIAnchor.Side.Top,o);
			if (mEnemyCenterBaseGO != null)
			{
				mEnemyCenterBaseGO.transform.localPosition = new Vector3(parentPos.x, parentPos.y) + Def.ADVPUZZLE_ENEMY_OFFSETPOS_PR + new Vector3(x_base, 0, 0);
			}

	        for (int i = 0, j = mEnemyArray.Length; i < j; i++)
	        {
	            AdvEnemyInstance ener = mEnemyArray[i];
	            if (ener == null)
	            {
	                continue;
	            }
				// In portrait, Live2D enemies are raised 70 units above sprite enemies.
				mEnemyBaseGOArray[i].transform.localPosition =new Vector3(parentPos.x, parentPos.y) + Def.ADVPUZZLE_ENEMY_OFFSETPOS_PR + new Vector3(x, ener.enemy.Data.useLive2D ? 70 : 0, 0);
	            mEnemyBaseGOArray[i].transform.localScale = new Vector3(1, 1, 1);
	            // The HP gauge and turn counter are resynced after every move so that they follow
	            // the base.
	            mEnemyArray[i].SyncHpGauge();
	            mEnemyArray[i].SyncTurnNumUI();
	            x += w_1;
	        }
		}else if (o == ScreenOrientation.LandscapeLeft || o == ScreenOrientation.LandscapeRight){//横おき
			float w_all = 380; // 全長
			float x_base = 0;  // 横でのエネミー空白が存在
	        float w_1 = w_all/ExistEnemyNum;
	        float x = x_base - w_1 * (ExistEnemyNum - 1) / 2.0f;
	        float x_start = x;
	        
	        Vector2 parentPos = UIChildAnchor.CalculateLocalPos(SingletonMonoBehaviour<GameMain>.Instance.mRoot.manualHeight, SingletonMonoBehaviour<GameMain>.Instance.mRoot.manualWidth,UIAnchor.Side.Left,o);
			if (mEnemyCenterBaseGO != null)
			{
				mEnemyCenterBaseGO.transform.localPosition = new Vector3(parentPos.x, parentPos.y) + Def.ADVPUZZLE_ENEMY_OFFSETPOS_LS + new Vector3(x_base, 0, 0);
			}
	        for (int i = 0, j = mEnemyArray.Length; i < j; i++)
	        {
	            AdvEnemyInstance ener = mEnemyArray[i];
	            if (ener == null)
	            {
	                continue;
	            }
				// Landscape scale is 0.8, reduced on wide screens in proportion to how far the
				// short-to-long side ratio falls below 540/960. At that ratio there is no
				// reduction; at 0.4617052 the full 0.15 is removed, giving 0.65.
				float scale = 0.8f;
				if(Util.IsWideScreen()){
					float ssWidth = (Screen.width > Screen.height) ? (float)Screen.height/(float)Screen.width : (float)Screen.width/(float)Screen.height;
					float basessH = 540.0f/960.0f;
					float basessW = 0.4617052f;
					scale -=(basessH-ssWidth) / (basessH-basessW) * 0.15f;
				}
				// The y offset is h*(3/7 - 1/2) = -h/14 of the logical screen height; for h = 960
				// that is about -68.6.
				mEnemyBaseGOArray[i].transform.localPosition = new Vector3(parentPos.x, parentPos.y) + Def.ADVPUZZLE_ENEMY_OFFSETPOS_LS + new Vector3(0 + x, -Util.LogScreenSize().y / 2.0f + Util.LogScreenSize().y * 3.0f / 7.0f, 0);
	            mEnemyBaseGOArray[i].transform.localScale = new Vector3(scale, scale, 1);
	            mEnemyArray[i].SyncHpGauge();
	            mEnemyArray[i].SyncTurnNumUI();
	            x += w_1;
	        }
		}
    }

    /// <summary>
    /// ターン数を減らす
    /// </summary>
    public void DecEnemysTurn()
    {
		// Every filled slot is decremented, whether or not that enemy is dead.
		for (int i = 0, j = mEnemyArray.Length; i < j; i++)
		{
			AdvEnemyInstance ener = mEnemyArray[i];
			if (ener == null)
			{
				continue;
			}
			ener.enemy.AddAtkTurn(-1);
		}
    }

    public void StartTurnNumCrisisEffect()
    {
        for (int i = 0, j = mEnemyArray.Length; i < j; i++)
        {
            AdvEnemyInstance ener = mEnemyArray[i];
            if (ener == null)
            {
                continue;
            }
            ener.StartCrisisEffectTurnNumUI();
        }
    }

    public void StopTurnNumCrisisEffect()
    {
        for (int i = 0, j = mEnemyArray.Length; i < j; i++)
        {
            AdvEnemyInstance ener = mEnemyArray[i];
            if (ener == null)
            {
                continue;
            }
            ener.StopCrisisEffectTurnNumUI();
        }
    }

    /// <summary>
    /// 一体取得する
    /// </summary>
    /// <returns>The enemy instance.</returns>
    /// <param name="_index">Index.</param>
    public AdvEnemyInstance GetEnemyInstance(int _index)
    {
        // No bounds check: _index must be between 0 and MAX_ENEMY_NUM-1, and an empty slot returns
        // null.
        return mEnemyArray[_index];
    }

	/// <summary>
	/// ゲーム状態:バトルから強制復帰時のデストロイ管理
	/// </summary>
	public void DestroyEnemyInstances()
	{
		// Slots are found through the base objects, and the instance at the same index is cleared
		// with them.
		for (int i = 0, j = mEnemyBaseGOArray.Length; i < j; i++)
		{
			GameObject eInstance = mEnemyBaseGOArray[i];
			if(eInstance != null)
			{
				GameMain.SafeDestroy(eInstance);

				// 敵データは毎回生成してるっぽいのでnullいれとく
				mEnemyArray[i] = null;
				mEnemyBaseGOArray[i] = null;
			}
		}
	}

	/// <summary>
	/// 攻撃可能な(対象にできる)キャラクター一覧を取得
	/// </summary>
	public List<AdvEnemyInstance> GetCanTargetedEnemyInstances()
	{
		List<AdvEnemyInstance> retdat = new List<AdvEnemyInstance>();
		
		for (int i = 0, j = mEnemyArray.Length; i < j; i++)
		{
			AdvEnemyInstance eInstance = mEnemyArray[i];
			if (eInstance != null && !eInstance.CheckDead())
			{
				retdat.Add(eInstance);
			}
		}

		return retdat;
	}
    
	/// <summary>
	/// 攻撃可能な(対象にできる)キャラクター(一体)を取得
	/// </summary>
	public AdvEnemyInstance GetCanTargetedEnemyInstance(int _requestindex)
	{
		// Searches from _requestindex and wraps to 0, visiting at most Length slots, and returns
		// the first enemy that is alive. Example with length 3 and request 2: if slot 2 is dead
		// and slot 0 is alive, it returns slot 0. A request of Length or more starts at 0; a
		// negative request throws.
		int tmpindex = _requestindex;
		for (int i = 0; i < mEnemyArray.Length; ++i)
		{
			if (tmpindex >= mEnemyArray.Length)
			{
				tmpindex = 0;
			}
			AdvEnemyInstance eInstance = mEnemyArray[tmpindex];
			if (eInstance == null)
			{
				tmpindex++; // 次のインデックス
				continue;
			}
			if (!eInstance.CheckDead())
			{
				return eInstance;
			}
			tmpindex++;
		}
		return null;
	}
	
	/// <summary>
	/// 攻撃可能な(対象にできる)キャラクター(一体)を取得(次のHP用のチェック)
	/// </summary>
	public AdvEnemyInstance GetCanTargetedPlanEnemyInstance(int _requestindex)
	{
		// The same wrapping search as GetCanTargetedEnemyInstance, except that the test is
		// CheckDeadPlan instead of CheckDead.
		int tmpindex = _requestindex;
		for (int i = 0; i < mEnemyArray.Length; ++i)
		{
			if (tmpindex >= mEnemyArray.Length)
			{
				tmpindex = 0;
			}
			AdvEnemyInstance eInstance = mEnemyArray[tmpindex];
			if (eInstance == null)
			{
				tmpindex++; // 次のインデックス
				continue;
			}
			if (!eInstance.CheckDeadPlan())
			{
				return eInstance;
			}
			tmpindex++;
		}
		return null;
	}

	public void ClearTurnEnd()
	{
		for (int i = 0, j = mEnemyArray.Length; i < j; i++)
		{
			AdvEnemyInstance ener = mEnemyArray[i];
			if (ener == null)
			{
				continue;
			}
			// Only enemies whose turnEnd flag is set are cleared.
			if(ener.enemy.turnEnd)
				ener.enemy.ClearTurnEnd();
		}
	}

	/// <summary>
	/// 攻撃に移行可能なものがいるかチェック
	/// </summary>
	public void CheckAndSetNextAction()
	{
		for (int i = 0, j = mEnemyArray.Length; i < j; i++)
		{
			AdvEnemyInstance ener = mEnemyArray[i];
			if (ener == null)
			{
				continue;
			}
			// Attack data is reloaded only when the countdown is exactly 0, the value
			// DecEnemysTurn lowers toward.
			if (ener.enemy.atkTurnNum == 0)
			{
				ener.SetAtkData();			
			}
		}
	}

	/// <summary>
	/// ターンスタート時のエネミーアニメーション制御状態を確認する
	/// </summary>
	public void TurnStartStatusCheck()
	{
		for (int i = 0, j = mEnemyArray.Length; i < j; i++)
		{
			AdvEnemyInstance ener = mEnemyArray[i];
			if (ener == null)
			{
				continue;
			}
			ener.TurnEndStatusCheck();
		}
	}

	/// <summary>
	/// 攻撃可能な(攻撃に移行できる)キャラクター一覧を取得
	/// 生存 & 攻撃ゲージを持っていおり TurnEndでない
	/// AttackEnd外せばいいように見えるけど、AttackEndシーケンスで呼ばれるので……ｗ
	/// </summary>
	/// <returns>リスト</returns>
	public List<AdvEnemyInstance> GetCanAttackList()
	{
		List<AdvEnemyInstance> retdat = new List<AdvEnemyInstance>();
		for (int i = 0, j = mEnemyArray.Length; i < j; i++)
		{
			AdvEnemyInstance eInstance = mEnemyArray[i];
			// To be listed, an enemy must be present, alive, not marked turnEnd, and have a
			// countdown of exactly 0.
			if (eInstance != null && !eInstance.CheckDead() && !eInstance.enemy.turnEnd && eInstance.enemy.atkTurnNum == 0)
			{
				retdat.Add(eInstance);
			}
		}
		return retdat;
	}

	/// <summary>
	/// キャラクターが全員死んでいるか確認
	/// </summary>
	public bool CheckAllDead()
	{
		// Also returns true when every slot is empty.
		for (int i = 0, j = mEnemyArray.Length; i < j; i++)
		{
			AdvEnemyInstance eInstance = mEnemyArray[i];
                        if (eInstance != null && !eInstance.CheckDead() )
			{
				return false; // 1人でも生存していたらエンドしない
			}
		}
		return true;
	}

	/// <summary>
	/// キャラクターが全員死んでいるか確認
	/// </summary>
	public bool CheckAllDeadFinished()
	{
		for (int i = 0, j = mEnemyArray.Length; i < j; i++)
		{
			AdvEnemyInstance eInstance = mEnemyArray[i];
			// 生きてないにもかかわらず、死亡演出が終わってない
			if (eInstance != null && !eInstance.CheckDeadFinished())
			{
				return false; // 1人でも生存していたらエンドしない
			}
		}
		return true;
	}

        /// <summary>
        /// ダメージ見込みheにゲージを設定
        /// </summary>
	public bool InitHpDamagePlan()
	{
		for (int i = 0, j = mEnemyArray.Length; i < j; i++)
		{
			AdvEnemyInstance eInstance = mEnemyArray[i];
                        if (eInstance != null)
			{
				eInstance.enemy.InitHpPlan();
			}
		}
		// Always returns true.
		return true;
	}

	/// <summary>
	/// 自分が何番目のキャラかを返す
	/// </summary>
	public int IndexOfInstance(AdvEnemyInstance _ei)
	{
		for (int i = 0, j = mEnemyArray.Length; i < j; i++)
		{
			AdvEnemyInstance eInstance = mEnemyArray[i];
			// Matches by reference; a null argument matches the first empty slot, and an instance
			// not held here gives -1.
			if (System.Object.ReferenceEquals(eInstance, _ei))
			{
				return i;
			}
		}
		return -1;
	}

	public bool DisplayUIs()
	{
		for (int i = 0, j = mEnemyArray.Length; i < j; i++)
		{
			AdvEnemyInstance eInstance = mEnemyArray[i];
			if (eInstance != null && !eInstance.CheckDead())
			{
                // Dead enemies get no HP gauge or turn counter.
                eInstance.MakeHpGauge();
                eInstance.MakeTurnNumUI();
			}
		}
		return true;
	}

	/// <summary>
	/// 全員の最大hpを計算し返す
	/// </summary>
	public float CalTotalMaxHP()
	{
		// Resets the cached total, then adds WMaxHp of each filled slot; GetCompletePer uses the
		// stored value.
		mTotalMaxHP = 0;
		for (int i = 0, j = mEnemyArray.Length; i < j; i++)
		{
			AdvEnemyInstance eInstance = mEnemyArray[i];
			if (eInstance != null)
			{
				mTotalMaxHP += eInstance.enemy.WMaxHp;
			}
		}
		return mTotalMaxHP;
	}

		/// <summary>
		/// 全員の合計hpを計算し返す
		/// </summary>
		public float CalTotalHP()
		{
			float totalHP = 0;
			for (int i = 0, j = mEnemyArray.Length; i < j; i++)
			{
				AdvEnemyInstance eInstance = mEnemyArray[i];
				if (eInstance != null)
				{
					totalHP += eInstance.enemy.currentHp;
				}
			}
			return totalHP;
		}
		
		/// <summary>
		/// HPゲージ完了状態
		/// </summary>
		public float GetCompletePer()
		{
		float nowTotalHP = 0;
		for (int i = 0, j = mEnemyArray.Length; i < j; i++)
		{
			AdvEnemyInstance eInstance = mEnemyArray[i];
			if (eInstance != null)
			{
				nowTotalHP += eInstance.enemy.currentHp;
			}
		}
		// Example: max 1000 and current 250 give per 0.25 and a result of 0.75. The clamp keeps
		// the result from going below 0 when current HP exceeds the stored max.
		float per = nowTotalHP / mTotalMaxHP;
		if (per > 1.0f)
		{
			per = 1.0f;
		}
		return (1.0f - per);
		}
	
	    // 現状ボタン機能が無いので、ドラッグをロックするため登録
	    public void SetMouseCallback(UIEventListener.BoolDelegate _onpress, UIEventListener.VectorDelegate _ondrag)
	    {
			// Callbacks are registered on every filled slot, dead enemies included.
			for (int i = 0, j = mEnemyArray.Length; i < j; i++)
			{
				AdvEnemyInstance eInstance = mEnemyArray[i];
				if (eInstance != null)
				{
					eInstance.SetMouseCallback(_onpress, _ondrag);
	            }
	        }
	    }
}
