/*
 * Drives the dialogs that the adventure menu state raises: the multi-page notice web view and its
 * network-error retry prompt, the new-character and medal popups, the help and other web views,
 * and the top status bar of stamina, gems and charge XP. Openers create a dialog under mRoot,
 * often after GrayOut or parking mState in a wait state, and register a callback here. Callbacks
 * mostly save through mGame.SaveAdvData and send mState back to mDialogReturnState or end the sub
 * state. The notice callbacks and NoticeStartCheck share LastEventInfoID and
 * LastEventInfoDisplayTime to decide when notices return, and StartStage loads wave data before
 * handing off to the puzzle state.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class GameStateAdvMenuParent : GameState
{
	/// <summary>
	/// Builds a WebViewMultiPageDialog whose page count is the number of notice URLs and which
	/// starts on Adv_URL[0]. It does nothing when Adv_URL is null or empty. Its close and
	/// page-moved events come back to OnMultiPageWebViewClosed and OnNoticeDialogPageMoved.
	/// </summary>
	public void OpenNoticeDialog()
	{
		if (InformationManager.Instance.Adv_URL != null && InformationManager.Instance.Adv_URL.Length > 0){
			mWebViewMultiPageDialog = Util.CreateGameObject("NoticeDialog", mRoot).AddComponent<WebViewMultiPageDialog>();
			mWebViewMultiPageDialog.Init(Localization.Get("Webview_Title"), InformationManager.Instance.Adv_URL.Length, InformationManager.Instance.Adv_URL[0], false, new Color32(byte.MaxValue, (byte)230, (byte)235, byte.MaxValue), false);
			mWebViewMultiPageDialog.SetMultiPageCallback(OnMultiPageWebViewClosed);
			mWebViewMultiPageDialog.SetPageMovedCallback(OnNoticeDialogPageMoved);
			mWebViewMultiPageDialog.SetExternalSpawnMode(WebViewDialog.EXTERNAL_SPAWN_MODE.SPAWN_AT_OUT_OF_DOMAIN);
		}
	}

	/// <summary>
	/// Starts GrayIn and returns mState to mDialogReturnState; the selected item is ignored.
	/// </summary>
	protected void OnConfirmDialogClosed(ConfirmDialog.SELECT_ITEM i)
	{
		StartCoroutine(GrayIn());
		mState.Change(mDialogReturnState);
	}

	/// <summary>
	/// Page-load result for the notice view. On success any open error prompt is closed and the web
	/// view shown. On error the web view is hidden and a RETRY_CLOSE prompt is raised at base depth
	/// 70, answered in OnNoticeErrorDialogClosed.
	/// </summary>
	public void OnNoticeDialogPageMoved(bool first, bool error)
	{
		if (!error)
		{
			if (mConfirmDialog != null)
			{
				mConfirmDialog.Close();
			}
			mWebViewMultiPageDialog.ShowWebview(true);
			return;
		}
		mWebViewMultiPageDialog.ShowWebview(false);
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
		string message = string.Format(Localization.Get("Network_Error_Desc"));
		mConfirmDialog.Init(Localization.Get("Network_Error_Title"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.RETRY_CLOSE, true, true);
		mConfirmDialog.SetClosedCallback(OnNoticeErrorDialogClosed);
		mConfirmDialog.SetBaseDepth(70);
	}

	/// <summary>
	/// Retry reloads the notice view and Close closes it; other items do nothing. mConfirmDialog is
	/// cleared in every case, so the next load error builds a fresh prompt.
	/// </summary>
	private void OnNoticeErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (null != mWebViewMultiPageDialog)
		{
			switch (item)
			{
			case ConfirmDialog.SELECT_ITEM.POSITIVE:
				mWebViewMultiPageDialog.Reload();
				break;
			case ConfirmDialog.SELECT_ITEM.NEGATIVE:
				mWebViewMultiPageDialog.Close();
				break;
			}
		}
		mConfirmDialog = null;
	}

	/// <summary>
	/// A positive page means more pages remain. A new dialog is built with that value as its page
	/// count, and its URL is counted from the end of Adv_URL: with 3 URLs and page 2 it loads
	/// Adv_URL[1]. A page of 0 means the notices are done, and the seen state is recorded and
	/// saved.
	/// </summary>
	private void OnMultiPageWebViewClosed(WebViewMultiPageDialog.SELECT_ITEM item, int page)
	{
		if (page != 0 && InformationManager.Instance.Adv_URL.Length - page < InformationManager.Instance.Adv_URL.Length)
		{
			mWebViewMultiPageDialog = null;
			mWebViewMultiPageDialog = Util.CreateGameObject("NoticeDialog", mRoot).AddComponent<WebViewMultiPageDialog>();
			mWebViewMultiPageDialog.Init(Localization.Get("Webview_Title"), page, InformationManager.Instance.Adv_URL[InformationManager.Instance.Adv_URL.Length - page], false, new Color32(byte.MaxValue, (byte)230, (byte)235, byte.MaxValue), false);
			mWebViewMultiPageDialog.SetMultiPageCallback(OnMultiPageWebViewClosed);
			mWebViewMultiPageDialog.SetPageMovedCallback(OnNoticeDialogPageMoved);
			mWebViewMultiPageDialog.SetExternalSpawnMode(WebViewDialog.EXTERNAL_SPAWN_MODE.SPAWN_AT_OUT_OF_DOMAIN);
			return;
		}
		if (mMode != MODE.OTHER)
		{
			StartCoroutine(GrayIn());
		}
		// The whole notice set now counts as seen: LastEventInfoID takes Adv_Count, which
		// NoticeStartCheck compares against.
		mGame.mPlayer.AdvSaveData.LastEventInfoID = InformationManager.Instance.Adv_Count;
		// The stored time encodes the check box. When it is checked, the time is today at hour 24
		// - RENOTIFICATION with zero milliseconds, the exact stamp NoticeStartCheck tests for. The
		// DateTime constructor throws unless that hour is 0 to 23.
		if (mWebViewMultiPageDialog.IsCheckState)
		{
			DateTime lastEventInfoDisplayTime = DateTime.Now;
			lastEventInfoDisplayTime = new DateTime(lastEventInfoDisplayTime.Year, lastEventInfoDisplayTime.Month, lastEventInfoDisplayTime.Day, 24 - Def.RENOTIFICATION, 0, 0, 0);
			mGame.mPlayer.AdvSaveData.LastEventInfoDisplayTime = lastEventInfoDisplayTime;
		}
		else
		{
			// Unchecked: the current time is kept, but at or past the cut-off hour it is pulled
			// back to that hour plus 1 millisecond, so it never equals the checked stamp. For
			// example, a close at 23:10 stores today's cut-off hour, 00:00.001.
			DateTime lastEventInfoDisplayTime = DateTime.Now;
			if (lastEventInfoDisplayTime.Hour >= 24 - Def.RENOTIFICATION)
			{
				lastEventInfoDisplayTime = new DateTime(lastEventInfoDisplayTime.Year, lastEventInfoDisplayTime.Month, lastEventInfoDisplayTime.Day, 24 - Def.RENOTIFICATION, 0, 0, 1);
			}
			mGame.mPlayer.AdvSaveData.LastEventInfoDisplayTime = lastEventInfoDisplayTime;
		}
		// The reference is dropped only after IsCheckState has been read above.
		mWebViewMultiPageDialog = null;
		mGame.SaveAdvData();
		// A pending deep link takes priority over the normal return. In MODE.OTHER the sub state
		// is ended instead of changing mState.
		if (null != mGame.TappedDeepLink)
		{
			OnDeepLinkPushed();
		}
		else if (mMode != MODE.OTHER)
		{
			mState.Change(mDialogReturnState);
		}
		else
		{
			mSubGameState.EndRequest();
		}
	}

	/// <summary>
	/// Runs the same finishing steps as the end of OnMultiPageWebViewClosed, without paging. It
	/// reads IsCheckState, so mWebViewMultiPageDialog must still be set when this is called.
	/// </summary>
	public void OnNoticeConstructDialogClosed()
	{
		if (mMode != MODE.OTHER)
		{
			StartCoroutine(GrayIn());
		}
		mGame.mPlayer.AdvSaveData.LastEventInfoID = InformationManager.Instance.Adv_Count;
		if (mWebViewMultiPageDialog.IsCheckState)
		{
			DateTime lastEventInfoDisplayTime = DateTime.Now;
			lastEventInfoDisplayTime = new DateTime(lastEventInfoDisplayTime.Year, lastEventInfoDisplayTime.Month, lastEventInfoDisplayTime.Day, 24 - Def.RENOTIFICATION, 0, 0, 0);
			mGame.mPlayer.AdvSaveData.LastEventInfoDisplayTime = lastEventInfoDisplayTime;
		}
		else
		{
			DateTime lastEventInfoDisplayTime = DateTime.Now;
			if (lastEventInfoDisplayTime.Hour >= 24 - Def.RENOTIFICATION)
			{
				lastEventInfoDisplayTime = new DateTime(lastEventInfoDisplayTime.Year, lastEventInfoDisplayTime.Month, lastEventInfoDisplayTime.Day, 24 - Def.RENOTIFICATION, 0, 0, 1);
			}
			mGame.mPlayer.AdvSaveData.LastEventInfoDisplayTime = lastEventInfoDisplayTime;
		}
		mWebViewMultiPageDialog = null;
		mGame.SaveAdvData();
		if (null != mGame.TappedDeepLink)
		{
			OnDeepLinkPushed();
		}
		else if (mMode != MODE.OTHER)
		{
			mState.Change(mDialogReturnState);
		}
		else
		{
			mSubGameState.EndRequest();
		}
	}

	/// <summary>
	/// Callback for the NoticeDialog variant. A nonzero page rebuilds the dialog in ADV_PAGE mode
	/// on that page and re-registers this method. Page 0 records the same seen ID and display time
	/// from mCheck_state, with no deep-link check.
	/// </summary>
	private void OnNoticeDialogClosed(NoticeDialog.SELECT_ITEM item, int page)
	{
		if (page != 0)
		{
			mNoticeDialog = null;
			mNoticeDialog = Util.CreateGameObject("NoticeDialog", mRoot).AddComponent<NoticeDialog>();
			mNoticeDialog.Init(NoticeDialog.MODE.ADV_PAGE, page);
			mNoticeDialog.SetCallback(OnNoticeDialogClosed);
			return;
		}
		if (mMode != MODE.OTHER)
		{
			StartCoroutine(GrayIn());
		}
		mGame.mPlayer.AdvSaveData.LastEventInfoID = InformationManager.Instance.Adv_Count;
		if (mNoticeDialog.mCheck_state)
		{
			DateTime lastEventInfoDisplayTime = DateTime.Now;
			lastEventInfoDisplayTime = new DateTime(lastEventInfoDisplayTime.Year, lastEventInfoDisplayTime.Month, lastEventInfoDisplayTime.Day, 24 - Def.RENOTIFICATION, 0, 0, 0);
			mGame.mPlayer.AdvSaveData.LastEventInfoDisplayTime = lastEventInfoDisplayTime;
		}
		else
		{
			DateTime lastEventInfoDisplayTime = DateTime.Now;
			if (lastEventInfoDisplayTime.Hour >= 24 - Def.RENOTIFICATION)
			{
				lastEventInfoDisplayTime = new DateTime(lastEventInfoDisplayTime.Year, lastEventInfoDisplayTime.Month, lastEventInfoDisplayTime.Day, 24 - Def.RENOTIFICATION, 0, 0, 1);
			}
			mGame.mPlayer.AdvSaveData.LastEventInfoDisplayTime = lastEventInfoDisplayTime;
		}
		mNoticeDialog = null;
		mGame.SaveAdvData();
		if (mMode != MODE.OTHER)
		{
			mState.Change(mDialogReturnState);
		}
		else
		{
			mSubGameState.EndRequest();
		}
	}

	/// <summary>
	/// Returns false when no new characters are queued. Otherwise it grays out, parks mState in
	/// WAIT, shows the character popup and returns true.
	/// </summary>
	private bool GetCharacterDialog()
	{
		if (mGame.mAdvNewCharacterList.Count <= 0)
		{
			return false;
		}
		StartCoroutine(GrayOut());
		mState.Reset(STATE.WAIT, true);
		AdvGetMMDialog advGetMMDialog = Util.CreateGameObject("GetCharacterDialog", mRoot).AddComponent<AdvGetMMDialog>();
		advGetMMDialog.Init(AdvGetMMDialog.MODE.CHARA);
		advGetMMDialog.SetClosedCallback(GetCharacterCloseCallback);
		return true;
	}

	/// <summary>
	/// Clearing mAdvNewCharacterList before saving makes the next GetCharacterDialog return false
	/// for these characters. Until the team tutorial is completed, the player goes to TEAM_INIT
	/// through FORCE_NEXT instead of the return state.
	/// </summary>
	private void GetCharacterCloseCallback()
	{
		StartCoroutine(GrayIn());
		mGame.mAdvNewCharacterList.Clear();
		mGame.mPlayer.AdvSaveData.UpdateMyCharaDict();
		mGame.SaveAdvData();
		if (mGame.mTutorialManager.IsTeamAdvTutorialCompleted())
		{
			mState.Change(mDialogReturnState);
		}
		else
		{
			mNextState = STATE.TEAM_INIT;
			mState.Change(STATE.FORCE_NEXT);
		}
	}

	/// <summary>
	/// Shows the medal popup whenever the recorded mLastStamina differs from AdvMaxStamina.
	/// GainMedalCloseCallback stores the current maximum, so the popup appears once per change of
	/// that maximum.
	/// </summary>
	private bool GainMedalCheck()
	{
		if (mGame.mPlayer.AdvSaveData.mLastStamina == mGame.mPlayer.AdvMaxStamina)
		{
			return false;
		}
		StartCoroutine(GrayOut());
		mState.Reset(STATE.WAIT, true);
		AdvGetMMDialog advGetMMDialog = Util.CreateGameObject("GainMedalDialog", mRoot).AddComponent<AdvGetMMDialog>();
		advGetMMDialog.Init(AdvGetMMDialog.MODE.MEDAL);
		advGetMMDialog.SetClosedCallback(GainMedalCloseCallback);
		return true;
	}

	private void GainMedalCloseCallback()
	{
		StartCoroutine(GrayIn());
		mGame.mPlayer.AdvSaveData.mLastStamina = mGame.mPlayer.AdvMaxStamina;
		mGame.SaveAdvData();
		mState.Change(mDialogReturnState);
	}

	/// <summary>
	/// Asks InformationManager to refresh and returns false only when a connection has finished and
	/// succeeded. Otherwise mState moves to INFORMATION_WAIT and true is returned.
	/// </summary>
	private bool InformationCheck()
	{
		InformationManager.Instance.MightUpdateInfo(true);
		if (InformationManager.Instance.IsConnectDone && InformationManager.Instance.IsConnectSuccessed)
		{
			return false;
		}
		mState.Reset(STATE.INFORMATION_WAIT, false);
		return true;
	}

	/// <summary>
	/// Decides whether the notice dialog opens. With no notices (Adv_Count 0 or no URLs) it returns
	/// false and leaves the first-boot flag set; past that check the flag is consumed.
	/// </summary>
	private bool NoticeStartCheck()
	{
		int advCount = InformationManager.Instance.Adv_Count;
		string[] advUrls = InformationManager.Instance.Adv_URL;
		if (advCount == 0 || advUrls.Length < 1)
		{
			return false;
		}
		bool advNoticeFirstBootFlg = mGame.AdvNoticeFirstBootFlg;
		mGame.AdvNoticeFirstBootFlg = false;
		DateTime lastEventInfoDisplayTime;
		// Same notice set already seen: it stays hidden while DateTimeUtil.BetweenHours from the
		// stored time to now is below RENOTIFICATION. That applies if the box was checked (stored
		// time equals that day's cut-off stamp) or if this is not the first check since boot. An
		// unchecked close followed by a first-boot check shows the notices again at once.
		if (mGame.mPlayer.AdvSaveData.LastEventInfoID == advCount)
		{
			lastEventInfoDisplayTime = mGame.mPlayer.AdvSaveData.LastEventInfoDisplayTime;
			DateTime checkedStamp = new DateTime(lastEventInfoDisplayTime.Year, lastEventInfoDisplayTime.Month, lastEventInfoDisplayTime.Day, 24 - Def.RENOTIFICATION, 0, 0, 0);
			if (mGame.mPlayer.AdvSaveData.LastEventInfoDisplayTime == checkedStamp || !advNoticeFirstBootFlg)
			{
				long hoursSinceShown = DateTimeUtil.BetweenHours(mGame.mPlayer.AdvSaveData.LastEventInfoDisplayTime, DateTime.Now);
				if (hoursSinceShown < Def.RENOTIFICATION)
				{
					return false;
				}
			}
		}
		else if (mGame.mPlayer.AdvSaveData.LastEventInfoID > advCount)
		{
			return false;
		}
		// mState is parked in WAIT and the screen grayed before the dialog is built; the notice
		// callbacks later move mState away from WAIT.
		mState.Reset(STATE.WAIT, true);
		StartCoroutine(GrayOut());
		OpenNoticeDialog();
		return true;
	}

	/// <summary>
	/// Creates the help web view without loading a page; OpenHelpDialg loads HelpUrl once the
	/// dialog reports IsOpend, while mState is HELP.
	/// </summary>
	public void HelpDialog()
	{
		mGame.PlaySe("SE_POSITIVE", -1);
		mState.Reset(STATE.HELP, true);
		GameObject helpDialogObject = Util.CreateGameObject("HelpDialog", mRoot);
		mWebViewDialog = helpDialogObject.AddComponent<WebViewDialog>();
		mWebViewDialog.Title = Localization.Get("Help_Title");
		mWebViewDialog.SetClosedCallback(OnHelpDialogClosed);
		mWebViewDialog.SetPageMovedCallback(OnHelpDialogPageMoved);
	}

	/// <summary>
	/// If the dialog is gone, mState returns to OTHER_MAIN and the sub state ends. If the dialog
	/// exists but is not open yet, nothing happens. Help uses spawn mode NONE, unlike the other web
	/// views here.
	/// </summary>
	private void OpenHelpDialg()
	{
		if (mWebViewDialog == null)
		{
			mState.Reset(STATE.OTHER_MAIN, true);
			mSubGameState.EndRequest();
		}
		else if (mWebViewDialog.IsOpend)
		{
			mState.Reset(STATE.WAIT, true);
			mWebViewDialog.SetExternalSpawnMode(WebViewDialog.EXTERNAL_SPAWN_MODE.NONE);
			string url = mGame.GameProfile.AdvSettings.HelpUrl;
			mWebViewDialog.LoadURL(url.ToString());
		}
	}

	/// <summary>
	/// Ends the sub state and destroys the dialog's GameObject. Nulling the reference makes
	/// OpenHelpDialg and OnHelpDialogPageMoved treat the dialog as gone.
	/// </summary>
	private void OnHelpDialogClosed()
	{
		mState.Reset(STATE.OTHER_MAIN, true);
		mSubGameState.EndRequest();
		if (mWebViewDialog != null)
		{
			UnityEngine.Object.Destroy(mWebViewDialog.gameObject);
			mWebViewDialog = null;
		}
	}

	/// <summary>
	/// Handles success and error like the notice handler, but returns early once the dialog is gone
	/// and sets no base depth on the prompt.
	/// </summary>
	private void OnHelpDialogPageMoved(bool first, bool error)
	{
		if (null == mWebViewDialog)
		{
			return;
		}
		if (!error)
		{
			if (mConfirmDialog != null)
			{
				mConfirmDialog.Close();
			}
			mWebViewDialog.ShowWebview(true);
			return;
		}
		mWebViewDialog.ShowWebview(false);
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
		string message = string.Format(Localization.Get("Network_Error_Desc"));
		mConfirmDialog.Init(Localization.Get("Network_Error_Title"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.RETRY_CLOSE, true, true);
		mConfirmDialog.SetClosedCallback(OnHelpErrorDialogClosed);
	}

	/// <summary>
	/// Retry reloads the help view and Close closes it; the prompt reference is cleared either way.
	/// </summary>
	private void OnHelpErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (null != mWebViewDialog)
		{
			switch (item)
			{
			case ConfirmDialog.SELECT_ITEM.POSITIVE:
				mWebViewDialog.Reload();
				break;
			case ConfirmDialog.SELECT_ITEM.NEGATIVE:
				mWebViewDialog.Close();
				break;
			}
		}
		mConfirmDialog = null;
	}

	/// <summary>
	/// Shared close handler for the general web views: clears mIsCreateWebView, returns to
	/// mDialogReturnState and destroys the dialog object.
	/// </summary>
	private void OnWebViewDialogClosed()
	{
		mIsCreateWebView = false;
		mState.Change(mDialogReturnState);
		if (mWebViewDialog != null)
		{
			UnityEngine.Object.Destroy(mWebViewDialog.gameObject);
			mWebViewDialog = null;
		}
	}

	/// <summary>
	/// Same pattern as OnHelpDialogPageMoved without its null guard, reporting errors to
	/// OnWebViewErrorDialogClosed; it expects mWebViewDialog to be set.
	/// </summary>
	private void OnWebViewDialogPageMoved(bool first, bool error)
	{
		if (!error)
		{
			if (mConfirmDialog != null)
			{
				mConfirmDialog.Close();
			}
			mWebViewDialog.ShowWebview(true);
			return;
		}
		mWebViewDialog.ShowWebview(false);
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
		string message = string.Format(Localization.Get("Network_Error_Desc"));
		mConfirmDialog.Init(Localization.Get("Network_Error_Title"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.RETRY_CLOSE, true, true);
		mConfirmDialog.SetClosedCallback(OnWebViewErrorDialogClosed);
	}

	private void OnWebViewErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (null != mWebViewDialog)
		{
			switch (item)
			{
			case ConfirmDialog.SELECT_ITEM.POSITIVE:
				mWebViewDialog.Reload();
				break;
			case ConfirmDialog.SELECT_ITEM.NEGATIVE:
				mWebViewDialog.Close();
				break;
			}
		}
		mConfirmDialog = null;
	}

	/// <summary>
	/// With no dialog this returns to mDialogReturnState. Otherwise it waits for IsOpend, then
	/// loads mGashaWebViewUrl with spawn mode SPAWN_AT_OUT_OF_DOMAIN.
	/// </summary>
	private void OnGashaWebViewDialg()
	{
		if (mWebViewDialog == null)
		{
			mState.Change(mDialogReturnState);
		}
		else if (mWebViewDialog.IsOpend)
		{
			mState.Reset(STATE.WAIT, true);
			mWebViewDialog.SetExternalSpawnMode(WebViewDialog.EXTERNAL_SPAWN_MODE.SPAWN_AT_OUT_OF_DOMAIN);
			mWebViewDialog.LoadURL(mGashaWebViewUrl.ToString());
		}
	}

	/// <summary>
	/// Same pattern as the gasha loader, using mHowToPlayWebViewUrl.
	/// </summary>
	private void OnHowToPlayWebViewDialg()
	{
		if (mWebViewDialog == null)
		{
			mState.Change(mDialogReturnState);
		}
		else if (mWebViewDialog.IsOpend)
		{
			mState.Reset(STATE.WAIT, true);
			mWebViewDialog.SetExternalSpawnMode(WebViewDialog.EXTERNAL_SPAWN_MODE.SPAWN_AT_OUT_OF_DOMAIN);
			mWebViewDialog.LoadURL(mHowToPlayWebViewUrl.ToString());
		}
	}

	/// <summary>
	/// Same pattern as the gasha loader, using mSpBonusWebViewUrl.
	/// </summary>
	private void OnSpBonusListWebViewDialg()
	{
		if (mWebViewDialog == null)
		{
			mState.Change(mDialogReturnState);
		}
		else if (mWebViewDialog.IsOpend)
		{
			mState.Reset(STATE.WAIT, true);
			mWebViewDialog.SetExternalSpawnMode(WebViewDialog.EXTERNAL_SPAWN_MODE.SPAWN_AT_OUT_OF_DOMAIN);
			mWebViewDialog.LoadURL(mSpBonusWebViewUrl.ToString());
		}
	}

	/// <summary>
	/// StartCoroutine runs StartStage at once up to its first yield, so the wave loader has already
	/// started when mState is reset to WAIT.
	/// </summary>
	protected void StartAdvStage(AdvStageData _stagedata)
	{
		StartCoroutine(StartStage(mGame.mPlayer.Data.CurrentSeries, _stagedata, string.Empty, 0));
		mState.Reset(STATE.WAIT, false);
	}

	/// <summary>
	/// Loads every wave of the stage, then hands control to the ADV puzzle state through
	/// UNLOAD_WAIT. Server.ManualConnecting is held true during loading. The stage data is stored
	/// in LastPlayStageData and GameMain before the wave list is taken from it.
	/// </summary>
	protected virtual IEnumerator StartStage(Def.SERIES a_series, AdvStageData _stagedata, string _DisplayStageNumber, int _LimitTimeOrMoves, int _NoticeStageNo = 0)
	{
		Server.ManualConnecting = true;
		LastPlayStageData = _stagedata;
		GameMain.Instance.mCurrentAdvStageData = _stagedata;
		GameMain.Instance.mCurrentAdvStageData.MakeAndSetDropEnemys();
		mWaveDataStageLoader = Util.CreateGameObject("WaveDataStageLoader", base.gameObject).AddComponent<AdvWaveDataStageLoader>();
		GameMain.Instance.mCurrentWaveDataList = GameMain.Instance.mCurrentAdvStageData.GetWaveDataList();
		GameMain.Instance.mCurrentWaveIndex = 0;
		mWaveDataStageLoader.isTutoriarlStageLoad = false;
		// The loader's tutorial flag is set for stage index 60002 only.
		if (_stagedata.index == 60002)
		{
			mWaveDataStageLoader.isTutoriarlStageLoad = true;
		}
		// Each wave's stage data is cleared, so every entry is filled by this load.
		for (int i = 0; i < GameMain.Instance.mCurrentWaveDataList.Count; i++)
		{
			GameMain.Instance.mCurrentWaveDataList[i].mStageData = null;
		}
		mWaveDataStageLoader.StartLoadStageDataAll(a_series, GameMain.Instance.mCurrentWaveDataList);
		// Polls once per frame until loadingComplete; there is no timeout.
		while (true)
		{
			if (mWaveDataStageLoader.loadingComplete)
			{
				break;
			}
			yield return 0;
		}
		GameMain.SafeDestroy(mWaveDataStageLoader.gameObject);
		// The current stage comes from CurrentWaveData. A null result is logged, but the hand-off
		// continues.
		mGame.mCurrentStage = GameMain.Instance.CurrentWaveData.mStageData;
		if (mGame.mCurrentStage == null)
		{
			JALTAROLog.E("mGame.mCurrentStage is NULL!!!!!");
		}
		mGame.mCurrentStageInfo = new SMMapStageSetting();
		// The puzzle state's static display number and time-or-moves limit are reset to empty and
		// 0.
		GameStatePuzzle.STAGE_DISPLAY_NUMBER = string.Empty;
		GameStatePuzzle.STAGE_LIMIT_TIMES_OR_MOVES = 0;
		Server.ManualConnecting = false;
		mGame.mReplay = false;
		mGame.ClearPresentBox();
		// Stamina is spent and the played flag set before the state change. The flag goes on
		// mSelectStageData, not on _stagedata.
		mGame.mPlayer.SubAdvStamina(_stagedata.stamina);
		mSelectStageData.SaveData.mPlayed = true;
		// For dungeons with eventType 3, the saved bonus-enemy count moves into
		// mMetBonusEnemyCount, the saved value resets to 0 and the dungeon's stage data is reset.
		if (mGame.mAdvDungeonData[mSelectStageData.dungeon_index].eventType == 3)
		{
			mGame.mMetBonusEnemyCount = mGame.GetPGEventDungeonSaveData_MetBonusEnemyCount(mSelectStageData.dungeon_index);
			mGame.SetPGEventDungeonSaveData_MetBonusEnemyCount(mSelectStageData.dungeon_index, 0);
			mGame.ResetStageData(mSelectStageData.dungeon_index);
		}
		mGame.AlreadyConnectAccessoryList.Clear();
		mGame.AlreadyConnectAdvAccessoryList.Clear();
		mGame.StopMusic(0, 0.5f, true);
		mGameState.SetNextGameState(GameStateManager.GAME_STATE.ADVPUZZLE, false);
		mGame.mADVLink = GameMain.ADV_LINK.HOME;
		mState.Change(STATE.UNLOAD_WAIT);
	}

	/// <summary>
	/// Builds three sliced panels for stamina, gems and charge XP under a StatusParent placed 80
	/// units down. Each panel has an icon and a number label handed to an update coroutine, and the
	/// first two get plus buttons. Depths step up from baseDepth so icons and labels draw over
	/// their panels.
	/// </summary>
	protected virtual void CreateTopBarInner(GameObject _parent, int baseDepth)
	{
		JALTAROImage hudImage = ResourceManager.LoadImage("HUD").Image;
		JALTAROImage advHudImage = ResourceManager.LoadImage("ADVHUD").Image;
		UIFont atlasFont = GameMain.LoadFont();
		mStatusParentGO = Util.CreateGameObject("StatusParent", _parent);
		mStatusParentGO.transform.localPosition = new Vector3(0f, -80f, 0f);
		// On wide screens the bar shrinks linearly with the short-to-long side ratio r: scale = 1
		// - (0.5625 - r) / (0.5625 - 0.46170518) * 0.06. r = 0.5625 gives 1, r = 0.46170518 gives
		// 0.94 and r = 0.5 gives about 0.963. Smaller ratios go below 0.94.
		if (Util.IsWideScreen())
		{
			float shortToLongRatio = ((Screen.width > Screen.height) ? ((float)Screen.height / (float)Screen.width) : ((float)Screen.width / (float)Screen.height));
			float normalRatio = 0.5625f;
			float widestRatio = 0.46170518f;
			float maxShrink = 0.06f;
			float barScale = 1f - (normalRatio - shortToLongRatio) / (normalRatio - widestRatio) * maxShrink;
			mStatusParentGO.transform.SetLocalScale(barScale);
		}
		float y = 0f;
		UISprite staminaBase = Util.CreateSprite("Stamina", mStatusParentGO, advHudImage);
		Util.SetSpriteInfo(staminaBase, "adv_menu_label_normal", baseDepth, new Vector3(-194f, y, 0f), Vector3.one);
		staminaBase.type = UIBasicSprite.Type.Sliced;
		staminaBase.SetDimensions(240, 37);
		mStaminaBaseGO = staminaBase.gameObject;
		// The icon sits 20 units in from the left edge of the 240-wide panel, and the
		// right-pivoted current/max label ends at -120 + 140 = 20.
		UISprite spriteData = Util.CreateSprite("StaminaIcon", staminaBase.gameObject, advHudImage);
		Util.SetSpriteInfo(spriteData, "adv_menu_icon_medal", baseDepth + 1, new Vector3((float)(-staminaBase.width) / 2f + 20f, 0f, 0f), Vector3.one);
		UILabel labelData = Util.CreateLabel("StaminaNum", staminaBase.gameObject, atlasFont);
		Util.SetLabelInfo(labelData, (string)(string.Empty + mGame.mPlayer.AdvStamina + "/" + mGame.mPlayer.AdvMaxStamina), baseDepth + 2, new Vector3((float)(-staminaBase.width) / 2f + 140f, 0f, 0f), 20, 0, 0, UIWidget.Pivot.Right);
		labelData.color = Def.DEFAULT_ADV_MESSAGE_COLOR;
		UILabel staminaNumLabel = labelData;
		// A 70x32 time tag sits at x 120 - 60 = 60, 15 units down, starting with HUD_LifeMax text.
		// Its label is 5 units narrower than the tag and shrinks to fit. Both stamina labels go to
		// UpdateStaminaInfo.
		spriteData = Util.CreateSprite("StaminaTimeBase", mStaminaBaseGO, advHudImage);
		Util.SetSpriteInfo(spriteData, "adv_menu_label_time", baseDepth + 3, new Vector3((float)staminaBase.width / 2f - 60f, -15f, 0f), Vector3.one);
		spriteData.type = UIBasicSprite.Type.Sliced;
		spriteData.SetDimensions(70, 32);
		labelData = Util.CreateLabel("StaminaTime", spriteData.gameObject, atlasFont);
		Util.SetLabelInfo(labelData, Localization.Get("HUD_LifeMax"), baseDepth + 4, new Vector3(0f, 0f, 0f), 18, 0, 0);
		labelData.overflowMethod = UILabel.Overflow.ShrinkContent;
		labelData.color = Def.DEFAULT_MAP_GEM_COLOR;
		labelData.SetDimensions(spriteData.width - 5, spriteData.height);
		StartCoroutine(UpdateStaminaInfo(staminaNumLabel, labelData));
		mStaminaPlusButton = Util.CreateJellyImageButton("StaminaPlus", staminaBase.gameObject, advHudImage);
		Util.SetImageButtonInfo(mStaminaPlusButton, "button_plus", "button_plus", "button_plus", baseDepth + 3, new Vector3((float)staminaBase.width / 2f, 0f, 0f), Vector3.one);
		Util.AddImageButtonMessage(mStaminaPlusButton, this, "OnStaminaPushed", UIButtonMessage.Trigger.OnClick);
		// The plus button sits on the panel's right edge at x 120. Its collider is widened to
		// 200x50 and shifted 75 left, so in panel space it spans x -55 to 145 and covers much of
		// the panel for OnStaminaPushed.
		BoxCollider plusButtonCollider = mStaminaPlusButton.GetComponent<BoxCollider>();
		if (plusButtonCollider != null)
		{
			plusButtonCollider.center = new Vector3(-75f, 0f, 0f);
			plusButtonCollider.size = new Vector3(200f, 50f, 1f);
			plusButtonCollider.enabled = true;
		}
		buttonList.Add(mStaminaPlusButton);
		StartCoroutine(UpdateStaminaPlusButton(mStaminaPlusButton));
		// The gem panel is 150 wide at x 31. Its icon comes from the HUD atlas rather than ADVHUD,
		// and the Dollar label ends at 75 - 30 = 45, at the same depth as the icon.
		UISprite gemBase = Util.CreateSprite("Gem", mStatusParentGO, advHudImage);
		Util.SetSpriteInfo(gemBase, "adv_menu_label_normal", baseDepth, new Vector3(31f, y, 0f), Vector3.one);
		gemBase.type = UIBasicSprite.Type.Sliced;
		gemBase.SetDimensions(150, 37);
		mGemBaseGO = gemBase.gameObject;
		spriteData = Util.CreateSprite("GemIcon", gemBase.gameObject, hudImage);
		Util.SetSpriteInfo(spriteData, "icon_currency_jemMini", baseDepth + 1, new Vector3((float)(-gemBase.width) / 2f + 20f, 0f, 0f), Vector3.one);
		labelData = Util.CreateLabel("SDNum", gemBase.gameObject, atlasFont);
		Util.SetLabelInfo(labelData, string.Empty + mGame.mPlayer.Dollar, baseDepth + 1, new Vector3((float)gemBase.width / 2f - 30f, 0f, 0f), 21, 0, 0, UIWidget.Pivot.Right);
		labelData.color = Def.DEFAULT_ADV_MESSAGE_COLOR;
		StartCoroutine(UpdateGemNum(labelData));
		mGemPlusButton = Util.CreateJellyImageButton("GemPlus", gemBase.gameObject, advHudImage);
		Util.SetImageButtonInfo(mGemPlusButton, "button_plus", "button_plus", "button_plus", baseDepth + 3, new Vector3((float)gemBase.width / 2f, 0f, 0f), Vector3.one);
		Util.AddImageButtonMessage(mGemPlusButton, this, "OnSDPushed", UIButtonMessage.Trigger.OnClick);
		// The gem plus button at x 75 gets the same collider shape and sends OnSDPushed.
		plusButtonCollider = mGemPlusButton.GetComponent<BoxCollider>();
		if (plusButtonCollider != null)
		{
			plusButtonCollider.center = new Vector3(-75f, 0f, 0f);
			plusButtonCollider.size = new Vector3(200f, 50f, 1f);
			plusButtonCollider.enabled = true;
		}
		buttonList.Add(mGemPlusButton);
		StartCoroutine(UpdateGemPlusButton(mGemPlusButton));
		// The charge XP panel is 180 wide at x 225 with no plus button; its mChargeExp label ends
		// at 90 - 13 = 77.
		UISprite chargeXPBase = Util.CreateSprite("ChargeXP", mStatusParentGO, advHudImage);
		Util.SetSpriteInfo(chargeXPBase, "adv_menu_label_normal", baseDepth, new Vector3(225f, y, 0f), Vector3.one);
		chargeXPBase.type = UIBasicSprite.Type.Sliced;
		chargeXPBase.SetDimensions(180, 37);
		mChargeXPBaseGO = chargeXPBase.gameObject;
		spriteData = Util.CreateSprite("ChargeXPIcon", chargeXPBase.gameObject, advHudImage);
		Util.SetSpriteInfo(spriteData, "LC_menu_icon_xp", baseDepth + 1, new Vector3((float)(-chargeXPBase.width) / 2f + 30f, 0f, 0f), Vector3.one);
		labelData = Util.CreateLabel("ChargeXPNum", chargeXPBase.gameObject, atlasFont);
		Util.SetLabelInfo(labelData, string.Empty + mGame.mPlayer.AdvSaveData.mChargeExp, baseDepth + 2, new Vector3((float)chargeXPBase.width / 2f - 13f, 0f, 0f), 20, 0, 0, UIWidget.Pivot.Right);
		labelData.color = Def.DEFAULT_ADV_MESSAGE_COLOR;
		StartCoroutine(UpdateChargeXPNum(labelData));
	}
}
