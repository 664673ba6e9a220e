/*
 * Queues resource loads from the RequestAsyncLoad overloads in a static list and runs them one at
 * a time on a host object that is created lazily and survives scene loads. Each Update takes the
 * first request that is not held back and starts the Load coroutine. That coroutine loads an asset
 * bundle when needed, fills the typed resource through LoadResource, marks it DONE and removes it
 * from the queue. Wait requests stop every start, while the all-load flag holds back only requests
 * marked WaitAllLoad. The queue, count, wait set and flag are static, so they outlive any single
 * host.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//--------------------------------------------------------------
/*!
	@brief	資源の非同期ロード
			ResourceManager.Load～Asyncが登録した資源を1フレームに1件ずつ読み込む
			待機要求(WAIT_REQUEST)がある間は止まり、
			waitAllLoad指定の要求は全ロード許可(setAllLoadEnable)まで待つ
*/
//--------------------------------------------------------------
public class ResourceASyncLoader : MonoBehaviour
{
	// 非同期ロードを止める要求元
	public enum WAIT_REQUEST
	{
		/// <summary>
		/// It is the only requester; each member is a separate key in the wait set.
		/// </summary>
		WAIT_REQ_FADE = 0,
	}

	// 要求1件
	private class Request
	{
		public string Key;
		public string Path;
		public string ABName;
		public ResourceInstance Res;
		public bool WaitAllLoad;
	}

	// 未完了の要求数
	public static int mASyncLoadCount = 0;

	/// <summary>
	/// Kept in arrival order; the request being loaded stays here until its coroutine ends, so
	/// IsAssetBundleAccessing still counts it.
	/// </summary>
	private static List<Request> mRequests = new List<Request>();
	/// <summary>
	/// Because this is a set, disabling twice with the same requester is undone by a single
	/// EnableAsyncLoad.
	/// </summary>
	private static HashSet<WAIT_REQUEST> mWaitRequests = new HashSet<WAIT_REQUEST>();
	/// <summary>
	/// Starts true, so WaitAllLoad requests run unless setAllLoadEnable(false) has been called.
	/// </summary>
	private static bool mAllLoadEnable = true;
	/// <summary>
	/// Cleared in OnDestroy, so the next AddRequest builds a fresh host.
	/// </summary>
	private static ResourceASyncLoader mInstance = null;
	/// <summary>
	/// Per-instance guard that stops Update from starting a second Load while one is running.
	/// </summary>
	private bool mLoading = false;

	/// <summary>
	/// Each overload copies the path and bundle name from its table entry; the concrete resource
	/// class decides which branch LoadResource takes.
	/// </summary>
	public static void RequestAsyncLoad(string a_key, Res.ImageDictInfo a_info, ResImage a_res, bool a_waitAllLoad)
	{
		AddRequest(a_key, a_info.path, a_info.abName, a_res, a_waitAllLoad);
	}

	public static void RequestAsyncLoad(string a_key, Res.SsAnimDictInfo a_info, ResSsAnimation a_res, bool a_waitAllLoad)
	{
		AddRequest(a_key, a_info.path, a_info.abName, a_res, a_waitAllLoad);
	}

	public static void RequestAsyncLoad(string a_key, Res.Live2DAnimDictInfo a_info, ResLive2DAnimation a_res, bool a_waitAllLoad)
	{
		AddRequest(a_key, a_info.path, a_info.abName, a_res, a_waitAllLoad);
	}

	public static void RequestAsyncLoad(string a_key, Res.SoundDictInfo a_info, ResSound a_res, bool a_waitAllLoad)
	{
		AddRequest(a_key, a_info.path, a_info.abName, a_res, a_waitAllLoad);
	}

	public static void RequestAsyncLoad(string a_key, Res.ScriptableObjectDictInfo a_info, ResScriptableObject a_res, bool a_waitAllLoad)
	{
		AddRequest(a_key, a_info.path, a_info.abName, a_res, a_waitAllLoad);
	}

	// 全ロード許可(waitAllLoad指定の要求を進めるか)
	public static void setAllLoadEnable(bool a_enable)
	{
		mAllLoadEnable = a_enable;
	}

	public static void DisableAsyncLoad(WAIT_REQUEST a_request)
	{
		mWaitRequests.Add(a_request);
	}

	public static void EnableAsyncLoad(WAIT_REQUEST a_request)
	{
		mWaitRequests.Remove(a_request);
	}

	// 未完了の要求がこのアセットバンドルを使うか
	public static bool IsAssetBundleAccessing(string a_abName)
	{
		for (int i = 0; i < mRequests.Count; i++)
		{
			if (mRequests[i].ABName == a_abName)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Also raises mASyncLoadCount, which Load lowers on completion, so the count tracks the queue
	/// length.
	/// </summary>
	private static void AddRequest(string a_key, string a_path, string a_abName, ResourceInstance a_res, bool a_waitAllLoad)
	{
		Request req = new Request();
		req.Key = a_key;
		req.Path = a_path;
		req.ABName = a_abName;
		req.Res = a_res;
		req.WaitAllLoad = a_waitAllLoad;
		mRequests.Add(req);
		mASyncLoadCount++;

		// 処理するオブジェクトが無ければ作る
		if (mInstance == null)
		{
			GameObject go = new GameObject("ResourceASyncLoader");
			// DontDestroyOnLoad keeps the host alive across scene changes, so Update keeps polling
			// the queue.
			DontDestroyOnLoad(go);
			mInstance = go.AddComponent<ResourceASyncLoader>();
		}
	}

	void OnDestroy()
	{
		// Only the registered host clears the static, so destroying a stray component leaves the
		// live host in place.
		if (mInstance == this)
		{
			mInstance = null;
		}
	}

	void Update()
	{
		// Pausing leaves requests queued; they resume in order once every wait request has been
		// removed.
		if (mLoading || mWaitRequests.Count > 0)
		{
			return;
		}
		for (int i = 0; i < mRequests.Count; i++)
		{
			Request req = mRequests[i];
			// Skipped requests keep their place. For example, with queue [A(waitAllLoad), B] and
			// the flag off, B loads first and A waits.
			if (req.WaitAllLoad && !mAllLoadEnable)
			{
				continue;
			}
			StartCoroutine(Load(req));
			// At most one load starts per frame.
			break;
		}
	}

	private IEnumerator Load(Request a_req)
	{
		mLoading = true;
		// Set before any yield, so observers see LOADING while the bundle is still loading.
		a_req.Res.LoadState = ResourceInstance.LOADSTATE.LOADING;
		// Bundle loading needs both a non-empty bundle name and downloads turned on; otherwise the
		// path is read from Resources.
		bool useAB = (a_req.ABName.Length > 0 && GameMain.USE_RESOURCEDL);
		if (useAB)
		{
			if (!ResourceManager.AlreadyLoaded(a_req.ABName))
			{
				// Waits for the bundle coroutine to finish before its assets are read.
				yield return StartCoroutine(SingletonMonoBehaviour<ResourceManager>.Instance.LoadAssetBundle(a_req.ABName));
			}
			// The counter is raised here and lowered after LoadResource, bracketing the read. The
			// decrement still runs when LoadResource throws, because the exception is caught.
			ResourceManager.AddLoadingCounter(a_req.ABName, 1);
		}

		// Errors are only logged; the request still completes and is dequeued below.
		try
		{
			LoadResource(a_req, useAB);
		}
		catch (Exception e)
		{
			Debug.LogError("ResourceASyncLoader " + a_req.Key + " : " + e.Message);
		}

		if (useAB)
		{
			ResourceManager.AddLoadingCounter(a_req.ABName, -1);
		}
		// 失敗してもDONE(資源の中身がnullのまま)
		a_req.Res.LoadState = ResourceInstance.LOADSTATE.DONE;
		// The request is removed whether or not it succeeded, so a failed load is not attempted
		// again.
		mRequests.Remove(a_req);
		mASyncLoadCount--;
		mLoading = false;
	}

	// 種類毎の読み込み
	private static void LoadResource(Request a_req, bool a_useAB)
	{
		string path = a_req.Path;
		switch (a_req.Res.ResourceType)
		{
		case ResourceInstance.TYPE.IMAGE:
			{
				ResImage res = (ResImage)a_req.Res;
				res.mPrefab = a_useAB ? ResourceManager.LoadResourceFromAssetBundle<GameObject>(path + ".prefab", a_req.ABName) : InstantiateResource<GameObject>(path);
				// Atlas is null when the prefab failed to load or carries no UIAtlas.
				res.Atlas = (res.mPrefab != null) ? res.mPrefab.GetComponent<UIAtlas>() : null;
			}
			break;
		case ResourceInstance.TYPE.SS_ANIMATION:
			{
				ResSsAnimation res = (ResSsAnimation)a_req.Res;
				if (a_useAB)
				{
					res.SsAnime = ResourceManager.LoadResourceFromAssetBundle<SsAnimation>(path + ".asset", a_req.ABName);
					if (res.SsAnime != null)
					{
						// Only bundle-loaded animations go through the material and shader link
						// check.
						ResourceManager.CheckSsAnimeMatShaderLink(res);
					}
				}
				else
				{
					res.SsAnime = InstantiateResource<SsAnimation>(path);
				}
			}
			break;
		case ResourceInstance.TYPE.SOUND:
			{
				ResSound res = (ResSound)a_req.Res;
				res.mAudioClip = a_useAB ? ResourceManager.LoadResourceFromAssetBundle<AudioClip>(path + ".mp3", a_req.ABName) : InstantiateResource<AudioClip>(path);
			}
			break;
		case ResourceInstance.TYPE.SCRIPTABLE_OBJECT:
			{
				ResScriptableObject res = (ResScriptableObject)a_req.Res;
				res.mPrefab = a_useAB ? ResourceManager.LoadResourceFromAssetBundle<GameObject>(path + ".prefab", a_req.ABName) : InstantiateResource<GameObject>(path);
				if (res.mPrefab != null)
				{
					res.Container = res.mPrefab.GetComponent<ScriptableObjectContainer>();
					if (res.Container == null)
					{
						// Adding the component keeps Container non-null whenever the prefab
						// loaded.
						res.Container = res.mPrefab.AddComponent<ScriptableObjectContainer>();
					}
				}
			}
			break;
		case ResourceInstance.TYPE.L2D_ANIMATION:
			LoadLive2D((ResLive2DAnimation)a_req.Res, path, a_req.ABName, a_useAB);
			break;
		}
	}

	// Resourcesから読んで複製する(無ければnull)
	private static T InstantiateResource<T>(string a_path) where T : UnityEngine.Object
	{
		// Returns a copy, so edits to the result leave the loaded Resources asset unchanged.
		T original = Resources.Load(a_path, typeof(T)) as T;
		if (original == null)
		{
			return null;
		}
		return UnityEngine.Object.Instantiate(original) as T;
	}

	// Live2Dのバイナリ(名前とデータの組の並び)を読み、model.jsonが指すデータを揃える
	private static void LoadLive2D(ResLive2DAnimation a_res, string a_path, string a_abName, bool a_useAB)
	{
		JALTAROBinaryReader bis;
		// In bundle mode a .bytes TextAsset is read into a memory reader and then destroyed;
		// otherwise the reader opens the path from Resources.
		if (a_useAB)
		{
			TextAsset textAsset = ResourceManager.LoadResourceFromAssetBundle<TextAsset>(a_path + ".bytes", a_abName);
			if (textAsset == null)
			{
				return;
			}
			bis = new JALTAROMemoryBinaryReader(textAsset.bytes);
			GameMain.SafeDestroy(textAsset);
		}
		else
		{
			bis = new JALTAROResourceBinaryReader(a_path);
		}

		Dictionary<string, byte[]> binList = new Dictionary<string, byte[]>();
		// The layout is an int item count, then for each item a UTF name, an int size and that
		// many raw bytes. A repeated name keeps its first data.
		int items = bis.ReadInt();
		for (int i = 0; i < items; i++)
		{
			string name = bis.ReadUTF();
			int size = bis.ReadInt();
			byte[] data = new byte[size];
			bis.ReadRaw(data, 0, size);
			if (!binList.ContainsKey(name))
			{
				binList.Add(name, data);
			}
		}
		bis.Close();

		byte[] pData;
		// Without model.json the method returns early, and the resource keeps its constructor
		// defaults with ModelSetting null.
		if (!binList.TryGetValue("model.json", out pData))
		{
			return;
		}
		ModelSettingJson setting = new ModelSettingJson(pData);
		a_res.BasePath = System.IO.Path.GetDirectoryName(a_path);
		if (binList.TryGetValue(setting.GetModelFile(), out pData))
		{
			a_res.ModelData = pData;
		}
		string physicsName = setting.GetPhysicsFile();
		if (physicsName != null && binList.TryGetValue(physicsName, out pData))
		{
			a_res.PhysicsData = pData;
		}

		a_res.MotionDataDict = new Dictionary<string, byte[]>();
		string[] motionGroupNames = setting.GetMotionGroupNames();
		if (motionGroupNames != null)
		{
			// Only the motions of the first motion group are collected, keyed by their file name.
			for (int j = 0; j < setting.GetMotionNum(motionGroupNames[0]); j++)
			{
				string motionName = setting.GetMotionFile(motionGroupNames[0], j);
				if (binList.TryGetValue(motionName, out pData))
				{
					a_res.MotionDataDict[motionName] = pData;
				}
			}
		}

		a_res.ExpressionDataDict = new Dictionary<string, byte[]>();
		for (int j = 0; j < setting.GetExpressionNum(); j++)
		{
			string exKey = setting.GetExpressionFile(j);
			if (binList.TryGetValue(exKey, out pData))
			{
				a_res.ExpressionDataDict[exKey] = pData;
			}
		}

		// One slot per texture listed in model.json; a texture that fails to load leaves its slot
		// null.
		a_res.Textures = new Texture2D[setting.GetTextureNum()];
		for (int j = 0; j < a_res.Textures.Length; j++)
		{
			// For example, BasePath chara/a and texture file t give chara/a/t, which becomes
			// chara/a/t.png when read from a bundle.
			string texPath = a_res.BasePath + "/" + setting.GetTextureFile(j);
			a_res.Textures[j] = a_useAB ? ResourceManager.LoadResourceFromAssetBundle<Texture2D>(texPath + ".png", a_abName) : InstantiateResource<Texture2D>(texPath);
		}

		string poseName = setting.GetPoseFile();
		if (poseName != null && binList.TryGetValue(poseName, out pData))
		{
			a_res.Pose = live2d.framework.L2DPose.load(pData);
		}
		// Assigned last, so ModelSetting stays null if any earlier step returns or throws.
		a_res.ModelSetting = setting;
	}
}
