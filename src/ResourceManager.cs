/*
 * Caches game resources (UIAtlas images, SsAnimation assets, Live2D models, sounds and
 * ScriptableObject containers) in static dictionaries keyed by resource path. Each one is loaded
 * either from a decrypted AssetBundle or from the in-app Resources copy. A resource key is first
 * resolved through the Res tables to a path, a bundle name and a preload flag; the load helpers
 * then return the cached entry or build, fill and register a new one. AssetBundles are tracked by
 * name in mAssetBundleDict: LoadAssetBundle reads and decrypts the file,
 * LoadResourceFromAssetBundle clones assets out of it, and UnloadAssetBundle refuses while a
 * bundle is still loading or its LoadingCount is positive. LoadSceneResources queues and opens a
 * scene's bundles, loads the scene's assets, then releases the bundles; UnloadSceneResources drops
 * assets the next scene does not list.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
  アプリ内包のassetとAssetBundleを共にダウンロード可能な方法で扱うと、
  同じassetを2重に扱うことになり、メモリ容量を無駄に消費する。
  これを見直す。

  あきらかにassetかassetBundleか、
  アプリ内包のassetはResourceでロードできるのでこれを使う。
  ダウンロード可能なassetをassetBundleに切り出す。

  また、現状個々の呼び出し方法が決められていなかったので、利用する側で選択ができるようにしたが、
  AssetBundleの場合にはアプリ内に包含しているバージョンをサポートするには困難が伴うため、
  はっきり、使用方法を決めてしまったほうがいい。
  一律、AssetBundle化したものを使用する。RCTool作業を開始したら、アプリ内に包含しているものは使えない。
 */

public class ResourceManager : SingletonMonoBehaviour<ResourceManager> {
	/// <summary>
	/// Holds the error text of the bundle load currently run by LoadAssetBundles; an empty string
	/// means success, and any other value, null included, stops the remaining requests.
	/// </summary>
	new public string AssetBundleError = string.Empty;

	// 画像
	private static Dictionary<string, ResImage> ImageDict = new Dictionary<string, ResImage>();
	// SsAnimation
	private static Dictionary<string, ResSsAnimation> SsAnimationDict = new Dictionary<string, ResSsAnimation>();
	// Live2D
	private static Dictionary<string, ResLive2DAnimation> Live2DAnimationDict = new Dictionary<string, ResLive2DAnimation>();
	/// <summary>
	/// Holds paths, not keys, of Live2D models that non-forced unloads skip; Live2D entries are
	/// kept by this list rather than by a Preload flag, and it is read by _UnloadLive2DAnimation
	/// and UnloadLive2DAnimationAll.
	/// </summary>
	private static List<string> Live2DAnimationProtectList = new List<string>();
	// Sound
	private static Dictionary<string, ResSound> SoundDict = new Dictionary<string, ResSound>();
	// ScriptableObject
	private static Dictionary<string, ResScriptableObject> ScriptableObjectDict = new Dictionary<string, ResScriptableObject>();

	//資源管理のログを出力する
	public static void ResMngLog(string str)
	{
	}

	/// <summary>
	/// Dispatches on ResourceType to that kind's key-based unload, so key must be a Res lookup key,
	/// not a path. No force flag is passed, so preloaded images and SsAnimations and protected
	/// Live2D models stay cached; TEXTURE entries have no cache dictionary here, so nothing is
	/// released for them.
	/// </summary>
	public static void UnloadResource(ResourceInstance a_ri, string key)
	{
		switch (a_ri.ResourceType)
		{
	 	 case ResourceInstance.TYPE.IMAGE:
			UnloadImage(key);
			break;
	 	 case ResourceInstance.TYPE.L2D_ANIMATION:
			UnloadLive2DAnimation(key);
			break;
	 	 case ResourceInstance.TYPE.SOUND:
			UnloadSound(key);
			break;
	 	 case ResourceInstance.TYPE.SS_ANIMATION:
			UnloadSsAnimation(key);
			break;
	 	 case ResourceInstance.TYPE.TEXTURE:
			break;
	 	 case ResourceInstance.TYPE.SCRIPTABLE_OBJECT:
			UnloadScriptableObject(key);
			break;
	 	}
	}

	// ファイル名でリソース情報をアンロード
	public static void UnloadResourceByAssetBundleName(string assetBundleName)
	{
		//ファイル名でabListからリソースを検索
		List<string> resList = ABInfoList.GetResouecesFromAssetBundle(assetBundleName);
		// A bundle name unknown to ABInfoList yields null and nothing is unloaded.
		if (resList == null)
		{
			return;
		}

		string resName = string.Empty;
		// .prefab entries are deferred to a second pass because a prefab path may belong to either
		// an image atlas or a ScriptableObject container, and only a cache lookup tells them
		// apart.
		List<string> udList = new List<string>();
		for (int i = 0; i < resList.Count; i++)
		{
			//画像を調べる場合は後回し
			resName = resList[i];
			if (resName.Contains(".prefab"))
			{
				udList.Add(resName);
				continue;
			}

			//SsAnimationの中から調べる
			if (resName.Contains("ssa.asset"))
			{
				//制御文字を除去
				string str = resName.Substring(0, resName.LastIndexOf(".asset"));

				//ロードされているか
				ResSsAnimation resSsAnimation = GetResSsAnimation(str, false);
				// The cut at the last '.asset' rebuilds the cache key LoadSsAnimation stores: for
				// example 'anim/x_ssa.asset' becomes 'anim/x_ssa', because that loader appends
				// '.asset' to the path it registers.
				if (resSsAnimation == null)
				{
					continue;
				}
				// Only finished loads are released; an entry whose async load is still pending is
				// left for the loader to complete.
				if (resSsAnimation.LoadState != ResourceInstance.LOADSTATE.DONE)
				{
					continue;
				}

				//ロード済なら強制解放する
				UnloadSsAnimation(resSsAnimation);
				continue;
			}

			//Soundの中から調べる
			if (resName.Contains(".mp3"))
			{
				//制御文字を除去
				string str = resName.Substring(0, resName.LastIndexOf(".mp3"));

				//ロードされているか
				ResSound res = GetResSound(str, false);
				// The sound cache key is the path without '.mp3', matching LoadSound, which
				// appends '.mp3' to the path it registers.
				if (res == null)
				{
					continue;
				}
				if (res.LoadState != ResourceInstance.LOADSTATE.DONE)
				{
					continue;
				}

				//ロード済なら強制解放する
				UnloadSound(res);
				continue;
			}

			//Live2Dなのか確認
			if (resName.Contains("model.json.bytes"))
			{
				//制御文字を除去
				string str = resName.Substring(0, resName.LastIndexOf(".bytes"));

				//ロードされているか
				ResLive2DAnimation res = GetResLive2DAnimation(str, false);
				// Only '.bytes' is cut, so 'chara/model.json.bytes' becomes 'chara/model.json',
				// the path LoadLive2DAnimation registers after reading '<path>.bytes'; a protected
				// model stays because no force flag is passed.
				if (res == null)
				{
					continue;
				}
				if (res.LoadState != ResourceInstance.LOADSTATE.DONE)
				{
					continue;
				}

				//ロード済なら強制解放する
				UnloadLive2DAnimation(res);
				continue;
			}
		}

		//画像の中から調べる
		for (int i = 0; i < udList.Count; i++)
		{
			//画像を調べる
			resName = udList[i];
			// Every deferred entry ends in .prefab, so this check always passes. The image cache
			// is tried first, and the ScriptableObject cache is tried only when no image entry
			// exists for the path.
			if (resName.Contains(".prefab"))
			{
				//制御文字を除去
				string str = resName.Substring(0, resName.LastIndexOf(".prefab"));

				//画像かどうか
				ResImage resImage = GetResImage(str, false);

				//違うのでスクリプタブルオブジェクトか
				if (resImage != null)
				{
					//ロードされているか
					if (resImage.LoadState != ResourceInstance.LOADSTATE.DONE)
					{
						continue;
					}

					// Without a force flag, a preloaded atlas is kept.
					UnloadImage(resImage);
				}
				else
				{
					ResScriptableObject resSO = GetResScriptableObject(str, false);
					//ロードされているか
					if (resSO == null)
					{
						continue;
					}

					if (resSO.LoadState != ResourceInstance.LOADSTATE.DONE)
					{
						continue;
					}

					// Released regardless of its Preload flag, because _UnloadScriptableObject has
					// no preload guard.
					UnloadScriptableObject(resSO);
				}
			}
		}
	}

	/// <summary>
	/// Checks the image, SsAnimation, Live2D, sound and ScriptableObject tables in turn and returns
	/// true at the first one whose path for this key is cached. Presence is what counts, so an
	/// async entry still loading, or a sound cached with a null clip, also reports true.
	/// </summary>
	public static bool IsLoaded(string a_key)
	{
		string path;
		Res.ImageDictInfo imageDictInfo;
		if (Res.ResImageDict.TryGetValue(a_key, out imageDictInfo))
		{
			path = imageDictInfo.path;
			if (ImageDict.ContainsKey(path))
			{
				return true;
			}
		}

		Res.SsAnimDictInfo ssAnimDictInfo;
		if (Res.ResSsAnimationDict.TryGetValue(a_key, out ssAnimDictInfo))
		{
			path = ssAnimDictInfo.path;
			if (SsAnimationDict.ContainsKey(path))
			{
				return true;
			}
		}

		Res.Live2DAnimDictInfo live2dAnimDictInfo;
		if (Res.ResLive2DAnimationDict.TryGetValue(a_key, out live2dAnimDictInfo))
		{
			path = live2dAnimDictInfo.path;
			if (Live2DAnimationDict.ContainsKey(path))
			{
				return true;
			}
		}

		Res.SoundDictInfo soundDictInfo;
		if (Res.ResSoundDict.TryGetValue(a_key, out soundDictInfo))
		{
			path = soundDictInfo.path;
			if (SoundDict.ContainsKey(path))
			{
				return true;
			}
		}

		Res.ScriptableObjectDictInfo scriptableObjectDictInfo;
		if (Res.ResScriptableObjectDict.TryGetValue(a_key, out scriptableObjectDictInfo))
		{
			path = scriptableObjectDictInfo.path;
			if (ScriptableObjectDict.ContainsKey(path))
			{
				return true;
			}
		}
		return false;
	}

	// キーからアセットバンドル名を取得
	public static string GetAssetBundleNameByResourceKey(string aKey)
	{
		// 画像
		Res.ImageDictInfo imageDictInfo;
		// The first table holding the key wins, in the order image, SsAnimation, Live2D, sound,
		// ScriptableObject; an unknown key, or an asset shipped in the app, gives the empty
		// string.
		if (Res.ResImageDict.TryGetValue(aKey, out imageDictInfo))
		{
			return imageDictInfo.abName;
		}

		// SsAnimation
		Res.SsAnimDictInfo ssAnimDictInfo;
		if (Res.ResSsAnimationDict.TryGetValue(aKey, out ssAnimDictInfo))
		{
			return ssAnimDictInfo.abName;
		}

		// Live2D
		Res.Live2DAnimDictInfo live2dAnimDictInfo;
		if (Res.ResLive2DAnimationDict.TryGetValue(aKey, out live2dAnimDictInfo))
		{
			return live2dAnimDictInfo.abName;
		}

		// Sound
		Res.SoundDictInfo soundDictInfo;
		if (Res.ResSoundDict.TryGetValue(aKey, out soundDictInfo))
		{
			return soundDictInfo.abName;
		}

		// ScriptableObject
		Res.ScriptableObjectDictInfo scriptableObjectDictInfo;
		if (Res.ResScriptableObjectDict.TryGetValue(aKey, out scriptableObjectDictInfo))
		{
			return scriptableObjectDictInfo.abName;
		}
		return string.Empty;
	}

	/// <summary>
	/// Rebuilds ABInfoList from the downloaded dictionary file of every
	/// ResourceDownloadManager.KIND. Kinds with no dictionary file name or no downloaded file are
	/// skipped, so the list can cover only some kinds.
	/// </summary>
	public static void LoadAssetBundleList()
	{
		ResourceDLUtils.dbg1("LoadAssetBundleList", true);
		// Clearing first means each call starts from an empty list instead of adding to the
		// previous one.
		if (ABInfoList != null)
		{
			ABInfoList.mDict.Clear();
		}

		ResourceDownloadManager dlMgr = SingletonMonoBehaviour<GameMain>.Instance.mDLManager;
		foreach (ResourceDownloadManager.KIND kind in Enum.GetValues(typeof(ResourceDownloadManager.KIND)))
		{
			string fileName = dlMgr.GetAssetBundleDictionaryFileName(kind);
			if (string.IsNullOrEmpty(fileName))
			{
				//マスタ管理外のファイルのため
				continue;
			}

			JALTAROBinaryReader stream = dlMgr.GetDownloadFileReadStream(fileName);
			if (stream == null)
			{
				//DL済み辞書がなかった。
				continue;
			}

			//ファイルリスト本体
			{
				//カウント取得
				int count = stream.ReadInt();
				// The file holds an int count followed by that many AssetBundleInfo records; each
				// Deserialize must consume exactly one record so the next starts at the right
				// offset.
				for (int i = 0; i < count; i++)
				{
					//名前関連格納構造体作成
					AssetBundleInfo abInfo = new AssetBundleInfo();

					//内部データ読み込み
					abInfo.Deserialize(stream);

					//実際にリストに追加
					ABInfoList.AddABInfoData(abInfo);
				}
			}
		}
	}

	//------------------------------------------------------------
	// 画像
	//------------------------------------------------------------
	// 名前指定でロード
	public static ResImage LoadImage(string key)
	{
		Res.ImageDictInfo imageDictInfo;
		// An unknown key returns null without touching the cache.
		if (!Res.ResImageDict.TryGetValue(key, out imageDictInfo))
		{
			return null;
		}

		return LoadImage(imageDictInfo.path, imageDictInfo.abName, imageDictInfo.preLoad);
	}

	// ファイル名指定でロード
	public static ResImage LoadImage(string fileName, string bundleName, bool preload)
	{
		//リソース情報クラスの確保
		ResImage res;
		//既に空間を確保してあるかどうか
		if (!ImageDict.TryGetValue(fileName, out res))
		{
			//資源の枠組みを確保
			res = new ResImage(fileName);


			ResourceDLUtils.dbg1(fileName);

			ResMngLog("LoadImage 2");

			//プレロード資源かどうかの記録
			res.Preload = preload;
			//ロードステートの記録
			res.LoadState = ResourceInstance.LOADSTATE.LOADING;
			// LoadResourceFromAssetBundle prefixes 'Assets/Resources/', so a path 'ui/atlas' is
			// looked up in the bundle as 'Assets/Resources/ui/atlas.prefab'.
			string pf = fileName + ".prefab";

			// A bundle name takes effect only while GameMain.USE_RESOURCEDL is on; otherwise the
			// atlas comes from the in-app Resources copy.
			if (bundleName.Length > 0 && GameMain.USE_RESOURCEDL)
			{
				ResMngLog("LoadImage 3");
				GameObject go = LoadResourceFromAssetBundle<GameObject>(pf, bundleName);
				ResMngLog("LoadImage 4A");
				if (go != null)
				{
					ResMngLog("LoadImage 5A");
					// The cloned GameObject is kept in mPrefab so that unloading can destroy it;
					// the atlas is only a component on it.
					res.Atlas = go.GetComponent<UIAtlas>();
					res.mPrefab = go;
				}
			}
			else
			{
				res.Atlas = CreateAtlasFromPrefab(fileName, res);
			}

			// DONE is set even on failure, but a failed entry is then discarded without being
			// registered, so a later call tries the load again.
			res.LoadState = ResourceInstance.LOADSTATE.DONE;
			//ロードされなかった場合は登録をキャンセル
			ResMngLog("LoadImage 6");
			if (res.Atlas == null)
			{
				ResMngLog("LoadImage 7");
				res = null;
			}
			else
			{
				ResMngLog("LoadImage 8");
				// Only successful loads are cached, keyed by path, which is the key GetResImage
				// and the unload methods use.
				ImageDict.Add(fileName, res);
			}
		}
		// A cached entry is returned as is, even when an async load for it has not finished.
		return res;
	}

	//名前指定でロード
	public static ResImage LoadImageAsync(string key, bool waitAllLoad=false)
	{
		Res.ImageDictInfo imageDictInfo;
		if (!Res.ResImageDict.TryGetValue(key, out imageDictInfo))
		{
			return null;
		}

		// The entry is registered at once with no atlas, and ResourceASyncLoader fills it later. A
		// second call for the same path returns this pending entry instead of queuing another
		// load, so callers must wait for the loader before using the atlas.
		string fileName = imageDictInfo.path;
		//リソース情報クラスの確保
		ResImage res;
		//既に空間を確保してあるかどうか
		if (!ImageDict.TryGetValue(fileName, out res))
		{
			//資源の枠組みを確保
			res = new ResImage(fileName);

			//プリロード資源かどうかの記録
			res.Preload = imageDictInfo.preLoad;

			ResourceASyncLoader.RequestAsyncLoad(key, imageDictInfo, res, waitAllLoad);
			ImageDict.Add(fileName, res);
		}
		return res;
	}

	// 即時ロードをしない場合に、アトラスの参照を取得したい場合に利用する
	public static ResImage GetResImage(string fileName, bool isCreate = false)
	{
		ResImage res = null;
		if (!ImageDict.TryGetValue(fileName, out res))
		{
			// With isCreate, an empty placeholder is registered whose Preload comes from the first
			// Res entry with the same path; no load is started. Without isCreate, a miss returns
			// null.
			if (isCreate)
			{
				res = new ResImage(fileName);
				// A linear scan is needed because Res.ResImageDict is keyed by resource key, not
				// by path.
				foreach (Res.ImageDictInfo inf in Res.ResImageDict.Values)
				{
					if (inf.path == fileName)
					{
						res.Preload =inf.preLoad;
						break;
					}
				}
				ImageDict.Add(fileName, res);
			}
		}
		return res;
	}

	//名前指定でアンロード
	public static void UnloadImage(string key, bool aForce = false)
	{
		// Resolving through the Res table means the preload flag comes from master data, not from
		// the cached instance.
		Res.ImageDictInfo imageDictInfo;
		if (!Res.ResImageDict.TryGetValue(key, out imageDictInfo))
		{
			return;
		}

		_UnloadImage(imageDictInfo.path, imageDictInfo.preLoad, aForce);
	}

	//インスタンスを指定してアンロード
	public static void UnloadImage(ResImage aRes, bool aForce=false)
	{
		// Uses the instance's own Name and Preload, so it works for entries reached by path, as in
		// UnloadResourceByAssetBundleName.
		_UnloadImage(aRes.Name, aRes.Preload, aForce);
	}

	// アンロード処理
	private static void _UnloadImage(string aFile, bool aPreload, bool aForce)
	{
		//プリロード指定されていてかつ個別開放でないならアンロードしない
		if (aPreload && aForce == false)
		{
			// A preloaded atlas stays unless aForce is set; a path that was never cached falls
			// through the lookup below and nothing happens.
			return;
		}

		//指定した情報を持つものを捕捉
		ResImage res;
		// The entry is removed before its clone is destroyed, so the next LoadImage for this path
		// builds a fresh one, while anyone still holding the old ResImage sees Atlas become null.
		if (ImageDict.TryGetValue(aFile, out res))
		{
			ImageDict.Remove(aFile);
			if (res.mPrefab != null)
			{
				GameMain.SafeDestroy(res.mPrefab);
				res.mPrefab = null;
			}
			res.Atlas = null;
		}
	}

	public static void UnloadImageAll(bool aForceAll = false)
	{
		//個別にアンロード
		Dictionary<string, ResImage> _newImageDict = new Dictionary<string, ResImage>();
		// Survivors are copied into a new dictionary instead of being removed during enumeration,
		// which Dictionary does not allow.
		foreach (KeyValuePair<string, ResImage> pair in ImageDict)
		{
			// Without aForceAll, preloaded entries are carried over untouched and keep their
			// atlas.
			if (aForceAll == false && pair.Value.Preload)
			{
				//プリロードステータスがあったら残す
				_newImageDict.Add(pair.Key, pair.Value);
				continue;
			}
			if (pair.Value.mPrefab != null)
			{
				GameMain.SafeDestroy(pair.Value.mPrefab);
				pair.Value.mPrefab = null;
			}
			pair.Value.Atlas = null;
		}

		//テーブルをクリア
		ImageDict.Clear();
		// Replacing the field leaves only the carried-over preloaded entries cached.
		ImageDict = _newImageDict;
	}

	// キーからロードが可能かを判定
	public static bool EnableLoadImage (string key)
	{
		Res.ImageDictInfo imageDictInfo;
		if (!Res.ResImageDict.TryGetValue(key, out imageDictInfo))
		{
			return false;
		}

		// In-app assets (empty bundle name, or downloads switched off) are always loadable. A
		// bundled asset needs the file list of its download kind to pass its hash check and
		// '<abName>.unity3d' to pass the integrity check.
		if (imageDictInfo.abName.Length > 0 && GameMain.USE_RESOURCEDL)
		{
			ResourceDownloadManager dlMgr = SingletonMonoBehaviour<GameMain>.Instance.mDLManager;
			// The download kind is taken from the bundle name and selects the file list checked
			// below.
			ResourceDownloadManager.KIND kind = ResourceDownloadManager.getKindWithFileName(imageDictInfo.abName);
			//ファイルリストのチェック
			if (dlMgr.DLFilelistHashCheck(kind) == false)
			{
				return false;
			}
			bool result = dlMgr.CheckDLFileIntegrity(kind, imageDictInfo.abName + ".unity3d", false);
			return result;
		}
		
		return true;
	}

	// キーからアセットバンドル名を取得
	public static string GetAssetBundleNameByImageKey(string key)
	{
		// An empty result means the key is unknown or the image ships in the app.
		string abName = string.Empty;
		Res.ImageDictInfo imageDictInfo;
		if (Res.ResImageDict.TryGetValue(key, out imageDictInfo))
		{
			abName = imageDictInfo.abName;
		}
		return abName;
	}

	// PrefabからImageClass化する処理
	private static UIAtlas CreateAtlasFromPrefab(string fileName, ResImage res)
	{
		ResMngLog("CreateAtlasFromPrefab:start " + fileName);

		// The Resources prefab is cloned, so destroying mPrefab at unload leaves the loaded
		// original alone; mPrefab is set on the caller's entry because that is what the unload
		// methods destroy.
		GameObject original = Resources.Load(fileName, typeof(GameObject)) as GameObject;
		//引数指定はできないが本体に影響しないので問題ないはず
		var _newObj = UnityEngine.Object.Instantiate(original) as GameObject;
		res.mPrefab = _newObj;
		// A clone without a UIAtlas gives null, and LoadImage then discards the entry.
		var atlas = _newObj.GetComponent<UIAtlas>();

		ResMngLog("CreateAtlasFromPrefab:end");
		return atlas;
	}

	// PrefabからAtlasClass化する処理
	// 画面遷移先でロードしきるようなケースに利用
	private static UIAtlas CreateAtlasFromPrefabWithInstantinate(string fileName)
	{
		GameObject original = Resources.Load(fileName, typeof(GameObject)) as GameObject;
		//引数指定はできないが本体に影響しないので問題ないはず
		var Obj = GameObject.Instantiate(original) as GameObject;
		// Slashes become underscores, so 'ui/common' names the clone 'ui_common'. The clone is not
		// attached to any ResImage, so no unload method here destroys it.
		Obj.name = fileName.Replace('/', '_');
		var atlas = Obj.GetComponent<UIAtlas>();
		return atlas;
	}

	//------------------------------------------------------------
	// SsAnimation
	//------------------------------------------------------------
	public static ResSsAnimation LoadSsAnimation(string key)
	{
		Res.SsAnimDictInfo ssAnimDictInfo;
		if (!Res.ResSsAnimationDict.TryGetValue(key, out ssAnimDictInfo))
		{
			return null;
		}

		// SsAnimations share the image pattern: the key resolves to path, bundle name and preload
		// flag, which the path overload caches under the path.
		return LoadSsAnimation(ssAnimDictInfo.path, ssAnimDictInfo.abName, ssAnimDictInfo.preLoad);
	}

	// ロード用
	public static ResSsAnimation LoadSsAnimation(string fileName, string bundleName, bool preload)
	{
		//リソース情報クラスの確保
		ResSsAnimation resSsAnimation = null;
		//既に空間を確保してあるかどうか
		if (!SsAnimationDict.TryGetValue(fileName, out resSsAnimation))
		{
			//資源の枠組みを確保
			resSsAnimation = new ResSsAnimation(fileName);

			//プレロード資源かどうかの記録
			resSsAnimation.Preload = preload;
			//ロードステートの記録
			resSsAnimation.LoadState = ResourceInstance.LOADSTATE.LOADING;
			// The '.asset' suffix matches the bundle layout; UnloadResourceByAssetBundleName
			// strips the same suffix to find the cache key.
			string pf = fileName + ".asset";
			if (bundleName.Length>0 && GameMain.USE_RESOURCEDL)
			{
				//AssetBundleからのロード処理
				ResMngLog("LoadSsAnimation::Load from AssetBundle " + fileName);
				// Only animations cloned from a bundle go through CheckSsAnimeMatShaderLink below;
				// the in-app branch leaves the materials as loaded.
				resSsAnimation.SsAnime = LoadResourceFromAssetBundle<SsAnimation>(pf, bundleName);

				//テクスチャのマテリアルを弄る
				if (resSsAnimation.SsAnime != null) CheckSsAnimeMatShaderLink(resSsAnimation);
			}
			else
			{
				//アプリ内からのロード処理
				ResMngLog("LoadSsAnimation::Load inApp " + fileName);
				var go = Resources.Load(fileName, typeof(SsAnimation)) as SsAnimation;
				// The Resources asset is cloned, so destroying SsAnime at unload does not touch
				// the shared original. A missing asset gives null, and the entry is then not
				// cached.
				resSsAnimation.SsAnime = (go != null) ? Instantiate(go) as SsAnimation : null;
			}

			resSsAnimation.LoadState = ResourceInstance.LOADSTATE.DONE;
			//ロードされなかった場合は登録をキャンセル
			if (resSsAnimation.SsAnime == null)
			{
				resSsAnimation = null;
			}
			else
			{
				SsAnimationDict.Add(fileName, resSsAnimation);
			}
		}
		return resSsAnimation;
	}

	// ロードしたSSAnimationの使用されているシェーダーの変更
	public static Dictionary<string, Shader> ssAnimeMatShaderLink = new Dictionary<string, Shader>();
	/// <summary>
	/// For every material of every image in the animation, the first material seen with a given
	/// name gets its shader replaced by Shader.Find on the same shader name, and the result is
	/// stored in ssAnimeMatShaderLink. Later materials with that name reuse the stored shader
	/// without another Find. Because the cache key is the material name, distinct materials sharing
	/// a name share one shader.
	/// </summary>
	public static void CheckSsAnimeMatShaderLink(ResSsAnimation _resSsAnime)
	{
		foreach (SsImageFile ssAnimeMatSt in _resSsAnime.SsAnime.ImageList)
		{
			if (ssAnimeMatSt == null)
			{
				continue;
			}
			foreach (Material mat in ssAnimeMatSt.materials)
			{
				if (mat == null)
				{
					continue;
				}
				Shader shader;
				if (!ssAnimeMatShaderLink.TryGetValue(mat.name, out shader))
				{
					mat.shader = Shader.Find(mat.shader.name);
					ssAnimeMatShaderLink[mat.name] = mat.shader;
				}
				else
				{
					mat.shader = shader;
				}
			}
		}
	}

	//名前指定でロード
	public static ResSsAnimation LoadSsAnimationAsync(string key, bool waitAllLoad=false)
	{
		Res.SsAnimDictInfo ssAnimDictInfo;
		if (!Res.ResSsAnimationDict.TryGetValue(key, out ssAnimDictInfo))
		{
			return null;
		}

		// Keyed by path like the synchronous load, so a later LoadSsAnimation for the same key
		// returns this pending entry instead of loading it again.
		string fileName = ssAnimDictInfo.path;
		//リソース情報クラスの確保
		ResSsAnimation resSsAnimation = null;
		//既に空間を確保してあるかどうか
		if (!SsAnimationDict.TryGetValue(fileName, out resSsAnimation))
		{
			//資源の枠組みを確保
			resSsAnimation = new ResSsAnimation(fileName);

			//プリロード資源かどうかの記録
			resSsAnimation.Preload = ssAnimDictInfo.preLoad;

			ResourceASyncLoader.RequestAsyncLoad(key, ssAnimDictInfo, resSsAnimation, waitAllLoad);

			// ロードステートの記録はロード完了まで保留
			// マスターデータを元に構築される
			SsAnimationDict.Add(fileName, resSsAnimation);
		}
		return resSsAnimation;
	}

	// 即時ロードをしない場合に、イメージの参照を取得したい場合に利用する
	public static ResSsAnimation GetResSsAnimation(string fileName, bool isCreate = false)
	{
		ResSsAnimation res = null;
		if (!SsAnimationDict.TryGetValue(fileName, out res))
		{
			// With isCreate, a bare placeholder is registered whose Preload comes from the first
			// Res entry with the same path; no load is started.
			if (isCreate)
			{
				res = new ResSsAnimation(fileName);
				foreach (Res.SsAnimDictInfo inf in Res.ResSsAnimationDict.Values)
				{
					if (inf.path == fileName)
					{
						res.Preload = inf.preLoad;
						break;
					}
				}
				SsAnimationDict.Add(fileName, res);
			}
		}
		return res;
	}

	public static string GetFilename(string a_name)
	{
		string _name = a_name;
		// Keeps only the text after the last '/', so 'a/b/c' gives 'c'. A name without a slash is
		// returned unchanged, and backslashes are not treated as separators.
		if (_name.Contains("/"))
		{
			_name = _name.Substring(_name.LastIndexOf('/') + 1);
		}

		return _name;
	}

	//名前指定でアンロード
	public static void UnloadSsAnimation(string key, bool aForce = false)
	{
		Res.SsAnimDictInfo ssAnimDictInfo;
		if (!Res.ResSsAnimationDict.TryGetValue(key, out ssAnimDictInfo))
		{
			return;
		}

		_UnloadSsAnimation(ssAnimDictInfo.path, ssAnimDictInfo.preLoad, aForce);
	}

	//インスタンスを指定してアンロード
	public static void UnloadSsAnimation(ResSsAnimation aRes, bool aForce = false)
	{
		// Uses the instance's own Name and Preload, so a preloaded instance stays unless aForce is
		// set.
		_UnloadSsAnimation(aRes.Name, aRes.Preload, aForce);
	}

	// アンロード処理
	private static void _UnloadSsAnimation(string aFile, bool aPreLoad, bool aForce)
	{
		//プリロード指定されていてかつ個別開放でないならアンロードしない
		if (aPreLoad && aForce == false)
		{
			return;
		}

		//指定した情報を持つものを捕捉
		ResSsAnimation res;
		// Removes the entry and destroys its cloned SsAnime; ssAnimeMatShaderLink is not touched,
		// so shaders found for this animation stay cached.
		if (SsAnimationDict.TryGetValue(aFile, out res))
		{
			SsAnimationDict.Remove(aFile);
			GameMain.SafeDestroy(res.SsAnime);
			res.SsAnime = null;
		}
	}

	public static void UnloadSsAnimationAll(bool aForceAll = false)
	{
		//個別にアンロード
		Dictionary<string, ResSsAnimation> _newSsAnimationDict = new Dictionary<string, ResSsAnimation>();
		// Works like UnloadImageAll: preloaded entries are carried over unless aForceAll is set,
		// and all the others have their clone destroyed.
		foreach (KeyValuePair<string, ResSsAnimation> pair in SsAnimationDict)
		{
			if (aForceAll == false && pair.Value.Preload)
			{
				//プレロードステータスがあったら残す
				_newSsAnimationDict.Add(pair.Key, pair.Value);
				continue;
			}
			GameMain.SafeDestroy(pair.Value.SsAnime);
			pair.Value.SsAnime = null;
		}

		//テーブルをクリア
		SsAnimationDict.Clear();

		// アセットバンドルロード時に作成されたSsAnimeMatLink情報をリセットする
		ssAnimeMatShaderLink.Clear();

		//プリロード指定されていないものを残したテーブルで置き換え
		SsAnimationDict = _newSsAnimationDict;

		// アセットバンドルロード時に作成されたSsAnimeMatLink情報をリセットした分、情報を再び再構築
		foreach (ResSsAnimation res in SsAnimationDict.Values)
		{
			// The shader cache was cleared above, so it is rebuilt from the surviving animations;
			// entries whose SsAnime is null are skipped.
			if (res.SsAnime != null) CheckSsAnimeMatShaderLink(res);
		}
	}

 	// キーからアセットバンドル名を取得
	public static string GetAssetBundleNameBySsAnimationKey(string key)
	{
		string abName = string.Empty;
		Res.SsAnimDictInfo ssAnimDictInfo;
		if (Res.ResSsAnimationDict.TryGetValue(key, out ssAnimDictInfo))
		{
			abName = ssAnimDictInfo.abName;
		}
		return abName;
	}

	//------------------------------------------------------------
	// Live2D
	//------------------------------------------------------------
	// キー指定でロード
	public static ResLive2DAnimation LoadLive2DAnimation(string key)
	{
		Res.Live2DAnimDictInfo live2dAnimDictInfo;
		if (!Res.ResLive2DAnimationDict.TryGetValue(key, out live2dAnimDictInfo))
		{
			return null;
		}

		// Live2D has no preload flag; only the protect list keeps a model cached.
		return LoadLive2DAnimation(live2dAnimDictInfo.path, live2dAnimDictInfo.abName);
	}

	// ファイル名指定でロード
	public static ResLive2DAnimation LoadLive2DAnimation(string fileName, string bundleName)
	{
		//リソース情報クラスの確保
		ResLive2DAnimation resLive2DAnimation;
		//既に空間を確保してあるかどうか
		if (!Live2DAnimationDict.TryGetValue(fileName, out resLive2DAnimation))
		{
			// The whole model is packed into a single '<path>.bytes' file, which holds model.json
			// and every file it refers to.
			string pf = fileName + ".bytes";
			TextAsset textAsset = null;

			//資源の枠組みを確保
			resLive2DAnimation = new ResLive2DAnimation(fileName);
			//ロードステートの記録
			resLive2DAnimation.LoadState = ResourceInstance.LOADSTATE.LOADING;
			// Maps each packed entry name to its bytes; model.json and the names it lists are
			// resolved against this map below.
			Dictionary<string, byte[]> binList = new Dictionary<string, byte[]>();

			JALTAROBinaryReader bis = null;
			bool isUseAssetBundle = false;
			// The in-app branch reads the packed file through JALTAROResourceBinaryReader, and the
			// bundle branch reads the cloned TextAsset's bytes from memory. On a failed bundle
			// load the method returns before anything is cached.
			if (bundleName.Length == 0 || !GameMain.USE_RESOURCEDL)
			{
				//アプリ内からのロード処理
				ResMngLog("LoadLive2DAnimation::Load inApp " + fileName);
				bis = new JALTAROResourceBinaryReader(fileName);
			}
			else
			{
				//AssetBundleからのロード処理
				ResMngLog("LoadLive2DAnimation::Load from AssetBundle " + fileName);
				isUseAssetBundle = true;
				//モデルバンドルデータロード
				textAsset = LoadResourceFromAssetBundle<TextAsset>(pf, bundleName);
				// textAsset is null if the bundle load failed, and then no model is returned.
				if (textAsset == null) { return null; }
				bis = new JALTAROMemoryBinaryReader(textAsset.bytes);
			}

			//バンドルファイルを開く
			if (true)
			{
				//テーブル数を取得
				int items = bis.ReadInt();
				// Layout: an int count, then for each entry a name read by ReadUTF, an int size
				// and that many raw bytes. For example, count 2 followed by ('model.json', 120,
				// ...) and ('a.moc', 4000, ...) gives two map entries. For a duplicate name the
				// first copy is kept, but the later bytes are still read so the stream stays
				// aligned.
				for (int i = 0; i < items; i++)
				{
					//名前を取得
					string name = bis.ReadUTF();
					//データサイズを取得
					int size = bis.ReadInt();
					//名前に対するデータ領域を確保
					byte[] data = new byte[size];
					bis.ReadRaw(data, 0, size);
					if (binList.ContainsKey(name) == false)
					{
						//名前をキーに登録
						binList.Add(name, data);
					}
				}
			}

			// The reader can close here because every entry has been copied into its own array in
			// binList.
			bis.Close();   // read

			if (textAsset != null)
			{
				// The TextAsset clone from the bundle is no longer needed once its entries have
				// been read out.
				GameMain.SafeDestroy(textAsset);
			}

			//model.jsonのparsing
			byte[] pData;
			// Only a 'model.json' entry yields ModelSetting; if it stays null, the model is
			// discarded below without being cached.
			if (binList.TryGetValue("model.json", out pData))
			{
				resLive2DAnimation.ModelSetting = new ModelSettingJson(pData);
			}
			//model.jsonのパース失敗
			if (resLive2DAnimation.ModelSetting == null)
			{
				resLive2DAnimation = null;
			}
			//成功
			else
			{
				// BasePath is the directory of fileName, so 'live2d/chara/model.json' gives
				// 'live2d/chara'; texture paths are built from it below.
				resLive2DAnimation.BasePath = System.IO.Path.GetDirectoryName(fileName);

				// 各に変換したデータをセットしていく
				// moc
				var mocName = resLive2DAnimation.ModelSetting.GetModelFile();
				// The moc, physics, motion, expression and pose data are each looked up by the
				// file name model.json gives; a name missing from binList just leaves that field
				// unset.
				if (binList.TryGetValue(mocName, out pData))
				{
					resLive2DAnimation.ModelData = pData;
				}

				// physics
				var physicsName = resLive2DAnimation.ModelSetting.GetPhysicsFile();
				if (physicsName != null)
				{
					if (binList.TryGetValue(physicsName, out pData))
					{
						resLive2DAnimation.PhysicsData = pData;
					}
				}

				//モーション
				string[] motionGroupNames = resLive2DAnimation.ModelSetting.GetMotionGroupNames();
				//モーションが存在する場合
				if (motionGroupNames != null)
				{
					// Only the first motion group is read, so motionGroupNames[0] requires at
					// least one group whenever model.json lists groups at all.
					resLive2DAnimation.MotionDataDict = new Dictionary<string, byte[]>();
					//通常のIDの先頭だけで取得するが、動作には無関係なので0だけで問題ない
					for (int j = 0; j < resLive2DAnimation.ModelSetting.GetMotionNum(motionGroupNames[0]); j++)
					{
						var motionName = resLive2DAnimation.ModelSetting.GetMotionFile(motionGroupNames[0], j);
						if (binList.TryGetValue(motionName, out pData))
						{
							resLive2DAnimation.MotionDataDict.Add(resLive2DAnimation.ModelSetting.GetMotionFile(motionGroupNames[0], j), pData);
						}
					}
				}

				//表情ファイル
				if (resLive2DAnimation.ModelSetting.GetExpressionNum() > 0)
				{
					resLive2DAnimation.ExpressionDataDict = new Dictionary<string, byte[]>();
					//通常のIDとの整合はTM上無し、インデックスで直指し
					for (int j = 0; j < resLive2DAnimation.ModelSetting.GetExpressionNum(); j++)
					{
						var exKey = resLive2DAnimation.ModelSetting.GetExpressionFile(j);
						if (binList.TryGetValue(exKey, out pData))
						{
							resLive2DAnimation.ExpressionDataDict.Add(resLive2DAnimation.ModelSetting.GetExpressionFile(j), pData);
						}
					}
				}

				//テクスチャ
				if (resLive2DAnimation.ModelSetting.GetTextureNum() > 0)
				{
					// One slot per texture listed in model.json; a texture that fails to load
					// leaves its slot null instead of failing the model.
					resLive2DAnimation.Textures = new Texture2D[resLive2DAnimation.ModelSetting.GetTextureNum()];
					for (int j = 0; j < resLive2DAnimation.Textures.Length; j++)
					{
						var texPath = resLive2DAnimation.BasePath + "/" + resLive2DAnimation.ModelSetting.GetTextureFile(j);
						if (!isUseAssetBundle)
						{
							var go = Resources.Load<Texture2D>(texPath);
							resLive2DAnimation.Textures[j] = (go != null) ? GameObject.Instantiate(go) as Texture2D : null;
						}
						else
						{
							pf = texPath + ".png";
							resLive2DAnimation.Textures[j] = LoadResourceFromAssetBundle<Texture2D>(pf, bundleName);
						}
					}
				}

				//ポーズファイルのロード
				string poseName = resLive2DAnimation.ModelSetting.GetPoseFile();
				if (poseName != null)
				{
					if (binList.TryGetValue(poseName, out pData))
					{
						resLive2DAnimation.Pose = live2d.framework.L2DPose.load(pData);
					}
				}

				// DONE is set, and the entry is cached, only on this success path.
				resLive2DAnimation.LoadState = ResourceInstance.LOADSTATE.DONE;
				Live2DAnimationDict.Add(fileName, resLive2DAnimation);
			}
		}
		return resLive2DAnimation;
	}

	public static ResLive2DAnimation LoadLive2DAnimationAsync(string key)
	{
		Res.Live2DAnimDictInfo live2dAnimDictInfo;
		if (!Res.ResLive2DAnimationDict.TryGetValue(key, out live2dAnimDictInfo))
		{
			return null;
		}

		// Live2D async loads always pass waitAllLoad false and record no preload flag; the pending
		// entry is cached at once, like the other kinds.
		string fileName = live2dAnimDictInfo.path;
		//リソース情報クラスの確保
		ResLive2DAnimation resLive2DAnimation;
		//既に空間を確保してあるかどうか
		if (!Live2DAnimationDict.TryGetValue(fileName, out resLive2DAnimation))
		{
			//資源の枠組みを確保
			resLive2DAnimation = new ResLive2DAnimation(fileName);

			//預かるみたいな感じに変更
			ResourceASyncLoader.RequestAsyncLoad(key, live2dAnimDictInfo, resLive2DAnimation, false);

			// ロードステートの記録はロード完了まで保留
			// マスターデータを元に構築される
			Live2DAnimationDict.Add(fileName, resLive2DAnimation);
		}
		return resLive2DAnimation;
	}

	// 即時ロードをしない場合に、アトラスの参照を取得したい場合に利用する
	public static ResLive2DAnimation GetResLive2DAnimation(string fileName, bool isCreate = false)
	{
		ResLive2DAnimation res = null;
		if (!Live2DAnimationDict.TryGetValue(fileName, out res))
		{
			// Unlike the other kinds, the placeholder takes nothing from master data.
			if (isCreate)
			{
				res = new ResLive2DAnimation(fileName);
				Live2DAnimationDict.Add(fileName, res);
			}
		}
		return res;
	}

	//名前指定でアンロード
	public static void UnloadLive2DAnimation(string key, bool aForce = false)
	{
		Res.Live2DAnimDictInfo live2dAnimDictInfo;
		if (!Res.ResLive2DAnimationDict.TryGetValue(key, out live2dAnimDictInfo))
		{
			return;
		}

		_UnloadLive2DAnimation(live2dAnimDictInfo.path, aForce);
	}

	//インスタンスを指定してアンロード
	public static void UnloadLive2DAnimation(ResLive2DAnimation aRes, bool aForce = false)
	{
		_UnloadLive2DAnimation(aRes.Name, aForce);
	}

	// アンロード処理
	private static void _UnloadLive2DAnimation(string aFile, bool aForce)
	{
		//プロテクトリスト内にあって強制アンロードでないなら解放しない
		if (Live2DAnimationProtectList.Contains(aFile))
		{
			if (aForce == false)
			{
				return;
			}

			ResMngLog("UnloadLive2DAnimation :: force unload " + aFile);
			// A forced unload also removes the path from the protect list, so a model loaded again
			// must be protected again.
			Live2DAnimationProtectList.Remove(aFile);
		}

		//指定した情報を持つものを捕捉
		ResLive2DAnimation res;
		if (Live2DAnimationDict.TryGetValue(aFile, out res))
		{
			// Fields are cleared on the removed instance itself, so anyone still holding it sees
			// an empty model rather than stale data.
			Live2DAnimationDict.Remove(aFile);
			res.ModelSetting = null;
			res.ModelData = null;
			res.PhysicsData = null;
			// The constructor creates the model data dictionaries and an empty texture array, so
			// an entry made by isCreate or not yet filled by the background loader is cleared too.
			res.MotionDataDict.Clear();
			res.ExpressionDataDict.Clear();
			for (int i = 0; i < res.Textures.Length; i++)
			{
				res.Textures[i] = null;
			}
			res.Pose = null;
		}
	}

	public static void UnloadLive2DAnimationAll(bool aForceAll = false)
	{
		//個別にアンロード
		var _newLive2DAnimationDict = new Dictionary<string, ResLive2DAnimation>();
		// Protected paths survive unless aForceAll is set. Unlike _UnloadLive2DAnimation, a forced
		// pass here leaves the protect list itself untouched.
		foreach (KeyValuePair<string, ResLive2DAnimation> pair in Live2DAnimationDict)
		{
			//プロテクトリストにある物のうち、アンロードを強制されていない物はアンロードしない
			if (aForceAll == false && Live2DAnimationProtectList.Contains(pair.Key))
			{
				_newLive2DAnimationDict.Add(pair.Key, pair.Value);
				continue;
			}
			pair.Value.ModelSetting = null;
			pair.Value.ModelData = null;
			pair.Value.PhysicsData = null;
			pair.Value.MotionDataDict.Clear();
			pair.Value.ExpressionDataDict.Clear();
			for (int i = 0; i < pair.Value.Textures.Length; i++)
			{
				pair.Value.Textures[i] = null;
			}
			pair.Value.Pose = null;
		}

		//テーブルをクリア
		Live2DAnimationDict.Clear();
		Live2DAnimationDict = _newLive2DAnimationDict;
	}

	// キーからアセットバンドル名を取得
	public static string GetAssetBundleNameByLive2DAnimationKey(string key)
	{
		string abName = string.Empty;
		Res.Live2DAnimDictInfo live2dAnimDictInfo;
		if (Res.ResLive2DAnimationDict.TryGetValue(key, out live2dAnimDictInfo))
		{
			abName = live2dAnimDictInfo.abName;
		}
		return abName;
	}

	// 明示的に開放を行わないようリストに登録
	public static void ProtectLive2DAnimation(string key, bool protect = true)
	{
		ResMngLog("ProtectLive2DAnimation start :: key = " + key + ", protect = " + protect);

		Res.Live2DAnimDictInfo live2dAnimDictInfo;
		if (!Res.ResLive2DAnimationDict.TryGetValue(key, out live2dAnimDictInfo))
		{
			return;
		}

		// The list stores the resolved path, so keys that share a path share one protection; an
		// unknown key changes nothing.
		string fileName = live2dAnimDictInfo.path;
		// Adding skips duplicates and removing skips absent paths, so calling either way
		// repeatedly has the same effect as once.
		if (protect == true)
		{
			if (Live2DAnimationProtectList.Contains(fileName) == false)
			{
				ResMngLog("ProtectLive2DAnimation :: protected " + key);
				Live2DAnimationProtectList.Add(fileName);
			}
		}
		else
		{
			if (Live2DAnimationProtectList.Contains(fileName))
			{
				ResMngLog("ProtectLive2DAnimation :: not protect " + key);
				Live2DAnimationProtectList.Remove(fileName);
			}
		}
	}

	// 登録されているかを判定
	public static bool IsProtectedLive2DAnimation(string key)
	{
		Res.Live2DAnimDictInfo live2dAnimDictInfo;
		if (!Res.ResLive2DAnimationDict.TryGetValue(key, out live2dAnimDictInfo))
		{
			return false;
		}

		// Checked by path, so a key is reported protected even if its model is not currently
		// cached.
		string fileName = live2dAnimDictInfo.path;
		if (Live2DAnimationProtectList.Contains(fileName) == false)
		{
			return false;
		}
		return true;
	}

	//------------------------------------------------------------
	// Sound
	//------------------------------------------------------------
	// キーで呼び出しの場合
	public static ResSound LoadSound(string key, bool isStream)
	{
		Res.SoundDictInfo soundDictInfo;
		if (!Res.ResSoundDict.TryGetValue(key, out soundDictInfo))
		{
			return null;
		}

		// Forwards the resolved path together with its table entry, which supplies the bundle name
		// and loop points.
		return LoadSound(soundDictInfo.path, soundDictInfo);
	}

	// 従来音源ロード処理による呼び出しの場合
	public static ResSound LoadSound(string fileName, string bundleName)
	{
		// Finds the table entry by path with a linear scan; a path that is not in Res.ResSoundDict
		// returns null, and the entry's own abName decides where the clip is loaded from.
		Res.SoundDictInfo foundDictInfo = null;
		foreach (Res.SoundDictInfo inf in Res.ResSoundDict.Values)
		{
			if (inf.path == fileName)
			{
				foundDictInfo = inf;
				break;
			}
		}
		if (foundDictInfo == null)
		{
			return null;
		}

		return LoadSound(foundDictInfo.path, foundDictInfo);
	}

	public static ResSound LoadSound(string fileName, Res.SoundDictInfo dictInfo)
	{
		//リソース情報クラスの確保
		ResSound resSound;
		//既に空間を確保してあるかどうか
		if (!SoundDict.TryGetValue(fileName, out resSound))
		{
			//資源の枠組みを確保
			resSound = new ResSound(fileName);
			// Loop points are copied from master data before loading, so they are set even when
			// the clip fails.
			resSound.mLoopStart = dictInfo.loopStart;
			resSound.mLoopEnd = dictInfo.loopEnd;
			//ロードステートの記録
			resSound.LoadState = ResourceInstance.LOADSTATE.LOADING;
			string pf = fileName + ".mp3";

			//ロード処理

			//アセットバンドルが存在すれば、アセットバンドルからロードする

			string abName = dictInfo.abName;
			// The bundle branch is used only for a non-empty bundle name while
			// GameMain.USE_RESOURCEDL is on; the clip is looked up as '<path>.mp3'.
			if (abName.Length > 0 && GameMain.USE_RESOURCEDL)
			{
				ResMngLog("LoadSound from AssetBundle : " + fileName);
				resSound.mAudioClip = LoadResourceFromAssetBundle<AudioClip>(pf, abName);
			}
			else
			{
				//アプリ内リソースからロード
				var go = Resources.Load(fileName) as AudioClip;
				// The Resources clip is cloned so that destroying mAudioClip at unload leaves the
				// shared original alone.
				resSound.mAudioClip = (go != null) ? Instantiate(go) as AudioClip : null;
			}
			// Unlike images and animations, a failed sound is still cached with a null clip, so
			// later calls return that same empty entry instead of retrying; HasSound reports it as
			// not loaded.
			resSound.LoadState = ResourceInstance.LOADSTATE.DONE;
			//登録中にゲーム終了が来た場合に問題出るかも？
			if (resSound.mAudioClip == null)
			{
				ResMngLog("LoadSound return null : " + fileName);
			}
			else
			{
				ResMngLog("LoadSound : " + fileName);
			}

			// ロードに失敗していたとしても、登録自体は行う
			SoundDict.Add(fileName, resSound);
		}
		return resSound;
	}

	//キーによるAsync読み出し
	public static ResSound LoadSoundAsync(string key)
	{
		Res.SoundDictInfo soundDictInfo;
		if (!Res.ResSoundDict.TryGetValue(key, out soundDictInfo))
		{
			return null;
		}

		string fileName = soundDictInfo.path;
		//リソース情報クラスの確保
		ResSound resSound;
		//既に空間を確保してあるかどうか
		if (!SoundDict.TryGetValue(fileName, out resSound))
		{
			//資源の枠組みを確保
			resSound = new ResSound(fileName);
			resSound.mLoopStart = soundDictInfo.loopStart;
			resSound.mLoopEnd = soundDictInfo.loopEnd;

			// Sound async loads always pass waitAllLoad false; the entry carries only loop points
			// until the loader fills the clip.
			ResourceASyncLoader.RequestAsyncLoad(key, soundDictInfo, resSound, false);

			// ロードに失敗していたとしても、登録自体は行う
			SoundDict.Add(fileName, resSound);
		}
		return resSound;
	}

	// 即時ロードをしない場合に、イメージの参照を取得したい場合に利用する
	public static ResSound GetResSound(string fileName, bool isCreate = false)
	{
		ResSound res = null;
		if (!SoundDict.TryGetValue(fileName, out res))
		{
			if (isCreate)
			{
				// Loop points come from the first table entry with this path; with no match, the
				// placeholder keeps the values ResSound starts with.
				Res.SoundDictInfo foundDictInfo = null;
				foreach (Res.SoundDictInfo inf in Res.ResSoundDict.Values)
				{
					if (inf.path == fileName)
					{
						foundDictInfo = inf;
						break;
					}
				}

				res = new ResSound(fileName);
				if (foundDictInfo != null)
				{
					res.mLoopStart = foundDictInfo.loopStart;
					res.mLoopEnd = foundDictInfo.loopEnd;
				}

				SoundDict.Add(fileName, res);
			}
		}
		return res;
	}

	//キーによるロード確認
	public static bool HasSound(string key)
	{
		Res.SoundDictInfo soundDictInfo;
		if (!Res.ResSoundDict.TryGetValue(key, out soundDictInfo))
		{
			return false;
		}

		// Returns true only when the key's path is cached and its clip is non-null, so a pending
		// async load and a failed load both read as false.
		string fileName = soundDictInfo.path;
		ResSound resSound;
		//Dictionaryに、指定名称が登録されていたら
		if (SoundDict.TryGetValue(fileName, out resSound))
		{
			//resSound.mAudioClipがnullだとしても、resSound自体もnullではない場合がある

			//決め打ちのnull判定
			if (resSound.mAudioClip == null)
			{
				return false;
			}
			//ロードされた
			return true;
		}
		return false;
	}

	public static void RemoveSound(string key)
	{

	}

	//名前指定でアンロード
	public static void UnloadSound(string key)
	{
		Res.SoundDictInfo soundDictInfo;
		if (!Res.ResSoundDict.TryGetValue(key, out soundDictInfo))
		{
			return;
		}

		_UnloadSound(soundDictInfo.path);
	}

	//インスタンスを指定してアンロード
	public static void UnloadSound(ResSound aRes)
	{
		_UnloadSound(aRes.Name);
	}

	//アンロード処理
	private static void _UnloadSound(string aFile)
	{
		//指定した情報を持つものを捕捉
		ResSound res;
		// Sounds have no preload guard here, so any cached sound is released; preload selection is
		// done by the UnloadPreloadSounds and UnloadNotPreloadSounds loops, which choose keys by
		// the table flag.
		if (SoundDict.TryGetValue(aFile, out res))
		{
			SoundDict.Remove(aFile);
			GameMain.SafeDestroy(res.mAudioClip);
			res.mAudioClip = null;
		}
	}

	//全て解放
	public static void UnloadSoundAll()
	{
		//個別にアンロード
		foreach (ResSound res in SoundDict.Values)
		{
			// Every cached sound is destroyed, preloaded or not, and the table is then cleared
			// outright.
			GameMain.SafeDestroy(res.mAudioClip);
			res.mAudioClip = null;
		}
		//テーブルをクリア
		SoundDict.Clear();
	}

	//プリロード対象のサウンドをすべてロード
	public static void LoadPreloadSounds()
	{
		foreach (KeyValuePair<string, Res.SoundDictInfo> pair in Res.ResSoundDict)
		{
			if (pair.Value.preLoad == true)
			{
				// Each preload sound is loaded synchronously; a path already cached is returned
				// without reloading.
				LoadSound(pair.Key, false);
			}
		}
	}

	//プリロード対象のサウンドをすべてアンロード
	public static void UnloadPreloadSounds()
	{
		foreach (KeyValuePair<string, Res.SoundDictInfo> pair in Res.ResSoundDict)
		{
			if (pair.Value.preLoad == true)
			{
				UnloadSound(pair.Key);
			}
		}
	}

	//プリロード対象外のサウンドをすべてアンロード
	public static void UnloadNotPreloadSounds()
	{
		foreach (KeyValuePair<string, Res.SoundDictInfo> pair in Res.ResSoundDict)
		{
			if (pair.Value.preLoad == false)
			{
				// Keys are chosen by the master-data flag, so a cached sound whose table entry is
				// preloaded stays.
				UnloadSound(pair.Key);
			}
		}
	}

	// キーからアセットバンドル名を取得
	public static string GetAssetBundleNameBySoundKey(string key)
	{
		string abName = string.Empty;
		Res.SoundDictInfo soundDictInfo;
		if (Res.ResSoundDict.TryGetValue(key, out soundDictInfo))
		{
			abName = soundDictInfo.abName;
		}
		return abName;
	}

	/*
	 * AssetBundleロードの流れ
	 * 
	 * ResourceManager.LoadAssetBundleList()    - アセットバンドル情報リストのロード
	 * StupLoadingState.Step() → "LOAD_LIST" : - 初期起動時に呼ばれる
	 * 
	 * ResourceManager.LoadSceneResources()     - シーン遷移する間に必要なアセットをロード
	 * GameState.StateLoading.Setup()           - 指定した画面に必要なアセットセットロード時
	 * 
	 * ResourceManager.UnloadSceneResources()   - シーン遷移する間に不要になったアセットをアンロード
	 * GameState.StateLoading.Setup()           - 指定した画面から抜ける際、不要なアセットセットアンロード時
	 */

	#region ScriptableObject

	// ScriptableObjectアセットをロード
	public static  ResScriptableObject LoadScriptableObject(string key)
	{
		Res.ScriptableObjectDictInfo scriptableObjectDictInfo;
		if (!Res.ResScriptableObjectDict.TryGetValue(key, out scriptableObjectDictInfo))
		{
			return null;
		}

		// Mirrors LoadImage: the key resolves to path, bundle name and preload flag, and the path
		// overload caches successful loads under the path.
		return LoadScriptableObject(scriptableObjectDictInfo.path, scriptableObjectDictInfo.abName, scriptableObjectDictInfo.preLoad);
	}

	// ファイル名指定でロード
	public static ResScriptableObject LoadScriptableObject(string fileName, string bundleName, bool preload)
	{
		//リソース情報クラスの確保
		ResScriptableObject res;
		//既に空間を確保してあるかどうか
		if (!ScriptableObjectDict.TryGetValue(fileName, out res))
		{
			//資源の枠組みを確保
			res = new ResScriptableObject(fileName);


			ResourceDLUtils.dbg1(fileName);

			ResMngLog("LoadScriptableObject 2");

			//プレロード資源かどうかの記録
			res.Preload = preload;
			//ロードステートの記録
			res.LoadState = ResourceInstance.LOADSTATE.LOADING;
			// As with images, the bundle asset is the '<path>.prefab' GameObject, looked up under
			// 'Assets/Resources/'.
			string pf = fileName + ".prefab";

			if (bundleName.Length>0 && GameMain.USE_RESOURCEDL)
			{
				ResMngLog("LoadScriptableObject 3");
				GameObject go = LoadResourceFromAssetBundle<GameObject>(pf, bundleName);
				ResMngLog("LoadScriptableObject 4A");
				if (go != null)
				{
					ResMngLog("LoadScriptableObject 5A");
					// A bundle prefab without a ScriptableObjectContainer leaves Container null
					// and the entry is discarded, whereas the in-app branch adds a container when
					// one is missing.
					res.Container = go.GetComponent<ScriptableObjectContainer>();
					res.mPrefab = go;
				}
			}
			else
			{
				res.Container = CreateScriptableObjectFromPrefab(fileName, res);
			}

			// DONE is set even on failure, but only entries with a container are registered, so a
			// failed path is retried on the next call.
			res.LoadState = ResourceInstance.LOADSTATE.DONE;
			//ロードされなかった場合は登録をキャンセル
			ResMngLog("LoadScriptableObject 6");
			if (res.Container == null)
			{
				ResMngLog("LoadScriptableObject 7");
				res = null;
			}
			else
			{
				ResMngLog("LoadScriptableObject 8");
				ScriptableObjectDict.Add(fileName, res);
			}
		}
		return res;
	}

	// ScriptableObjectアセットをAsyncロード
	public static ResScriptableObject LoadScriptableObjectAsync(string key, bool waitAllLoad=false)
	{
		Res.ScriptableObjectDictInfo scriptableObjectDictInfo;
		if (!Res.ResScriptableObjectDict.TryGetValue(key, out scriptableObjectDictInfo))
		{
			return null;
		}

		string fileName = scriptableObjectDictInfo.path;
		//リソース情報クラスの確保
		ResScriptableObject res;
		//既に空間を確保してあるかどうか
		if (!ScriptableObjectDict.TryGetValue(fileName, out res))
		{
			//資源の枠組みを確保
			res = new ResScriptableObject(fileName);

			//プリロード資源かどうかの記録
			res.Preload = scriptableObjectDictInfo.preLoad;

			// The pending entry is registered straight away, so a repeat call returns it instead
			// of queuing another load.
			ResourceASyncLoader.RequestAsyncLoad(key, scriptableObjectDictInfo, res, waitAllLoad);
			ScriptableObjectDict.Add(fileName, res);
		}
		return res;
	}

	// 即時ロードをしない場合に、アトラスの参照を取得したい場合に利用する
	public static ResScriptableObject GetResScriptableObject(string fileName, bool isCreate = false)
	{
		ResScriptableObject res = null;
		if (!ScriptableObjectDict.TryGetValue(fileName, out res))
		{
			// With isCreate, a placeholder is registered whose Preload comes from the first Res
			// entry with this path; no load is started.
			if (isCreate)
			{
				res = new ResScriptableObject(fileName);
				foreach (Res.ScriptableObjectDictInfo inf in Res.ResScriptableObjectDict.Values)
				{
					if (inf.path == fileName)
					{
						res.Preload = inf.preLoad;
						break;
					}
				}
				ScriptableObjectDict.Add(fileName, res);
			}
		}
		return res;
	}
	//名前指定でアンロード
	public static void UnloadScriptableObject(string key)
	{
		Res.ScriptableObjectDictInfo scriptableObjectDictInfo;
		if (!Res.ResScriptableObjectDict.TryGetValue(key, out scriptableObjectDictInfo))
		{
			return;
		}

		_UnloadScriptableObject(scriptableObjectDictInfo.path);
	}

	//インスタンスを指定してアンロード
	public static void UnloadScriptableObject(ResScriptableObject aRes)
	{
		_UnloadScriptableObject(aRes.Name);
	}

	// アンロード処理
	private static void _UnloadScriptableObject(string aFile)
	{
		//指定した情報を持つものを捕捉
		ResScriptableObject res;
		// There is no preload check, so both UnloadScriptableObject overloads always release; only
		// UnloadScriptableObjectAll honours Preload.
		if (ScriptableObjectDict.TryGetValue(aFile, out res))
		{
			ScriptableObjectDict.Remove(aFile);
			if (res.mPrefab != null)
			{
				GameMain.SafeDestroy(res.mPrefab);
				res.mPrefab = null;
			}
			res.Container = null;
		}
	}

	public static void UnloadScriptableObjectAll(bool aForceAll = false)
	{
		//個別にアンロード
		Dictionary<string, ResScriptableObject> _newScriptableObjectDict = new Dictionary<string, ResScriptableObject>();
		foreach (KeyValuePair<string, ResScriptableObject> pair in ScriptableObjectDict)
		{
			// Without aForceAll, preloaded containers are carried into the replacement dictionary;
			// every other entry has its clone destroyed.
			if (aForceAll == false && pair.Value.Preload)
			{
				//プリロードステータスがあったら残す
				_newScriptableObjectDict.Add(pair.Key, pair.Value);
				continue;
			}
			if (pair.Value.mPrefab != null)
			{
				GameMain.SafeDestroy(pair.Value.mPrefab);
				pair.Value.mPrefab = null;
			}
			pair.Value.Container = null;
		}

		//テーブルをクリア
		ScriptableObjectDict.Clear();
		ScriptableObjectDict = _newScriptableObjectDict;
	}

	// キーからロードが可能かを判定
	public static bool EnableLoadScriptableObject (string key)
	{
		Res.ScriptableObjectDictInfo scriptableDictInfo;
		if (!Res.ResScriptableObjectDict.TryGetValue(key, out scriptableDictInfo))
		{
			return false;
		}

		// Same rule as EnableLoadImage: in-app assets are always loadable, and bundled ones need a
		// passing file-list hash and '<abName>.unity3d' integrity check.
		if (scriptableDictInfo.abName.Length > 0 && GameMain.USE_RESOURCEDL)
		{
			ResourceDownloadManager dlMgr = SingletonMonoBehaviour<GameMain>.Instance.mDLManager;
			ResourceDownloadManager.KIND kind = ResourceDownloadManager.getKindWithFileName(scriptableDictInfo.abName);
			//ファイルリストのチェック
			if (dlMgr.DLFilelistHashCheck(kind) == false)
			{
				return false;
			}
			bool result = dlMgr.CheckDLFileIntegrity(kind, scriptableDictInfo.abName + ".unity3d", false);
			return result;
		}
		
		return true;
	}

	// キーからアセットバンドル名を取得
	public static string GetAssetBundleNameByScriptableObjectKey(string key)
	{
		string abName = string.Empty;
		Res.ScriptableObjectDictInfo scriptableObjectDictInfo;
		if (Res.ResScriptableObjectDict.TryGetValue(key, out scriptableObjectDictInfo))
		{
			abName = scriptableObjectDictInfo.abName;
		}
		return abName;
	}

	// PrefabからScriptableObject化する処理（Scriptable情報だけを抜き出す
	private static ScriptableObjectContainer CreateScriptableObjectFromPrefab(string fileName, ResScriptableObject res)
	{
		ResMngLog("CreateScriptableObjectFromPrefab:start " + fileName);

		GameObject original = Resources.Load(fileName, typeof(GameObject)) as GameObject;
		//引数指定はできないが本体に影響しないので問題ないはず
		var _newObj = UnityEngine.Object.Instantiate(original) as GameObject;
		res.mPrefab = _newObj;
		var container = _newObj.GetComponent<ScriptableObjectContainer>();
		// In-app prefabs without a container get an empty one added, so once the prefab exists
		// this never returns null.
		if (container == null)
		{
			container = _newObj.AddComponent<ScriptableObjectContainer>();
		}

		ResMngLog("CreateScriptableObjectFromPrefab:end");
		return container;
	}

	// PrefabからScriptableObject化する処理
	// 画面遷移先でロードしきるようなケースに利用
	private static ScriptableObjectContainer CreateScriptableObjectFromPrefabWithInstantinate(string fileName)
	{
		GameObject original = Resources.Load(fileName, typeof(GameObject)) as GameObject;
		//引数指定はできないが本体に影響しないので問題ないはず
		var Obj = GameObject.Instantiate(original) as GameObject;
		// As with atlases, slashes become underscores in the clone's name, and no unload method
		// here destroys this clone.
		Obj.name = fileName.Replace('/', '_');
		var container = Obj.GetComponent<ScriptableObjectContainer>();
		if (container == null)
		{
			container = Obj.AddComponent<ScriptableObjectContainer>();
		}

		return container;
	}
	#endregion ScriptableObject

	// テクスチャ読み込みジェネリティ化迄ほぼコピペ
	#region Texture

	private static void _loadPng(ResTexture aRes, byte[] aData)
	{
		// A 0x0 texture is created and Texture2D.LoadImage resizes it to the image's real
		// dimensions.
		aRes.Tex = new Texture2D(0, 0);
		aRes.Tex.LoadImage(aData);
	}

	// Coroutine化した読み込み
	private static IEnumerator _loadPngAsync(ResTexture aRes, string fileName)
	{
		// '.bytes' is appended when the name has a dot after its first character but no '.bytes',
		// so 'tex/a.png' is read as 'tex/a.png.bytes'; a name without such a dot is used as is.
		string name = fileName;
		//名前に拡張子.bytesがない
		if (name.LastIndexOf(".") > 0 && !name.Contains(".bytes"))
		{
			name += ".bytes";
		}
		// The download kind comes from the original name, and its download folder is read through
		// a file URL.
		ResourceDownloadManager.KIND kind = ResourceDownloadManager.getKindWithFileName(fileName);
		string url = "file:///" + ResourceDownloadManager.getResourceDLPath(kind) + name; ;
		using (WWW www = new WWW(url))
		{
			// Yields one frame at a time until the request finishes or reports an error.
			while (!www.isDone && www.error == null) { yield return null; }
			string wwwError = www.error;
			// On error no texture is created but LoadState still becomes DONE, so callers have to
			// check Tex rather than the state.
			if (wwwError != null) { aRes.LoadState = ResourceInstance.LOADSTATE.DONE; yield break; }

			byte[] encryptedData = www.bytes; //バイナリデータ取得
			// 複合化処理追加
			byte[] decryptedData = CryptUtils.DecryptRJ128(encryptedData);
			_loadPng(aRes, decryptedData);
		}

		// ロード済フラグ
		aRes.LoadState = ResourceInstance.LOADSTATE.DONE;
	}

	/// <summary>
	/// Synchronous read through the download manager. Both failure cases return an entry with
	/// LoadState DONE and no texture: isExist stays false when the file is not listed, and is true
	/// when it is listed but its bytes could not be read.
	/// </summary>
	public static ResTexture LoadPng(string fileName)
	{
		//DLサーバからのみの対応とする
		//リソース情報クラスの確保
		ResTexture res = new ResTexture(fileName);
		GameMain gm = SingletonMonoBehaviour<GameMain>.Instance;
		//暫定対応：DLリストから泥に在るかを判定
		if (!gm.mDLManager.IsDownloadFileExist(fileName))
		{
			res.LoadState = ResourceInstance.LOADSTATE.DONE;
			return res;
		}
		//フラグを決めうち
		res.isExist = true;
		byte[] data = gm.mDLManager.GetBytesDownloadFile(fileName);
		//ファイルの取得に失敗していた場合
		if (data == null)
		{
			res.LoadState = ResourceInstance.LOADSTATE.DONE;
			return res;
		}
		//テクスチャの取得を実行
		_loadPng(res, data);
		//完了フラグをへし折って返す
		res.LoadState = ResourceInstance.LOADSTATE.DONE;
		return res;
	}

	/// <summary>
	/// An instance method because it starts a coroutine on this MonoBehaviour. The returned entry
	/// stays LOADING until _loadPngAsync finishes, and that path reads the file by URL rather than
	/// through GetBytesDownloadFile.
	/// </summary>
	public ResTexture LoadPngAsync(string fileName)
	{
		//コルーチン化：リソース本体     
		//リソース情報クラスの確保
		ResTexture res = new ResTexture(fileName);
		GameMain gm = SingletonMonoBehaviour<GameMain>.Instance;
		//暫定対応：DLリストから泥に在るかを判定
		if (!gm.mDLManager.IsDownloadFileExist(fileName))
		{
			res.LoadState = ResourceInstance.LOADSTATE.DONE;
			return res;
		}
		//フラグを決めうち
		res.isExist = true;
		res.LoadState = ResourceInstance.LOADSTATE.LOADING;
		StartCoroutine(_loadPngAsync(res, fileName));
		return res;
	}
	#endregion Texture

	// バイナリファイル読み込みもほぼ固定化
	#region BINARY_LOAD
	public static IEnumerator LoadBinaryFile(string a_filename, LoadBinaryHandler callback)
	{
		// The reader is opened before the callback's coroutine is yielded and closed once this
		// coroutine resumes after it; with a null callback it is opened and closed at once.
		JALTARODataBinaryReader stream = new JALTARODataBinaryReader(a_filename);
		if (callback != null) { yield return callback(stream); }
		stream.Close();
		yield break;
	}
	#endregion
	// ---------------


	public static T LoadResourceFromAssetBundle<T>(string a_name, string a_bundleName, AssetBundle a_bundle = null) where T : UnityEngine.Object
	{
		ResMngLog("LoadResourceFromAssetBundle start::" + a_name + " bundleName=" + a_bundleName);
		// An empty bundle name means the asset is not bundled, so nothing is looked up.
		if (a_bundleName.Length == 0)
		{
			return null;
		}
		ResMngLog("LoadResourceFromAssetBundle 1");

		// A caller may pass a bundle that is already open; otherwise the bundle must already have
		// been opened by LoadAssetBundle, because GetAssetBundle only reads mAssetBundleDict.
		AssetBundle bundle = a_bundle;
		if (bundle == null)
		{
			bundle = GetAssetBundle(a_bundleName);
		}

		ResMngLog("LoadResourceFromAssetBundle 2");

		// Debug switch that simulates a missing bundle by unloading it together with every object
		// loaded from it.
		if (ResourceDLUtils.IsDebugLoadResourceNoBundleError())
		{
			bundle.Unload(true);
			bundle = null;
		}

		ResMngLog("LoadResourceFromAssetBundle 3");

		if (bundle == null)
		{
			ResourceDLUtils.dbg1("bundle null :" + a_name, true);
			return null;
		}

		ResMngLog("LoadResourceFromAssetBundle 4");

		// Assets are addressed by full project path, for example 'snd/bgm.mp3' becomes
		// 'Assets/Resources/snd/bgm.mp3'.
		UnityEngine.Object o = bundle.LoadAsset("Assets/Resources/" + a_name);
		ResMngLog("LoadResourceFromAssetBundle 4-1");

		if (o == null)
		{
			ResMngLog("LoadResourceFromAssetBundle 4-2");
			ResourceDLUtils.dbg1("bundle.Load miss :" + a_name, true);
			return null;
		}

		ResMngLog("LoadResourceFromAssetBundle 5");
		// The asset is cloned, so the caller receives its own copy to destroy; if the clone is not
		// a T, the cast yields null and the method returns null.
		T ret = GameObject.Instantiate(o) as T;

		// Debug switch that simulates a failed clone.
		if (ResourceDLUtils.IsDebugLoadResourceNoGameObjectError())
		{
			ret = null;
		}

		ResMngLog("LoadResourceFromAssetBundle 6");

		if (ret == null)
		{
			ResourceDLUtils.dbg1("ret null :" + a_name, true);
			return null;
		}

		ResMngLog("LoadResourceFromAssetBundle end");

		return ret;
	}
	/// <summary>
	/// Returns Unity's request for the raw asset without cloning it, unlike the synchronous
	/// version; null when the bundle name is empty or the bundle is not open.
	/// </summary>
	public static UnityEngine.AssetBundleRequest LoadResourceAsyncFromAssetBundle(string a_name, string a_bundleName, AssetBundle a_bundle = null)
	{
		if (a_bundleName.Length == 0)
		{
			return null;
		}
		AssetBundle bundle = a_bundle;
		if (bundle == null)
		{
			bundle = GetAssetBundle(a_bundleName);
		}
		if (ResourceDLUtils.IsDebugLoadResourceNoBundleError())
		{
			bundle.Unload(true);
			bundle = null;
		}
		if (bundle == null)
		{
			ResourceDLUtils.dbg1("bundle null :" + a_name, true);
			return null;
		}

		var ret = bundle.LoadAssetAsync("Assets/Resources/" + a_name, typeof(UnityEngine.Object));
		return ret;
	}

	public static void EnableLoadAllResourceFromAssetBundle()
	{
		// Turns all async loads back on; LoadSceneResources switches them off at its start and
		// does not switch them on again itself.
		ResourceASyncLoader.setAllLoadEnable(true);
	}

	//AsyncLoad停止リクエスト
	public static void DisableAsyncLoad(ResourceASyncLoader.WAIT_REQUEST aRequest)
	{
		ResourceASyncLoader.DisableAsyncLoad(aRequest);
	}

	//AsyncLoad再開リクエスト
	public static void EnableAsyncLoad(ResourceASyncLoader.WAIT_REQUEST aRequest)
	{
		ResourceASyncLoader.EnableAsyncLoad(aRequest);
	}



	/// <summary>
	/// Bookkeeping for one bundle in mAssetBundleDict: the opened bundle, its load phase, and a
	/// count of resource loads still reading from it.
	/// </summary>
	private class AssetBundleRef
	{
		public AssetBundle AssetBundleInstance;
		public string BundleName = "";
		public LOADSTATE LoadState;
		/// <summary>
		/// Changed only through AddLoadingCounter; UnloadAssetBundle refuses while it is above
		/// zero.
		/// </summary>
		public int LoadingCount = 0;

		/// <summary>
		/// INIT means not loaded and is restored on failure just before the entry is removed;
		/// LOADING lasts while LoadAssetBundle reads the file; DONE is set once AssetBundleInstance
		/// holds the bundle.
		/// </summary>
		public enum LOADSTATE
		{
			INIT = 0
			,LOADING
			,DONE
		}

		public AssetBundleRef(string a_bundleName)
		{
			BundleName = a_bundleName;
			LoadState = LOADSTATE.INIT;
		}
	}

	/// <summary>
	/// A queued bundle name waiting for LoadAssetBundles. Inside ResourceManager this name hides
	/// UnityEngine.AssetBundleRequest, which is why LoadResourceAsyncFromAssetBundle spells the
	/// Unity type out in full.
	/// </summary>
	private class AssetBundleRequest
	{
		public string mAssetBundleName = string.Empty;

		public AssetBundleRequest(string a_name)
		{
			mAssetBundleName = a_name;
		}
	}

	/// <summary>
	/// Loads the queued bundles one after another, each finishing before the next starts. The queue
	/// itself is not cleared here; ClearRequest resets it.
	/// </summary>
	public IEnumerator LoadAssetBundles()
	{
		ResourceDLUtils.dbg1("LoadAssetBundles", true);

		if (mAssetBundleRequestDict.Count == 0)
		{
			yield break;
		}

		foreach (AssetBundleRequest res in mAssetBundleRequestDict.Values)
		{
			ResourceDLUtils.dbg1("LOAD = " + res.mAssetBundleName, true);
			// The error is reset before each bundle so the check below reflects only that bundle.
			SingletonMonoBehaviour<ResourceManager>.Instance.AssetBundleError = string.Empty;
			yield return StartCoroutine(LoadAssetBundle(res.mAssetBundleName, (ab, arg) =>
            {
                SingletonMonoBehaviour<ResourceManager>.Instance.AssetBundleError = arg;
            }));
			// A failed bundle stops the remaining requests.
			if (SingletonMonoBehaviour<ResourceManager>.Instance.AssetBundleError != string.Empty)
			{
				// 失敗 一つ失敗したら終わる
				ResourceDLUtils.err("ERROR = " + SingletonMonoBehaviour<ResourceManager>.Instance.AssetBundleError, true);
				yield break;
			}
		}
		ResourceDLUtils.dbg1("LoadAssetBundles finished", true);
		yield break;
	}
	
	public IEnumerator LoadSceneResources(string a_scene)
	{
		ResMngLog("LoadSceneResources start : scene=" + a_scene);
		// Starting from an empty queue keeps earlier requests from being loaded along with this
		// scene's bundles.
		ClearRequest();
		// Async loads stay switched off after this method returns, until
		// EnableLoadAllResourceFromAssetBundle turns them on again.
		ResourceASyncLoader.setAllLoadEnable(false);
		List<string> aseetBundleList = ABInfoList.GetAssetBundleListFromScene(a_scene);
		if (aseetBundleList.Count <= 0)
		{
			ResMngLog("LoadSceneResources need not AseetBundle");
		}
		else
		{
			AddRequests(aseetBundleList);
			// All bundles are opened before any asset is loaded, because the synchronous loaders
			// read from bundles that are already open. The asset loops below run even after a
			// failed bundle; its assets then return null and are not cached, except sounds, which
			// are cached empty.
			yield return StartCoroutine(LoadAssetBundles());
		}

		//画像
		foreach (KeyValuePair<string, Res.ImageDictInfo> pair in Res.ResImageDict)
		{
			// Image and SsAnimation entries are expected to carry a sceneList; sound entries may
			// have none and are skipped below.
			if (pair.Value.sceneList.Contains(a_scene))
			{
				LoadImage(pair.Key);
			}
		}

		//SsAnimation
		foreach (KeyValuePair<string, Res.SsAnimDictInfo> pair in Res.ResSsAnimationDict)
		{
			if (pair.Value.sceneList.Contains(a_scene))
			{
				LoadSsAnimation(pair.Key);
			}
		}

		foreach (KeyValuePair<string, Res.SoundDictInfo> pair in Res.ResSoundDict)
		{
			if (pair.Value.sceneList == null)
			{
				continue;
			}

			if (pair.Value.sceneList.Contains(a_scene))
			{
				LoadSound(pair.Key, false);
			}
		}

		// Once the assets have been cloned, the scene's bundles are released without unloading
		// their objects, except those the async loader is still reading.
		for (int i = 0; i < aseetBundleList.Count; i++)
		{
			if (ResourceASyncLoader.IsAssetBundleAccessing(aseetBundleList[i]))
			{
				continue;
			}
			ResourceManager.UnloadAssetBundle(aseetBundleList[i]);
		}

		ResMngLog("LoadSceneResources end");
	}


	public IEnumerator UnloadSceneResources(string a_scene, string a_next = "NEXT")
	{
		ResMngLog("UnloadSceneResources start : scene=" + a_scene + ", next=" + a_next);
		// Clears the request queue so that pending bundle requests are dropped on leaving the
		// scene.
		ClearRequest();

		//画像
		foreach (KeyValuePair<string, Res.ImageDictInfo> pair in Res.ResImageDict)
		{
			// An asset listed for both the leaving and the next scene stays loaded; with the
			// default next of "NEXT", only assets listed under that name survive. Preloaded images
			// and animations also stay, because the key overloads do not force.
			if (pair.Value.sceneList.Contains(a_scene) && !(pair.Value.sceneList.Contains(a_next)))
			{
				UnloadImage(pair.Key);
			}
		}

		//SsAnimatin
		foreach (KeyValuePair<string, Res.SsAnimDictInfo> pair in Res.ResSsAnimationDict)
		{
			if (pair.Value.sceneList.Contains(a_scene) && !(pair.Value.sceneList.Contains(a_next)))
			{
				UnloadSsAnimation(pair.Key);
			}
		}

		foreach (KeyValuePair<string, Res.SoundDictInfo> pair in Res.ResSoundDict)
		{
			if (pair.Value.sceneList == null)
			{
				continue;
			}

			if (pair.Value.sceneList.Contains(a_scene) && !(pair.Value.sceneList.Contains(a_next)))
			{
				UnloadSound(pair.Key);
			}
		}

		ResMngLog("UnloadSceneResources end");

		yield break;
	}


	public static AssetBundle GetAssetBundle(string a_key)
	{
		AssetBundleRef abRef;
		if (mAssetBundleDict.TryGetValue(a_key, out abRef))
		{
			// Returns null both for names that are not registered and for bundles still LOADING,
			// whose instance is not set yet.
			return abRef.AssetBundleInstance;
		}
		return null;
	}


	public IEnumerator LoadAssetBundle(string a_bundleName, Action<AssetBundle, string> a_callback = null)
	{
		string key = a_bundleName;

		// A bundle already registered (LOADING or DONE) is not read twice; this call waits until
		// the other coroutine finishes and then hands back the shared instance.
		if (AlreadyLoading(key))
		{
			// 既にロード中ならロード終了まで待つ
			while (AlreadyLoading(key) && !AlreadyLoaded(key))
			{
				ResourceDLUtils.dbg1("AlreadyLoading AB name=" + a_bundleName, true);
				yield return null;
			}
			ResourceDLUtils.dbg1("AlreadyLoaded AB name=" + a_bundleName, true);
			// If the other load failed, it removed its entry, so AlreadyLoading turned false and
			// the loop ended; loaded is then null and the callback receives an error text.
			AssetBundle loaded = GetAssetBundle(key);
			if (a_callback != null) { a_callback(loaded, (loaded != null) ? string.Empty : "error load Asset Bundle " + a_bundleName); }
			yield break;
		}

		AssetBundleRef abRef = new AssetBundleRef(a_bundleName);
		abRef.LoadState = AssetBundleRef.LOADSTATE.LOADING;

		// Registered before the first yield so that concurrent calls see LOADING and wait instead
		// of reading the file a second time.
		mAssetBundleDict.Add(key, abRef);

		string url = GetAssetBundlePath(a_bundleName);

		ResourceDLUtils.dbg1("Load AB name=" + a_bundleName, true);

		using (WWW www = new WWW(url))
		{
			while (!www.isDone && www.error == null) { yield return null; }
			string wwwError = www.error;
			// Debug switch that forces the read to be treated as failed.
			if (ResourceDLUtils.IsDebugLoadAssetBundleWWWError())
			{
				wwwError = "error test Asset Bundle www.";
			}
			if (wwwError != null)
			{
				// エラーなら読み込み失敗
				abRef.LoadState = AssetBundleRef.LOADSTATE.INIT;
				// Removing the entry lets a later call try the bundle again.
				mAssetBundleDict.Remove(key);
				if (a_callback != null) { a_callback(null, wwwError); }
				yield break;
			}

			// Read来た
			byte[] encryptedData = www.bytes;
			// AssetBundle複合化処理
			byte[] decryptedData = CryptUtils.DecryptRJ128(encryptedData);
			// AssetBundle作成
			AssetBundleCreateRequest acr = AssetBundle.CreateFromMemory(decryptedData);
			// 終わるまで待つ
			yield return acr;
			// 終わったら
			AssetBundle ab = acr.assetBundle;
			// When the decrypted bytes do not form a bundle, wwwError is still null here, so the
			// callback receives null; LoadAssetBundles compares against string.Empty, and null
			// differs from it, so this failure still stops the queue.
			if (ab == null)
			{
				// エラーなら読み込み失敗
				abRef.LoadState = AssetBundleRef.LOADSTATE.INIT;
				mAssetBundleDict.Remove(key);
				if (a_callback != null) { a_callback(null, wwwError); }
				yield break;
			}

			abRef.AssetBundleInstance = ab;
			abRef.LoadState = AssetBundleRef.LOADSTATE.DONE;
			ResourceDLUtils.dbg1("load success!! : " + a_bundleName, true);
			if (a_callback != null) { a_callback(ab, string.Empty); }

			www.Dispose();
		}
	}

	public static void UnloadAssetBundles(bool a_allObjects=false)
	{
		if (mAssetBundleDict.Count == 0)
		{
			return;
		}
		// Keys are copied first because UnloadAssetBundle removes entries from the dictionary
		// being walked.
		string[] keys = new string[mAssetBundleDict.Count];
		mAssetBundleDict.Keys.CopyTo(keys, 0);

		for (int i = 0; i < keys.Length; ++i)
		{
			// Bundles the async loader is still reading are skipped and stay registered.
			if (ResourceASyncLoader.IsAssetBundleAccessing(keys[i]))
			{
				continue;
			}
			ResourceManager.UnloadAssetBundle(keys[i], a_allObjects);
		}
	}

	public static void UnloadAssetBundle(string a_key, bool a_allObjects=false)
	{
		AssetBundleRef abRef = GetAssetBundleRef(a_key);
		if (abRef != null)
		{
			// A bundle still being read stays registered, and LoadAssetBundle sets it DONE when
			// the read completes.
			if (abRef.LoadState == AssetBundleRef.LOADSTATE.LOADING)
			{
				ResourceManager.ResMngLog("UnloadAssetBundle disable while loading!! key=" + a_key);
				return;
			}
			if (abRef.LoadingCount > 0)
			{
				ResourceManager.ResMngLog("UnloadAssetBundle disable while resource loading!! key=" + a_key);
				return;
			}
			// With a_allObjects true, assets already loaded from the bundle are destroyed as well,
			// including ones that clones may still reference; false releases only the bundle
			// itself.
			if (abRef.AssetBundleInstance != null)
			{
				// このAssetBundleを削除したタイミングでAssetBundle上のinstanceがメモリから消される
				// MonoBehaviourに実装したクリア処理を全オブジェクト呼ぶのが確実
				abRef.AssetBundleInstance.Unload(a_allObjects);
				abRef.AssetBundleInstance = null;
			}
			// After removal, AlreadyLoading and AlreadyLoaded are false for this key, so
			// LoadAssetBundle reads the file again on the next request.
			mAssetBundleDict.Remove(a_key);
			ResourceManager.ResMngLog("UnloadAssetBundle key=" + a_key);
		}
	}

	public static bool AlreadyLoaded(string a_key)
	{
		AssetBundleRef abRef = GetAssetBundleRef(a_key);
		// True only after a successful load has set the instance.
		if (abRef != null && abRef.AssetBundleInstance != null)
		{
			return true;
		}
		return false;
	}

	public static bool AlreadyLoading(string a_key)
	{
		AssetBundleRef abRef = GetAssetBundleRef(a_key);
		// True for LOADING and DONE alike, so it means registered rather than in progress;
		// LoadAssetBundle pairs it with AlreadyLoaded to tell the two apart.
		if (abRef != null && abRef.LoadState != AssetBundleRef.LOADSTATE.INIT)
		{
			return true;
		}
		return false;
	}


	//==============================================================================
	public static void AddAssetBundleRequest(string a_name)
	{
		// A name already queued is ignored, so each bundle is loaded at most once per batch.
		if (!mAssetBundleRequestDict.ContainsKey(a_name))
		{
			mAssetBundleRequestDict.Add(a_name, new AssetBundleRequest(a_name));
		}
	}

	//==============================================================================
	//==============================================================================
	private static AssetBundleRef GetAssetBundleRef(string a_key)
	{
		AssetBundleRef ret;
		if (mAssetBundleDict.TryGetValue(a_key, out ret))
		{
			return ret;
		}
		return null;
	}


	//==============================================================================
	private static string GetAssetBundlePath(string a_bundleName)
	{
		ResourceDownloadManager.KIND kind = ResourceDownloadManager.getKindWithFileName(a_bundleName);
		return "file:///" + ResourceDownloadManager.getResourceDLPath(kind) + a_bundleName + ".unity3d";
	}

	//==============================================================================
	public static void AddLoadingCounter(string a_key, int a_count)
	{
		AssetBundleRef abRef;
		if (mAssetBundleDict.TryGetValue(a_key, out abRef))
		{
			// a_count may be negative to lower the count; keys without an entry are ignored, so
			// nothing is counted for a bundle that is not registered.
			abRef.LoadingCount += a_count;
			mAssetBundleDict[a_key] = abRef;
		}
	}
	public static int GetLoadCount(string a_key)
	{
		AssetBundleRef abRef;
		if (mAssetBundleDict.TryGetValue(a_key, out abRef))
		{
			// Unregistered bundles report zero.
			return abRef.LoadingCount;
		}
		return 0;
	}



	//==============================================================================
	public static bool mABLoadError = false;
	public static Color mDebugButtonColor = Color.white;
	/// <summary>
	/// Bundle index filled by LoadAssetBundleList; LoadSceneResources reads the bundles of a scene
	/// from it, and UnloadResourceByAssetBundleName reads the resource names of a bundle.
	/// </summary>
	public static AssetBundleList ABInfoList = new AssetBundleList();
	/// <summary>
	/// Holds one entry per bundle, from the start of LoadAssetBundle until UnloadAssetBundle or a
	/// failed load removes it.
	/// </summary>
	private static Dictionary<string, AssetBundleRef> mAssetBundleDict = new Dictionary<string, AssetBundleRef>();
	/// <summary>
	/// Pending bundle names for LoadAssetBundles, keyed by name so each bundle is queued only once.
	/// </summary>
	private static Dictionary<string, AssetBundleRequest> mAssetBundleRequestDict = new Dictionary<string, AssetBundleRequest>();


	public static void AddRequest(string a_bundleName)
	{
		// An empty name means an in-app asset, so nothing is queued.
		if (a_bundleName.Length == 0)
		{
			return;
		}
		AddAssetBundleRequest(a_bundleName);
	}
	public static void AddRequests(List<string> a_nameList)
	{
		for (int i = 0; i < a_nameList.Count; ++i)
		{
			AddRequest(a_nameList[i]);
		}

	}
	public static void AddRequestImage(string key)
	{
		Res.ImageDictInfo imageDictInfo;
		if (!Res.ResImageDict.TryGetValue(key, out imageDictInfo))
		{
			return;
		}

		// An image with no bundle ships in the app, so it needs no request; the same holds for the
		// other AddRequest helpers below.
		if (imageDictInfo.abName.Length == 0)
		{
			return;
		}

		AddRequest(imageDictInfo.abName);
	}
	public static void AddRequestSsAnimation(string key)
	{
		Res.SsAnimDictInfo ssAnimDictInfo;
		if (!Res.ResSsAnimationDict.TryGetValue(key, out ssAnimDictInfo))
		{
			return;
		}

		if (ssAnimDictInfo.abName.Length == 0)
		{
			return;
		}

		AddRequest(ssAnimDictInfo.abName);
	}
	public static void AddRequestLive2dAnimation(string key)
	{
		Res.Live2DAnimDictInfo live2dAnimDictInfo;
		if (!Res.ResLive2DAnimationDict.TryGetValue(key, out live2dAnimDictInfo))
		{
			return;
		}

		if (live2dAnimDictInfo.abName.Length == 0)
		{
			return;
		}

		AddRequest(live2dAnimDictInfo.abName);
	}
	public static void AddRequestSound(string key)
	{
		Res.SoundDictInfo soundDictInfo;
		if (!Res.ResSoundDict.TryGetValue(key, out soundDictInfo))
		{
			return;
		}

		if (soundDictInfo.abName.Length == 0)
		{
			return;
		}

		AddRequest(soundDictInfo.abName);
	}

	public static void ClearRequest()
	{
		// Called at the start of both scene methods, so requests added beforehand are dropped
		// there.
		mAssetBundleRequestDict.Clear();
	}


	/// <summary>
	/// Callback for LoadBinaryFile: it receives the opened reader and returns a coroutine that
	/// LoadBinaryFile yields before closing the reader.
	/// </summary>
	public delegate IEnumerator LoadBinaryHandler(JALTAROBinaryReader stream);
}
