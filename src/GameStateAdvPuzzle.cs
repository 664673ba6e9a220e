/*
 * Runs one adventure battle as a per-frame state machine in Update. Each wave builds its board and
 * plays a wave effect. Turns then cycle from player input (MAIN) through the allies' attack and
 * recovery (ATTACK_WAIT) to the enemies' strike (ENEMY_WAIT). A character press or the pause
 * button moves the machine into WAIT while a dialog is open, and the dialog's close callback sends
 * it back to MAIN or onward. Clearing a wave adds its drops to mDropItems; the last wave leads to
 * StageClear and the reward request, and losing every ally leads to StageLose. mTimer is shared by
 * the enemy wait and the lose wait, and mPuzzleManager.mInputEnable is switched off on each of the
 * three ways out of MAIN.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameStateAdvPuzzle.cs
	@brief	アドベンチャーのバトル(パズル)画面。画面の根(mRoot)の下に
			味方(mCharacterManager)、敵(mEnemyManager)、HUD(mPuzzleHud)、パズルの進行(mPuzzleManager)を持つ。
			ウェーブの始まり → プレイヤーの手(とスキル) → 味方の攻撃と回復 → 敵の攻撃、を繰り返し、
			ウェーブを倒せば次のウェーブ、最後のウェーブでクリア、味方の HP が尽きれば負けでメニューへ戻る
*/
//------------------------------------------------------------------------------
public class GameStateAdvPuzzle : GameState
{
	// 味方と敵の描く順
	private const int CHARACTER_DEPTH = 10;
	/// <summary>
	/// Enemies are drawn at the same depth as the allies; dialogs and the wave effect use 60, above
	/// both.
	/// </summary>
	private const int ENEMY_DEPTH = 10;
	private const int DIALOG_DEPTH = 60;
	// 敵の攻撃の後と、負けてからメニューへ戻るまでの待ち(秒)
	private const float ENEMY_ATTACK_WAIT = 0.5f;
	/// <summary>
	/// Both waits count down the one mTimer field, so only one of them can be running at a time.
	/// </summary>
	private const float LOSE_WAIT = 1.5f;

	public enum STATE
	{
		LOAD_WAIT,
		WAVE_START,
		WAVE_EFFECT_WAIT,
		TURN_START,
		MAIN,
		SKILL_WAIT,
		ATTACK_WAIT,
		ENEMY_WAIT,
		WAVE_WIN_WAIT,
		CLEAR_WAIT,
		LOSE_WAIT,
		WAIT,
	}
	/// <summary>
	/// Starts in LOAD_WAIT. WAIT has no case in Update, so the screen stands still there until a
	/// dialog callback changes the state.
	/// </summary>
	public StatusManager<STATE> mState = new StatusManager<STATE>(STATE.LOAD_WAIT);

	// カットインなどを映すカメラ
	public Camera mSubCamera;

	public AdvPuzzleManager mPuzzleManager;
	public AdvCharacterManager mCharacterManager;
	public AdvEnemyManager mEnemyManager;
	public AdvPuzzleHud mPuzzleHud;

	// キャラクター ID ごとの、このステージの最大ダメージとスキル使用回数(ユーザー行動の記録用)
	public Dictionary<int, int> mUBAMaxDamage = new Dictionary<int, int>();
	public Dictionary<int, int> mUBASkill = new Dictionary<int, int>();

	// フィーバー中か
	public bool IsFeverMode { get; set; }

	/// <summary>
	/// Made anew in each WAVE_START and polled in WAVE_EFFECT_WAIT until IsFinised.
	/// </summary>
	private AdvWaveEffect mWaveEffect;
	private float mTimer;
	// クリアで渡す報酬(報酬 ID)と、初めてのクリアか
	private List<int> mRewards;
	/// <summary>
	/// Read before the stage is marked cleared, so it is true only on the first clear. It picks the
	/// dialog mode and whether the first-clear reward is added.
	/// </summary>
	private bool mFirstClear;

	/**
	 *	画面を読む: パズルの進行を置き、このステージのパーティ(AdvSaveData の使うパーティ)を全快で並べ、
	 *	最初のウェーブ(StartAdvStage が用意した mCurrentWaveDataList)の敵を置く。
	 *	最初のチュートリアルの間はスキルを一つ手前までためておく
	 */
	public override IEnumerator LoadGameState()
	{
		mSubCamera = Util.CreateGameObject("SubCamera", mRoot).AddComponent<Camera>();
		mPuzzleManager = Util.CreateGameObject("AdvPuzzleManager", mRoot).AddComponent<AdvPuzzleManager>();
		// Back-reference, set right after creation, so the puzzle manager can reach this state.
		mPuzzleManager.mGameStatePuzzle = this;
		mCharacterManager = AdvCharacterManager.Make(mRoot, "AdvCharacterManager", this, CHARACTER_DEPTH);
		mCharacterManager.StageStartCharacters();
		// The initial tutorial setting is applied after StageStartCharacters and before
		// SetCharacters places the characters.
		if (!mGame.mTutorialManager.IsInitialAdvTutorialCompleted())
		{
			mCharacterManager.SetTutorialSetting();
		}
		mCharacterManager.SetCharacters();
		// Only a press handler is registered; the second callback is left null.
		mCharacterManager.SetMouseCallback(OnCharacterPress, null);
		mEnemyManager = AdvEnemyManager.Make(mRoot, "AdvEnemyManager", this, ENEMY_DEPTH);
		mEnemyManager.SetEnemys();
		mPuzzleHud = AdvPuzzleHud.Make(mRoot, mCharacterManager, this);
		// LOAD_WAIT in Update polls isLoadFinished before the first wave starts.
		LoadGameStateFinished();
		yield break;
	}

	// このステージで倒した敵から手に入れたドロップ(報酬 ID)。ギブアップすると失う
	private List<int> mDropItems = new List<int>();
	public List<int> GetDropItems
	{
		get { return mDropItems; }
	}

	public override void Update()
	{
		base.Update();
		switch (mState.GetStatus())
		{
		case STATE.LOAD_WAIT:
			if (isLoadFinished())
			{
				mState.Change(STATE.WAVE_START);
			}
			break;

		case STATE.WAVE_START:
			// ウェーブの盤(StartAdvStage が読んだステージ)を並べ、ウェーブの演出を出す
			mGame.mCurrentStage = mGame.CurrentWaveData.mStageData;
			// The current stage is switched to this wave's stage data before the board is built
			// from it.
			mPuzzleManager.MakeBoard((SMStageDataImpl)mGame.mCurrentStage);
			// The shown wave number is the zero-based index plus one, so index 0 appears as wave
			// 1. A BOSS wave gets the boss variant of the effect.
			mWaveEffect = AdvWaveEffect.Make(mRoot, "WaveEffect", (mGame.CurrentWaveData.WaveKind == AdvWaveData.WAVEKIND.BOSS) ? AdvWaveEffect.KIND.WAVE_BOSS : AdvWaveEffect.KIND.WAVE, mGame.mCurrentWaveIndex + 1, Vector3.zero, DIALOG_DEPTH, true);
			mState.Change(STATE.WAVE_EFFECT_WAIT);
			break;

		case STATE.WAVE_EFFECT_WAIT:
			if (mWaveEffect.IsFinised)
			{
				// Enemy UI is shown only after the wave effect ends.
				mEnemyManager.DisplayUIs();
				mState.Change(STATE.TURN_START);
			}
			break;

		case STATE.TURN_START:
			mCharacterManager.TurnStartStatusCheck();
			mEnemyManager.TurnStartStatusCheck();
			// Runs before input is turned on, so it is in place before the player's move and
			// before StartAttack.
			mEnemyManager.InitHpDamagePlan();
			mPuzzleManager.mInputEnable = true;
			mState.Change(STATE.MAIN);
			break;

		case STATE.MAIN:
			// 手が終わったら味方の攻撃へ
			if (mPuzzleManager.mMoveFinished)
			{
				// The flag is cleared here so the same finished move is not taken again the next
				// time MAIN runs.
				mPuzzleManager.mMoveFinished = false;
				mPuzzleManager.mInputEnable = false;
				StartAttack();
				mState.Change(STATE.ATTACK_WAIT);
			}
			break;

		case STATE.SKILL_WAIT:
			if (!IsCharacterActing())
			{
				// Once no ally is still attacking or recovering, every character in the will-go
				// list has its skill turn count reset.
				foreach (AdvCharacterInstance ci in mCharacterManager.GetWillSkillGoList())
				{
					ci.character.ResetSkillTurnNum();
				}
				// Input comes back only if an enemy remains. For example, a skill that kills the
				// last enemy leaves input off and goes to WAVE_WIN_WAIT instead of MAIN.
				mPuzzleManager.mInputEnable = !mEnemyManager.CheckAllDead();
				mState.Change(mPuzzleManager.mInputEnable ? STATE.MAIN : STATE.WAVE_WIN_WAIT);
			}
			break;

		case STATE.ATTACK_WAIT:
			if (!IsCharacterActing())
			{
				// Turn-end cleanup runs before the death check, whichever way the turn then goes.
				mCharacterManager.ClearParWhenMyTurnEnd();
				mCharacterManager.TurnEndProcess();
				if (mEnemyManager.CheckAllDead())
				{
					mState.Change(STATE.WAVE_WIN_WAIT);
				}
				else
				{
					// EnemyTurn applies its hits at once; the check for a lost party runs only
					// after the 0.5 s countdown.
					EnemyTurn();
					mTimer = ENEMY_ATTACK_WAIT;
					mState.Change(STATE.ENEMY_WAIT);
				}
			}
			break;

		case STATE.ENEMY_WAIT:
			// Counts down by frame time; 0.5 s is about 30 frames at 60 fps.
			mTimer -= Time.deltaTime;
			if (mTimer <= 0f)
			{
				// Checked after the wait, so a party wiped out by this enemy turn loses; otherwise
				// the next turn starts.
				if (mCharacterManager.CheckAllDead())
				{
					StageLose();
				}
				else
				{
					mState.Change(STATE.TURN_START);
				}
			}
			break;

		case STATE.WAVE_WIN_WAIT:
			// 倒れた演出が終われば、次のウェーブかクリア
			if (mEnemyManager.CheckAllDeadFinished())
			{
				WaveWin();
			}
			break;

		case STATE.CLEAR_WAIT:
			// With no rewards, StageClear sent no request, so there is nothing to wait for.
			// Otherwise this waits until the reward request reports done.
			if (mRewards.Count == 0 || GameMain.mAdvSetRewardCheckDone)
			{
				OpenClearDialog();
				mState.Change(STATE.WAIT);
			}
			break;

		case STATE.LOSE_WAIT:
			mTimer -= Time.deltaTime;
			if (mTimer <= 0f)
			{
				// ReturnToMenu sets WAIT, so this runs only once.
				ReturnToMenu();
			}
			break;
		}
		mState.Update();
	}

	// 攻撃・回復・スキルの途中の味方がいるか
	private bool IsCharacterActing()
	{
		// Empty slots in mCharArray are null and are skipped.
		foreach (AdvCharacterInstance ci in mCharacterManager.mCharArray)
		{
			if (ci != null && (ci.IsAttaking() || ci.IsRecovering()))
			{
				return true;
			}
		}
		return false;
	}

	//--------------------------------------------------------------
	// 味方の番
	//--------------------------------------------------------------
	// ためた味方はまだ倒れない予定の敵を狙い、回復をためた味方はその分 HP を回復する
	private void StartAttack()
	{
		foreach (AdvCharacterInstance ci in mCharacterManager.GetCanAttackList())
		{
			// The target is looked up again for each ally, after the previous ally's plan has run
			// DoAttackPlan. Once no target is left, the remaining allies do not attack.
			AdvEnemyInstance target = mEnemyManager.GetCanTargetedPlanEnemyInstance(0);
			if (target == null)
			{
				break;
			}
			AdvCharacterInstance.AttackPlan plan = ci.MakeAttackPlan(target);
			plan.DoAttackPlan();
			ci.SetAttack(plan);
		}
		// All healing is summed first and added once. If CalRecover gives 120 and 80 for two
		// allies, there is one AddHp(200) and one effect number.
		int recover = 0;
		foreach (AdvCharacterInstance ci in mCharacterManager.GetCanRecoverList())
		{
			recover += AdvPuzzleUtil.CalRecover(ci.GetRecover(), ci.character.turnRecoverChargeCount, ci.character.comboAdjust);
			ci.ExeRecover();
		}
		// No effect number is shown when the total is zero.
		if (recover > 0)
		{
			mCharacterManager.AddHp(recover);
			// Placed under the HP back, two depth steps above the HP frame.
			AdvRecoverEffectNum.Make(mPuzzleHud.mTotalHPBack, "RecoverEffectNum", Vector3.zero, mPuzzleHud.mTotalHPFrame.depth + 2, recover);
		}
		// The release runs one frame later, after every recovering ally has had ExeRecover.
		StartCoroutine(EndRecoverAfterWait());
	}

	// 回復の演出を終えた味方を待ちから放す
	private IEnumerator EndRecoverAfterWait()
	{
		// Waits one frame before releasing the allies.
		yield return null;
		foreach (AdvCharacterInstance ci in mCharacterManager.mCharArray)
		{
			if (ci != null)
			{
				ci.EndRecoverAfterWait();
			}
		}
	}

	// 味方を押して離すと、そのキャラクターのスキルのダイアログ(ためていれば GO で使う)
	private void OnCharacterPress(GameObject _go, bool _pressed)
	{
		// Acts only on release, and only in MAIN while the puzzle manager is IDLE, so presses
		// during a move, an attack or an open dialog are ignored.
		if (_pressed || mState.GetStatus() != STATE.MAIN || mPuzzleManager.mState.GetStatus() != AdvPuzzleManager.STATE.IDLE)
		{
			return;
		}
		AdvCharacterInstance ci = _go.GetComponent<AdvCharacterInstance>();
		mPuzzleManager.mInputEnable = false;
		// WAIT keeps Update idle until the dialog closes.
		mState.Change(STATE.WAIT);
		AdvSkillGoDialog dialog = AdvSkillGoDialog.Make(mGame.mAnchor.gameObject, "AdvSkillGoDialog", ci, Vector3.zero, DIALOG_DEPTH, mPuzzleManager, true);
		// The closure keeps the pressed character for the close handler.
		dialog.SetClosedCallback(delegate(AdvSkillGoDialog.SELECT_ITEM _item)
		{
			OnSkillGoDialogClosed(ci, _item);
		});
	}

	// GO ならそのキャラクターのスキルを一番前の敵に使う。最初のチュートリアルは次の説明(2_3)へ進む
	private void OnSkillGoDialogClosed(AdvCharacterInstance _ci, AdvSkillGoDialog.SELECT_ITEM _item)
	{
		if (_item == AdvSkillGoDialog.SELECT_ITEM.GO)
		{
			if (mGame.mTutorialManager.GetCurrentTutorial() == Def.TUTORIAL_INDEX.ADV_INITIAL_PUZZLE_2_2)
			{
				mGame.mTutorialManager.TutorialComplete(Def.TUTORIAL_INDEX.ADV_INITIAL_PUZZLE_2_2);
				mGame.mTutorialManager.TutorialStart(Def.TUTORIAL_INDEX.ADV_INITIAL_PUZZLE_2_3, mGame.mAnchor.gameObject);
			}
			// SKILL_WAIT then waits until no ally is attacking or recovering before choosing
			// between MAIN and the wave win.
			_ci.character.skillWillGo = true;
			// Targets GetCanTargetedEnemyInstance(0), not the plan-aware lookup that StartAttack
			// uses.
			_ci.SetSkill(mEnemyManager.GetCanTargetedEnemyInstance(0));
			mState.Change(STATE.SKILL_WAIT);
			return;
		}
		// Any other choice returns to MAIN with input back on.
		mPuzzleManager.mInputEnable = true;
		mState.Change(STATE.MAIN);
	}

	//--------------------------------------------------------------
	// 敵の番: 攻撃までのターンが尽きた敵が、立っている味方を攻撃する
	//--------------------------------------------------------------
	private void EnemyTurn()
	{
		// Turn counts are lowered before GetCanAttackList is read.
		mEnemyManager.DecEnemysTurn();
		foreach (AdvEnemyInstance ei in mEnemyManager.GetCanAttackList())
		{
			// Each attacking enemy picks its own random target; if none can be targeted, the
			// remaining enemies skip their attack.
			AdvCharacterInstance target = mCharacterManager.GetRandomCanTargetedSDCharInstance();
			if (target == null)
			{
				break;
			}
			// The enemy's current attackPattern indexes its AtkPtn list. That value keys
			// mAdvEnemyAttackRatiosData, from which one attack is drawn at random.
			AdvEnemyAttackData attack = mGame.mAdvEnemyAttackRatiosData[ei.enemy.Data.AtkPtn[ei.enemy.attackPattern]].GetRandomEnemyAttackData();
			// Damage is built from the enemy's WAtk and element, the attack's PARAM00, and the
			// target's element and defence.
			AdvDamage damage = AdvDamageUtil.GetStrikeDamage(ei.enemy.WAtk, ei.GetElement(), attack.GetParam(DataFixedUtil.IDX_PARAM.PARAM00), target.GetElement(), target.GetDef(), true);
			damage.SetEnemyAttack(attack, AdvSkillAnimeData.SkillAnimeCase.SKILL_ATTACK);
			damage.SetTarget(target);
			target.HitDamage(damage, Vector3.zero);
			ei.enemy.turnEnd = true;
		}
		// Runs while the turnEnd flags set above are still on; ClearTurnEnd clears them
		// afterwards.
		mEnemyManager.CheckAndSetNextAction();
		mEnemyManager.ClearTurnEnd();
	}

	//--------------------------------------------------------------
	// ウェーブとステージの終わり
	//--------------------------------------------------------------
	// 倒した敵のドロップを拾い、次のウェーブ(HP を回復して)かクリアへ
	private void WaveWin()
	{
		// Drops are taken from every enemy slot of the wave that has drop data, before any
		// instance is destroyed below.
		foreach (AdvEnemyInstance ei in mEnemyManager.mEnemyArray)
		{
			if (ei != null && ei.enemy.mDropData != null)
			{
				mDropItems.Add(ei.enemy.mDropData.ID);
			}
		}
		mCharacterManager.ClearParWhenWaveWin();
		mPuzzleManager.mInputEnable = false;
		// Last-wave test on the zero-based index: with 3 waves, index 2 gives 3 >= 3 and the stage
		// clears.
		if (mGame.mCurrentWaveIndex + 1 >= mGame.mCurrentWaveDataList.Count)
		{
			StageClear();
			return;
		}
		// The index moves on before the enemies are rebuilt and before WAVE_START reads the wave
		// data again.
		mGame.mCurrentWaveIndex++;
		mEnemyManager.DestroyEnemyInstances();
		Destroy(mEnemyManager.mEnemyCenterBaseGO);
		mEnemyManager.SetEnemys();
		AdvStageData stage = mGame.mCurrentAdvStageData;
		// Heals a percentage of total max HP, where 0 in hprecover means Def.ADV_ADDHP_AMOUNT. For
		// example, 2000 max HP and hprecover 25 heal 500.
		mCharacterManager.AddHp(mCharacterManager.GetTotalMaxHP() * ((stage.hprecover != 0) ? stage.hprecover : Def.ADV_ADDHP_AMOUNT) / 100f);
		mState.Change(STATE.WAVE_START);
	}

	// クリア: ステージ(ダンジョンの最後のステージならダンジョンも)をクリアにして保存し、
	// 拾ったドロップと初めてのクリアの報酬を受け取りに出す
	private void StageClear()
	{
		AdvStageData stage = mGame.mCurrentAdvStageData;
		AdvSaveData adv = mGame.mPlayer.AdvSaveData;
		// Read before mClear is set on the next line.
		mFirstClear = !stage.SaveData.mClear;
		stage.SaveData.mClear = true;
		stage.SaveData.mWinCount++;
		AdvDungeonSaveData dungeon = adv.AdvDungeonSaveDatas[stage.dungeon_index];
		// Runs after this stage's mClear is set, so clearing the dungeon's last uncleared stage
		// marks the dungeon cleared. A dungeon that is already cleared is left alone.
		if (!dungeon.mClear && mGame.GetAdvStageDataListFromDungeon(stage.dungeon_index).TrueForAll(s => s.SaveData.mClear))
		{
			dungeon.mClear = true;
			stage.dungeonClearFlag = true;
		}
		// A copy, so the first-clear reward added below does not go into mDropItems.
		mRewards = new List<int>(mDropItems);
		if (mFirstClear && stage.FirstClearTropy > 0)
		{
			mRewards.Add(stage.FirstClearTropy);
		}
		if (mRewards.Count > 0)
		{
			// Sent only when there is something to grant, with a new GUID string on each call;
			// CLEAR_WAIT waits on its result.
			mGame.Network_AdvSetReward(mRewards.ToArray(), null, System.Guid.NewGuid().ToString(), 0, "quest");
		}
		mGame.Save(true, false);
		mState.Change(STATE.CLEAR_WAIT);
	}

	// 受け取れた報酬を記録して、報酬のダイアログを出す。閉じるとメニューへ
	private void OpenClearDialog()
	{
		List<AdvRewardListData> list = new List<AdvRewardListData>();
		foreach (int id in mRewards)
		{
			// Only a successful request records the ID as got, yet the dialog lists every reward
			// either way.
			if (GameMain.mAdvSetRewardSucceed)
			{
				mGame.mPlayer.AdvSaveData.AdvGotRewardList.Add(id);
			}
			list.Add(mGame.GetRewardListData(id));
		}
		mGame.SaveAdvData();
		AdvClearTrophysDialog dialog = AdvClearTrophysDialog.Make(mGame.mAnchor.gameObject, "AdvClearTrophysDialog", list, Vector3.zero, DIALOG_DEPTH, mPuzzleManager, mFirstClear ? AdvClearTrophysDialog.MODE.FIRST : AdvClearTrophysDialog.MODE.NORMAL);
		dialog.SetClosedCallback(delegate(AdvClearTrophysDialog.SELECT_ITEM _item)
		{
			ReturnToMenu();
		});
	}

	// 負け: 負けた数を保存して、少し待ってメニューへ
	private void StageLose()
	{
		// Adds a loss and saves before the wait starts.
		mGame.mCurrentAdvStageData.SaveData.mLoseCount++;
		mGame.Save(true, false);
		mPuzzleManager.mInputEnable = false;
		mTimer = LOSE_WAIT;
		mState.Change(STATE.LOSE_WAIT);
	}

	private void ReturnToMenu()
	{
		// Finds the manager object by name and asks it for the adventure menu as the next state.
		GameObject.Find("GameStateManager").GetComponent<GameStateManager>().SetNextGameState(GameStateManager.GAME_STATE.ADVMENU, false);
		mGame.mADVLink = GameMain.ADV_LINK.HOME;
		// WAIT stops this screen's state machine, so LOSE_WAIT does not call this again.
		mState.Change(STATE.WAIT);
	}

	//--------------------------------------------------------------
	// ポーズ
	//--------------------------------------------------------------
	public void OnPausePushed()
	{
		// Same gate as a character press: only in MAIN with the puzzle manager IDLE.
		if (mState.GetStatus() != STATE.MAIN || mPuzzleManager.mState.GetStatus() != AdvPuzzleManager.STATE.IDLE)
		{
			return;
		}
		mPuzzleManager.mInputEnable = false;
		mState.Change(STATE.WAIT);
		AdvPauseDialog dialog = Util.CreateGameObject("AdvPauseDialog", mGame.mAnchor.gameObject).AddComponent<AdvPauseDialog>();
		dialog.Init(AdvPauseDialog.MODE.MOVE_PAUSE, this);
		dialog.SetClosedCallback(OnPauseDialogClosed);
	}

	// ギブアップはドロップを捨ててメニューへ、それ以外は続ける
	private void OnPauseDialogClosed(AdvPauseDialog.SELECT_ITEM _item)
	{
		if (_item == AdvPauseDialog.SELECT_ITEM.GIVEUP)
		{
			// No loss is counted and nothing is saved on this path.
			mDropItems.Clear();
			ReturnToMenu();
			return;
		}
		mPuzzleManager.mInputEnable = true;
		mState.Change(STATE.MAIN);
	}
}
