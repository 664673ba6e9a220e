/*
 * Runs a list of ConnectBase requests one after another, updating only the current one on each
 * Update. Each finished request's Result is collected. The first error ends the run, and reaching
 * the end of the list ends it without error. The IsFinished check at the top lets the callback
 * fire at most once, whether the run ends in success, error or Abort.
 */
using System.Collections.Generic;

//------------------------------------------------------------------------------
/**
	@file	ConnectInstance.cs
	@brief	ConnectBase を順に行う。Update を毎フレーム呼び、全部終わるか失敗したら
			終了コールバック(結果の一覧, 失敗したか, 中止したか)を1回呼ぶ。
*/
//------------------------------------------------------------------------------
public class ConnectInstance
{
	public delegate void OnFinishedHandler(List<ConnectResult> a_result, bool a_error, bool a_abort);

	private List<ConnectBase> mConnects;
	private OnFinishedHandler mFinishedCallback;
	private List<ConnectResult> mResults = new List<ConnectResult>();
	private int mIndex = 0;

	public bool IsFinished { get; private set; }

	public ConnectInstance(List<ConnectBase> a_connects, OnFinishedHandler a_callback)
	{
		mConnects = a_connects;
		mFinishedCallback = a_callback;
	}

	public void Update()
	{
		if (IsFinished)
		{
			return;
		}
		// An empty list finishes without error on the first Update.
		if (mIndex >= mConnects.Count)
		{
			Finish(false, false);
			return;
		}
		ConnectBase connect = mConnects[mIndex];
		if (connect.Update())
		{
			// A failed result is added too, so after an error the list ends with the failing
			// request's result.
			mResults.Add(connect.Result);
			if (connect.Result.ErrorType != ConnectResult.ERROR_TYPE.None)
			{
				Finish(true, false);
				return;
			}
			mIndex++;
		}
	}

	// 途中でやめる
	public void Abort()
	{
		if (!IsFinished)
		{
			Finish(true, true);
		}
	}

	private void Finish(bool a_error, bool a_abort)
	{
		IsFinished = true;
		if (mFinishedCallback != null)
		{
			mFinishedCallback(mResults, a_error, a_abort);
		}
	}
}
