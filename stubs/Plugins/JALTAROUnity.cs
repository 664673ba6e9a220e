// Stand-in for the device's native plug-in JALTAROUnity: its calls answer as a device with no apps and no permissions.
//---------------------------------------------------------------------------
/**
 *	@file	JALTAROUnity.cs
 *	@brief	端末ごとの機能の窓口
 */
//---------------------------------------------------------------------------
public class JALTAROUnity
{
	/**	書き込みできるデータフォルダ	*/
	public static string getDataPath()
	{
		return UnityEngine.Application.persistentDataPath;
	}

	/**	一時ファイルの置き場所(消えてもよいもの)	*/
	public static string getTempPath()
	{
		return UnityEngine.Application.temporaryCachePath;
	}

	/**	端末の LINE / SMS / Twitter アプリに文面や画像を渡す。この端末にアプリは無いので false	*/
	public static bool invokeLINEWithMessage(string title, string message, string imageURL)
	{
		return false;
	}

	public static bool invokeLINEWithImage(string title, string message, string imageURL)
	{
		return false;
	}

	public static bool invokeSMSWithMessage(string title, string message, string imageURL)
	{
		return false;
	}

	public static bool invokeTwitterWithMessage(string title, string message, string imageURL)
	{
		return false;
	}

	/**	端末のメールアプリに文面と画像を渡す。この端末にメールアプリは無いので false	*/
	public static bool invokeMailWithMessage(string title, string message, string imageURL)
	{
		return false;
	}

	/**	足りない権限のビット(1: 保存、2: 電話、4: 位置)。この端末に権限の確認は無いので 0	*/
	public static int checkPermission()
	{
		return 0;
	}

	/**	「今後表示しない」を選ばれた権限のビット。権限の確認が無いので 0	*/
	public static int shouldShowRequestPermissionRationale()
	{
		return 0;
	}

	/**	権限を求め、結果 {"result":true|false} を a_objectName の a_method に送る。確認が無いので許可を送る	*/
	public static void requestPermission(string a_objectName, string a_method)
	{
		UnityEngine.GameObject go = UnityEngine.GameObject.Find(a_objectName);
		if (go != null)
		{
			go.SendMessage(a_method, "{\"result\":true}", UnityEngine.SendMessageOptions.DontRequireReceiver);
		}
	}

	/**	アプリの設定画面を開く。この端末に設定画面は無い	*/
	public static void openApplicationDetailsSettings()
	{
	}

	/**	画像を写真のアルバムに保存し、結果(空なら成功)を a_target の a_method に送る。この端末にアルバムは無いので false(送らない)	*/
	public static bool writeToPhotoAlbumAsync(string a_path, UnityEngine.GameObject a_target, string a_method)
	{
		return false;
	}

	/**	写真の保存の権限を確かめ、結果 "true"|"false" を a_target の a_method に送る。この端末にアルバムが無いので "false" を送る	*/
	public static void checkPermissionPhoto(UnityEngine.GameObject a_target, string a_method)
	{
		if (a_target != null)
		{
			a_target.SendMessage(a_method, "false", UnityEngine.SendMessageOptions.DontRequireReceiver);
		}
	}

	/**	プッシュ通知のデバイストークン。通知のサービスが無いので null	*/
	public static string getRemoteNotificationToken()
	{
		return null;
	}

	/**	広告情報を取りに行く(結果は a_target の OnAcquireAdvertisingInfo)。広告のサービスが無いので false	*/
	public static bool getAdvertisingInfoAsync(UnityEngine.GameObject a_target)
	{
		return false;
	}

	//--- 端末の診断(デバッグモニター) ---
	private static string sClipboard = string.Empty;

	/**	診断の値を a_sampling ミリ秒ごとに取り始める(この端末では値を読む時に取るので、何もしない)	*/
	public static void registerDiagnostic(int a_sampling)
	{
	}

	public static void unregisterDiagnostic()
	{
	}

	/**	使っているメモリ(MB)	*/
	public static float getUsedMemory()
	{
		return System.Diagnostics.Process.GetCurrentProcess().WorkingSet64 / (1024f * 1024f);
	}

	/**	電池の残り(0-1)。この端末に電池は無いので 1	*/
	public static float getBatteryPower()
	{
		return 1.0f;
	}

	/**	つながっている網(0: 無し、1: 2G、2: 3G、3: 4G、4: LTE、5: WiFi)。この端末は携帯網を持たないので、網があれば 5	*/
	public static int getSignalType()
	{
		return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? 5 : 0;
	}

	/**	電波の強さ(0-1)。網があれば 1	*/
	public static float getSignalStrength()
	{
		return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? 1.0f : 0.0f;
	}

	public static bool is64bitPlatform()
	{
		return System.Environment.Is64BitProcess;
	}

	public static bool is32bitPlatform()
	{
		return !System.Environment.Is64BitProcess;
	}

	/**	a_path のある所の空き容量(バイト)	*/
	public static long getFreeDiskSpace(string a_path)
	{
		return new System.IO.DriveInfo(System.IO.Path.GetPathRoot(System.IO.Path.GetFullPath(a_path))).AvailableFreeSpace;
	}

	/**	アプリをわざと落とす(a_kind は落とし方。この端末ではどちらもすぐ終える)	*/
	public static void crash(int a_kind)
	{
		System.Environment.FailFast("JALTAROUnity.crash(" + a_kind + ")");
	}

	/**	クリップボード(この端末ではアプリの中だけのもの)	*/
	public static void setClipboardText(string a_text)
	{
		sClipboard = a_text != null ? a_text : string.Empty;
	}

	public static string getClipboardText()
	{
		return sClipboard;
	}

	/**	画面の回転に対応しているか。この端末は回らないので false	*/
	public static bool isAvailableRotation()
	{
		return false;
	}

	/**	MAC アドレス(動いている網の最初のもの。無ければ空)	*/
	public static string getMacAddress()
	{
		foreach (System.Net.NetworkInformation.NetworkInterface nic in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
		{
			if (nic.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up
				&& nic.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Loopback)
			{
				return nic.GetPhysicalAddress().ToString();
			}
		}
		return string.Empty;
	}
}
