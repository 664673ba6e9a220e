/*
 * Shared state is the current request, its result and the step. The step moves from IDLE to
 * COMM_WAIT in PushReq, to COMM_RESULT in ReplyEvent, and back to IDLE in FinishReq, which Update,
 * Init and Term all call. The running flag, set by Start and cleared by Stop, Init and Term, gates
 * both accepting and delivering requests. Each feature method and capability check in this base
 * fails or returns false, so a subclass overrides the ones its plugin supports.
 */
using System;
using UnityEngine;

//---------------------------------------------------------------------------
/**
 *	@file	BIJSNS.cs
 *	@brief	SNS ひとつの窓口の基底(SocialManager が種類ごとに持つ)。
 *			要求は PushReq で受け付けて番号(seqno)を振り、一度に 1 件だけ処理する。
 *			プラグインの応答は CreateEventCallback のイベント受け口から ReplyEvent で戻り、
 *			次の Update で呼び出し元の Handler に渡す。
 *			派生クラスが使えない機能は、呼び出し元に失敗を返す。
 */
//---------------------------------------------------------------------------
public class BIJSNS
{
	/**	受け付けなかった要求の番号	*/
	public const int INVALID_SEQNO = 0;

	/**	機能の種類(IsOpEnabled に int で渡す)	*/
	public enum OP_TYPE
	{
		NONE,
		CLEARDATA,
		LOGIN,
		LOGOUT,
		GETUSERINFO,
		GETFRIENDS,
		FETCHUSERIMAGE,
		POSTMESSAGE,
		INVITE,
		UPLOADIMAGE,
		UNLOCKACHIEVEMENT,
		INCREMENTACHIEVEMENT,
		SHOWACHIEVEMENTS,
	}

	/**	処理中の要求の段階	*/
	public enum STEP
	{
		IDLE,			// 要求なし
		COMM_WAIT,		// 応答待ち
		COMM_RESULT,	// 応答あり(次の Update で呼び出し元に返す)
	}

	/**	Response.result の値	*/
	public static class RESULT
	{
		public const int OK = 0;
	}

	//---------------------------------------------------------------------------
	/**
	 *	@brief	要求の結果
	 */
	//---------------------------------------------------------------------------
	public class Response
	{
		public const int SUCCESS = RESULT.OK;
		public const int FAILURE = 1;

		public int result;
		public string message;
		// 結果の中身(IBIJSNSUser、List<IBIJSNSUser>、Texture2D など)
		public object detail;

		public Response(int _result, string _message)
			: this(_result, _message, null)
		{
		}

		public Response(int _result, string _message, object _detail)
		{
			result = _result;
			message = _message;
			detail = _detail;
		}

		public override string ToString()
		{
			return "result=" + result + " message=" + message + " detail=" + ToSS(detail);
		}
	}

	//---------------------------------------------------------------------------
	/**
	 *	@brief	受け付けた要求
	 */
	//---------------------------------------------------------------------------
	public class Request
	{
		public int seqno;
		public int type;
		public Handler handler;
		public object userdata;
	}

	/**	結果を受け取る	*/
	public delegate void Handler(Response res, object userdata);

	/**	コルーチンを走らせる MonoBehaviour(Init で受け取る)	*/
	protected MonoBehaviour surrogateMonoBehaviour = null;

	/// <summary>
	/// Static, so numbering continues across every instance rather than restarting for each
	/// connector.
	/// </summary>
	private static int sSeqNo = INVALID_SEQNO;

	private Request mCurrentReq = null;
	private IEventCallback mEventCallback = null;
	private STEP mStep = STEP.IDLE;
	private bool mRunning = false;

	public BIJSNS()
	{
	}

	//=========================================================
	public virtual SNS Kind
	{
		get { return SNS.None; }
	}

	public virtual bool IsEnabled()
	{
		return false;
	}

	public virtual bool IsOpEnabled(int type)
	{
		return false;
	}

	public virtual bool IsLogined()
	{
		return false;
	}

	/**	要求を処理中か	*/
	public virtual bool IsNetworking
	{
		// True from PushReq until FinishReq, including while a result waits for delivery.
		get { return mCurrentReq != null; }
	}

	//=========================================================
	// 開始・終了.

	public virtual bool Init(GameObject go, MonoBehaviour mb)
	{
		// Clears any leftover request and unregisters its callback, so a handler from before Init
		// is never called.
		FinishReq();
		surrogateMonoBehaviour = mb;
		mRunning = false;
		return true;
	}

	public virtual void Term()
	{
		FinishReq();
		// Term also drops the MonoBehaviour, so PushReq rejects every request until Init supplies
		// another one.
		surrogateMonoBehaviour = null;
		mRunning = false;
	}

	/**	要求の処理を始める	*/
	public virtual void Start()
	{
		mRunning = true;
	}

	/**	要求の処理を止める(処理中の要求は Start で続ける)	*/
	public virtual void Stop()
	{
		mRunning = false;
	}

	public virtual void OnSuspned()
	{
	}

	public virtual void OnResume()
	{
	}

	/**	応答のあった要求を呼び出し元に返す	*/
	public virtual void Update()
	{
		// Delivers only after ReplyEvent has moved the step to COMM_RESULT; while stopped, a
		// received result waits here untouched.
		if(!mRunning || mStep != STEP.COMM_RESULT) {
			return;
		}
		Request req = mCurrentReq;
		Response res = CurrentRes;
		// State is cleared before the handler runs, so the handler can push a new request from
		// inside its callback without being rejected as busy.
		FinishReq();
		if(req != null) {
			CallCallback(req.handler, res, req.userdata);
		}
	}

	//=========================================================
	// 要求.

	/**	処理中の要求の番号(なければ INVALID_SEQNO)	*/
	protected int CurrentSeqNo
	{
		get { return (mCurrentReq != null) ? mCurrentReq.seqno : INVALID_SEQNO; }
	}

	/**	処理中の要求	*/
	protected Request CurrentReq
	{
		get { return mCurrentReq; }
	}

	/**	処理中の要求の結果	*/
	protected Response CurrentRes { get; set; }

	protected STEP CurrentStep
	{
		get { return mStep; }
	}

	protected void ChangeStep(STEP step)
	{
		mStep = step;
	}

	/**
	 *	要求を受け付けて番号を返す。
	 *	開始前、または別の要求を処理中なら受け付けず INVALID_SEQNO を返す。
	 */
	protected int PushReq(int type, Handler handler, object userdata)
	{
		// Rejects when stopped, uninitialized or busy; the caller gets INVALID_SEQNO, and no
		// handler is called.
		if(!mRunning || surrogateMonoBehaviour == null || mCurrentReq != null) {
			return INVALID_SEQNO;
		}
		// Skips 0 when the counter wraps: from -1 the increment gives 0, and a second increment
		// gives 1, so a live request never carries INVALID_SEQNO.
		if(++sSeqNo == INVALID_SEQNO) {
			++sSeqNo;
		}

		Request req = new Request();
		req.seqno = sSeqNo;
		req.type = type;
		req.handler = handler;
		req.userdata = userdata;

		mCurrentReq = req;
		CurrentRes = null;
		mStep = STEP.COMM_WAIT;
		// The callback is created after the request is stored, so CurrentReq is already set when
		// CreateEventCallback runs; FinishReq unregisters it.
		mEventCallback = CreateEventCallback(req.seqno);
		if(mEventCallback != null) {
			mEventCallback.Register();
		}
		return req.seqno;
	}

	/**	処理中の要求を終える(イベント受け口の登録を外す)	*/
	private void FinishReq()
	{
		if(mEventCallback != null) {
			mEventCallback.Unregister();
			mEventCallback = null;
		}
		mCurrentReq = null;
		CurrentRes = null;
		mStep = STEP.IDLE;
	}

	/**	要求 1 件分のイベント受け口を作る(なければ null)	*/
	public virtual IEventCallback CreateEventCallback(int seqno)
	{
		return null;
	}

	/**	プラグインのイベントの応答。応答待ちの要求の番号と合う時だけ受け取る	*/
	public void ReplyEvent(int seqno, Response res)
	{
		// Drops late, duplicate or foreign replies: a seqno of 0, one from an earlier request, or
		// a second reply after the first is ignored.
		if(seqno == INVALID_SEQNO || seqno != CurrentSeqNo || mStep != STEP.COMM_WAIT) {
			return;
		}
		CurrentRes = res;
		ChangeStep(STEP.COMM_RESULT);
	}

	protected void CallCallback(Handler handler, Response res, object userdata)
	{
		if(handler != null) {
			handler(res, userdata);
		}
	}

	/**	使えない機能の失敗を返す	*/
	private void NotSupported(string op, Handler handler, object userdata)
	{
		// The failure is delivered synchronously inside the call, not through Update, and even
		// while stopped; in the base class, Kind is SNS.None, so the message reads like "None
		// Login not supported".
		CallCallback(handler, new Response(Response.FAILURE, Kind + " " + op + " not supported"), userdata);
	}

	//=========================================================
	// 機能(派生クラスが使えるものを実装する).

	// userdata を渡さない呼び出し
	public void Login(Handler handler)
	{
		Login(handler, null);
	}

	public void GetUserInfo(string userId, Handler handler)
	{
		GetUserInfo(userId, handler, null);
	}

	public void Invite(IBIJSNSPostData postdata, Handler handler)
	{
		Invite(postdata, handler, null);
	}

	public virtual void ClearData(Handler handler, object userdata)
	{
		NotSupported("ClearData", handler, userdata);
	}

	public virtual void Login(Handler handler, object userdata)
	{
		NotSupported("Login", handler, userdata);
	}

	public virtual void Logout(Handler handler, object userdata)
	{
		NotSupported("Logout", handler, userdata);
	}

	public virtual void GetUserInfo(string userId, Handler handler, object userdata)
	{
		NotSupported("GetUserInfo", handler, userdata);
	}

	public virtual void GetFriends(string userId, int limit, Handler handler, object userdata)
	{
		NotSupported("GetFriends", handler, userdata);
	}

	public virtual void FetchUserImage(string userId, Handler handler, object userdata)
	{
		NotSupported("FetchUserImage", handler, userdata);
	}

	public virtual void PostMessage(IBIJSNSPostData postdata, Handler handler, object userdata)
	{
		NotSupported("PostMessage", handler, userdata);
	}

	public virtual void UploadImage(IBIJSNSPostData postdata, Handler handler, object userdata)
	{
		NotSupported("UploadImage", handler, userdata);
	}

	public virtual void Invite(IBIJSNSPostData postdata, Handler handler, object userdata)
	{
		NotSupported("Invite", handler, userdata);
	}

	public virtual void UnlockAchievement(string id, Handler handler, object userdata)
	{
		NotSupported("UnlockAchievement", handler, userdata);
	}

	public virtual void IncrementAchievement(string id, int step, Handler handler, object userdata)
	{
		NotSupported("IncrementAchievement", handler, userdata);
	}

	public virtual void ShowAchievements(Handler handler, object userdata)
	{
		NotSupported("ShowAchievements", handler, userdata);
	}

	//=========================================================
	// 道具.

	/**	null を空文字にした文字列	*/
	public static string ToSS(object o)
	{
		return (o == null) ? string.Empty : o.ToString();
	}

	/**	ダウンロードした画像が使えるか。失敗時の仮の画像(8x8 以下)は捨てて null にする	*/
	protected static bool IsValidTexture(ref Texture2D tex)
	{
		if(tex == null) {
			return false;
		}
		// A width or height of 8 or less counts as invalid, so an 8x64 texture is destroyed; ref
		// lets the caller's variable become null.
		if(tex.width <= 8 || tex.height <= 8) {
			UnityEngine.Object.Destroy(tex);
			tex = null;
			return false;
		}
		return true;
	}

	/**	デバッグ用のログ(デバッグビルドだけ)	*/
	[System.Diagnostics.Conditional("DEBUG")]
	public static void dbg(string message)
	{
		// Because of Conditional("DEBUG"), calls to dbg and their argument expressions are dropped
		// from builds without the DEBUG symbol, whereas log always writes.
		Debug.Log(message);
	}

	public static void log(string message)
	{
		Debug.Log(message);
	}
}
