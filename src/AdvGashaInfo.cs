//------------------------------------------------------------------------------
/**
	@file	AdvGashaInfo.cs
	@brief	アドベンチャーのガシャ一つの情報(GameMain.Network_AdvGetGashaInfo の答え)。
			時刻は UNIX 時間(秒)
*/
//------------------------------------------------------------------------------
public class AdvGashaInfo
{
	//--- ガシャの見せ方 ---
	public class Manifest
	{
		public int sort { get; set; }		// 並び順(10 以下は大きいバナー)
		public int cpid { get; set; }		// キャンペーンの番号
		public LinkBannerSetting linkBnSetting { get; set; }

		public Manifest()
		{
			// The banner setting starts as an empty object, so manifest.linkBnSetting can be read
			// without a null check.
			linkBnSetting = new LinkBannerSetting();
		}
	}

	public int id { get; set; }
	public string category { get; set; }	// "tutorial" はチュートリアルのガシャ
	public long starttime { get; set; }
	public long endtime { get; set; }
	public int price { get; set; }		// 1回引くジェムの数
	public Manifest manifest { get; set; }

	public AdvGashaInfo()
	{
		// category starts empty and manifest non-null, so a check such as category == "tutorial"
		// works on a default object.
		category = string.Empty;
		manifest = new Manifest();
	}
}
