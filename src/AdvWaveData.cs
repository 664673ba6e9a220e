/*
 * Describes one battle wave: its stage number, wave kind, level and a table of enemy placements,
 * each of which can carry drop data. Stage data is attached later by a loader, and IsLoadComplete
 * reports whether that has happened. CopyFrom rebuilds the enemy table with new entries, while
 * Clone shares the existing table.
 */
using UnityEngine;

public class AdvWaveData
{
    // Index.
    public short Index;

    // ステージ番号.
    public int StageIndex;

    // エネミー配置テーブル.
    public EnemyPutData[] EnemyTable;

    // ウェーブ種類.
    public WAVEKIND WaveKind;

    // デバッグ用テキスト.
    public string DebugText
    {
        get
        {
            return string.Format(	"WaveData index:{0} " +
                                    "kind:{1} stagenumber:{2} kind:{3} enemys:{4}",
                                    Index, WaveKind, StageIndex, WaveKind, EnemyTable.Length);
        }
    }

    // ここからWaveデータにおける下位データ定義----------.
    //-----------------------------------------
    public class EnemyPutData
    {
#pragma warning disable 0649
        public int index;
        public float scale = 1.0f;
        public int enemy_place = -1;
        public int attack_pattern;
        public int spattack_pattern;
#pragma warning restore 0649

        public AdvRewardListData mDropData;

        public short level = 1;

        /// <summary>
        /// Construction always clears drop data, so copies made through this constructor start
        /// without drops.
        /// </summary>
        public EnemyPutData(int index,float scale,int place,int atkptn,int spatkptn)
        {
            this.index = index;
            this.scale = scale;
            this.enemy_place = place;
            this.attack_pattern = atkptn;
            this.spattack_pattern = spatkptn;
            Reset();
        }
        public void Reset()
        {
            mDropData = null;
        }

        public void SetDropData(AdvRewardListData _dt)
        {
            mDropData = _dt;
        }

        public void SetAttackPattern(int a_pattern)
        {
            attack_pattern = a_pattern;
        }
        public void SetSPAttackPattern(int a_pattern)
        {
            spattack_pattern = a_pattern;
        }
		/// <summary>
		/// Swapping the enemy also resets both attack patterns to 0; scale, placement and drop data
		/// stay as they are.
		/// </summary>
		public void ChangeEnemy(int a_enemyindex,short a_level)
		{
			index = a_enemyindex;
			this.level = a_level;
			
			attack_pattern	 = 0;
			spattack_pattern = 0;
		}

        public string DebugText
        {
            get
            {
                return string.Format("index:{0} Data:{1}",index,mDropData == null ? "no data" : mDropData.DebugText);
            }
        }
    }
    // EnemyDataここまで.
    //-----------------------------------------
	public short	WaveIndex;



    public ISMStageData mStageData;
    /// <summary>
    /// True once mStageData is set, which the stage loader does only when a load succeeds.
    /// </summary>
    public bool IsLoadComplete	{ get { return mStageData != null;	} }

    //メモリコピー用
    public AdvWaveData Clone()
    {
        // MemberwiseClone is shallow, so the clone shares the same EnemyTable array and entries
        // with the original.
        AdvWaveData output = (AdvWaveData)base.MemberwiseClone();
        return output;
    }

	/// <summary>
	/// 複製します.
	/// </summary>
	/// <param name="a_wave">a_wave from.</param>
	public void CopyFrom(AdvWaveData a_wave)
	{
		// Copies values only. mStageData and WaveIndex keep their current values, and when the
		// source has no enemy table the current one is kept.
		this.Index = a_wave.Index;
		this.StageIndex = a_wave.StageIndex;
		this.WaveKind = a_wave.WaveKind;
		this.Level = a_wave.Level;
		
		if(a_wave.EnemyTable != null)
		{
			this.EnemyTable = new EnemyPutData[a_wave.EnemyTable.Length];
			for( int i=0;i < a_wave.EnemyTable.Length;i++)
			{
				EnemyTable[i] = new EnemyPutData(a_wave.EnemyTable[i].index,
				                                 a_wave.EnemyTable[i].scale,
				                                 a_wave.EnemyTable[i].enemy_place,
				                                 a_wave.EnemyTable[i].attack_pattern,
				                                 a_wave.EnemyTable[i].spattack_pattern);
				// level is set after construction because the constructor does not take it; drop
				// data is not carried over.
				EnemyTable[i].level = a_wave.EnemyTable[i].level;
			}
		}
	}

	public void Reset()
	{
		// Clears the drop data on every enemy; EnemyTable is expected to be set here.
		for( int i=0;i < EnemyTable.Length;i++)
		{
			EnemyTable[i].Reset();
		}
	}
    public bool IsValidData()
    {
        // A wave is valid only when it has at least one enemy and no entry has enemy index 0.
        if (EnemyTable == null || EnemyTable.Length == 0)
        {
            return false;
        }
        for (int i = 0; i < EnemyTable.Length; i++)
        {
            if (EnemyTable[i].index == 0)
            {
                return false;
            }
        }
        return true;
    }
	
    // ウェーブはここまで----------------------.

    // ウェーブ種類.
    public enum WAVEKIND : byte
    {
        NORMAL = 0x00,	// 通常.
        BOSS = 0x01,	// ボス.
        BONUS = 0x02,	// ボーナス.
    };
	/// <summary>
	/// ステージレベル.
	/// </summary>
	public short Level;
}
