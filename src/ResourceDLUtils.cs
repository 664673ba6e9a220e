/*
 * Static logging helpers that prefix messages with [ResourceDL], plus debug switches that the
 * IsDebug getters return.
 */
using UnityEngine;

//--------------------------------------------------------------
/*!
	@brief	資源ダウンロードのログとデバッグ用の失敗スイッチ
*/
//--------------------------------------------------------------
public class ResourceDLUtils
{
	// 詳細ログを出すか
	public static bool mDebugLog = false;
	// 失敗経路を試すためのデバッグスイッチ
	public static bool mDebugLoadAssetBundleWWWError = false;
	public static bool mDebugLoadResourceNoBundleError = false;
	public static bool mDebugLoadResourceNoGameObjectError = false;

	// 詳細ログ(a_forceなら常に出す)
	public static void dbg1(string a_msg, bool a_force = false)
	{
		// Verbose output stays off unless mDebugLog is set or the caller forces it.
		if (mDebugLog || a_force)
		{
			Debug.Log("[ResourceDL] " + a_msg);
		}
	}

	// エラーログ
	public static void err(string a_msg, bool a_force = false)
	{
		// Errors are logged on every call, whatever mDebugLog holds.
		Debug.LogError("[ResourceDL] " + a_msg);
	}

	/// <summary>
	/// Each getter just returns its switch, and every switch starts false.
	/// </summary>
	public static bool IsDebugLoadAssetBundleWWWError()
	{
		return mDebugLoadAssetBundleWWWError;
	}

	public static bool IsDebugLoadResourceNoBundleError()
	{
		return mDebugLoadResourceNoBundleError;
	}

	public static bool IsDebugLoadResourceNoGameObjectError()
	{
		return mDebugLoadResourceNoGameObjectError;
	}
}
