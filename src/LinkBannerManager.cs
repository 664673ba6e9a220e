using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	LinkBannerManager.cs
	@brief	リンクバナーの取得をまとめて動かす。LinkBannerManager.Instance で取得する
			(初めて使う時に "LinkBannerManager" オブジェクトを作る)。
			渡された LinkBannerRequest を毎フレーム進め、アプリの中断で取得を止める。
*/
//------------------------------------------------------------------------------
public class LinkBannerManager : MonoBehaviour
{
	// 取得し終えたバナーの一覧(失敗したものは含まない)を受け取る
	public delegate void OnGetCompleteCallback(List<LinkBannerInfo> aBannerList);

	private static LinkBannerManager mInstance = null;

	private List<LinkBannerRequest> mRequests = new List<LinkBannerRequest>();
	private bool mPaused = false;

	public static LinkBannerManager Instance
	{
		get
		{
			if (mInstance == null)
			{
				// The instance is made on first access. After OnDestroy, the next access makes a
				// new one.
				mInstance = Util.CreateGameObject("LinkBannerManager", null).AddComponent<LinkBannerManager>();
			}
			return mInstance;
		}
	}

	// a_setting のバナーの取得を頼む。a_dlOnly なら保存だけして画像を持たない
	public void GetLinkBannerRequest(LinkBannerRequest a_req, LinkBannerSetting a_setting, OnGetCompleteCallback a_callback, bool a_dlOnly = false)
	{
		if (a_req == null)
		{
			return;
		}
		// Settings are stored on the request. A second call before it runs overwrites them.
		a_req.mCompleteCallback = a_callback;
		a_req.mNewSetting = a_setting;
		a_req.mNewDLOnly = a_dlOnly;
		// The Contains check keeps a request from being updated twice in one frame.
		if (!mRequests.Contains(a_req))
		{
			mRequests.Add(a_req);
		}
	}

	// 取得済みのバナーを捨てる(次の Update で消える)
	public void ClearLinkBanner(LinkBannerRequest a_req)
	{
		if (a_req == null)
		{
			return;
		}
		a_req.ClearLinkBanner();
		// The request is added back so that the next Update processes the clear.
		if (!mRequests.Contains(a_req))
		{
			mRequests.Add(a_req);
		}
	}

	// バナーをネットから取得してよいか(中断中と通信できない時は不可)
	public bool EnableDownloadBanner()
	{
		return !mPaused && InternetReachability.IsEnable;
	}

	private void Update()
	{
		// Update の中で頼みが増えることがあるので写しを回す
		LinkBannerRequest[] reqs = mRequests.ToArray();
		for (int i = 0; i < reqs.Length; i++)
		{
			reqs[i].Update();
		}
	}

	private void OnApplicationPause(bool a_pause)
	{
		// The flag is set before notifying, so EnableDownloadBanner already reflects the pause
		// inside Pause and Resume.
		mPaused = a_pause;
		for (int i = 0; i < mRequests.Count; i++)
		{
			if (a_pause)
			{
				mRequests[i].Pause();
			}
			else
			{
				mRequests[i].Resume();
			}
		}
	}

	private void OnDestroy()
	{
		// The static reference is cleared only when it points to this object.
		if (mInstance == this)
		{
			mInstance = null;
		}
	}
}
