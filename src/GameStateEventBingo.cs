/*
 * Builds the bingo event screen. CreatePage enters the event setting into mGame.mEventData,
 * creates the cockpit and hands it the number of completed bingo lines counted from clear data.
 * The cockpit's re-lottery button opens ReLotteryDialog with a mode picked from the
 * unlimited-heart timer and the life count, and keeps the button off until the dialog closes.
 * Update turns the cockpit's buttons on once, on the first frame its IsMain reports true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameStateEventBingo.cs
	@brief	イベント(ビンゴ)の画面。コックピット(EventBingoCockpit)を出し、揃ったビンゴの数を渡す。
			コックピットの再抽選のボタンで引き直すかを聞く(ReLotteryDialog)
*/
//------------------------------------------------------------------------------
public class GameStateEventBingo : GameStateSMMapBase
{
	protected EventBingoCockpit mCockpit;
	private bool mCockpitReady;

	public EventBingoCockpit Cockpit
	{
		get { return mCockpit; }
	}

	/**	コックピットを作る	*/
	protected override IEnumerator CreatePage()
	{
		mGame.mEventData.Entry(mEventPageData.EventSetting);
		mCockpit = Util.CreateGameObject("EventBingoCockpit", gameObject).AddComponent<EventBingoCockpit>();
		mCockpit.Init(this);
		mCockpit.SetTotalBingoNum(GetTotalBingoNum());
		yield break;
	}

	// 揃ったビンゴの数。シート(コース)ごとにステージ 1, 2, ... を左上から横に升へ並べ、
	// 全部クリアした横・縦・斜めの列を数える
	private int GetTotalBingoNum()
	{
		int total = 0;
		for (short sheet = 0; sheet < mEventPageData.BingoMapSetting.SheetNum; sheet++)
		{
			PlayerMapData map;
			// A sheet missing from CourseData leaves map null, and then no cell counts as cleared.
			mEventData.CourseData.TryGetValue(sheet, out map);
			HashSet<int> cleared = new HashSet<int>();
			int cells = 0;
			foreach (SMEventBingoStageSetting s in mEventPageData.BingoStageList.Values)
			{
				if (s.mCourseNo != sheet)
				{
					continue;
				}
				cells++;
				if (map != null && map.GetClearData(Def.GetStageNo(s.mStageNo, s.mSubNo)) != null)
				{
					// Cells are indexed by stage number minus one, so stage 1 is cell 0.
					cleared.Add(s.mStageNo - 1);
				}
			}
			// 列ごとに最初の升と次の升までの間隔
			int side = (int)System.Math.Sqrt(cells);
			// Each line is a start cell and a step. For side 3 the diagonals are 0,4,8 (step 4)
			// and 2,4,6 (step 2), row 1 is 3,4,5 (step 1) and column 1 is 1,4,7 (step 3), giving 2
			// + 2×3 = 8 lines.
			List<int[]> lines = new List<int[]> { new int[] { 0, side + 1 }, new int[] { side - 1, side - 1 } };
			for (int i = 0; i < side; i++)
			{
				lines.Add(new int[] { i * side, 1 });
				lines.Add(new int[] { i, side });
			}
			foreach (int[] line in lines)
			{
				bool bingo = true;
				for (int k = 0; k < side; k++)
				{
					// A line counts only if all of its side cells are cleared.
					bingo &= cleared.Contains(line[0] + line[1] * k);
				}
				total += bingo ? 1 : 0;
			}
		}
		return total;
	}

	/**	コックピットの再抽選: ハートで(無限ハートの間はただで)引き直すかを聞く。聞いている間ボタンは止める	*/
	public void OnReLotteryButtonPushed()
	{
		ReLotteryDialog.MODE mode = ReLotteryDialog.MODE.HEART_LESS;
		// The unlimited-heart timer wins over the life count; with neither, HEART_LESS is used.
		if (mGame.GetMugenHeartEndSec() > 0)
		{
			mode = ReLotteryDialog.MODE.MUGEN_HEART;
		}
		else if (mGame.mPlayer.LifeCount > 0)
		{
			mode = ReLotteryDialog.MODE.HEART;
		}
		mCockpit.UpdateReLotteryButton(false);
		ReLotteryDialog dialog = Util.CreateGameObject("ReLotteryDialog", mRoot).AddComponent<ReLotteryDialog>();
		dialog.Init(mode, mGame.mPlayer.LifeCount, "chara_bng01");
		dialog.SetClosedCallback(item =>
		{
			// 引き直すならハートを1つ使う
			if (item == ReLotteryDialog.SELECT_ITEM.OK && mode != ReLotteryDialog.MODE.MUGEN_HEART)
			{
				mGame.mPlayer.AddLifeCount(-1);
				mGame.Save();
			}
			Destroy(dialog.gameObject);
			mCockpit.UpdateReLotteryButton(true);
		});
	}

	/**	コックピットができたら、作る時に止めたボタンを押せるようにする	*/
	public override void Update()
	{
		base.Update();
		if (!mCockpitReady && mCockpit != null && mCockpit.IsMain())
		{
			// Set first so the buttons are enabled only once.
			mCockpitReady = true;
			mCockpit.SetEnableButtonAction(true);
		}
	}
}
