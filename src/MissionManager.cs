using System.Collections.Generic;

//------------------------------------------------------------------------------
/**
	@file	MissionManager.cs
	@brief	ミッション(達成目標)の管理。起動時に LoadMissionData で表を読む
*/
//------------------------------------------------------------------------------
public class MissionManager
{
	// ミッションの表のファイル(Resources の下)
	public const string MISSION_DATA_PATH = "Data/Mission.bin";

	// 読んだミッション(キーは番号)
	private static Dictionary<int, MissionInfo> mMissionInfo = new Dictionary<int, MissionInfo>();

	public static void LoadMissionData()
	{
		// Clearing makes a reload replace the table; for a duplicate ID the later row wins.
		mMissionInfo.Clear();
		GameMain.LoadAdvTable(MISSION_DATA_PATH, (JALTAROBinaryReader stream, int i) =>
			{
				MissionInfo.MissionData data = new MissionInfo.MissionData();
				data.deserialize(stream);
				mMissionInfo[data.mID] = new MissionInfo { mData = data };
			});
	}

	/**	種類 a_type のミッションを a_num 進める(今回増えた分に足し、進みをプレイヤーの保存データに持つ)	*/
	public static void UpdateMission(Mission.TYPE a_type, int a_num)
	{
		foreach (MissionInfo info in mMissionInfo.Values)
		{
			if (info.mData.mType == (int)a_type)
			{
				// mValue + mAddValue equals the saved total (0 if none), so this stores total +
				// a_num; after both lines mValue is unchanged and only mAddValue grows.
				SingletonMonoBehaviour<GameMain>.Instance.mPlayer.Data.MissionValue[info.mData.mID] = info.mValue + info.mAddValue + a_num;
				info.mAddValue += a_num;
			}
		}
	}

	/**	番号 a_id のミッション。無ければ null	*/
	public static MissionInfo GetMissionInfo(int a_id)
	{
		MissionInfo info;
		return mMissionInfo.TryGetValue(a_id, out info) ? info : null;
	}

	//------------------------------------------------------------------------------
	/**
		@brief	a_info の今回の進みを段ごとに分けた、ゲージ演出の段の一覧。
				0 番は今回の前の値がある段。全段を終えていれば最後の段が一つだけ入る
	*/
	//------------------------------------------------------------------------------
	public static List<ShowGuageInfo> GetShowGuageInfo(MissionInfo a_info)
	{
		List<ShowGuageInfo> list = new List<ShowGuageInfo>();
		MissionInfo.MissionData data = a_info.mData;
		int value = a_info.mValue;
		int add = a_info.mAddValue;
		for (int step = 0; step < data.mMaxStep; step++)
		{
			int size = data.mStepSize[step];
			// この段より前で終わった分は飛ばす
			if (value >= size && step < data.mMaxStep - 1)
			{
				value -= size;
				continue;
			}
			ShowGuageInfo info = new ShowGuageInfo();
			info.mStep = step + 1;
			info.mGuageSize = size;
			// Example: sizes {10, 20}, value 7, add 8 gives step 1 with current 7 and change 3,
			// then step 2 with current 0 and change 5.
			info.mCurrentValue = System.Math.Min(value, size);
			info.mChangeValue = System.Math.Min(add, size - info.mCurrentValue);
			info.mReward = data.mReward[step];
			list.Add(info);
			add -= info.mChangeValue;
			// Steps after the first shown one start empty.
			value = 0;
			// With add 0 the list still holds the one step containing the current value.
			if (add <= 0)
			{
				break;
			}
		}
		return list;
	}
}
