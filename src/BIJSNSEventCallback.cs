//---------------------------------------------------------------------------
/**
 *	@file	BIJSNSEventCallback.cs
 *	@brief	要求 1 件分のプラグインのイベント受け口の基底。
 *			派生クラスがイベントを登録し、応答を Parent.ReplyEvent(SeqNo, ...) で返す。
 */
//---------------------------------------------------------------------------
public class BIJSNSEventCallback : IEventCallback
{
	// 応答を返す先
	public BIJSNS Parent { get; private set; }
	// 応答する要求の番号
	public int SeqNo { get; private set; }

	/// <summary>
	/// Keeps the owner and the request number so a subclass can send its replies back to that one
	/// request.
	/// </summary>
	public BIJSNSEventCallback(BIJSNS _sns, int seqno)
	{
		Parent = _sns;
		SeqNo = seqno;
	}

	/// <summary>
	/// Empty here; subclasses override this and Unregister to attach and detach their handlers.
	/// </summary>
	public virtual void Register()
	{
	}

	public virtual void Unregister()
	{
	}
}
