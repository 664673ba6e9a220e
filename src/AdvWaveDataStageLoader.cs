using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Loads the stage data for a list of waves in parallel and raises loadingComplete once every wave
/// has its mStageData or every load has finished.
/// </summary>
public class AdvWaveDataStageLoader :MonoBehaviour {
	
	public	bool	loading = false;
	public	bool	loadingComplete = false;
	public	bool	isTutoriarlStageLoad;		// チュートリアルステージ読み込み
	private	int		_finishedLoadCount = 0;
	
	public void	StartLoadStageDataAll(Def.SERIES _series,List<AdvWaveData>	_AdvWaveDataList)
	{
		StartCoroutine(LoadStageDataAllCoroutine(_series,_AdvWaveDataList));
	}
	
	IEnumerator LoadStageDataAllCoroutine(Def.SERIES _series, List<AdvWaveData>	_AdvWaveDataList)
	{
		loading = true;
		loadingComplete = false;
		_finishedLoadCount = 0;
		for (int i = 0; i < _AdvWaveDataList.Count; i++)
		{
			AdvWaveData wd = _AdvWaveDataList[i];
			// All loads are started at once; the loop below polls every frame until each wave
			// reports IsLoadComplete.
			StartCoroutine(LoadStageDataCoroutine(_series, wd));
		}
		
		while(true)
		{
			bool _stage_load_finished = true;
			for (int i = 0; i < _AdvWaveDataList.Count; i++)
			{
				AdvWaveData wd = _AdvWaveDataList[i];
				// A failed load never sets mStageData, so this loop also stops once every
				// load has finished.
				if (!wd.IsLoadComplete && _finishedLoadCount < _AdvWaveDataList.Count)
				{
					_stage_load_finished = false;
					break;
				}
			}
			
			if (_stage_load_finished)
			{
				break;
			}
			yield return 0;
		}
		loading = false;
		loadingComplete = true;
	}
	
	/// <summary>
	/// ウェーブデータにcsvステージデータにあるエネミーを格納する
	/// </summary>
	/// <param name="_series"></param>
	/// <param name="_AdvWaveData"></param>
	private void LoadStageData(Def.SERIES _series, AdvWaveData _AdvWaveData)
	{
        StartCoroutine(LoadStageDataCoroutine(_series, _AdvWaveData));
	}
	IEnumerator LoadStageDataCoroutine(Def.SERIES _series, AdvWaveData _AdvWaveData)
	{
		// ManualConnecting is set by every parallel load, and the first one to finish clears it
		// while the others are still running.
		Server.ManualConnecting = true;
		
		bool _stage_load_finished = false;
		bool _stage_load_success = false;
		
		string _user_segment = SingletonMonoBehaviour<GameMain>.Instance.GetUserSegment();
		
		// The stage number is StageIndex * 100, e.g. StageIndex 3 requests stage 300; a tutorial
		// load always requests 101.
		int	stageIndex = _AdvWaveData.StageIndex * 100;
		if(isTutoriarlStageLoad == true)
		{
			stageIndex = 101;
		}

		StartCoroutine(SMStageData.CreateAsync(	_series,0,stageIndex,
	                                           _user_segment,
       		                                   (int _stage, SMStageData.EventArgs _e) =>
													{
														// A null result counts as finished but leaves
														// mStageData unset.
														if (_e != null)
														{
															_stage_load_success = true;
															_AdvWaveData.mStageData = _e.StageData;
														}
														_stage_load_finished = true;
													},
													null));	
		while (!_stage_load_finished)
		{
			yield return 0;
		}
		_finishedLoadCount++;
		Server.ManualConnecting = false;
	}
}
