/*
 * Asks the server whether this device is registered for debugging. Start sends the request with
 * OnResponse as its callback. OnResponse records the answer and marks the request finished. The
 * caller then polls IsFinished and reads SuccessFlg.
 */
using System.Collections.Generic;

//------------------------------------------------------------------------------
/**
	@file	GameDebugTerminal.cs
	@brief	この端末がデバッグ端末としてサーバーに登録されているかを問い合わせる。
			Start で送り、毎フレーム Update を呼び、IsFinished になったら SuccessFlg を見る。
*/
//------------------------------------------------------------------------------
public class GameDebugTerminal
{
	private const string API = "debug/terminal";

	private bool mFinished = false;
	private bool mSuccess = false;

	// 問い合わせを送る。送れなければ false
	public bool Start()
	{
		// Both flags are cleared first, so a reused object does not report the previous answer
		// while a new one is pending.
		mFinished = false;
		mSuccess = false;
		return Server.Request(Server.EventType.DEBUG_TERMINAL, API, null, OnResponse);
	}

	// 答えはメインスレッドで届くので、ここでは待つだけ
	public void Update()
	{
	}

	public bool IsFinished()
	{
		return mFinished;
	}

	// 登録されていれば true
	public bool SuccessFlg()
	{
		return mSuccess;
	}

	private void OnResponse(int a_result, int a_code, string a_json)
	{
		// Counts as registered only when both the transport result and the server's error code are
		// success.
		mSuccess = (a_result == Network.RESULT_SUCCESS && a_code == (int)Server.ErrorCode.SUCCESS);
		mFinished = true;
	}
}
