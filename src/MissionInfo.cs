//------------------------------------------------------------------------------
/**
	@file	MissionInfo.cs
	@brief	ミッション1つ(MissionManager.GetMissionInfo)。表の行と、進み具合
*/
//------------------------------------------------------------------------------
public class MissionInfo
{
	//------------------------------------------------------------------------------
	/**
		@brief	ミッションの表の1行
	*/
	//------------------------------------------------------------------------------
	public class MissionData
	{
		public int mID;
		public int mType;			// Mission.TYPE の値
		public string mName;		// 名前(Localization のキー)
		public int mMaxStep;		// 段の数
		public int[] mStepSize;		// 段ごとのゲージの長さ
		public int[] mReward;		// 段ごとの報酬(トロフィー)

		/**	表の1行を読む(番号, 種類, 名前, 段の数, 段ごとに (長さ, 報酬))	*/
		public void deserialize(JALTAROBinaryReader stream)
		{
			mID = stream.ReadInt();
			mType = stream.ReadInt();
			mName = stream.ReadUTF(false);
			mMaxStep = stream.ReadInt();
			// Both arrays hold mMaxStep entries, read as interleaved (length, reward) pairs; the
			// order must match the table file.
			mStepSize = new int[mMaxStep];
			mReward = new int[mMaxStep];
			for (int i = 0; i < mMaxStep; i++)
			{
				mStepSize[i] = stream.ReadInt();
				mReward[i] = stream.ReadInt();
			}
		}
	}

	public MissionData mData;

	/**	今回の前までの値(全段の合計): プレイヤーの保存データの進みから、今回増えた分を除いたもの	*/
	public int mValue
	{
		get
		{
			int value;
			// An ID that was never saved leaves value at 0. The saved total already includes
			// mAddValue, e.g. saved 12 with 5 added this time gives 7.
			SingletonMonoBehaviour<GameMain>.Instance.mPlayer.Data.MissionValue.TryGetValue(mData.mID, out value);
			return value - mAddValue;
		}
	}

	/**	今回増えた分(ゲージで見せると 0 に戻る)	*/
	public int mAddValue;
}
