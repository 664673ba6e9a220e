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
	}

	public MissionData mData;

	/**	今回の前までの値(全段の合計)	*/
	public int mValue;

	/**	今回増えた分	*/
	public int mAddValue;
}
