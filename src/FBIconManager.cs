/*
 * Fetches Facebook profile pictures one at a time and caches them as PNG files under
 * temporaryCachePath/FBIcon, named by uuid. GetIconRequest queues an FBIconRequest and returns it.
 * Each Update first ticks every registered FBUserManager; then, if no fetch is in flight, it takes
 * the head of the queue and calls FetchUserImage. The reply saves the image on success, sets icon
 * and isDone either way, and clears mCurrentRequest, so the next request starts on a later frame.
 * Callers poll isDone or read the cache with GetIcon.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

//---------------------------------------------------------------------------
/**
 *	@file	FBIconManager.cs
 *	@brief	SNS(Facebook)のプロフィール画像を取ってきて端末にキャッシュする。
 *			シーンに1つ置き、登録された FBUserManager を毎フレーム動かす。
 *			要求は1つずつ SNS の FetchUserImage で取る(優先の要求を先に)
 */
//---------------------------------------------------------------------------
public class FBIconManager : SingletonMonoBehaviour<FBIconManager>
{
	public delegate void OnPlayerIconGetCallback(bool ret, string fbid, Texture2D icon);

	// キャッシュを消すまでの分(7日)
	private const long ICON_CACHE_MINUTES = 10080L;
	// キャッシュのフォルダ
	private const string ICON_CACHE_DIR = "FBIcon";

	private List<FBUserManager> mUserManagers = new List<FBUserManager>();
	private List<FBIconRequest> mRequests = new List<FBIconRequest>();
	private FBIconRequest mCurrentRequest = null;

	/**	毎フレーム動かす FBUserManager を登録する	*/
	public void AddFBUserManager(FBUserManager a_mng)
	{
		if (!mUserManagers.Contains(a_mng))
		{
			mUserManagers.Add(a_mng);
		}
	}

	private static string GetIconPath(int a_uuid)
	{
		return Path.Combine(Path.Combine(Application.temporaryCachePath, ICON_CACHE_DIR), a_uuid + ".png");
	}

	/**	キャッシュしたアイコンのファイル(無ければ null)	*/
	public FileInfo GetIconFileInfo(int a_uuid)
	{
		FileInfo info = new FileInfo(GetIconPath(a_uuid));
		return info.Exists ? info : null;
	}

	/**	キャッシュしたアイコン(無いか読めなければ null)	*/
	public Texture2D GetIcon(int a_uuid)
	{
		FileInfo info = GetIconFileInfo(a_uuid);
		if (info == null)
		{
			return null;
		}
		Texture2D tex = new Texture2D(0, 0);
		// LoadImage resizes the 0x0 texture to the image size; data it cannot decode makes this
		// return null.
		if (!tex.LoadImage(File.ReadAllBytes(info.FullName)))
		{
			return null;
		}
		return tex;
	}

	/**	アイコンの取得を頼む。a_priority なら先に取る	*/
	public FBIconRequest GetIconRequest(int a_uuid, string a_fbid, bool a_priority)
	{
		FBIconRequest req = new FBIconRequest();
		req.uuid = a_uuid;
		req.fbid = a_fbid;
		req.priority = a_priority;
		if (a_priority)
		{
			// A priority request goes before the first non-priority one, which keeps priority
			// requests in order: queue [P1, N1] plus P2 gives [P1, P2, N1]. With no non-priority
			// entry, the request is appended.
			int index = mRequests.FindIndex(r => !r.priority);
			mRequests.Insert(index < 0 ? mRequests.Count : index, req);
		}
		else
		{
			mRequests.Add(req);
		}
		return req;
	}

	/**	プレイヤー自身のアイコンを取る。終わると a_callback を呼ぶ	*/
	public void GetPlayerIconRequest(string a_fbid, OnPlayerIconGetCallback a_callback)
	{
		// Goes straight to the SNS, skipping both the queue and the cache. The callback gets false
		// with a null icon when the fetch fails.
		BIJSNS sns = SocialManager.Instance[SNS.Facebook];
		sns.FetchUserImage(a_fbid, delegate(BIJSNS.Response res, object userdata)
		{
			Texture2D icon = (res != null && res.result == BIJSNS.RESULT.OK) ? res.detail as Texture2D : null;
			if (a_callback != null)
			{
				a_callback(icon != null, a_fbid, icon);
			}
		}, null);
	}

	/**	古くなったキャッシュのアイコンを消す	*/
	public void DeleteIconCashRequest()
	{
		string dir = Path.Combine(Application.temporaryCachePath, ICON_CACHE_DIR);
		if (!Directory.Exists(dir))
		{
			return;
		}
		foreach (string file in Directory.GetFiles(dir))
		{
			// Age is measured from the file's last write time, so an icon that was fetched again
			// starts a new wait.
			if (DateTimeUtil.BetweenMinutes(File.GetLastWriteTime(file), System.DateTime.Now) >= ICON_CACHE_MINUTES)
			{
				File.Delete(file);
			}
		}
	}

	private void Update()
	{
		for (int i = 0; i < mUserManagers.Count; i++)
		{
			mUserManagers[i].Update();
		}

		if (mCurrentRequest != null || mRequests.Count == 0)
		{
			return;
		}
		FBIconRequest req = mRequests[0];
		mRequests.RemoveAt(0);
		mCurrentRequest = req;
		BIJSNS sns = SocialManager.Instance[SNS.Facebook];
		sns.FetchUserImage(req.fbid, delegate(BIJSNS.Response res, object userdata)
		{
			Texture2D icon = (res != null && res.result == BIJSNS.RESULT.OK) ? res.detail as Texture2D : null;
			if (icon != null)
			{
				// 次からはキャッシュを使う
				string path = GetIconPath(req.uuid);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllBytes(path, icon.EncodeToPNG());
			}
			req.icon = icon;
			req.isDone = true;
			mCurrentRequest = null;
		}, null);
	}
}
