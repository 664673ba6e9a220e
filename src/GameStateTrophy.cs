/*
 * Shows the trophy exchange list. LoadGameState records the screen to return to, draws the trophy
 * count and builds a vertical list whose rows OnCreateItem fills from mGame.mTrophyItemData.
 * OnItemPushed picks a dialog by category and ownership, and each dialog's close passes to
 * Exchange together with an action that hands over the item. mBusy is set on every push and
 * cleared only when a dialog ends without buying or the result dialog closes, so only one exchange
 * flow runs at a time; leaving the screen sets it for good.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameStateTrophy.cs
	@brief	トロフィー交換の画面。交換の表(GameMain.mTrophyItemData)の品を並べ、押された品の種類の
			ダイアログ(ブースター、パートナー、持っているパートナー)を出す。交換ならトロフィーを払って
			品を渡し、セーブして TrophyExchangeDialog を出す。戻るボタンで来た画面へ戻る
*/
//------------------------------------------------------------------------------
public class GameStateTrophy : GameState
{
	// 品の分類(TrophyItemData.Category)のパートナー
	private const int CATEGORY_PARTNER = 2;

	private GameStateManager mGameState;
	// 戻る先の画面
	private GameStateManager.GAME_STATE mReturnState;
	private SMVerticalList mList;
	private UILabel mTrophyNum;
	// ダイアログを出している間と画面を抜ける時は押せない
	private bool mBusy;

	public override IEnumerator LoadGameState()
	{
		mGameState = GameObject.Find("GameStateManager").GetComponent<GameStateManager>();
		// Read before anything loads, so the back button returns to the screen that opened this
		// one.
		mReturnState = mGameState.PrevState;
		yield return StartCoroutine(LoadCommonResources());
		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		UISprite icon = Util.CreateSprite("TrophyIcon", mRoot, image);
		Util.SetSpriteInfo(icon, "icon_ranking_trophy", 10, new Vector3(-60f, 400f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		mTrophyNum = Util.CreateLabel("TrophyNum", mRoot, GameMain.LoadFont());
		// Shows the same GetTrophy value that Exchange writes back after each trade.
		Util.SetLabelInfo(mTrophyNum, string.Empty + mGame.mPlayer.GetTrophy(), 10, new Vector3(20f, 400f, 0f), 30, 0, 0, UIWidget.Pivot.Center);
		List<SMVerticalListItem> items = new List<SMVerticalListItem>();
		foreach (TrophyItemData data in mGame.mTrophyItemData)
		{
			// One row per table entry, in table order.
			items.Add(new TrophyItemListItem { data = data });
		}
		mList = SMVerticalList.Make(mRoot, this, new SMVerticalListInfo(1, 560f, 640f, 2, 1000f, 420f, 1, 160, 0), items,
			0f, 330f, 10, true, UIScrollView.Movement.Vertical, false, true, UIWidget.Pivot.Top);
		mList.OnCreateItem = OnCreateItem;
		UIButton button = Util.CreateJellyImageButton("BackButton", mRoot, image, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(button, "button_return", "button_return", "button_return", 10, new Vector3(0f, -420f, 0f), Vector3.one);
		Util.AddImageButtonMessage(button, this, "OnBackPushed", UIButtonMessage.Trigger.OnClick);
		LoadGameStateFinished();
	}

	// 一覧の1行: 品の絵(押すと詳しいダイアログ)、名前、要るトロフィーの数
	private void OnCreateItem(GameObject itemGO, int index, SMVerticalListItem item, SMVerticalListItem lastItem)
	{
		TrophyItemData data = ((TrophyItemListItem)item).data;
		UIFont font = GameMain.LoadFont();
		UIButton button = Util.CreateJellyImageButton("Item_" + index, itemGO, ResourceManager.LoadImage("SHOP").Image, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(button, data.IconName, data.IconName, data.IconName, 11, new Vector3(-180f, 0f, 0f), Vector3.one);
		// The button's GameObject is passed to OnItemPushed, which maps it back to its row through
		// FindListItem.
		Util.AddImageButtonMessage(button, this, "OnItemPushed", UIButtonMessage.Trigger.OnClick);
		UILabel label = Util.CreateLabel("Name", itemGO, font);
		Util.SetLabelInfo(label, Localization.Get(data.Name), 11, new Vector3(40f, 25f, 0f), 28, 0, 0, UIWidget.Pivot.Center);
		label = Util.CreateLabel("Price", itemGO, font);
		Util.SetLabelInfo(label, string.Empty + data.UseTrophy, 11, new Vector3(40f, -25f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
	}

	//------------------------------------------------------------------------------
	/**
		@brief	品を押した: ブースターは TrophyDetailDialog、持っていないパートナーは TrophyDetailPartnerDialog、
				持っているパートナーは TrophyAlreadyPartnerDialog(交換でレベルが1上がり、最大で売り切れ)
	*/
	//------------------------------------------------------------------------------
	public void OnItemPushed(GameObject go)
	{
		if (mBusy)
		{
			return;
		}
		mBusy = true;
		mGame.PlaySe("SE_POSITIVE", -1);
		// Recovers the row that holds the pushed button, and with it the item data.
		TrophyItemListItem item = (TrophyItemListItem)mList.FindListItem(go);
		// Any category other than CATEGORY_PARTNER takes the booster path.
		if (item.data.Category != CATEGORY_PARTNER)
		{
			// ブースターは何度でも交換できる
			item.limit = int.MaxValue;
			TrophyDetailDialog detail = Util.CreateGameObject("TrophyDetailDialog", mRoot).AddComponent<TrophyDetailDialog>();
			detail.Init(item);
			detail.SetClosedCallback((TrophyItemListItem a_item, TrophyDetailDialog.SELECT_ITEM i) =>
				Exchange(i == TrophyDetailDialog.SELECT_ITEM.BUY, a_item, () => mGame.mPlayer.BoughtItem(a_item.data.ItemDetail)));
			return;
		}
		AccessoryData partner = mGame.GetAccessoryData(item.data.ItemId);
		// The character ID decides both which dialog opens and whose level is raised.
		int chara = partner.GetGotIDByNum();
		if (!mGame.mPlayer.IsCompanionUnlock(chara))
		{
			TrophyDetailPartnerDialog dialog = Util.CreateGameObject("TrophyDetailPartnerDialog", mRoot).AddComponent<TrophyDetailPartnerDialog>();
			dialog.Init(partner, item);
			dialog.SetClosedCallback((TrophyDetailPartnerDialog.SELECT_ITEM i) =>
			{
				Destroy(dialog.gameObject);
				Exchange(i == TrophyDetailPartnerDialog.SELECT_ITEM.BUY, item, () => mGame.mPlayer.AddAccessory(partner, true, false, 0, GiftMailType.GIFT));
			});
			return;
		}
		// Remaining level-ups: with maxLevel 5 and current level 3 the limit is 2, and the dialog
		// receives it through item.
		item.limit = mGame.mCompanionData[chara].maxLevel - mGame.mPlayer.GetCompanionLevel(chara);
		TrophyAlreadyPartnerDialog already = Util.CreateGameObject("TrophyAlreadyPartnerDialog", mRoot).AddComponent<TrophyAlreadyPartnerDialog>();
		already.Init(partner, item);
		already.SetClosedCallback((TrophyAlreadyPartnerDialog.SELECT_ITEM i) =>
		{
			Destroy(already.gameObject);
			// Each exchange adds exactly one level to the owned partner.
			Exchange(i == TrophyAlreadyPartnerDialog.SELECT_ITEM.BUY, item, () => mGame.mPlayer.AddCompanionLevel(chara, 1));
		});
	}

	// 交換なら: トロフィーを払い、a_give で品を渡してセーブし、受け取った品を TrophyExchangeDialog で見せる
	private void Exchange(bool a_buy, TrophyItemListItem a_item, System.Action a_give)
	{
		if (!a_buy)
		{
			mBusy = false;
			return;
		}
		// UseTrophy is subtracted from the stored count before a_give runs, and a single Save then
		// writes both changes.
		mGame.mPlayer.Data.TrophyNum -= a_item.data.UseTrophy;
		a_give();
		mGame.Save();
		mTrophyNum.text = string.Empty + mGame.mPlayer.GetTrophy();
		TrophyExchangeDialog dialog = Util.CreateGameObject("TrophyExchangeDialog", mRoot).AddComponent<TrophyExchangeDialog>();
		dialog.Init(a_item);
		// mBusy is released only when the result dialog closes, so the list stays locked until
		// then.
		dialog.SetClosedCallback(() => mBusy = false);
	}

	// 戻るボタン: 来た画面へ戻る
	public void OnBackPushed(GameObject go)
	{
		if (mBusy)
		{
			return;
		}
		// Stays set, which blocks every push during the state change.
		mBusy = true;
		mGame.PlaySe("SE_NEGATIVE", -1);
		mGameState.SetNextGameState(mReturnState);
	}
}
