// Stand-in for the in-app web view plug-in: WebViewObject. Written from the game's callers
// (GDPRAcceptDialog, NoticeDialog, SPDailyDialog); not the plug-in's code. There is no browser:
// it holds the URL, margins, visibility and spawn mode, and a load shows a blank page, reported
// to the Init callback as "Webview_onPageStarted" on the next frame and
// "Webview_onPageFinished" on the one after.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	const string MSG_PAGE_STARTED = "Webview_onPageStarted";
	const string MSG_PAGE_FINISHED = "Webview_onPageFinished";

	Action<string> mCallback;
	string mUrl;
	int mLeft;
	int mTop;
	int mRight;
	int mBottom;
	bool mVisible;
	int mSpawnMode;
	// 0: idle, 1: start to report, 2: finish to report
	int mLoadStep;

	public void Init(Action<string> cb)
	{
		mCallback = cb;
	}

	public void LoadURL(string url)
	{
		mUrl = url;
		mLoadStep = 1;
	}

	public void Reload()
	{
		if (mUrl != null) mLoadStep = 1;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		mLeft = left;
		mTop = top;
		mRight = right;
		mBottom = bottom;
	}

	public void SetVisibility(bool v)
	{
		mVisible = v;
	}

	public void SetExternalSpawnMode(int mode)
	{
		mSpawnMode = mode;
	}

	void Update()
	{
		if (mLoadStep == 0) return;
		string msg = mLoadStep == 1 ? MSG_PAGE_STARTED : MSG_PAGE_FINISHED;
		mLoadStep = mLoadStep == 1 ? 2 : 0;
		if (mCallback != null) mCallback(msg);
	}
}
