/*
 * Drives the adventure menu parent one step per frame. Loading ends once the dummy sprite exists.
 * The INIT request then runs under the tips screen, and the home intro waits in NONE for its enter
 * animation. Each screen then cycles through *_INIT (wait for the network, build the sub state),
 * *_FADE_WAIT (wait for its load), *_MAIN (run until the sub state ends) and *_NEXT (destroy it
 * and move to mNextState). mDialogReturnState is refreshed by the waiting states so that a network
 * error dialog knows which state to resume.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameStateAdvMenuParent.StateUpdate.cs
	@brief	ADVメニュー画面親ステートの毎フレームの処理(STATE の状態機械)。
			読み込みの終わりを GameStateManager へ知らせ、最初の通信(INIT)の後に
			メニューを出し、各画面(サブステート)を作って切り替える。
*/
//------------------------------------------------------------------------------
public partial class GameStateAdvMenuParent : GameState
{
	// ホームに入った時の確認(キャラ入手、メダル、お知らせ)をまだ済ませていない
	private bool mHomeEntryCheck;
	// 最初のチュートリアルのステージ(StartStage はこのステージの盤をチュートリアルの盤で読む)
	private const int INITIAL_TUTORIAL_STAGE = 60002;

	//------------------------------------------------------------------------------
	/**
		@brief	更新。状態を一つ進め、最後に mState.Update で変更を反映する
	*/
	//------------------------------------------------------------------------------
	public override void Update()
	{
		base.Update();

		switch (mState.GetStatus())
		{
		case STATE.LOAD_WAIT:
			// LoadGameState はバーを作り終えた同じフレームで mDummySprite を作り、BGM を鳴らす
			if (mDummySprite != null)
			{
				// Loading is reported finished here, so isLoadFinished turns true while the INIT
				// request is still running.
				LoadGameStateFinished();
				// ゲームスタート時の通信(INIT)は Tips 画面の下で行う
				StartNetworkProcess(NetworkProcessMode.INIT);
				mState.Change(STATE.TIPS_END);
			}
			break;

		case STATE.TIPS_END:
			// This is written every frame, so an error dialog during INIT brings the flow back
			// here to wait again.
			mDialogReturnState = STATE.TIPS_END;
			if (mNetworkProcessComplete)
			{
				mGameState.TipsScreenOff();
				mState.Change(STATE.TIPS_END_WAIT);
			}
			break;

		case STATE.TIPS_END_WAIT:
			// The code waits until the tips screen is actually hidden, not just until hiding was
			// requested.
			if (!mGameState.IsTipsScreenVisibled)
			{
				mState.Change(STATE.HOME_INTRO);
			}
			break;

		case STATE.HOME_INTRO:
			// 背景とメニューを出し、入場アニメの終わり(OnGCEnterAnimeFinished)で HOME_INIT へ
			CreateGameCenterBG();
			ShowMenuPanel();
			{
				OneShotAnime anime = Util.CreateGameObject("GCEnterAnime", mRoot).AddComponent<OneShotAnime>();
				anime.Init("ADV_GC_ENTER", new Vector3(0f, 0f, -10f), Vector3.one, 0f, 0f, null, null, true, delegate(SsSprite a_sprite)
				{
					OnGCEnterAnimeFinished(anime);
				});
			}
			// 入場中の通信エラーのダイアログを閉じたら HOME_INIT へ
			mDialogReturnState = STATE.HOME_INIT;
			// NONE has no case and falls to default, so the machine idles until the animation
			// callback changes state.
			mState.Change(STATE.NONE);
			break;

		//------------ 各画面: *_INIT で通信の終わりを待ってサブステートを作り、*_FADE_WAIT で読み込みを待つ
		case STATE.HOME_INIT:
			if (InitSubGameState(MODE.HOME))
			{
				// The flag is set every time home is rebuilt, so each return to home reruns the
				// entry checks.
				mHomeEntryCheck = true;
				InitFirstParty();
				mState.Change(STATE.HOME_FADE_WAIT);
			}
			break;
		case STATE.TEAM_INIT:
			if (InitSubGameState(MODE.TEAM))
			{
				mState.Change(STATE.TEAM_FADE_WAIT);
			}
			break;
		case STATE.DUNGEON_INIT:
			if (InitSubGameState(MODE.DUNGEON))
			{
				mState.Change(STATE.DUNGEON_FADE_WAIT);
			}
			break;
		case STATE.GACHA_MENU_INIT:
			// 通信の後に取るガシャのバナーも待つ(バナーの無いメニューは空になる)
			mDialogReturnState = STATE.GACHA_MENU_INIT;
			// Because && short-circuits, InitSubGameState is not reached while banners are
			// pending. The assignment above keeps the error return state correct meanwhile.
			if (mGetGashaBannerComplete && InitSubGameState(MODE.GACHA_MENU))
			{
				mState.Change(STATE.GACHA_MENU_FADE_WAIT);
			}
			break;
		case STATE.GACHA_INIT:
			if (InitSubGameState(MODE.GACHA))
			{
				mState.Change(STATE.GACHA_FADE_WAIT);
			}
			break;
		case STATE.OTHER_INIT:
			if (InitSubGameState(MODE.OTHER))
			{
				mState.Change(STATE.OTHER_FADE_WAIT);
			}
			break;
		case STATE.ADVLB_GASHA_INIT:
			// リンクバナーからのガシャ(mGashaIndex)はガシャ情報の取得を待ってガシャ画面へ
			mDialogReturnState = STATE.ADVLB_GASHA_INIT;
			if (mNetworkProcessComplete)
			{
				// GACHA_INIT checks mNetworkProcessComplete again, which is already true here, and
				// builds the gacha screen for mGashaIndex.
				mState.Change(STATE.GACHA_INIT);
			}
			break;

		case STATE.HOME_FADE_WAIT:
			UpdateFadeWait(STATE.HOME_MAIN);
			break;
		case STATE.TEAM_FADE_WAIT:
			UpdateFadeWait(STATE.TEAM_MAIN);
			break;
		case STATE.DUNGEON_FADE_WAIT:
			UpdateFadeWait(STATE.DUNGEON_MAIN);
			break;
		case STATE.GACHA_MENU_FADE_WAIT:
			UpdateFadeWait(STATE.GACHA_MENU_MAIN);
			break;
		case STATE.GACHA_FADE_WAIT:
			UpdateFadeWait(STATE.GACHA_MAIN);
			break;
		case STATE.OTHER_FADE_WAIT:
			UpdateFadeWait(STATE.OTHER_MAIN);
			break;

		//------------ 各画面のメイン: サブステートが終われば *_NEXT へ
		case STATE.HOME_MAIN:
			if (UpdateMain(STATE.HOME_NEXT))
			{
				break;
			}
			// 最初のチュートリアルはホームを終えてチュートリアルのステージを始める
			if (!mGame.mTutorialManager.IsInitialAdvTutorialCompleted())
			{
				// Home is a plain sub state, so next frame UpdateMain sees mEndRequest, HOME_NEXT
				// moves to the PLAY state set by SetPlayStage, and PLAY starts the tutorial stage.
				SetPlayStage(mGame.mAdvStageDataDict[INITIAL_TUTORIAL_STAGE]);
				mSubGameState.EndRequest();
				break;
			}
			if (mHomeEntryCheck)
			{
				// The checks run in order and at most one per frame. If one returns true the flag
				// stays set, and the later checks run on a following frame once that one is done.
				if (DLFilelistHashCheck() || GetCharacterDialog() || GainMedalCheck() || InformationCheck())
				{
					break;
				}
				// Clearing the flag first means NoticeStartCheck runs once per home entry,
				// whatever it returns.
				mHomeEntryCheck = false;
				if (NoticeStartCheck())
				{
					break;
				}
			}
			if (CheckLoginBonus())
			{
				break;
			}
			if (mGame.mBackKeyTrg)
			{
				OnBackPushed();
			}
			break;
		case STATE.TEAM_MAIN:
			if (!UpdateMain(STATE.TEAM_NEXT))
			{
				CheckLoginBonus();
			}
			break;
		case STATE.DUNGEON_MAIN:
			if (!UpdateMain(STATE.DUNGEON_NEXT))
			{
				CheckLoginBonus();
			}
			break;
		case STATE.GACHA_MENU_MAIN:
			if (!UpdateMain(STATE.GACHA_MENU_NEXT))
			{
				CheckLoginBonus();
			}
			break;
		case STATE.GACHA_MAIN:
			if (!UpdateMain(STATE.GACHA_NEXT))
			{
				CheckLoginBonus();
			}
			break;
		case STATE.OTHER_MAIN:
			// The other screen is the only main state without the login bonus check.
			UpdateMain(STATE.OTHER_NEXT);
			break;

		//------------ 各画面の終わり: サブステートを消して次の画面へ
		case STATE.HOME_NEXT:
		case STATE.TEAM_NEXT:
		case STATE.DUNGEON_NEXT:
			DestroySubGameState();
			// mNextState is whatever the bottom buttons or SetPlayStage chose while the screen
			// ran.
			mState.Change(mNextState);
			break;
		case STATE.GACHA_MENU_NEXT:
			DestroySubGameState();
			// ガシャメニューがガシャ(mGashaIndex)を選んで終わればガシャ画面へ
			mState.Change((mGashaIndex != 0) ? STATE.GACHA_INIT : mNextState);
			break;
		case STATE.GACHA_NEXT:
			DestroySubGameState();
			// ガシャ画面から戻るだけの時はガシャメニューへ
			if (mNextState == STATE.GACHA_INIT || mNextState == STATE.ADVLB_GASHA_INIT)
			{
				mNextState = STATE.GACHA_MENU_INIT;
			}
			mState.Change(mNextState);
			break;
		case STATE.OTHER_NEXT:
			DestroySubGameState();
			if (mNextState == STATE.OTHER_INIT)
			{
				// 下のボタンで他の画面が選ばれていなければ、来た画面(mBeforeState)へ戻る
				ReturnFromOther();
			}
			mState.Change(mNextState);
			break;

		case STATE.FORCE_NEXT:
			DestroySubGameState();
			mState.Change(mNextState);
			break;

		//------------ ダイアログとウェブビュー
		case STATE.INFORMATION_WAIT:
			if (InformationManager.Instance.IsConnectDone)
			{
				// 取れなかった時はお知らせを出さずに進む
				if (!InformationManager.Instance.IsConnectSuccessed)
				{
					// Clearing the flag skips the remaining home entry checks, the notice
					// included.
					mHomeEntryCheck = false;
				}
				mState.Change(mDialogReturnState);
			}
			break;
		case STATE.HELP:
			OpenHelpDialg();
			break;
		case STATE.GACHA_WEBVIEW:
			OnGashaWebViewDialg();
			break;
		case STATE.EVENTPLAY_WEBVIEW:
			OnHowToPlayWebViewDialg();
			break;
		case STATE.EVENTSPBONUS_WEBVIEW:
			OnSpBonusListWebViewDialg();
			break;
		case STATE.PLAY:
			// With no stage selected the machine stays in PLAY and does nothing.
			if (mSelectStageData != null)
			{
				StartAdvStage(mSelectStageData);
			}
			break;

		case STATE.WAIT:
		case STATE.UNLOAD_WAIT:
		default:
			break;
		}

		mState.Update();
	}

	//------------------------------------------------------------------------------
	/**
		@brief	通信の流れ(UpdateNetworkProcess)を a_mode で最初から始める
	*/
	//------------------------------------------------------------------------------
	private void StartNetworkProcess(NetworkProcessMode a_mode)
	{
		mNetworkMode = a_mode;
		// Every *_INIT waits on this flag, so resetting it holds the next screen until the new
		// process completes.
		mNetworkProcessComplete = false;
		mNetworkState.Change(NetworkState.NETWORK_PROLOGUE);
	}

	//------------------------------------------------------------------------------
	/**
		@brief	*_INIT の処理。通信が終わっていれば前の画面を消し、a_mode の画面を作って true を返す
	*/
	//------------------------------------------------------------------------------
	private bool InitSubGameState(MODE a_mode)
	{
		// 通信エラーのダイアログを閉じたらここへ戻る
		mDialogReturnState = mState.GetStatus();
		if (!mNetworkProcessComplete)
		{
			return false;
		}
		DestroySubGameState();
		mMode = a_mode;
		mOwnReturn = false;
		UpdateBottomButtons();
		// Sub states sit 100 below the parent's base depth; for example, a base of 1000 gives 900.
		int depth = mBaseDepth - 100;
		switch (a_mode)
		{
		case MODE.TEAM:
			{
				SubGameStateAdvTeam sub = Util.CreateGameObject("SubGameStateAdvTeam", base.gameObject).AddComponent<SubGameStateAdvTeam>();
				sub.Init(this, mRoot, depth);
				mSubGameState = sub;
			}
			break;
		case MODE.GACHA:
			{
				SubGameStateAdvGacha sub = Util.CreateGameObject("SubGameStateAdvGacha", base.gameObject).AddComponent<SubGameStateAdvGacha>();
				sub.Init(this, mRoot, depth);
				mSubGameState = sub;
			}
			break;
		case MODE.DUNGEON:
			{
				SubGameStateAdvDungeon sub = Util.CreateGameObject("SubGameStateAdvDungeon", base.gameObject).AddComponent<SubGameStateAdvDungeon>();
				sub.Init(this, mRoot, depth);
				mSubGameState = sub;
			}
			break;
		case MODE.GACHA_MENU:
			{
				SubGameStateAdvGachaMenu sub = Util.CreateGameObject("SubGameStateAdvGachaMenu", base.gameObject).AddComponent<SubGameStateAdvGachaMenu>();
				sub.Init(this, mRoot, depth);
				mSubGameState = sub;
			}
			break;
		case MODE.OTHER:
			mSubGameState = CreatePlainSubGameState("SubGameStateAdvOther", "AdvMode_Other00");
			if (mOtherMode == OTHER_MODE.OTHER)
			{
				// 設定: メニューダイアログ(お知らせ、ヘルプ、マップへ戻る、BGM、SE)
				mMenuDialog = Util.CreateGameObject("AdvMenuDialog", mRoot).AddComponent<AdvMenuDialog>();
				mMenuDialog.SetClosedCallback(OnAdvMenuDialogClosed);
			}
			else
			{
				// この版にはメールの画面がないので、すぐ元の画面へ戻る
				mSubGameState.EndRequest();
			}
			break;
		case MODE.HOME:
		default:
			// ホームの中身は親が持つ背景(CreateGameCenterBG)だけ
			mSubGameState = CreatePlainSubGameState("SubGameStateAdvHome", "AdvMode_Home00");
			break;
		}
		return true;
	}

	//------------------------------------------------------------------------------
	/**
		@brief	ダンジョン画面がステージを選んで終わった: 画面を消した後 PLAY でそのステージを始める
	*/
	//------------------------------------------------------------------------------
	public void SetPlayStage(AdvStageData a_stage)
	{
		mSelectStageData = a_stage;
		mNextState = STATE.PLAY;
	}

	//------------------------------------------------------------------------------
	/**
		@brief	キャラクターを一人も持たないプレイヤー(初めてのアドベンチャー)は、最初の編成(InitParty)のキャラクターを受け取る
	*/
	//------------------------------------------------------------------------------
	private void InitFirstParty()
	{
		AdvSaveData adv = mGame.mPlayer.AdvSaveData;
		// Only a player with no characters gets the starting party. Slots holding -1 are empty and
		// are skipped. The result is saved immediately.
		if (adv.CharacterDictionary.Count > 0)
		{
			return;
		}
		adv.mPartySaveData.InitParty();
		foreach (int id in adv.mPartySaveData.GetPartyInfo(adv.mPartySaveData.mUsePartyIndex))
		{
			if (id != -1)
			{
				adv.CharacterDictionary[id] = new AdvCharacter(mGame.mAdvCharactersDataDict[id], AdvBelong.BELONG.ME);
			}
		}
		adv.UpdateMyCharaDict();
		mGame.SaveAdvData();
	}

	//------------------------------------------------------------------------------
	/**
		@brief	部品に専用のクラスがない画面は土台の AdvSubGameState をそのまま置く
	*/
	//------------------------------------------------------------------------------
	private AdvSubGameState CreatePlainSubGameState(string a_name, string a_titleKey)
	{
		AdvSubGameState sub = Util.CreateGameObject(a_name, base.gameObject).AddComponent<AdvSubGameState>();
		// The root is the sub state's own object, so destroying the sub state also removes
		// everything placed under it.
		sub.mRoot = sub.gameObject;
		if (mModeTitle != null)
		{
			mModeTitle.text = Localization.Get(a_titleKey);
		}
		return sub;
	}

	// 土台のままのサブステートは読み込むものがなく、終了要求でそのまま終わる
	private bool IsPlainSubGameState()
	{
		// The comparison is on the exact type, so a class derived from AdvSubGameState does not
		// count as plain.
		return mSubGameState.GetType() == typeof(AdvSubGameState);
	}

	private void UpdateFadeWait(STATE a_main)
	{
		if (IsPlainSubGameState() || mSubGameState.isLoadFinished())
		{
			mState.Change(a_main);
		}
	}

	//------------------------------------------------------------------------------
	/**
		@brief	*_MAIN の共通の処理。サブステートが終わっていれば a_next へ進めて true を返す
	*/
	//------------------------------------------------------------------------------
	private bool UpdateMain(STATE a_next)
	{
		mDialogReturnState = mState.GetStatus();
		// Dedicated sub states end through IsStateFinish. A plain one also ends as soon as
		// EndRequest has been called.
		if (mSubGameState.IsStateFinish() || (IsPlainSubGameState() && mSubGameState.mEndRequest))
		{
			mState.Change(a_next);
			return true;
		}
		// 中断から戻った時に予約したサーバー時刻の更新
		if (isGetServerTimeReserved && EnableUpdateServerTime())
		{
			StartCoroutine(UpdateServerTime());
		}
		return false;
	}

	private void DestroySubGameState()
	{
		if (mSubGameState != null)
		{
			mBeforeSubGameState = mSubGameState;
			GameMain.SafeDestroy(mSubGameState.gameObject);
			mSubGameState = null;
		}
		// The settings menu dialog belongs to the other screen and is removed together with it.
		if (mMenuDialog != null)
		{
			GameMain.SafeDestroy(mMenuDialog.gameObject);
			mMenuDialog = null;
		}
	}

	//------------------------------------------------------------------------------
	/**
		@brief	メール・設定から来た画面(mBeforeState)へ戻す。通信はその画面のボタンと同じ
	*/
	//------------------------------------------------------------------------------
	private void ReturnFromOther()
	{
		// Each return restarts the network with the mode that screen's own button uses, so the
		// target *_INIT waits for it.
		switch (mBeforeState)
		{
		case OTHER_RETURN_STATE.TEAM:
			StartNetworkProcess(NetworkProcessMode.MAINTENANCE);
			mNextState = STATE.TEAM_INIT;
			break;
		case OTHER_RETURN_STATE.DUNGEON:
			StartNetworkProcess(NetworkProcessMode.MAINTENANCE_REWARDINFO);
			mNextState = STATE.DUNGEON_INIT;
			break;
		case OTHER_RETURN_STATE.GASHAMENU:
			StartNetworkProcess(NetworkProcessMode.MAINTENANCE_GASHAINFO);
			mNextState = STATE.GACHA_MENU_INIT;
			break;
		case OTHER_RETURN_STATE.GASHA:
			StartNetworkProcess(NetworkProcessMode.MAINTENANCE_GASHAINFO);
			mNextState = STATE.ADVLB_GASHA_INIT;
			break;
		case OTHER_RETURN_STATE.MAIL:
			// 設定の中でメールのリンクが選ばれた: メールを開き、その後はメールの前の画面へ
			mOtherMode = OTHER_MODE.MAIL;
			mBeforeState = mBeforeMailState;
			mNextState = STATE.OTHER_INIT;
			break;
		case OTHER_RETURN_STATE.HOME:
		default:
			StartNetworkProcess(NetworkProcessMode.MAINTENANCE);
			mNextState = STATE.HOME_INIT;
			break;
		}
	}

	//------------------------------------------------------------------------------
	/**
		@brief	設定のメニューダイアログを閉じた
	*/
	//------------------------------------------------------------------------------
	private void OnAdvMenuDialogClosed(AdvMenuDialog.SELECT_MENU i)
	{
		// The field is cleared first so that DestroySubGameState later leaves the closed dialog
		// alone.
		mMenuDialog = null;
		switch (i)
		{
		case AdvMenuDialog.SELECT_MENU.NOTICE:
			OpenNoticeDialog();
			// お知らせがなければ開かないので、そのまま設定を終える
			if (mWebViewMultiPageDialog == null)
			{
				// The state is forced back to OTHER_MAIN and the screen is ended, so the next
				// UpdateMain leaves through OTHER_NEXT.
				mState.Reset(STATE.OTHER_MAIN, true);
				mSubGameState.EndRequest();
			}
			break;
		case AdvMenuDialog.SELECT_MENU.HELP:
			HelpDialog();
			break;
		case AdvMenuDialog.SELECT_MENU.MAP:
			OnExitFromMenu();
			break;
		case AdvMenuDialog.SELECT_MENU.NONE:
		default:
			// Closing with no choice ends the settings screen, and OTHER_NEXT then picks the next
			// screen.
			mSubGameState.EndRequest();
			break;
		}
	}
}
