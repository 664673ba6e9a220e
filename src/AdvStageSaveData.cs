/// <summary>
/// ステージ情報
/// </summary>
using UnityEngine;


public class AdvStageSaveData
{
		public AdvStageSaveData ()
		{
				// The constructor and Init share one reset path, so both leave cleared flags and
				// zero counts.
				Init ();
		}
		// ステージクリア－済みか
		public bool mClear {
				set;
				get;
		}
		
		// 遊んでいるか
		public bool mPlayed {
				set;
				get;
		}
		
		//勝利回数
		public int mWinCount {
				set;
				get;
		}
		
		//敗北回数
		public int mLoseCount {
				set;
				get;
		}
		
		//ステージ番号
		public int mStage {
				set;
				get;
		}
		
		//初期化
		public void Init ()
		{
				mClear = false;
				mPlayed = false;
				mWinCount = 0;
				mLoseCount = 0;
				mStage = 0;
		}
		// バイナリ出力関数
		public void SerializeToBinary (JALTAROBinaryWriter aWriter)
		{
				// This write order fixes the layout that DeserializeFromBinary reads back.
				aWriter.WriteBool (mClear);
				aWriter.WriteBool (mPlayed);
				aWriter.WriteInt (mWinCount);
				aWriter.WriteInt (mLoseCount);
				aWriter.WriteInt (mStage);
		}
		// バイナリ取り込み関数
		public void DeserializeFromBinary (JALTAROBinaryReader aReader)
		{
				mClear = aReader.ReadBool ();
				mPlayed = aReader.ReadBool ();
				mWinCount = aReader.ReadInt ();
				mLoseCount = aReader.ReadInt ();
				mStage = aReader.ReadInt ();
		}
		// 勝率
		public float WinRate {
				get {
						// With no games played it returns 0 instead of dividing by zero; otherwise
						// it returns a percentage, for example 3 wins and 1 loss give 75.
						if (mWinCount + mLoseCount < 1) {
								return 0.0f;
						}
						// The division is done in double and converted to float only at the end.
						double dd = (double)mWinCount / (double)(mWinCount + mLoseCount);
						return System.Convert.ToSingle (dd * 100);
				}
		}
}
