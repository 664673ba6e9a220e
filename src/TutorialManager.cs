//------------------------------------------------------------------------------
/**
	@file	TutorialManager.cs
	@brief	チュートリアルの進行。再生中は画面やダイアログが戻るキーを受け付けない。
*/
//------------------------------------------------------------------------------
public class TutorialManager
{
	private bool mPlaying = false;

	public bool IsTutorialPlaying()
	{
		return mPlaying;
	}

	// 再生中のチュートリアルと終えたチュートリアル
	private Def.TUTORIAL_INDEX mCurrent = Def.TUTORIAL_INDEX.NONE;
	private System.Collections.Generic.HashSet<Def.TUTORIAL_INDEX> mCompleted = new System.Collections.Generic.HashSet<Def.TUTORIAL_INDEX>();

	/// <summary>
	/// 終えたチュートリアルか。a_check は呼び出し側の指定のまま受ける(結果は変えない)
	/// </summary>
	public bool IsTutorialCompleted(Def.TUTORIAL_INDEX a_index, bool a_check = true)
	{
		return mCompleted.Contains(a_index);
	}

	public Def.TUTORIAL_INDEX GetCurrentTutorial()
	{
		return mPlaying ? mCurrent : Def.TUTORIAL_INDEX.NONE;
	}

	/// <summary>
	/// 終えた印を付け、再生中ならそれを終える。続くチュートリアルの表は無いので NONE を返す
	/// </summary>
	public Def.TUTORIAL_INDEX TutorialComplete(Def.TUTORIAL_INDEX a_index)
	{
		mCompleted.Add(a_index);
		if (mCurrent == a_index)
		{
			mPlaying = false;
			mCurrent = Def.TUTORIAL_INDEX.NONE;
		}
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

	public void GashaAdvTutorialComplete()
	{
		TutorialComplete(Def.TUTORIAL_INDEX.ADV_GASHA_1_0);
		TutorialComplete(Def.TUTORIAL_INDEX.ADV_GASHA_1_1);
	}

	// チームのチュートリアル(最初の報酬の受け取りと編成)を終えたか
	private bool mTeamAdvTutorialCompleted = false;
	public bool IsTeamAdvTutorialCompleted()
	{
		return mTeamAdvTutorialCompleted;
	}

	public void TeamAdvTutorialComplete()
	{
		mTeamAdvTutorialCompleted = true;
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
		mCurrent = a_index;
		mPlaying = true;
		TutorialMessageDialog dialog = Util.CreateGameObject("TutorialMessageDialog", a_parent).AddComponent<TutorialMessageDialog>();
		dialog.Init(a_index);
		dialog.SetOpenSeEnable(a_openSe);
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
		RemoveTutorialArrow();
		UISprite arrow = Util.CreateSprite("TutorialArrow", a_parent, ResourceManager.LoadImage("HUD").Image);
		IntVector2 ofs = a_dir == Def.DIR.NONE ? Def.DIR_OFS[(int)Def.DIR.UP] : Def.DIR_OFS[(int)a_dir];
		UnityEngine.Vector3 pos = a_parent.transform.InverseTransformPoint(a_target.transform.position) + new UnityEngine.Vector3(ofs.x * a_offset, ofs.y * a_offset, 0f);
		Util.SetSpriteInfo(arrow, "tutorial_arrow", 100, pos, new UnityEngine.Vector3(1f, a_flip ? -1f : 1f, 1f), false, UIWidget.Pivot.Center);
		mArrow = arrow.gameObject;
	}

	private void RemoveTutorialArrow()
	{
		if (mArrow != null)
		{
			UnityEngine.Object.Destroy(mArrow);
			mArrow = null;
		}
	}
}
