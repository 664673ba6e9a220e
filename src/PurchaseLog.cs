/*
 * Keeps unsettled store purchases in a list used like a stack: only the newest entry is ever read,
 * updated or removed. Each PLog holds the store receipt and signature, plus a purchaseState and a
 * status. On an empty list the calls return null or do nothing.
 */
using System.Collections.Generic;

//------------------------------------------------------------------------------
/**
	@file	PurchaseLog.cs
	@brief	ストアで買ってまだサーバーに反映していない購入の記録。
			買った時に足し、サーバーがジェムを反映したら PurchaseComplete で消す。
			起動し直しても残り、課金ダイアログがサーバーに送り直す。
*/
//------------------------------------------------------------------------------
public class PurchaseLog
{
	// 購入1件
	public class PLog
	{
		public enum State
		{
			// ストアで買った(まだ消費していない)
			PURCHASED = 0,
			// 消費した(サーバーに送っていない)
			CONSUMED,
			// 送り直しを決めた
			COMPLETED,
		}

		// 買ったままで消費していない印(消費すると 0)
		public const int STATE_NOT_CONSUMED = 100;

		public string itemID = string.Empty;
		/// <summary>
		/// STATE_NOT_CONSUMED (100) marks a log that has not been consumed yet. PurchaseManager's
		/// consume handler overwrites it with the state reported by the store.
		/// </summary>
		public int purchaseState = STATE_NOT_CONSUMED;
		public string receipt = string.Empty;
		public string signature = string.Empty;
		public State status = State.PURCHASED;
	}

	public List<PLog> mLogs = new List<PLog>();

	public bool HasPLog()
	{
		return mLogs.Count > 0;
	}

	// 最後の1件(なければ null)
	public PLog GetLastOnePLog()
	{
		return mLogs.Count > 0 ? mLogs[mLogs.Count - 1] : null;
	}

	public void AddPLog(PLog a_log)
	{
		mLogs.Add(a_log);
	}

	public void SetLastOnePLogStatus(PLog.State a_state)
	{
		PLog log = GetLastOnePLog();
		if (log != null)
		{
			log.status = a_state;
		}
	}

	// 最後の1件を済んだものとして消す
	public void PurchaseComplete()
	{
		if (mLogs.Count > 0)
		{
			// Removes only the newest entry, so logs have to be settled in the reverse of the
			// order they were added.
			mLogs.RemoveAt(mLogs.Count - 1);
		}
	}
}
