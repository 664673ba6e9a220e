/*
 * Holds the active event profile, the special daily event art settings and the history of played
 * stages. It also has small helpers for the combo cut-in option, road-block key lookup and the SNS
 * feature flags. GetPreStage reads mPreStage and mPreStageInfo as parallel lists, counting back
 * from the newest entry, and falls back to the current stage.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameMain.PreviousStage.cs
	@brief	GameMain のうちステージ・パズルのダイアログの分: オプションの切り替え、
			前に遊んだステージ、開催中のイベントの設定
*/
//------------------------------------------------------------------------------
public partial class GameMain : SingletonMonoBehaviour<GameMain>
{
	/**	開催中のイベントの設定	*/
	public EventProfile mEventProfile = new EventProfile();
	public EventProfile EventProfile { get { return mEventProfile; } }
	/**	スペシャルデイリーイベントの絵の設定	*/
	public List<SpecialDailyEventData> mSpecialDailyEventData = new List<SpecialDailyEventData>();

	/**	前に遊んだステージとその置き場所(古い順。パズルの画面がステージを替える時に足す)	*/
	public List<ISMStageData> mPreStage = new List<ISMStageData>();
	/// <summary>
	/// Parallel to mPreStage by index. It may hold fewer entries, and GetPreStage then returns a
	/// null setting.
	/// </summary>
	public List<SMMapStageSetting> mPreStageInfo = new List<SMMapStageSetting>();

	// コンボのカットインの入り切り
	public void ToggleComboCutIn()
	{
		// Flips the option and writes the options file at once, so the change lasts after the app
		// closes.
		mOptions.ComboCutIn = !mOptions.ComboCutIn;
		SaveOptions();
	}

	//--------------------------------------------------------------
	/**
		@brief	a_back 個前に遊んだステージ(無ければ今のステージで false)
	*/
	//--------------------------------------------------------------
	public bool GetPreStage(out ISMStageData a_stage, out SMMapStageSetting a_setting, int a_back)
	{
		// a_back 1 is the newest entry. With 3 entries, back 1 gives index 2, back 3 gives index
		// 0, and back 4 gives -1, which falls back to the current stage.
		int index = mPreStage.Count - a_back;
		if (a_back < 1 || index < 0)
		{
			a_stage = mCurrentStage;
			a_setting = mCurrentStageInfo;
			return false;
		}
		a_stage = mPreStage[index];
		// A setting list shorter than the stage list yields null for that position.
		a_setting = (index < mPreStageInfo.Count) ? mPreStageInfo[index] : null;
		return true;
	}

	// 今のシリーズのステージ a_stage のロードブロックの鍵のアクセサリの番号
	public List<int> GetRoadBlockAccessoryIndex(int a_stage)
	{
		List<int> list = new List<int>();
		foreach (AccessoryData data in mAccessoryData)
		{
			// Only plain RB_KEY accessories of the player's current series count. The overload in
			// the rewards part also accepts the series-specific key types.
			if (data.AccessoryType == AccessoryData.ACCESSORY_TYPE.RB_KEY && data.Series == mPlayer.Data.CurrentSeries && data.GetRBKeyStageNo() == a_stage)
			{
				list.Add(data.Index);
			}
		}
		return list;
	}

	// その機能(投稿、招待、スクリーンショット)をどれかの SNS で使えるか
	public static bool IsSNSFunctionEnabled(SNS_FLAG a_flag)
	{
		// Every bit in a_flag must be enabled. Asking for Post|Invite needs both bits, not just
		// one.
		return (SNS_FUNCTION_FLAGS & a_flag) == a_flag;
	}
}
