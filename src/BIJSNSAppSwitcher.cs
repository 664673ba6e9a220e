/*
 * Base for SNS back ends that hand a request to another app and finish it when the player comes
 * back. A subclass records the request's sequence number with SetSpawn; a pause seen while it is
 * recorded, followed by a resume, sets backtogame. Each Update, before the base update, drops the
 * record if CurrentSeqNo has moved on. If instead the game is back and the step is still
 * COMM_WAIT, it stores OnBackToGameResult as the response, moves to COMM_RESULT and clears the
 * record. Init and Term clear it too.
 */
using UnityEngine;

//---------------------------------------------------------------------------
/**
 *	@file	BIJSNSAppSwitcher.cs
 *	@brief	端末の SNS アプリやサインイン画面に切り替えて使う SNS の基底。
 *			切り替えを使う時(IsEnableSwitching)は要求を spawn として覚え、
 *			アプリが一時停止してから戻ったら、その要求を OnBackToGameResult の結果で終える。
 */
//---------------------------------------------------------------------------
public class BIJSNSAppSwitcher : BIJSNS
{
	/**	アプリを切り替えて要求を出している	*/
	protected bool spawn = false;
	/**	切り替えたアプリからゲームに戻った	*/
	protected bool backtogame = false;
	/**	切り替えて出した要求の番号	*/
	protected int spawnSeqNo = INVALID_SEQNO;

	// spawn 中に一時停止した
	private bool mSuspended = false;

	public BIJSNSAppSwitcher()
	{
	}

	/**	アプリを切り替えて要求を出すか	*/
	protected virtual bool IsEnableSwitching()
	{
		return true;
	}

	/**	切り替えて出した要求を覚える(INVALID_SEQNO で解除)	*/
	protected void SetSpawn(int seqno)
	{
		spawn = (seqno != INVALID_SEQNO);
		backtogame = false;
		spawnSeqNo = seqno;
		mSuspended = false;
	}

	/**	ゲームに戻った時の要求の結果	*/
	protected virtual Response OnBackToGameResult(Request req)
	{
		return new Response(Response.SUCCESS, "Back to game");
	}

	public override bool Init(GameObject go, MonoBehaviour mb)
	{
		SetSpawn(INVALID_SEQNO);
		return base.Init(go, mb);
	}

	public override void Term()
	{
		SetSpawn(INVALID_SEQNO);
		base.Term();
	}

	public override void OnSuspned()
	{
		base.OnSuspned();
		if(spawn) {
			mSuspended = true;
		}
	}

	public override void OnResume()
	{
		base.OnResume();
		if(spawn && mSuspended) {
			backtogame = true;
		}
	}

	public override void Update()
	{
		if(spawn) {
			if(spawnSeqNo != CurrentSeqNo) {
				// 要求はもう終わっている
				SetSpawn(INVALID_SEQNO);
			}
			else if(backtogame && CurrentStep == STEP.COMM_WAIT) {
				CurrentRes = OnBackToGameResult(CurrentReq);
				ChangeStep(STEP.COMM_RESULT);
				SetSpawn(INVALID_SEQNO);
			}
		}
		base.Update();
	}
}
