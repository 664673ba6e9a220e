/*
 * Holds game settings as settable properties, with a nested settings object for adventure mode and
 * its level caps per difficulty. The constructors set every list it declares to an empty list and
 * every string to an empty string, so a freshly built profile can be read without null checks.
 * Numbers and flags keep their default zero and false until assigned.
 */
using System.Collections.Generic;

//------------------------------------------------------------------------------
/**
	@file	GameProfile.cs
	@brief	ゲームの設定(GameMain.Network_GetGameProfile の答え)
*/
//------------------------------------------------------------------------------
public class GameProfile
{
	//--- アドベンチャーモードの難易度ごとのレベルの上限 ---
	public class AdvMaxLvl
	{
		public int difficulty { get; set; }
		public int first { get; set; }
		public int maxlvl { get; set; }
	}

	//--- アドベンチャーモードの設定 ---
	public class AdvSetting : AdvGameInfoSettings
	{
		// お知らせの URL、数、隠す数
		public List<string> InfoURL { get; set; }
		public int InfoCount { get; set; }
		public int InfoHide { get; set; }
		// ヘルプの URL
		public string HelpUrl { get; set; }
		/// <summary>
		/// Starts empty, so code reading it must allow for a difficulty that has no entry.
		/// </summary>
		public List<AdvMaxLvl> MaxLvl { get; set; }

		public AdvSetting()
		{
			InfoURL = new List<string>();
			HelpUrl = string.Empty;
			MaxLvl = new List<AdvMaxLvl>();
		}
	}

	// お知らせの URL と数、お知らせのデータの URL
	public List<string> InfoURL { get; set; }
	public int InfoCount { get; set; }
	public string InfoDataURL { get; set; }
	// 遊べる最大のレベル
	public int MaxLevel { get; set; }
	// フレンドの助けを使えるか
	public bool EnableFriendHelp { get; set; }
	// 外部の投稿の URL
	public string FacebookExternalPostURL { get; set; }
	public string TwitterExternalPostURL { get; set; }
	// 古い購入ダイアログを使うか
	public bool mOldPurchaseDialog { get; set; }
	public AdvSetting AdvSettings { get; set; }
	// 同意を求める項目の設定
	public GDPRSetting mGDPRSetting = new GDPRSetting();

	public GameProfile()
	{
		InfoURL = new List<string>();
		InfoDataURL = string.Empty;
		FacebookExternalPostURL = string.Empty;
		TwitterExternalPostURL = string.Empty;
		// AdvSettings is non-null after construction, although its setter can still replace it.
		AdvSettings = new AdvSetting();
	}
}
