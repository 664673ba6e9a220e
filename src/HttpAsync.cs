/*
 * Performs one POST on a thread-pool task. The constructor builds the request with the body, the
 * content type and one timeout used for both Timeout and ReadWriteTimeout. GetResponse stores the
 * user data, then runs Send and the handler on that task. Send sorts the outcome into Result and
 * keeps the error response whenever the server answered. ReadText and Dispose work on the kept
 * Response, and Abort can cancel from another thread through the volatile flag.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

#pragma warning disable SYSLIB0014

//------------------------------------------------------------------------------
/**
	@file	HttpAsync.cs
	@brief	1回分の HTTP POST を別スレッドで行う。
			GetResponse で送信を始め、終わるとそのスレッドからハンドラーを呼ぶ。
			Response は HttpWebResponse(HTTP のエラー状態でも応答があれば Result は SUCCESS)。
*/
//------------------------------------------------------------------------------
public class HttpAsync : IDisposable
{
	public enum RESULT
	{
		NONE = 0,
		SUCCESS,
		ERROR,
		TIMEOUT,
	}

	public delegate void ResponseHandler(HttpAsync a_http);

	private static int mSeqCounter = 0;

	private byte[] mBody;
	private volatile bool mAborted = false;

	// 通し番号(ログ用)
	public int SeqNo { get; private set; }
	public HttpWebRequest Request { get; private set; }
	public WebResponse Response { get; private set; }
	public RESULT Result { get; private set; }
	public object UserData { get; private set; }

	//--------------------------------------------------------------
	/**	a_timeout: ミリ秒	*/
	//--------------------------------------------------------------
	public HttpAsync(string a_url, byte[] a_body, string a_contentType, int a_timeout)
	{
		// Interlocked keeps the numbers unique when requests are created on several threads.
		SeqNo = System.Threading.Interlocked.Increment(ref mSeqCounter);
		mBody = a_body;
		Request = (HttpWebRequest)WebRequest.Create(a_url);
		Request.Method = "POST";
		Request.ContentType = a_contentType;
		Request.Timeout = a_timeout;
		Request.ReadWriteTimeout = a_timeout;
		Result = RESULT.NONE;
	}

	//--------------------------------------------------------------
	/**	送信を始める。終わると別スレッドから a_handler(this) を呼ぶ	*/
	//--------------------------------------------------------------
	public void GetResponse(ResponseHandler a_handler, object a_userData)
	{
		UserData = a_userData;
		Task.Run(delegate()
		{
			Send();
			if (a_handler != null)
			{
				// The handler runs on the task's thread-pool thread, not on the thread that called
				// GetResponse.
				a_handler(this);
			}
		});
	}

	private void Send()
	{
		try
		{
			// An abort before sending gives ERROR without touching the network.
			if (mAborted)
			{
				Result = RESULT.ERROR;
				return;
			}
			Request.ContentLength = mBody.Length;
			using (Stream stream = Request.GetRequestStream())
			{
				stream.Write(mBody, 0, mBody.Length);
			}
			Response = Request.GetResponse();
			Result = RESULT.SUCCESS;
		}
		catch (WebException e)
		{
			// Timeout is checked first. A WebException that carries a response counts as SUCCESS
			// only when not aborted, and anything else is ERROR.
			if (e.Status == WebExceptionStatus.Timeout)
			{
				Result = RESULT.TIMEOUT;
			}
			else if (e.Response != null && !mAborted)
			{
				// HTTP のエラー状態。状態コードは Response で見る
				Response = e.Response;
				Result = RESULT.SUCCESS;
			}
			else
			{
				Result = RESULT.ERROR;
			}
		}
		catch (Exception)
		{
			Result = RESULT.ERROR;
		}
	}

	// 応答の本文(UTF-8)。応答がなければ null
	public string ReadText()
	{
		if (Response == null)
		{
			return null;
		}
		// Disposing the reader also closes the response stream, so the body stream is closed after
		// this read.
		using (StreamReader sr = new StreamReader(Response.GetResponseStream(), System.Text.Encoding.UTF8))
		{
			return sr.ReadToEnd();
		}
	}

	public void Abort()
	{
		mAborted = true;
		try
		{
			// Exceptions from the abort are ignored. The flag is already set, so a Send that has
			// not started yet reports ERROR.
			Request.Abort();
		}
		catch (Exception)
		{
		}
	}

	public void Dispose()
	{
		if (Response != null)
		{
			Response.Close();
			Response = null;
		}
	}
}
