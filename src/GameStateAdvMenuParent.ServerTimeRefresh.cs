/*
 * Handles the menu's dialogs, its overlay fades and the refresh of server data when the app
 * resumes. SubGrayOut and SubGrayIn share one lazily built full-screen sprite and stop each other
 * through two flags. The gray-and-menu helpers and the dialog openers wrap them, parking mState in
 * WAIT until a close callback restores a state. OnApplicationPause runs UpdateServerTime, a
 * per-frame phase machine that chains the server requests and polls GameMain flags for each
 * result. Its isStartGetServerTime flag keeps a second refresh from starting while one is running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class GameStateAdvMenuParent : GameState
{
	public void OnDialogAuthErrorClosed()
	{
		JALTAROLog.E("OnDialogAuthErrorClosed");
		// Only the network state machine is moved here; what happens in AUTHERROR_RETURN_TITLE is
		// handled wherever mNetworkState is polled.
		mNetworkState.Change(GameStateAdvMenuParent.NetworkState.AUTHERROR_RETURN_TITLE);
	}

	public void OnDialogMaintenanceErrorClosed()
	{
		JALTAROLog.E("OnDialogMaintenanceErrorClosed");
		mNetworkState.Change(GameStateAdvMenuParent.NetworkState.MAINTENANCE_RETURN_TITLE);
	}

	private void OnStageDataErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		this.mConfirmDialog = null;
		// mDialogReturnState must already hold the state to resume in; it is not set anywhere in
		// this method.
		this.mState.Change(this.mDialogReturnState);
	}

	public void StartGrayOutAndHideMenu()
	{
		this.StartCoroutine(this.GrayOutAndHideMenu());
	}

	public IEnumerator GrayOutAndHideMenu()
	{
		// isHideWait stays true for the whole fade, so it marks that a hide or show transition is
		// still running.
		this.isHideWait = true;
		yield return this.StartCoroutine(this.SubGrayOut(1f, Color.black, 0.3f, 410));
		this.hideMenu = true;
		// The layout is re-applied after hideMenu changes so the current screen orientation is
		// laid out with the menu hidden.
		this.SetLayout(Util.ScreenOrientation);
		this.isHideWait = false;
		yield break;
	}

	public void StartGrayInNotAppearMenu()
	{
		this.StartCoroutine(this.GrayInNotAppearMenu());
	}

	public IEnumerator GrayInNotAppearMenu()
	{
		this.isHideWait = true;
		// The overlay fades to alpha 0 over 0.3 seconds, which also destroys it, but hideMenu is
		// left as it was, so a hidden menu stays hidden.
		yield return this.StartCoroutine(this.SubGrayIn(0.3f, 0f));
		this.SetLayout(Util.ScreenOrientation);
		this.isHideWait = false;
		yield break;
	}

	public void StartGrayInAndAppearMenu()
	{
		this.StartCoroutine(this.GrayInAndAppearMenu());
	}

	public IEnumerator GrayInAndAppearMenu()
	{
		this.isHideWait = true;
		yield return this.StartCoroutine(this.SubGrayIn(0.3f, 0f));
		this.hideMenu = false;
		this.SetLayout(Util.ScreenOrientation);
		this.isHideWait = false;
		yield break;
	}

	public void MenuReset()
	{
		this.hideMenu = false;
		this.SetLayout(Util.ScreenOrientation);
	}

	public IEnumerator SubGrayOut(bool _overGlovbalMenu)
	{
		// A true argument puts the overlay at sorting order 410 instead of 390. That order only
		// takes effect if this call is the one that creates the panel.
		yield return this.StartCoroutine(this.SubGrayOut(0.5f, Color.black, 0.25f, (!_overGlovbalMenu) ? 390 : 410));
		yield break;
	}

	/// <summary>
	/// Fades the shared overlay from its current alpha to targetAlpha along a sine curve. sec is
	/// the time to reach the target; a panel made here keeps sortorder for its whole life.
	/// </summary>
	public IEnumerator SubGrayOut(float targetAlpha, Color col, float sec, int sortorder)
	{
		// Clearing the fade-in flag makes any running SubGrayIn loop stop at its next frame, so
		// the two fades never both write the overlay's color.
		if (this.mSubGrayInFuncEnable)
		{
			this.mSubGrayInFuncEnable = false;
		}
		this.mSubGrayOutFuncEnable = true;
		if (this.mSubGrayScreen == null)
		{
			JALTAROImage atlas = ResourceManager.LoadImage("FADE").Image;
			this.mSubGrayScreenPanel = Util.CreateGameObject("GrayScreenPanel", this.mRoot).AddComponent<UIPanel>();
			this.mSubGrayScreenPanel.depth = 1;
			this.mSubGrayScreenPanel.sortingOrder = sortorder;
			this.mSubGrayScreen = Util.CreateSprite("GrayScreen", this.mSubGrayScreenPanel.gameObject, atlas);
			Util.SetSpriteInfo(this.mSubGrayScreen, "bg_white", 0, new Vector3(0f, 0f, Def.FADE_BASE_Z), Vector3.one, false, UIWidget.Pivot.Center);
			this.mSubGrayScreen.type = UIBasicSprite.Type.Sliced;
			this.mSubGrayScreen.SetDimensions(1704, 1704);
			this.mSubGrayScreen.color = new Color(col.r, col.g, col.b, 0f);
			this.mSubGrayScreenAlpha = 0f;
			// One frame passes after the panel and sprite are created, before the fade starts.
			yield return null;
		}
		// Fading from the current alpha lets a fade-out that cuts off a fade-in carry on from the
		// visible level without a jump.
		float startAlpha = this.mSubGrayScreenAlpha;
		float angle = 0f;
		while (angle < 90f)
		{
			// The angle reaches 90 degrees after sec seconds. With sec 0.3 and a frame of 0.016 s
			// each step adds 4.8 degrees, so the fade takes about 19 frames.
			angle += Time.deltaTime * (90f / sec);
			if (angle > 90f)
			{
				angle = 90f;
			}
			// 0.0174532924 converts degrees to radians. From 0 toward 1 at 30 degrees, sin is 0.5
			// and alpha is 0.5, so the fade starts fast and eases out toward the target.
			this.mSubGrayScreenAlpha = startAlpha + Mathf.Sin(angle * 0.0174532924f) * (targetAlpha - startAlpha);
			this.mSubGrayScreen.color = new Color(col.r, col.g, col.b, this.mSubGrayScreenAlpha);
			yield return null;
			// The check comes after the yield, so a SubGrayIn started in the same frame stops this
			// loop before it writes another color.
			if (!this.mSubGrayOutFuncEnable)
			{
				break;
			}
		}
		this.mSubGrayOutFuncEnable = false;
		yield break;
	}

	public IEnumerator SubGrayIn()
	{
		yield return this.StartCoroutine(this.SubGrayIn(0.25f, 0f));
		yield break;
	}

	/// <summary>
	/// Mirrors SubGrayOut with the same sine easing, but keeps the overlay's current color and does
	/// nothing when no overlay exists.
	/// </summary>
	public IEnumerator SubGrayIn(float sec, float target = 0f)
	{
		if (this.mSubGrayScreen == null)
		{
			yield break;
		}
		if (this.mSubGrayOutFuncEnable)
		{
			this.mSubGrayOutFuncEnable = false;
		}
		this.mSubGrayInFuncEnable = true;
		Color col = this.mSubGrayScreen.color;
		float targetAlpha = target;
		float startAlpha = this.mSubGrayScreenAlpha;
		float angle = 0f;
		while (angle < 90f)
		{
			angle += Time.deltaTime * (90f / sec);
			if (angle > 90f)
			{
				angle = 90f;
			}
			this.mSubGrayScreenAlpha = startAlpha + Mathf.Sin(angle * 0.0174532924f) * (targetAlpha - startAlpha);
			this.mSubGrayScreen.color = new Color(col.r, col.g, col.b, this.mSubGrayScreenAlpha);
			yield return null;
			if (!this.mSubGrayInFuncEnable)
			{
				// When cut off by a new SubGrayOut, this exits without destroying the overlay, so
				// the fade-out can keep using it.
				yield break;
			}
		}
		// The overlay is destroyed only after a full fade to 0 or below. A partial fade-in leaves
		// it in place, and the next SubGrayOut reuses it.
		if (targetAlpha <= 0f)
		{
			UnityEngine.Object.Destroy(this.mSubGrayScreenPanel.gameObject);
			this.mSubGrayScreenPanel = null;
			this.mSubGrayScreen = null;
			this.mSubGrayInFuncEnable = false;
		}
		yield break;
	}

	private void OnDebugPushed()
	{
		// The debug menu opens only from these main states and only if none is open already; any
		// other state ignores the press.
		switch (this.mState.GetStatus())
		{
		case GameStateAdvMenuParent.STATE.HOME_MAIN:
		case GameStateAdvMenuParent.STATE.TEAM_MAIN:
		case GameStateAdvMenuParent.STATE.DUNGEON_MAIN:
		case GameStateAdvMenuParent.STATE.GACHA_MENU_MAIN:
		case GameStateAdvMenuParent.STATE.GACHA_MAIN:
		case GameStateAdvMenuParent.STATE.OTHER_MAIN:
			if (this.mDebugDialog != null)
			{
				return;
			}
			break;
		default:
			return;
		}
		// The state is captured before the WAIT reset so the close callback can restore it
		// exactly.
		GameStateAdvMenuParent.STATE prevState = this.mState.GetStatus();
		this.mState.Reset(GameStateAdvMenuParent.STATE.WAIT, true);
		this.mDebugDialog = Util.CreateGameObject("DebugMenu", this.mRoot).AddComponent<SMDDebugDialog>();
		this.mDebugDialog.SetGameState(this);
		// Closing the menu puts back the state captured above and clears mDebugDialog, which lets
		// the next press open it again.
		this.mDebugDialog.SetClosedCallback(delegate(SMDDebugDialog.SELECT_ITEM i)
		{
			this.mState.Reset(prevState, false);
			this.mDebugDialog = null;
		});
	}

	public void CreateGameCenterBG()
	{
		if (this.mGCBG == null)
		{
			JALTAROImage atlas = ResourceManager.LoadImage("ADVMENUHOME").Image;
			float fw = 1f;
			// On wide screens the background is scaled up in proportion to how far the short/long
			// side ratio falls below 0.5625.
			if (Util.IsWideScreen())
			{
				float ratio = (float)((Screen.width <= Screen.height) ? Screen.width : Screen.height) / (float)((Screen.width <= Screen.height) ? Screen.height : Screen.width);
				float wide = 0.5625f;
				float narrow = 0.4617052f;
				float code = 0.25f;
				// Worked example: ratio 0.5 gives (0.0625 / 0.1007948) * 0.25 + 1 ≈ 1.155. A ratio
				// equal to 0.4617052 gives exactly 1.25, and 0.5625 gives 1.
				fw = (wide - ratio) / (wide - narrow) * code + 1f;
			}
			this.mGCBG = Util.CreateSimpleSprite("GameCenterBG", this.mRoot, atlas, "adv_back_crown", UIWidget.Pivot.Center, Vector3.forward, new Vector3(fw, fw, 1f));
		}
	}

	public void DeleteGameCenterBG()
	{
		if (this.mGCBG != null)
		{
			UnityEngine.Object.Destroy(this.mGCBG.gameObject);
			this.mGCBG = null;
		}
	}

	private void OnGCEnterAnimeFinished(OneShotAnime a_anim)
	{
		// Once the animation ends, the network sequence restarts in MAINTENANCE mode, and the
		// incomplete flag holds back work that waits for it, such as EnableUpdateServerTime.
		this.mNetworkMode = GameStateAdvMenuParent.NetworkProcessMode.MAINTENANCE;
		this.mNetworkProcessComplete = false;
		this.mNetworkState.Change(GameStateAdvMenuParent.NetworkState.NETWORK_PROLOGUE);
		this.mState.Change(GameStateAdvMenuParent.STATE.HOME_INIT);
	}

	/// <summary>
	/// Gathers the first-clear trophy IDs of stages not yet cleared in every open dungeon. It
	/// returns them in dungeon then stage sort order, without duplicates, or null when there are
	/// none.
	/// </summary>
	public int[] GetFirstClearRewardList()
	{
		List<AdvDungeonData> openDungeon = new List<AdvDungeonData>();
		List<AdvDungeonData> dungeonList = this.mGame.GetDungeonAllList();
		short[] eventId = this.mGame.GetNowAdvEventIdList();
		for (int i = 0; i < dungeonList.Count; i++)
		{
			// An event ID of 0 marks a regular dungeon, which counts only when unlocked.
			if (dungeonList[i].eventId == 0)
			{
				if (dungeonList[i].IsUnlock())
				{
					openDungeon.Add(dungeonList[i]);
				}
			}
			else
			{
				bool exist = false;
				// Event dungeons count only when their event ID is in the current event list; a
				// null list excludes all of them.
				if (eventId != null)
				{
					foreach (short id in eventId)
					{
						if (id == dungeonList[i].eventId)
						{
							exist = true;
							break;
						}
					}
				}
				if (exist)
				{
					// Event type 1 also needs the dungeon unlocked, type 2 counts without that
					// check, and any other type is skipped.
					if (dungeonList[i].eventType == 1)
					{
						if (dungeonList[i].IsUnlock())
						{
							openDungeon.Add(dungeonList[i]);
						}
					}
					else if (dungeonList[i].eventType == 2)
					{
						openDungeon.Add(dungeonList[i]);
					}
				}
			}
		}
		openDungeon.Sort();
		List<int> clearRewardTrophyId = new List<int>();
		for (int j = 0; j < openDungeon.Count; j++)
		{
			List<AdvStageData> list = this.mGame.GetAdvStageDataListFromDungeon(openDungeon[j].index);
			if (list != null)
			{
				list.Sort();
				for (int k = 0; k < list.Count; k++)
				{
					// Worked example: uncleared stages with trophies 5, 5, 0 and 7 give [5, 7].
					// The repeated 5 is dropped and 0 is not a trophy.
					if (!list[k].SaveData.mClear)
					{
						bool possesion = false;
						for (int l = 0; l < clearRewardTrophyId.Count; l++)
						{
							if (list[k].FirstClearTropy == clearRewardTrophyId[l])
							{
								possesion = true;
								break;
							}
						}
						if (!possesion)
						{
							if (list[k].FirstClearTropy > 0)
							{
								clearRewardTrophyId.Add(list[k].FirstClearTropy);
							}
						}
					}
				}
			}
		}
		// An empty result comes back as null, not as an empty array, so callers must check for
		// null.
		if (clearRewardTrophyId.Count <= 0)
		{
			return null;
		}
		return clearRewardTrophyId.ToArray();
	}

	private void ShowNetworkErrorDialog()
	{
		// SetStartGrayOut also puts mState in WAIT, so the menu pauses behind the dialog.
		this.SetStartGrayOut();
		ConfirmDialog dialog = Util.CreateGameObject("ConnectError", this.mRoot).AddComponent<ConfirmDialog>();
		string msg = Localization.Get("Network_Error_Desc01") + Localization.Get("Network_ErrorTwo_Desc");
		dialog.Init(Localization.Get("Network_Error_Title"), msg, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true, true);
		dialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnNetworkErrorDialogClosed));
		this.mState.Change(GameStateAdvMenuParent.STATE.WAIT);
	}

	private void OnNetworkErrorDialogClosed(ConfirmDialog.SELECT_ITEM i)
	{
		this.SetStartGrayIn();
		// Closing the error always resumes through FORCE_NEXT into HOME_INIT, whatever state the
		// menu was in before.
		this.mNextState = GameStateAdvMenuParent.STATE.HOME_INIT;
		this.mState.Change(GameStateAdvMenuParent.STATE.FORCE_NEXT);
	}

	public GameObject GetChargeXpGameObject()
	{
		return this.mChargeXPBaseGO;
	}

	public GameObject GetGashaButtonGameObject()
	{
		return this.mGachaButtonGO;
	}

	public void GashaUnlock()
	{
		// Runs only while the lock object exists, so a repeated call neither destroys anything nor
		// touches the button again.
		if (this.mGashaLockGO != null)
		{
			UnityEngine.Object.Destroy(this.mGashaLockGO);
			this.mGashaLockGO = null;
			this.mGachaButton.GetComponent<JellyImageButton>().SetButtonEnable(true);
		}
	}

	public GameObject GetTutorialArrowTarget(Def.TUTORIAL_INDEX index)
	{
		GameObject result = null;
		// Only ADV_INITIAL_HOME_2_1 has a target here; every other index returns null.
		switch (index)
		{
		case Def.TUTORIAL_INDEX.ADV_INITIAL_HOME_2_1:
			result = this.mTeamButtonGO;
			break;
		}
		return result;
	}

	public bool CheckHoldAdvMode()
	{
		AdvGameInfoSettings adv_settings = this.mGame.mGameProfile.AdvSettings;
		DateTime TimeStart = DateTimeUtil.UnixTimeStampToDateTime(adv_settings.start_time, true);
		DateTime TimeEnd = DateTimeUtil.UnixTimeStampToDateTime(adv_settings.end_time, true);
		DateTime TimeNow = DateTimeUtil.Now();
		// An end_time of 0 means the mode has no end and is always active. Otherwise the range
		// includes start_time and excludes end_time.
		return adv_settings.end_time == 0L || (TimeStart <= TimeNow && TimeNow < TimeEnd);
	}

	public void CreateEndConfirm()
	{
		this.StartCoroutine(this.GrayOut());
		this.mConfirmDialog = Util.CreateGameObject("ConfirmDialog", this.mRoot).AddComponent<ConfirmDialog>();
		this.mConfirmDialog.Init(Localization.Get("ReturnMap_Title"), Localization.Get("AdvEndConfirm00"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true, true);
		// Sort order 510 puts the dialog above the gray overlay, whose panel uses 390 or 410.
		this.mConfirmDialog.SetSortOrder(510);
		this.mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnAdvHoldEndMessageClosed));
		this.mState.Reset(GameStateAdvMenuParent.STATE.WAIT, true);
	}

	public void CreateTicketNotEnoughDialog(string title)
	{
		this.StartCoroutine(this.GrayOut());
		ConfirmDialog dialog = Util.CreateGameObject("ConfirmDialog", this.mRoot).AddComponent<ConfirmDialog>();
		dialog.Init(title, Localization.Get("AdvGachaConfirmShort01"), ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true, true);
		dialog.SetSortOrder(510);
		dialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnNormalTicketNotEnoughClosed));
		this.mState.Reset(GameStateAdvMenuParent.STATE.WAIT, true);
	}

	public void OnNormalTicketNotEnoughClosed(ConfirmDialog.SELECT_ITEM i)
	{
		this.StartCoroutine(this.GrayIn());
		// The menu returns to mDialogReturnState, which the code that opened the dialog must have
		// set.
		this.mState.Change(this.mDialogReturnState);
	}

	public void CreateGemNotEnoughDialog()
	{
		this.StartCoroutine(this.GrayOut());
		ConfirmDialog dialog = Util.CreateGameObject("ConfirmDialog", this.mRoot).AddComponent<ConfirmDialog>();
		dialog.Init(Localization.Get("NoMoreSD_Title"), Localization.Get("NoMoreSD_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true, true);
		dialog.SetSortOrder(510);
		dialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnGemNotEnougClosed));
		this.mState.Reset(GameStateAdvMenuParent.STATE.WAIT, true);
	}

	public void OnGemNotEnougClosed(ConfirmDialog.SELECT_ITEM item)
	{
		// YES opens the purchase dialog and keeps the gray-out and WAIT in place; the purchase
		// dialog's close callback takes over from there. Any other choice fades back and resumes.
		if (item == ConfirmDialog.SELECT_ITEM.YES)
		{
			GameMain.mBuyGemPlace = ServerIAP.BuyGemPlace.ADV_GACHA;
			PurchaseDialog diag = PurchaseDialog.CreatePurchaseDialog(this.mRoot);
			diag.SetBaseDepth(this.mBaseDepth + 10);
			diag.SetClosedCallback(new PurchaseDialog.OnDialogClosed(this.OnPurchaseDialogClosed));
		}
		else
		{
			this.StartCoroutine(this.GrayIn());
			this.mState.Change(this.mDialogReturnState);
		}
	}

	private void ShowMenuPanel()
	{
		NGUITools.SetActive(this.mGlobalMenuPanel.gameObject, true);
		// The mail attention icon is made once and starts hidden; CheckMailAttention then decides
		// whether to show it.
		if (this.mAdvMailAttention == null)
		{
			JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
			this.mAdvMailAttention = Util.CreateGameObject("AdvMailAttention", this.mMailButton.gameObject).AddComponent<Attention>();
			this.mAdvMailAttention.Init(1f, this.mBaseDepth + 3, new Vector3(30f, -35f, 0f), atlas, "icon_exclamation");
			this.mAdvMailAttention.SetAttentionEnable(false);
			this.CheckMailAttention();
		}
		if (this.mDungeonButton != null)
		{
			this.StartCoroutine(this.UpdateGameCenterButton(this.mBaseDepth + 5));
		}
		// The medal and gem effect coroutines start only when neither of their effect objects
		// exists, so showing the panel again does not start them twice.
		if (this.mMedalCPEffect == null && this.mMedalCPAppealEffect == null)
		{
			this.StartCoroutine(this.UpdateMedalRecCPEffect(this.mBaseDepth));
		}
		if (this.mGemCPEffect == null && this.mGemCPAppealEffect == null)
		{
			this.StartCoroutine(this.UpdateGemRecCPEffect(this.mBaseDepth));
		}
		// The gacha icon is made once, and its update coroutine starts with it, so it also runs
		// only once.
		if (this.mGasyaIconAttention == null)
		{
			JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
			this.mGasyaIconAttention = Util.CreateGameObject("GasyaIconAttention", this.mGachaButton.gameObject).AddComponent<Attention>();
			this.mGasyaIconAttention.Init(1f, this.mBaseDepth + 5, new Vector3(30f, -35f, 0f), atlas, "icon_exclamation");
			this.mGasyaIconAttention.SetAttentionEnable(false);
			this.StartCoroutine(this.UpdateGasyaIconEffect());
		}
	}

	public void SetStartGrayOut()
	{
		this.StartCoroutine(this.GrayOut());
		this.mState.Reset(GameStateAdvMenuParent.STATE.WAIT, true);
	}

	public void SetStartGrayIn()
	{
		this.StartCoroutine(this.GrayIn());
		this.mState.Change(this.mDialogReturnState);
	}

	public void SetStateWait()
	{
		this.mState.Reset(GameStateAdvMenuParent.STATE.WAIT, true);
	}

	public void SetStateReturnState()
	{
		this.mState.Change(this.mDialogReturnState);
	}

	public void MTUpdateReturnHome()
	{
		this.SetStartGrayOut();
		this.mConfirmDialog = Util.CreateGameObject("ConfirmDialog", this.mRoot).AddComponent<ConfirmDialog>();
		this.mConfirmDialog.Init(Localization.Get("AdvUpdateTitle00"), Localization.Get("AdvErrorDesc00"), ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true, true);
		this.mConfirmDialog.SetSortOrder(510);
		this.mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnHomeReturnMessageClosed));
	}

	public void OnHomeReturnMessageClosed(ConfirmDialog.SELECT_ITEM i)
	{
		this.SetStartGrayIn();
		// Master tables are reloaded from the network prologue before the forced move to
		// HOME_INIT.
		this.mNetworkMode = GameStateAdvMenuParent.NetworkProcessMode.INIT_MASTERTABLE;
		this.mNetworkProcessComplete = false;
		this.mNetworkState.Reset(GameStateAdvMenuParent.NetworkState.NETWORK_PROLOGUE, false);
		this.mNextState = GameStateAdvMenuParent.STATE.HOME_INIT;
		this.mState.Change(GameStateAdvMenuParent.STATE.FORCE_NEXT);
	}

	protected virtual void OnApplicationPause(bool pauseStatus)
	{
		// Only a resume does anything; pausing is ignored.
		if (pauseStatus)
		{
		}
		else if (this.EnableUpdateServerTime())
		{
			// In these main states the refresh starts at once. In any other state, including
			// OTHER_MAIN, it is only reserved through isGetServerTimeReserved.
			switch (this.mState.GetStatus())
			{
			case GameStateAdvMenuParent.STATE.HOME_MAIN:
			case GameStateAdvMenuParent.STATE.TEAM_MAIN:
			case GameStateAdvMenuParent.STATE.DUNGEON_MAIN:
			case GameStateAdvMenuParent.STATE.GACHA_MENU_MAIN:
			case GameStateAdvMenuParent.STATE.GACHA_MAIN:
				this.StartCoroutine(this.UpdateServerTime());
				break;
			default:
				this.isGetServerTimeReserved = true;
				break;
			}
		}
	}

	/// <summary>
	/// A refresh is allowed only when none is running, the network sequence is done, no tutorial is
	/// playing, none of the four dialogs is open, and a sub state exists and is not busy.
	/// </summary>
	private bool EnableUpdateServerTime()
	{
		if (this.isStartGetServerTime)
		{
			return false;
		}
		if (!this.mNetworkProcessComplete)
		{
			return false;
		}
		if (this.mGame.mTutorialManager.IsTutorialPlaying())
		{
			return false;
		}
		if (this.mWebViewDialog != null || this.mNoticeDialog != null || this.mWebViewMultiPageDialog != null || this.mASCTDialog != null)
		{
			return false;
		}
		if (this.mSubGameState == null || this.mSubGameState.IsBusy())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Phases run in this order: 0-1 maintenance profile, 2-3 game profile, 14-15 campaign, 4-5
	/// login bonus, 6-7 support, 8-9 gift, 10-11 support purchase, 12-13 mail. Even phases send a
	/// request; odd phases poll the matching GameMain done flag once a frame.
	/// </summary>
	private IEnumerator UpdateServerTime()
	{
		this.isStartGetServerTime = true;
		this.isGetServerTimeReserved = false;
		this.UpdateServerTimePhase = 0;
		bool endFlg = false;
		// Clearing this makes DLFilelistHashCheck run the file integrity check again after the
		// refresh.
		GameMain.mDLFileIntegrityCheckDone = false;
		if (GameMain.USE_DEBUG_DIALOG && this.mGame.mDebugLoginBonusTimeReset)
		{
			this.mGame.mPlayer.Data.LastLoginBonusTime = DateTimeUtil.UnitLocalTimeEpoch;
			this.mGame.mDebugLoginBonusTimeReset = false;
		}
		this.mGame.mPlayer.Data.LastGetMaintenanceInfoTime = DateTimeUtil.UnitLocalTimeEpoch;
		this.mGame.StartConnecting();
		this.mNetworkResumeConnectDone.Clear();
		for (;;)
		{
			switch (this.UpdateServerTimePhase)
			{
			case 0:
				this.mNetworkResumeConnectDone[1044] = false;
				this.mNetworkResumeConnectDone[1044] = true;
				this.mGame.Network_GetMaintenanceProfile(string.Empty, string.Empty);
				this.UpdateServerTimePhase = 1;
				break;
			case 1:
				if (GameMain.mMaintenanceProfileCheckDone)
				{
					if (GameMain.mMaintenanceProfileSucceed)
					{
						this.UpdateServerTimePhase = 2;
					}
					else
					{
						this.SetStartGrayOut();
						this.mGame.CreateConnectErrorMaintenaceDialog(ConnectCommonErrorDialog.STYLE.RETRY, new ConnectCommonErrorDialog.OnDialogClosed(this.OnServerTimeCheckErrorDialogClosed), 0);
						// Phase 99 does nothing, so the loop idles each frame with
						// isStartGetServerTime still true until the error dialog's callback acts.
						this.UpdateServerTimePhase = 99;
					}
				}
				break;
			case 2:
				this.mNetworkResumeConnectDone[1031] = false;
				this.mNetworkResumeConnectDone[1031] = true;
				this.mGame.Network_GetGameProfile(string.Empty, string.Empty);
				this.UpdateServerTimePhase = 3;
				break;
			case 3:
				if (GameMain.mGameProfileCheckDone)
				{
					bool result = GameMain.mGameProfileSucceed;
					if (result)
					{
						// After the game profile, phase 14 handles the campaign check and then
						// moves on to phase 4, not 4 straight away.
						this.UpdateServerTimePhase = 14;
					}
					else
					{
						this.SetStartGrayOut();
						// The number passed with each retry dialog matches the phase that sent the
						// failed request: 2 here, 4 and 12 below.
						this.mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, 2, new GameMain.OnConnectRetry(this.OnServerTimeCheckConnectErrorRetry), null);
						this.UpdateServerTimePhase = 99;
					}
				}
				break;
			case 4:
				this.mNetworkResumeConnectDone[1045] = false;
				this.mNetworkResumeConnectDone[1045] = true;
				this.mGame.Network_LoginBonus();
				this.UpdateServerTimePhase = 5;
				break;
			case 5:
			{
				if (GameMain.mLoginBonusCheckDone)
				{
					bool result = GameMain.mLoginBonusSucceed;
					if (result)
					{
						this.mGame.DoLoginBonusServerCheck = false;
						// With no login bonus data the refresh ends here, skipping the support,
						// gift, purchase and mail phases.
						if (this.mGame.mLoginBonusData.HasLoginData)
						{
							this.mGame.mPlayer.Data.LastGetSupportTime = DateTimeUtil.UnitLocalTimeEpoch;
							this.mGame.mPlayer.Data.LastGetGiftTime = DateTimeUtil.UnitLocalTimeEpoch;
							this.mGame.mPlayer.Data.LastGetSupportPurchaseTime = DateTimeUtil.UnitLocalTimeEpoch;
							this.mGame.LastAdvGetMail = DateTimeUtil.UnitLocalTimeEpoch;
							this.UpdateServerTimePhase = 6;
						}
						else
						{
							endFlg = true;
						}
					}
					else
					{
						this.SetStartGrayOut();
						this.mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, 4, new GameMain.OnConnectRetry(this.OnServerTimeCheckConnectErrorRetry), null);
						this.UpdateServerTimePhase = 99;
					}
				}
				break;
			}
			case 6:
				this.mNetworkResumeConnectDone[1017] = false;
				this.mNetworkResumeConnectDone[1017] = true;
				this.mGame.MapNetwork_SupportCheck(-1);
				this.UpdateServerTimePhase = 7;
				break;
			case 7:
				if (GameMain.mMapSupportCheckDone)
				{
					// The support and gift phases move on as soon as their check is done, without
					// testing for success.
					this.mGame.MapNetwork_SupportGot();
					this.UpdateServerTimePhase = 8;
				}
				break;
			case 8:
				this.mNetworkResumeConnectDone[1015] = false;
				this.mNetworkResumeConnectDone[1015] = true;
				this.mGame.MapNetwork_GiftCheck();
				this.UpdateServerTimePhase = 9;
				break;
			case 9:
				if (GameMain.mMapGiftCheckDone)
				{
					this.mGame.MapNetwork_GiftGot();
					this.UpdateServerTimePhase = 10;
				}
				break;
			case 10:
				this.mNetworkResumeConnectDone[3] = false;
				this.mNetworkResumeConnectDone[3] = true;
				this.mGame.MapNetwork_SupportPurchaseCheck();
				this.UpdateServerTimePhase = 11;
				break;
			case 11:
				if (GameMain.mMapSupportPurchaseCheckDone)
				{
					this.UpdateServerTimePhase = 12;
				}
				break;
			case 12:
			{
				this.mNetworkResumeConnectDone[2012] = false;
				this.mNetworkResumeConnectDone[2012] = true;
				int is_retry = 0;
				// A retry sends the same GUID again with is_retry 1; the GUID is cleared only
				// after the mail request succeeds, so the next refresh makes a new one.
				if (this.mResumeGuID == null)
				{
					this.mResumeGuID = Guid.NewGuid().ToString();
				}
				else
				{
					is_retry = 1;
				}
				this.mGame.Network_AdvGetMail(this.mResumeGuID, is_retry, true);
				this.UpdateServerTimePhase = 13;
				break;
			}
			case 13:
				if (GameMain.mAdvGetMailCheckDone)
				{
					if (GameMain.mAdvGetMailSucceed)
					{
						this.mResumeGuID = null;
						this.CheckMailAttention();
						endFlg = true;
					}
					else
					{
						this.SetStartGrayOut();
						this.mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, 12, new GameMain.OnConnectRetry(this.OnServerTimeCheckConnectErrorRetry), null);
						this.UpdateServerTimePhase = 99;
					}
				}
				break;
			case 14:
				// While the purchase dialog is showing, the campaign check is skipped and the
				// refresh goes straight to the login bonus.
				if (PurchaseFullDialog.IsShow())
				{
					this.UpdateServerTimePhase = 4;
				}
				else
				{
					this.mGame.Network_CampaignCheck(true);
					this.UpdateServerTimePhase = 15;
				}
				break;
			case 15:
				if (GameMain.mCampaignCheckDone)
				{
					if (GameMain.mCampaignCheckSucceed)
					{
						this.mGame.GetCampaignBanner(true);
					}
					this.UpdateServerTimePhase = 4;
				}
				break;
			case 99:
				break;
			}
			if (endFlg)
			{
				break;
			}
			yield return null;
		}
		// The flag is cleared only when the loop ends normally, so a refresh stuck in phase 99
		// keeps EnableUpdateServerTime returning false.
		this.isStartGetServerTime = false;
		yield break;
	}

	/// <summary>
	/// Shows the first queued login bonus and returns true when a bonus screen was opened. It needs
	/// both tutorials done and no bonus screen already open.
	/// </summary>
	private bool CheckLoginBonus()
	{
		if (this.mGame.mTutorialManager.IsInitialAdvTutorialCompleted() && this.mGame.mTutorialManager.IsGashaAdvTutorialCompleted() && this.mLoginBonusScreen == null)
		{
			if (this.mGame.mLoginBonusData != null && this.mGame.mLoginBonusData.HasLoginData)
			{
				this.mLoginBonusReturnState = this.mState.GetStatus();
				// In GACHA_MAIN the bonus waits unless the gacha sub state is exactly 16777216,
				// and the queued entry is kept.
				if (this.mLoginBonusReturnState == GameStateAdvMenuParent.STATE.GACHA_MAIN && ((SubGameStateAdvGacha)this.mSubGameState).state != 16777216)
				{
					return false;
				}
				GetLoginBonusResponse bonus = this.mGame.mLoginBonusData.GetLoginBonusByIndex(0);
				// A bonus that is not to be shown is dropped from the queue, so the next call
				// checks the following entry.
				if (bonus.IsDislpay)
				{
					this.mLoginBonusScreen = Util.CreateGameObject("LoginBonusScreen", this.mRoot).AddComponent<LoginBonusScreen>();
					this.mLoginBonusScreen.init(bonus, delegate()
					{
						this.mGame.mLoginBonusData.RemoveLoginBonusDataByIndex(0);
						this.mState.Reset(this.mLoginBonusReturnState, false);
						this.mLoginBonusScreen = null;
					});
					this.mState.Reset(GameStateAdvMenuParent.STATE.WAIT, true);
				}
				else
				{
					this.mGame.mLoginBonusData.RemoveLoginBonusDataByIndex(0);
					return false;
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true when it opened a blocking dialog. Until both tutorials are done it returns
	/// false and checks nothing.
	/// </summary>
	private bool DLFilelistHashCheck()
	{
		bool result = false;
		if (!this.mGame.mTutorialManager.IsInitialAdvTutorialCompleted() || !this.mGame.mTutorialManager.IsGashaAdvTutorialCompleted())
		{
			return result;
		}
		if (GameMain.USE_RESOURCEDL)
		{
			if (this.mGame.mDLManager.DLFilelistHashCheck())
			{
				// The full integrity check runs only while the done flag is clear and sets the
				// flag once it passes, so later calls skip it until UpdateServerTime clears the
				// flag.
				if (!GameMain.mDLFileIntegrityCheckDone)
				{
					if (!this.mGame.mDLManager.CheckDLFileIntegrity(false, false))
					{
						this.StartCoroutine(this.GrayOut());
						ConfirmDialog dialog = Util.CreateGameObject("MapDestroyDialog", this.mRoot).AddComponent<ConfirmDialog>();
						dialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnDLHashPushed));
						dialog.SetSortOrder(510);
						dialog.Init(Localization.Get("Map_destroy_Title"), Localization.Get("Map_destroy_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true, true);
						result = true;
						this.mState.Change(GameStateAdvMenuParent.STATE.WAIT);
					}
					else
					{
						GameMain.mDLFileIntegrityCheckDone = true;
					}
				}
			}
			else
			{
				// A failed file-list hash check shows the update dialog at once, without running
				// the integrity check.
				this.StartCoroutine(this.GrayOut());
				ConfirmDialog dialog2 = Util.CreateGameObject("MapDestroyUpdateDialog", this.mRoot).AddComponent<ConfirmDialog>();
				dialog2.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnDLHashPushed));
				dialog2.SetSortOrder(510);
				dialog2.Init(Localization.Get("Map_destroy_Update_Title"), Localization.Get("Map_destroy_Update_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true, true);
				result = true;
				this.mState.Change(GameStateAdvMenuParent.STATE.WAIT);
			}
		}
		return result;
	}

	public void OnDLHashPushed(ConfirmDialog.SELECT_ITEM i)
	{
		// Both data dialogs lead here: the menu unloads and the game goes back to PRETITLE with
		// the ADV link set to HOME.
		this.mGameState.SetNextGameState(GameStateManager.GAME_STATE.PRETITLE, false);
		this.mGame.mADVLink = GameMain.ADV_LINK.HOME;
		this.mState.Change(GameStateAdvMenuParent.STATE.UNLOAD_WAIT);
	}

	public void StartHomeFigurePushedState()
	{
		this.mState.Reset(GameStateAdvMenuParent.STATE.WAIT, true);
	}

	public void EndHomeFigurePushedState()
	{
		this.mState.Change(this.mDialogReturnState);
	}

	public void CreateHowToPlayWebViewDialog()
	{
		// mWebViewDialog is set here, so EnableUpdateServerTime blocks a server refresh while this
		// dialog is open.
		this.mIsCreateWebView = true;
		GameObject dialogObj = Util.CreateGameObject("HowToPlayWebViewDialog", this.mRoot);
		this.mWebViewDialog = dialogObj.AddComponent<WebViewDialog>();
		this.mWebViewDialog.Title = this.mHowToPlayWebViewTitle;
		this.mWebViewDialog.SetClosedCallback(new WebViewDialog.OnDialogClosed(this.OnWebViewDialogClosed));
		this.mWebViewDialog.SetPageMovedCallback(new WebViewDialog.OnPageMoved(this.OnWebViewDialogPageMoved));
		this.mState.Reset(GameStateAdvMenuParent.STATE.EVENTPLAY_WEBVIEW, true);
	}
}
