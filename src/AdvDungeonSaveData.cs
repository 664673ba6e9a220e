/// <summary>
/// ダンジョン単位の保存データ
/// </summary>
public class AdvDungeonSaveData
{
		/// <summary>
		/// Runs no setup, so every property starts at its type default: false for the flags and 0
		/// for mDungeon.
		/// </summary>
		public	AdvDungeonSaveData ()
		{
		}

		// ダンジョンクリアフラグ
		public bool mClear {
				set;
				get;
		}

		// 報酬受取済みフラグ
		public bool mGetReward {
				set;
				get;
		}

		// 遊んでいる－と言うフラグです
		public bool mPlayed {
				set;
				get;
		}
		
		// ダンジョン番号
		public int mDungeon {
				set;
				get;
		}
		
		public bool mOpend {
				set;
				get;
		}
		
		/// <summary>
		/// This write order fixes the binary layout that DeserializeFromBinary reads back; mOpend
		/// is written last, after mDungeon.
		/// </summary>
		public void SerializeToBinary (JALTAROBinaryWriter aWriter)
		{
				aWriter.WriteBool (mClear);
				aWriter.WriteBool (mGetReward);
				aWriter.WriteBool (mPlayed);
				aWriter.WriteInt (mDungeon);
				aWriter.WriteBool (mOpend);
		}

		/// <summary>
		/// Reads mOpend only when version is 1010 or above, so older data leaves it false.
		/// </summary>
		public void DeserializeFromBinary (JALTAROBinaryReader aReader, short version)
		{
				mClear = aReader.ReadBool ();
				mGetReward = aReader.ReadBool ();
				mPlayed = aReader.ReadBool ();
				mDungeon = aReader.ReadInt ();			
				if (version >= 1010) {
						mOpend = aReader.ReadBool ();
				}
		}
}
