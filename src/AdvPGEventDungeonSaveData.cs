/*
 * Keeps per-dungeon progress for an event dungeon: the last stage lost on, bonus-character and
 * bonus-item results, an added bonus probability, and clear and encounter counts, all as plain
 * properties with no serialization of their own.
 */
using UnityEngine;

/// <summary>
/// ダンジョン単位の保存データ
/// </summary>
public class AdvPGEventDungeonSaveData
{
	public AdvPGEventDungeonSaveData()
	{
		mDugeonId = 0;
		mLastLoseStageId = 0;
		mWinBonusChara = false;
		mAddedBonusProbability = 0.0f;
		mClearCount = 0;
		mMetBonusEnemyCount = 0;
		// The start counter begins at 1, while every other count, flag and probability starts at
		// zero or false.
		mFirstAreaStartCount = 1;
		mOpenBonusCount = 0;
	}
        //ダンジョンID
        public int            mDugeonId {
                get;
                set;
        }
        
        //前回負けた最終ステージID
        public int            mLastLoseStageId {
                get;
                set;
        }
        
		//ボーナスキャラをゲットしたかどうか
		public bool			  mWinBonusChara{
                get;
                set;
        }
        
        //加算ボーナス確率
        public float          mAddedBonusProbability {
                get;
                set;
        }
        
        //クリア回数
        public int            mClearCount {
                get;
                set;
        }
        
        //ボーナスシーンに遭遇した回数
        public int            mMetBonusEnemyCount {
                get;
                set;
        }
        
        //エリア開始済みの回数（何回目のスタートなのか判定）
        public int            mFirstAreaStartCount {
                get;
                set;
        }
        
		//ボーナスアイテムのオープン回数
		public int			  mOpenBonusCount {
                get;
                set;
        }
}
