/*
 * Runs the partner appearance. Init keeps only the appear coroutine, and SetJumpUp keeps only the
 * jump-down flag. SetAppealStart runs Appeal, which waits JUMP_DOWN_TIME when jump-down is set,
 * then runs the appear coroutine to its end and destroys this object.
 */
using System.Collections;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GetCharacterAppeal.cs
	@brief	パートナー取得のジャンプ演出(GetPartnerDialog)の進行。
			SetAppealStart で、ジャンプで降りてくる間を置いてから登場の演出(Init の a_appear)を始める
*/
//------------------------------------------------------------------------------
public class GetCharacterAppeal : MonoBehaviour
{
	public delegate IEnumerator OnAppear();

	// ジャンプで降りてくるまでの時間
	private const float JUMP_DOWN_TIME = 0.26666668f;

	private OnAppear mAppear;
	private bool mJumpDown;

	public void Init(CompanionData a_data, int a_depth, bool a_lvOpen, OnAppear a_appear)
	{
		mAppear = a_appear;
	}

	/**	降りてくるジャンプの間を置くか(上がるジャンプはダイアログが閉じる時に行う)	*/
	public void SetJumpUp(bool a_jumpUp, bool a_jumpDown)
	{
		mJumpDown = a_jumpDown;
	}

	public void SetAppealStart()
	{
		StartCoroutine(Appeal());
	}

	private IEnumerator Appeal()
	{
		if (mJumpDown)
		{
			yield return new WaitForSeconds(JUMP_DOWN_TIME);
		}
		if (mAppear != null)
		{
			yield return StartCoroutine(mAppear());
		}
		Destroy(gameObject);
	}
}
