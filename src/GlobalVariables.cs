//------------------------------------------------------------------------------
/**
	@file	GlobalVariables.cs
	@brief	画面をまたいで持つ値。デイリーチャレンジで選んだシートとステージは GameMain の値と同じもの
*/
//------------------------------------------------------------------------------
public class GlobalVariables
{
	/// <summary>
	/// Created on the first Instance read and then shared through the static field for as long as
	/// the process runs.
	/// </summary>
	private static GlobalVariables sInstance;

	public static GlobalVariables Instance
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = new GlobalVariables();
			}
			return sInstance;
		}
	}

	/**	開催中のデイリーチャレンジ	*/
	public DailyChallengeSetting SelectedDailyChallengeSetting = new DailyChallengeSetting();

	/**	デイリーチャレンジで選んだシート(-1 は無し)	*/
	public int SelectedDailyChallengeSheetNo
	{
		// Holds no value of its own: reads and writes go straight to GameMain's singleton, so the
		// two cannot differ and GameMain must exist.
		get { return SingletonMonoBehaviour<GameMain>.Instance.SelectedDailyChallengeSheetNo; }
		set { SingletonMonoBehaviour<GameMain>.Instance.SelectedDailyChallengeSheetNo = value; }
	}

	/**	デイリーチャレンジで選んだステージ(シートの中の 1..5、-1 は無し)	*/
	public int SelectedDailyChallengeStageNo
	{
		get { return SingletonMonoBehaviour<GameMain>.Instance.SelectedDailyChallengeStageNo; }
		set { SingletonMonoBehaviour<GameMain>.Instance.SelectedDailyChallengeStageNo = value; }
	}

	/// <summary>
	/// One entry per event ID, kept as long as this instance, so a chosen course survives screen
	/// changes.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, GlobalLabyrinthEventData> mLabyrinthData = new System.Collections.Generic.Dictionary<int, GlobalLabyrinthEventData>();

	/**	ラビリンスのイベントの値(無ければ作る)	*/
	public GlobalLabyrinthEventData GetLabyrinthData(int a_eventID)
	{
		GlobalLabyrinthEventData data;
		// The first request for an event creates a default entry with course 0 and stores it, so
		// later calls return the same object and changes to it persist.
		if (!mLabyrinthData.TryGetValue(a_eventID, out data))
		{
			data = new GlobalLabyrinthEventData();
			mLabyrinthData.Add(a_eventID, data);
		}
		return data;
	}
}
