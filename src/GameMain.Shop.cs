/*
 * Keeps the shop catalogue and the active gem sales, buys shop items with gems, credits free gems
 * from accessories through the server, and logs each bundled item of a shop purchase. Both server
 * calls clear their static flags and go through NetworkRequest. On success, the reply goes to
 * ApplyGemResponse, which writes paid plus free gems into the player before the done callback
 * runs. SetCampaignData replaces the whole sale table from a campaign-check reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameMain.Shop.cs
	@brief	GameMain のショップの部分(ジェムで買う商品、期間限定のジェムのセール)
*/
//------------------------------------------------------------------------------
public partial class GameMain : SingletonMonoBehaviour<GameMain>
{
	// ショップの商品(キーは ShopItemData.Index)
	public Dictionary<int, ShopItemData> mShopItemData = new Dictionary<int, ShopItemData>();

	// 期間限定のジェムのセール(キーはキャンペーンの番号、Network_CampaignCheck の答え)
	public Dictionary<int, CampaignData> mCampaignData = new Dictionary<int, CampaignData>();

	// 通信のやり直しで送るか(サーバーが同じ購入を二度数えないための印)
	public bool ConnectRetryFlg = false;

	// ジェムの数を取ったばかりか。false にすると次は必ず取り直す
	public bool GetGemCountFreqFlag = false;

	public static bool mBuyItemCheckDone = false;
	public static bool mBuyItemSucceed = false;
	public static Server.ErrorCode mBuyItemErrorCode = Server.ErrorCode.SUCCESS;

	// ショップの商品 a_index をジェムで買う。サーバーがジェムを引き、残りをプレイヤーの所持数にする
	public bool Network_BuyItem(int a_index)
	{
		mBuyItemCheckDone = false;
		mBuyItemSucceed = false;
		ShopItemData item;
		// An unknown item sends nothing. It fails at once with ERROR, marks the check done, and
		// returns false.
		if (!mShopItemData.TryGetValue(a_index, out item))
		{
			mBuyItemErrorCode = Server.ErrorCode.ERROR;
			mBuyItemCheckDone = true;
			return false;
		}
		// The price sent is the item's own gem amount. The retry flag goes as 1 or 0.
		return NetworkRequest(Server.EventType.BUY_ITEM, "item/buy", NetworkParam("itemid", a_index, "price", item.GemAmount, "retry", ConnectRetryFlg ? 1 : 0),
			ApplyGemResponse,
			delegate(bool a_succeed, Server.ErrorCode a_code)
			{
				mBuyItemSucceed = a_succeed;
				mBuyItemErrorCode = a_code;
				mBuyItemCheckDone = true;
			});
	}

	// ジェムの数の答え(有償 mc、無償 sc)をプレイヤーの所持数にする
	private void ApplyGemResponse(string a_json)
	{
		// Paid (mc) and free (sc) gems are added for the player, e.g. mc 30 and sc 20 give 50.
		MCCheckResponse res = ParseResponse<MCCheckResponse>(a_json);
		ApplyGem(res.mc, res.sc);
	}

	public static bool mSubcurrencyRewardSetCheckDone = false;
	public static bool mSubcurrencyRewardSetSucceed = false;

	// ジェムのアクセサリ a_accessoryID で受け取った a_num 個の無償のジェムをサーバーに付け、残りをプレイヤーの所持数にする
	public bool Network_SubcurrencyRewardSet(int a_accessoryID, int a_num)
	{
		mSubcurrencyRewardSetCheckDone = false;
		mSubcurrencyRewardSetSucceed = false;
		return NetworkRequest(Server.EventType.SET_SC_REWARD, "iap/sub-currency/reward/set", NetworkParam("rewardid", a_accessoryID, "quantity", a_num),
			ApplyGemResponse,
			delegate(bool a_succeed, Server.ErrorCode a_code)
			{
				mSubcurrencyRewardSetSucceed = a_succeed;
				// Only success and done are recorded; this call keeps no error code.
				mSubcurrencyRewardSetCheckDone = true;
			});
	}

	// ショップで道具を買ったことを記録として送る(a_place は BuyBoosterDialog.PLACE)
	public void SendGetBoostInShop(ShopItemData a_item, int a_place)
	{
		foreach (KeyValuePair<ShopItemDetail.ItemKind, int> bundle in a_item.ItemDetail.BundleItems)
		{
			// Sends one log call per bundle entry. A bundle of three kinds makes three calls, each
			// carrying the item's full gem amount.
			ServerCram.GetBoostInShop(a_item.Index, (int)bundle.Key, bundle.Value, a_item.GemAmount, a_place);
		}
	}

	// Network_CampaignCheck の答えのセールを覚える
	public void SetCampaignData(List<CampaignData> a_list)
	{
		// Cleared first, so a null list leaves no sales rather than the old ones.
		mCampaignData.Clear();
		if (a_list == null)
		{
			return;
		}
		foreach (CampaignData data in a_list)
		{
			// Keyed by campaign ID, so a duplicate ID keeps the last entry in the list.
			mCampaignData[data.CampaignID] = data;
		}
	}

	// セールの終わりの時刻。a_toLocal ならローカル時刻。無ければ false
	public bool GetCampaignEndTime(int a_id, ref DateTime a_time, bool a_toLocal)
	{
		CampaignData data;
		// An end time of 0 counts as having no end time, just like a missing campaign.
		if (!mCampaignData.TryGetValue(a_id, out data) || data.EndTime == 0)
		{
			return false;
		}
		a_time = DateTimeUtil.UnixTimeStampToDateTime(data.EndTime, a_toLocal);
		return true;
	}

	// セールのバナーの URL(無ければ空)
	public string GetCampaignImageURL(int a_id)
	{
		CampaignData data;
		return mCampaignData.TryGetValue(a_id, out data) ? data.ImageURL : string.Empty;
	}

	// セールで売るストアの商品名(無ければ空)
	public string GetCampaignIapName(int a_id)
	{
		CampaignData data;
		return mCampaignData.TryGetValue(a_id, out data) ? data.IapName : string.Empty;
	}

	// セールのグループ(無ければ 0)
	public int GetCampaignGroupID(int a_id)
	{
		CampaignData data;
		return mCampaignData.TryGetValue(a_id, out data) ? data.GroupID : 0;
	}
}
