/*
 * Holds one login bonus entry filled from JSON through the MiniJSONAlias names. Convert must run
 * after reading to derive IsDislpay from is_display and to replace a missing image URL or reward
 * list with empty values.
 */
using System.Collections.Generic;

//------------------------------------------------------------------------------
/**
	@file	GetLoginBonusResponse.cs
	@brief	ログインボーナスの答えの一つ(SMDLoginBonusData.login_bonus の要素)
*/
//------------------------------------------------------------------------------
public class GetLoginBonusResponse
{
	[MiniJSONAlias("login_id")]
	public int LoginID { get; set; }			// ログインボーナスの種類
	[MiniJSONAlias("image_url")]
	public string ImageURL { get; set; }		// 見せる画像の URL
	[MiniJSONAlias("is_display")]
	public int is_display { get; set; }			// 画面に出すか(0/1)
	[MiniJSONAlias("rewards")]
	public List<LoginBonusRewardData> RewardList { get; set; }	// 今回もらえる物

	// 画面に出すか
	public bool IsDislpay { get; private set; }

	//------------------------------------------------------------------------------
	/**
		@brief	受け取った値を使える形にする(空の値を埋める)
	*/
	//------------------------------------------------------------------------------
	public void Convert()
	{
		// Any nonzero value counts as shown; for example, 2 also gives true.
		IsDislpay = (is_display != 0);
		if (ImageURL == null)
		{
			ImageURL = string.Empty;
		}
		if (RewardList == null)
		{
			RewardList = new List<LoginBonusRewardData>();
		}
	}
}
