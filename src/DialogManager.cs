/*
 * Keeps the list of open dialogs and hands each new dialog an NGUI depth and a Z so it draws above
 * the others. A dialog asks GetNewDialogDepth, then adds itself with Resister, and removes itself
 * with Unresister when it goes. SetBaseDialogDepth moves the floor for every later request.
 * OpenParticle stands apart from the list and only spawns the opening effect under the game's
 * anchor.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	DialogManager.cs
	@brief	開いているダイアログの一覧と、新しいダイアログに渡す描画の深さ・Z。
			後から開いたダイアログほど深さが大きく、手前に描かれる。
*/
//------------------------------------------------------------------------------
public class DialogManager
{
	// ダイアログ1つが使う深さの幅(枠・題・本文・ボタン・ジェム表示)
	public const int DIALOG_DEPTH_STEP = 30;
	// ダイアログ1つごとに手前へずらす Z
	public const float DIALOG_Z_STEP = -10f;
	// 開く時の演出(羽根)のパーティクル
	public const string OPEN_PARTICLE_PATH = "Particles/DialogOpenParticle";
	public const float OPEN_PARTICLE_TIME = 1f;

	private int mBaseDepth = 50;
	private float mBaseZ = 0f;
	private List<DialogBase> mDialogList = new List<DialogBase>();

	// 一番下のダイアログの深さと Z を決める(画面ごとの UI の上に出すため)
	public void SetBaseDialogDepth(int depth, float z)
	{
		mBaseDepth = depth;
		mBaseZ = z;
	}

	// 開いている一番手前のダイアログより上の深さと Z
	public void GetNewDialogDepth(out int depth, out float z)
	{
		// Unity's null check is also true for destroyed objects, so dialogs destroyed without
		// Unresister are dropped here before they are counted.
		mDialogList.RemoveAll(d => d == null);
		depth = mBaseDepth;
		// Example: base depth 50 and Z 0, with two dialogs at sorting orders 50 and 80, give depth
		// 110 and Z -20.
		z = mBaseZ + mDialogList.Count * DIALOG_Z_STEP;
		foreach (DialogBase d in mDialogList)
		{
			int above = d.GetSortingOder() + DIALOG_DEPTH_STEP;
			if (above > depth)
			{
				depth = above;
			}
		}
	}

	public void Resister(DialogBase dialog)
	{
		if (!mDialogList.Contains(dialog))
		{
			mDialogList.Add(dialog);
		}
	}

	public void Unresister(DialogBase dialog)
	{
		mDialogList.Remove(dialog);
	}

	// 開いているダイアログの数
	public int GetDialogCount()
	{
		mDialogList.RemoveAll(d => d == null);
		return mDialogList.Count;
	}

	// ダイアログが開く時の演出を pos に出す(パーティクルがなければ出さない)
	public void OpenParticle(Vector3 pos)
	{
		GameMain game = SingletonMonoBehaviour<GameMain>.Instance;
		if (game == null || game.mAnchor == null)
		{
			return;
		}
		GameObject prefab = Resources.Load(OPEN_PARTICLE_PATH) as GameObject;
		if (prefab == null)
		{
			return;
		}
		GameObject go = (GameObject)Object.Instantiate(prefab, game.mAnchor.transform);
		go.transform.localPosition = pos;
		Object.Destroy(go, OPEN_PARTICLE_TIME);
	}
}
