//------------------------------------------------------------------------------
/**
	@file	TutorialManager.cs
	@brief	チュートリアルの進行。再生中は画面やダイアログが戻るキーを受け付けない。
*/
//------------------------------------------------------------------------------
public class TutorialManager
{
	/// <summary>
	/// Set by TutorialStart and cleared only when TutorialComplete ends the current step; both
	/// IsAllowed and GetCurrentTutorial depend on it.
	/// </summary>
	private bool mPlaying = false;

	public bool IsTutorialPlaying()
	{
		return mPlaying;
	}

	// 再生中のチュートリアルとその説明
	private Def.TUTORIAL_INDEX mCurrent = Def.TUTORIAL_INDEX.NONE;
	private TutorialMessageDialog mDialog;
	private bool mHasHandler;

	// 終えたチュートリアルはプレイヤーの保存データに持つ(保存で書かれ、起動で読まれる)
	private static PlayerData Data
	{
		// Looked up on each access, so it always reads the PlayerData that the player object holds
		// at that moment.
		get { return SingletonMonoBehaviour<GameMain>.Instance.mPlayer.Data; }
	}

	/// <summary>
	/// 終えたチュートリアルか。a_check は呼び出し側の指定のまま受ける(結果は変えない)
	/// </summary>
	public bool IsTutorialCompleted(Def.TUTORIAL_INDEX a_index, bool a_check = true)
	{
		return Data.TutorialCompleted.Contains(a_index);
	}

	public Def.TUTORIAL_INDEX GetCurrentTutorial()
	{
		return mPlaying ? mCurrent : Def.TUTORIAL_INDEX.NONE;
	}

	/// <summary>
	/// 終えた印を付け、再生中ならそれを終える。再生中の段を終えた時だけ続く段を返す(無ければ NONE)。
	/// 閉じた時と終わった時の両方で呼ばれても、続く段は一度だけ始まる。
	/// 閉じた時の呼び先のある段の説明がまだ開く途中なら(出した画面がすぐ印を付けた時)、読めるよう残し、
	/// その段は説明を閉じた時(呼び先が終える)に終わる。説明だけの段は印を付けた時に閉じる
	/// </summary>
	public Def.TUTORIAL_INDEX TutorialComplete(Def.TUTORIAL_INDEX a_index)
	{
		// Checked first so that the same index is never added twice when completion is reported
		// from both the closed and the finished callbacks.
		if (!Data.TutorialCompleted.Contains(a_index))
		{
			Data.TutorialCompleted.Add(a_index);
		}
		Def.TUTORIAL_INDEX next = Def.TUTORIAL_INDEX.NONE;
		// Only the running step ends playback; completing any other index just records it and
		// returns NONE.
		if (mCurrent == a_index)
		{
			// その段の説明が開いたままなら閉じる
			if (mDialog != null && !mDialog.IsClosing())
			{
				if (mDialog.GetBusy() && mHasHandler)
				{
					// Returning here leaves mPlaying and mCurrent untouched, so the later call
					// from the callback still matches mCurrent and ends the step at that point.
					return next;
				}
				// Reached for a step without callbacks, or for a step whose dialog has already
				// finished opening.
				mDialog.Close();
			}
			mPlaying = false;
			mCurrent = Def.TUTORIAL_INDEX.NONE;
			// Taken after the state is cleared, so a second call for the same index finds mCurrent
			// set to NONE and returns NONE.
			next = NextTutorial(a_index);
		}
		return next;
	}

	// 呼び出し側が続けて始める段: ガシャ 1_0→1_1、ロードブロック 31_0→31_2、育成 9_3→9_5
	private static Def.TUTORIAL_INDEX NextTutorial(Def.TUTORIAL_INDEX a_index)
	{
		switch (a_index)
		{
		case Def.TUTORIAL_INDEX.ADV_GASHA_1_0:
			return Def.TUTORIAL_INDEX.ADV_GASHA_1_1;
		case Def.TUTORIAL_INDEX.MAP_LEVEL31_0:
			return Def.TUTORIAL_INDEX.MAP_LEVEL31_2;
		case Def.TUTORIAL_INDEX.MAP_LEVEL9_3:
			return Def.TUTORIAL_INDEX.MAP_LEVEL9_5;
		}
		// Indices not listed map to NONE, which ends the chain.
		return Def.TUTORIAL_INDEX.NONE;
	}

	/// <summary>
	/// アドベンチャーの最初のチュートリアル / ガシャのチュートリアルを終えたか
	/// </summary>
	public bool IsInitialAdvTutorialCompleted()
	{
		return IsTutorialCompleted(Def.TUTORIAL_INDEX.ADV_INITIAL_PUZZLE_2_3);
	}

	public bool IsGashaAdvTutorialCompleted()
	{
		return IsTutorialCompleted(Def.TUTORIAL_INDEX.ADV_GASHA_1_1);
	}

	/// <summary>
	/// チュートリアルを飛ばす: 終えた印を付け、指している矢印と指を消す
	/// </summary>
	public void TutorialSkip(Def.TUTORIAL_INDEX a_index)
	{
		// Goes through TutorialComplete, so a running step also closes its dialog; the follow-on
		// step it returns is discarded here, so skipping never starts it.
		TutorialComplete(a_index);
		RemoveTutorialArrow();
		// This also empties mAllowedButtons, so every button can be pressed again.
		DeleteTutorialFinger();
	}

	public void GashaAdvTutorialComplete()
	{
		// Both indices are marked, and the value each call returns is not used, so no follow-on
		// step starts from here.
		TutorialComplete(Def.TUTORIAL_INDEX.ADV_GASHA_1_0);
		TutorialComplete(Def.TUTORIAL_INDEX.ADV_GASHA_1_1);
	}

	// チームのチュートリアル(最初の報酬の受け取りと編成)を終えたか
	public bool IsTeamAdvTutorialCompleted()
	{
		return Data.TeamAdvTutorialCompleted;
	}

	public void TeamAdvTutorialComplete()
	{
		// Kept as a separate flag in PlayerData, not in the TutorialCompleted list.
		Data.TeamAdvTutorialCompleted = true;
	}

	// チュートリアルの説明が閉じた時、終わった時に呼ぶ
	public delegate void OnTutorialClosed(Def.TUTORIAL_INDEX a_index, TutorialMessageDialog.SELECT_ITEM a_selectItem);

	/// <summary>
	/// 最初のチュートリアル(STARTUP_7000)を終えたか
	/// </summary>
	public bool IsInitialTutorialCompleted()
	{
		return IsTutorialCompleted(Def.TUTORIAL_INDEX.STARTUP_7000);
	}

	/// <summary>
	/// チュートリアルを始め、説明のダイアログを a_parent の下に開く。閉じると a_closed、続けて a_finished を呼ぶ。
	/// a_openSe は開く時の音の有無
	/// </summary>
	public void TutorialStart(Def.TUTORIAL_INDEX a_index, UnityEngine.GameObject a_parent, OnTutorialClosed a_closed, OnTutorialClosed a_finished, bool a_openSe = true)
	{
		// 前の説明が開いたままなら閉じる(残さない)
		if (mDialog != null && !mDialog.IsClosing())
		{
			// mCurrent is overwritten just below, so a later TutorialComplete for the old index no
			// longer matches and only records that index.
			mDialog.Close();
		}
		mCurrent = a_index;
		mPlaying = true;
		// Remembered for TutorialComplete, which keeps a dialog that is still opening only when a
		// callback will end the step.
		mHasHandler = a_closed != null || a_finished != null;
		TutorialMessageDialog dialog = Util.CreateGameObject("TutorialMessageDialog", a_parent).AddComponent<TutorialMessageDialog>();
		mDialog = dialog;
		dialog.Init(a_index);
		dialog.SetOpenSeEnable(a_openSe);
		// On close, the pointing arrow is removed first, then a_closed and then a_finished run
		// with the same index and choice. Nothing here ends playback, so without callbacks the
		// step stays playing until TutorialComplete is called for its index.
		dialog.SetClosedCallback((TutorialMessageDialog.SELECT_ITEM a_item) =>
		{
			RemoveTutorialArrow();
			if (a_closed != null)
			{
				a_closed(a_index, a_item);
			}
			if (a_finished != null)
			{
				a_finished(a_index, a_item);
			}
		});
	}

	// 指している矢印
	private UnityEngine.GameObject mArrow;

	/// <summary>
	/// a_target を指す矢印を a_parent の下に出す。a_offset は a_dir の向きに離す距離(NONE なら上)、a_flip は矢印を上下に返す
	/// </summary>
	public void SetTutorialArrow(UnityEngine.GameObject a_parent, UnityEngine.GameObject a_target, bool a_flip, int a_offset, Def.DIR a_dir)
	{
		// Only one pointing arrow exists at a time; the old one is destroyed first.
		RemoveTutorialArrow();
		mArrow = CreateArrow(a_parent, a_target, a_flip, a_offset, a_dir);
	}

	private UnityEngine.GameObject CreateArrow(UnityEngine.GameObject a_parent, UnityEngine.GameObject a_target, bool a_flip, int a_offset, Def.DIR a_dir)
	{
		// Flipping sets the y scale to -1, which turns the arrow upside down around its centre
		// pivot.
		return CreatePointer("TutorialArrow", "tutorial_arrow", a_parent, a_target, a_dir, a_offset, new UnityEngine.Vector3(1f, a_flip ? -1f : 1f, 1f));
	}

	// a_target から a_dir の向き(NONE なら上)に a_offset 離れた所に、絵 a_spriteName の印を a_parent の下に作る
	private UnityEngine.GameObject CreatePointer(string a_name, string a_spriteName, UnityEngine.GameObject a_parent, UnityEngine.GameObject a_target, Def.DIR a_dir, int a_offset, UnityEngine.Vector3 a_scale)
	{
		UISprite sprite = Util.CreateSprite(a_name, a_parent, ResourceManager.LoadImage("HUD").Image);
		// DIR_OFS is indexed by the DIR value; NONE uses the entry for UP.
		IntVector2 ofs = a_dir == Def.DIR.NONE ? Def.DIR_OFS[(int)Def.DIR.UP] : Def.DIR_OFS[(int)a_dir];
		// The target's world position is converted into a_parent's local space, so the pointer
		// lines up even when it sits under a different parent; the offset entry times a_offset is
		// then added, so an entry of (0, 1) with a_offset 80 gives 80 units along y.
		UnityEngine.Vector3 pos = a_parent.transform.InverseTransformPoint(a_target.transform.position) + new UnityEngine.Vector3(ofs.x * a_offset, ofs.y * a_offset, 0f);
		// Every pointer is drawn at a fixed depth of 100.
		Util.SetSpriteInfo(sprite, a_spriteName, 100, pos, a_scale, false, UIWidget.Pivot.Center);
		return sprite.gameObject;
	}

	// 説明の一部を指す矢印(指している矢印とは別に残る)
	private UnityEngine.GameObject mPointArrow;

	/// <summary>
	/// 説明の一部 a_target を指す矢印を出す。引数は SetTutorialArrow と同じ
	/// </summary>
	public void SetTutorialPoint1Arrow(UnityEngine.GameObject a_parent, UnityEngine.GameObject a_target, bool a_flip, int a_offset, Def.DIR a_dir)
	{
		// Replaces only the point arrow; mArrow is left as it is.
		DeleteTutorialPointArrow();
		mPointArrow = CreateArrow(a_parent, a_target, a_flip, a_offset, a_dir);
	}

	public void DeleteTutorialPointArrow()
	{
		if (mPointArrow != null)
		{
			UnityEngine.Object.Destroy(mPointArrow);
			mPointArrow = null;
		}
	}

	// 指している矢印と指をずらす
	public void SetTutorialArrowOffset(float a_x, float a_y)
	{
		UnityEngine.Vector3 ofs = new UnityEngine.Vector3(a_x, a_y, 0f);
		if (mArrow != null)
		{
			// Only the pointing arrow and the finger move; the point arrow stays in place.
			mArrow.transform.localPosition += ofs;
		}
		if (mFinger != null)
		{
			mFinger.transform.localPosition += ofs;
		}
	}

	// 説明だけを出す(閉じた時の呼び先なし)
	public void TutorialStart(Def.TUTORIAL_INDEX a_index, UnityEngine.GameObject a_parent)
	{
		// With no callbacks, mHasHandler is false, so TutorialComplete closes this dialog at once
		// even while it is still opening.
		TutorialStart(a_index, a_parent, null, null);
	}

	// 指している指と、チュートリアル中に押せるボタン(空ならどれも押せる)
	private UnityEngine.GameObject mFinger;
	private System.Collections.Generic.List<UnityEngine.GameObject> mAllowedButtons = new System.Collections.Generic.List<UnityEngine.GameObject>();

	/// <summary>
	/// a_target を指す指を a_parent の下に出す。a_offset は a_dir の向きに離す距離(NONE なら上)
	/// </summary>
	public void SetTutorialFinger(UnityEngine.GameObject a_parent, UnityEngine.GameObject a_target, Def.DIR a_dir, int a_offset)
	{
		// This clears the allowed buttons as well, so any AddAllowedButton calls must come after
		// SetTutorialFinger.
		DeleteTutorialFinger();
		mFinger = CreatePointer("TutorialFinger", "tutorial_finger", a_parent, a_target, a_dir, a_offset, UnityEngine.Vector3.one);
	}

	public void DeleteTutorialFinger()
	{
		if (mFinger != null)
		{
			UnityEngine.Object.Destroy(mFinger);
			mFinger = null;
		}
		// Runs even when no finger exists.
		mAllowedButtons.Clear();
	}

	public void AddAllowedButton(UnityEngine.GameObject a_button)
	{
		// Duplicates are not checked, and Contains in IsAllowed works the same with them.
		mAllowedButtons.Add(a_button);
	}

	// チュートリアル中にこのボタンを押してよいか(チュートリアル中でない、または押せるボタンに入っている)
	public bool IsAllowed(UnityEngine.GameObject a_button)
	{
		// Example: while playing with one allowed button, pressing any other button returns false;
		// with the list empty, every button returns true.
		return !mPlaying || mAllowedButtons.Count == 0 || mAllowedButtons.Contains(a_button);
	}

	// 説明のダイアログを見かけ上閉じているか(開いたまま次の操作を待つ間)
	private bool mMessageFakeClosed = false;

	public bool IsMessageFakeClosed()
	{
		return mMessageFakeClosed;
	}

	public void MessageFakeOpen()
	{
		mMessageFakeClosed = false;
	}

	private void RemoveTutorialArrow()
	{
		if (mArrow != null)
		{
			// Called from SetTutorialArrow, TutorialSkip and every dialog close.
			UnityEngine.Object.Destroy(mArrow);
			mArrow = null;
		}
	}
}
