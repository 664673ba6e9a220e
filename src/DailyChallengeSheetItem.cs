/*
 * One page of the daily challenge dialog. Init builds five numbered stage buttons along a route,
 * each with a clear stamp and a lock sprite, plus a reward box. SetInfo then shows sheet No from
 * the player's saved progress value, which is the stage to play next: stages below it show the
 * stamp, stages above it the lock, and SHEET_COMPLETE opens the box. Only the current stage
 * responds to a press; it writes the sheet and stage into GameMain's selection fields, then fires
 * the select and PLAY callbacks. The Play methods run coroutines for the stamp, unlock and box
 * animations and call their finish callback afterward, and the box animation also grants the
 * sheet's rewards and saves.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

//------------------------------------------------------------------------------
/**
	@file	DailyChallengeSheetItem.cs
	@brief	デイリーチャレンジのシート1枚(DailyChallengeDialog のページ)。
			5つのステージと報酬の箱を並べ、プレイヤーのシートの進み(PlayerData.DailyChallengeStayStage)
			どおりにクリア・挑戦中・未開放を表す。クリア、次のステージの開放、箱が開く演出をする
*/
//------------------------------------------------------------------------------
public class DailyChallengeSheetItem : MonoBehaviour
{
	public enum EVENT_TYPE
	{
		OPEN_STAGE_DIALOG = 0,
		CLOSE_STAGE_DIALOG,
	}

	/**	シートのステージの数。5 つ目を終えると報酬の箱が開く	*/
	public const int STAGE_MAX = 5;
	/**	DailyChallengeStayStage の値: シートを終えた	*/
	public const int SHEET_COMPLETE = 999;

	// ステージと箱の位置(ルートの線に沿って)
	private static readonly Vector3[] STAGE_POS =
	{
		new Vector3(-137f, 93f, 0f),
		new Vector3(0f, 93f, 0f),
		new Vector3(137f, 93f, 0f),
		new Vector3(148f, -87f, 0f),
		new Vector3(10f, -87f, 0f),
	};
	/// <summary>
	/// The box sits left of stage 5 on the lower row, at the end of the route.
	/// </summary>
	private static readonly Vector3 BOX_POS = new Vector3(-157f, -87f, 0f);

	private DailyChallengeDialog mDialog;
	private UnityAction mOnSelect;
	private UnityAction<DailyChallengeDialog.EVENT_TYPE> mOnEvent;
	private GameMain mGame;
	private JALTAROImage mAtlas;
	private int mBaseDepth;
	private Dictionary<EVENT_TYPE, UnityAction> mCallback = new Dictionary<EVENT_TYPE, UnityAction>();

	/// <summary>
	/// These three arrays are indexed by stage number minus one.
	/// </summary>
	private UIButton[] mStageButton = new UIButton[STAGE_MAX];
	private UISprite[] mClearMark = new UISprite[STAGE_MAX];
	private UISprite[] mLockMark = new UISprite[STAGE_MAX];
	private UISprite mBox;

	/**	表しているシートの番号(1から)	*/
	public int No { get; private set; }

	/**
	 *	ステージのボタン、クリアと鍵の印、報酬の箱を作る。
	 *	a_onSelect はステージを選んだ時、a_onEvent はステージを遊ぶ(PLAY)時に呼ぶ
	 */
	public void Init(DailyChallengeDialog a_dialog, UnityAction a_onSelect, GameMain a_game, GameObject a_root,
		KeyValuePair<DailyChallengeDialog.LOAD_ATLAS, DailyChallengeDialog.AtlasInfo>[] a_atlas, int a_depth, UIScrollView a_scrollView,
		UnityAction<DailyChallengeDialog.EVENT_TYPE> a_onEvent)
	{
		mDialog = a_dialog;
		mOnSelect = a_onSelect;
		mGame = a_game;
		mBaseDepth = a_depth;
		mOnEvent = a_onEvent;
		foreach (KeyValuePair<DailyChallengeDialog.LOAD_ATLAS, DailyChallengeDialog.AtlasInfo> atlas in a_atlas)
		{
			if (atlas.Key == DailyChallengeDialog.LOAD_ATLAS.DAILY_CHALLENGE_DIALOG)
			{
				// If several entries match, the last one wins. If none matches, mAtlas stays null.
				mAtlas = atlas.Value.Image;
			}
		}

		UIFont font = GameMain.LoadFont();
		for (int i = 0; i < STAGE_MAX; i++)
		{
			// The number in the name is parsed back by OnStagePushed, so renaming the button
			// breaks stage selection.
			UIButton button = Util.CreateImageButton("Stage" + (i + 1), gameObject, mAtlas);
			Util.SetImageButtonInfo(button, "daily_stage", "daily_stage", "daily_stage", mBaseDepth + 1, STAGE_POS[i], Vector3.one);
			Util.SetImageButtonMessage(button, this, "OnStagePushed", UIButtonMessage.Trigger.OnClick);
			// Forwards drags on the button to the scroll view, so the pages still scroll when a
			// drag starts on a stage.
			button.gameObject.AddComponent<UIDragScrollView>().scrollView = a_scrollView;
			mStageButton[i] = button;

			UILabel label = Util.CreateLabel("Number", button.gameObject, font);
			Util.SetLabelInfo(label, (i + 1).ToString(), mBaseDepth + 2, Vector3.zero, 30, 0, 0, UIWidget.Pivot.Center);

			mClearMark[i] = Util.CreateSprite("Clear", button.gameObject, mAtlas);
			Util.SetSpriteInfo(mClearMark[i], "daily_clear", mBaseDepth + 3, Vector3.zero, Vector3.one, false);
			mLockMark[i] = Util.CreateSprite("Lock", button.gameObject, mAtlas);
			Util.SetSpriteInfo(mLockMark[i], "daily_lock", mBaseDepth + 3, Vector3.zero, Vector3.one, false);
		}
		mBox = Util.CreateSprite("RewardBox", gameObject, mAtlas);
		Util.SetSpriteInfo(mBox, "daily_box", mBaseDepth + 1, BOX_POS, Vector3.one, false);
	}

	public void SetCallback(EVENT_TYPE a_type, UnityAction a_call)
	{
		mCallback[a_type] = a_call;
	}

	/**	シートの進み(次に遊ぶステージ、999 は終えた)。無ければ 1	*/
	private int GetStayStage()
	{
		int stay;
		// A sheet with no saved entry reads as 1, meaning only the first stage is open.
		return mGame.mPlayer.Data.DailyChallengeStayStage.TryGetValue(No, out stay) ? stay : 1;
	}

	/**
	 *	a_no 枚目のシートを表す。a_clearEffect が true なら、選んだシートは勝ったステージを
	 *	まだ挑戦中として表す(クリアと開放の演出で今の進みにする)
	 */
	public void SetInfo(int a_no, bool a_clearEffect)
	{
		No = a_no;
		int stay = GetStayStage();
		// Example: after winning stage 3 of sheet 2, the saved value is 4, but stay becomes 3.
		// Stage 3 then shows no stamp and stage 4 stays locked until PlayClearStage(3) and
		// PlayOpenNewStage(4) bring the page to the saved state.
		if (a_clearEffect && a_no == mGame.SelectedDailyChallengeSheetNo)
		{
			stay = mGame.SelectedDailyChallengeStageNo;
		}
		for (int i = 0; i < STAGE_MAX; i++)
		{
			int stage = i + 1;
			// Resets scales that an interrupted animation may have left behind.
			mClearMark[i].transform.localScale = Vector3.one;
			mLockMark[i].transform.localScale = Vector3.one;
			// With stay = 3, stages 1 and 2 are stamped, stage 3 shows neither mark, and stages 4
			// and 5 are locked. With 999, all five are stamped and none is locked.
			NGUITools.SetActive(mClearMark[i].gameObject, stage < stay);
			NGUITools.SetActive(mLockMark[i].gameObject, stage > stay);
		}
		Util.SetSpriteImageName(mBox, stay == SHEET_COMPLETE ? "box_open" : "daily_box", Vector3.one, false);
	}

	/**	ステージが押された: 挑戦中のステージなら選んで遊ぶ	*/
	public void OnStagePushed(GameObject go)
	{
		int stage;
		// Presses are ignored while the dialog is already selecting a stage, or if the button name
		// does not end in a number.
		if (mDialog == null || mDialog.IsSelectStage || !int.TryParse(go.name.Substring("Stage".Length), out stage))
		{
			return;
		}
		// Any stage other than the current one only plays the negative sound. On a finished sheet
		// the value is 999, so no stage passes.
		if (stage != GetStayStage())
		{
			mGame.PlaySe("SE_NEGATIVE", -1);
			return;
		}
		mGame.PlaySe("SE_POSITIVE", -1);
		// The selection is stored before the callbacks run, so they can read which sheet and stage
		// were chosen.
		mGame.SelectedDailyChallengeSheetNo = No;
		mGame.SelectedDailyChallengeStageNo = stage;
		if (mOnSelect != null)
		{
			mOnSelect();
		}
		if (mOnEvent != null)
		{
			mOnEvent(DailyChallengeDialog.EVENT_TYPE.PLAY);
		}
	}

	/**	a_stageNo(1..5) のクリアの印を押す演出をして a_finished を呼ぶ	*/
	public void PlayClearStage(int a_stageNo, GameStateSMMapBase a_gameState, float a_delay, UnityAction a_finished)
	{
		StartCoroutine(PlayStamp(a_stageNo, a_delay, a_finished));
	}

	private IEnumerator PlayStamp(int a_stageNo, float a_delay, UnityAction a_finished)
	{
		yield return new WaitForSeconds(a_delay);
		// For a stage outside 1..5 nothing is animated, but a_finished is still called after the
		// delay.
		if (a_stageNo >= 1 && a_stageNo <= STAGE_MAX)
		{
			UISprite mark = mClearMark[a_stageNo - 1];
			NGUITools.SetActive(mark.gameObject, true);
			mGame.PlaySe("SE_DIALY_COMPLETE_STAMP", -1);
			// 大きな印が 0.3 秒で押される
			for (float t = 0f; t < 0.3f; t += Time.deltaTime)
			{
				// The stamp shrinks from twice its size to normal over 0.3 s, stepped by frame
				// time.
				mark.transform.localScale = Vector3.one * Mathf.Lerp(2f, 1f, t / 0.3f);
				yield return null;
			}
			// The last frame can stop short of 0.3 s, so the scale is set to exactly 1 afterward.
			mark.transform.localScale = Vector3.one;
		}
		if (a_finished != null)
		{
			a_finished();
		}
	}

	/**	a_stageNo(1..5) の鍵が外れる演出をして a_finished を呼ぶ	*/
	public void PlayOpenNewStage(int a_stageNo, float a_delay, UnityAction a_finished)
	{
		StartCoroutine(PlayUnlock(a_stageNo, a_delay, a_finished));
	}

	private IEnumerator PlayUnlock(int a_stageNo, float a_delay, UnityAction a_finished)
	{
		yield return new WaitForSeconds(a_delay);
		if (a_stageNo >= 1 && a_stageNo <= STAGE_MAX)
		{
			UISprite lockMark = mLockMark[a_stageNo - 1];
			mGame.PlaySe("SE_ACCESSORY_UNLOCK", -1);
			// 鍵が 0.3 秒で縮んで消える
			for (float t = 0f; t < 0.3f; t += Time.deltaTime)
			{
				// The lock shrinks from full size to nothing over 0.3 s.
				lockMark.transform.localScale = Vector3.one * Mathf.Lerp(1f, 0f, t / 0.3f);
				yield return null;
			}
			NGUITools.SetActive(lockMark.gameObject, false);
			// The scale is restored after hiding, so the lock appears at normal size if SetInfo
			// shows it again.
			lockMark.transform.localScale = Vector3.one;
		}
		if (a_finished != null)
		{
			a_finished();
		}
	}

	/**	報酬の箱が開く演出をし、シートの報酬を受け取って a_finished を呼ぶ	*/
	public void PlayOpenRewardBox(GameStateSMMapBase a_gameState, float a_delay, UnityAction a_finished)
	{
		StartCoroutine(PlayBox(a_delay, a_finished));
	}

	private IEnumerator PlayBox(float a_delay, UnityAction a_finished)
	{
		yield return new WaitForSeconds(a_delay);
		mGame.PlaySe("SE_OPEN_ITEMBOX", -1);
		// 箱が 0.5 秒揺れてから開く
		for (float t = 0f; t < 0.5f; t += Time.deltaTime)
		{
			// sin(t·40)·10 tilts the box up to 10 degrees either way for 0.5 s.
			mBox.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Sin(t * 40f) * 10f);
			yield return null;
		}
		mBox.transform.localRotation = Quaternion.identity;
		Util.SetSpriteImageName(mBox, "box_open", Vector3.one, false);
		// The rewards are granted after the animation and before the finish callback.
		GetReward();
		if (a_finished != null)
		{
			a_finished();
		}
	}

	/**	シートの報酬(シートの組の No 枚目の報酬 ID ごとに、報酬の表のアクセサリ)を受け取って保存する	*/
	private void GetReward()
	{
		// A non-empty debug set name takes priority over the active challenge setting.
		string setName = mGame.mDebugDailyChallengeSheetSetName != string.Empty ? mGame.mDebugDailyChallengeSheetSetName : GlobalVariables.Instance.SelectedDailyChallengeSetting.SheetName;
		DailyChallengeSheet set = mGame.mDailyChallengeData.FirstOrDefault(n => n.SheetName == setName);
		// No starts at 1 while the indexer is read with No - 1, so sheet 1 is entry 0.
		DailyChallengeStage sheet = (set != null) ? set[No - 1] : null;
		// Reward IDs are read from index 0 until one is -1. If the set or sheet is not found,
		// nothing is granted, but the save below still runs.
		for (int i = 0; sheet != null && sheet.GetRewardID(i) != -1; i++)
		{
			// Each reward ID is first mapped to an accessory ID through the reward list.
			AccessoryData data = mGame.GetAccessoryData(mGame.mDailyChallengeRewardList.GetAccessoryID(sheet.GetRewardID(i)));
			mGame.mPlayer.AddAccessory(data, true, false, 0, GiftMailType.GIFT);
		}
		// Saves once, after all rewards have been added.
		mGame.Save();
	}
}
