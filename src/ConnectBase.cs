/*
 * Wraps one network request as two delegates: a start action, and a check that returns null while
 * the request is pending and a ConnectResult once it ends. Update, called each frame, starts the
 * request from INIT and polls the check while CONNECTING. On failure, if a wait callback is set,
 * it parks in RESULT_WAIT and calls that callback every frame until the callback calls
 * StartConnect to retry.
 */
using System;

//------------------------------------------------------------------------------
/**
	@file	ConnectBase.cs
	@brief	1つの通信の手順。StartConnect で通信を始め、Update で終わりを見る。
			失敗した時に結果待ちのコールバックがあれば、それを毎フレーム呼んで待つ
			(コールバックが StartConnect を呼べばやり直す)。
*/
//------------------------------------------------------------------------------
public class ConnectBase
{
	public delegate void OnStateWaitHandler(ConnectBase a_target);

	public enum STATE
	{
		INIT = 0,
		CONNECTING,
		RESULT_WAIT,
		FINISHED,
	}

	// 通信を始める処理と、終わったら結果を返す処理(通信中は null)
	private Action mStart;
	private Func<ConnectResult> mCheck;
	private OnStateWaitHandler mResultWaitCallback;

	public STATE State { get; private set; }
	public ConnectResult Result { get; private set; }

	public ConnectBase(Action a_start, Func<ConnectResult> a_check)
	{
		mStart = a_start;
		mCheck = a_check;
		State = STATE.INIT;
	}

	// 失敗した時に、やり直すか決めるまで毎フレーム呼ぶコールバック
	public void SetResultWaitCallback(OnStateWaitHandler a_callback)
	{
		mResultWaitCallback = a_callback;
	}

	public void StartConnect()
	{
		// Clears the old result so a retry does not expose the previous failure while the new
		// request runs.
		Result = null;
		State = STATE.CONNECTING;
		mStart();
	}

	// 毎フレーム呼ぶ。終わったら true
	public bool Update()
	{
		switch (State)
		{
		case STATE.INIT:
			StartConnect();
			break;
		case STATE.CONNECTING:
			ConnectResult result = mCheck();
			if (result != null)
			{
				Result = result;
				// A failure with no wait callback goes straight to FINISHED, so the caller sees
				// completion with an error Result.
				State = (result.ErrorType != ConnectResult.ERROR_TYPE.None && mResultWaitCallback != null) ? STATE.RESULT_WAIT : STATE.FINISHED;
			}
			break;
		case STATE.RESULT_WAIT:
			mResultWaitCallback(this);
			break;
		}
		return State == STATE.FINISHED;
	}
}
