/*
 * Shows a large dialog that lists friends who may be sent a roadblock response gift for the
 * current roadblock setting, and sends that gift to a chosen friend through the server. Init
 * supplies the setting. BuildDialog collects the eligible friends into mList through ChangeMode,
 * and OnOpenFinished sorts them and builds the scrolling list whose rows OnCreateItem_Friend
 * draws. Pressing a row's button moves the state to WAIT and calls Server.GiveGift. The
 * GiveGiftEvent handler only records the outcome as a NETWORK state, which Update later dispatches
 * to the success or failure handler once the dialog is not busy. Cancel, back key and tab presses
 * are ignored unless the state is MAIN.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class RoadBlockHelpDialog : DialogBase
{
	/// <summary>
	/// Selects the tab. Only SEND adds rows in ChangeMode; RECEIVE just records the mode.
	/// </summary>
	public enum MODE
	{
		SEND,
		RECEIVE
	}
	
	/// <summary>
	/// MAIN accepts input. WAIT blocks input while a send or the error dialog is pending.
	/// NETWORK_00_00 and NETWORK_00_01 carry a success or failure result from Server_OnGiveGift to
	/// Update.
	/// </summary>
	public enum STATE
	{
		MAIN,
		WAIT,
		NETWORK_00_00,
		NETWORK_00_01
	}
	
	public delegate void OnDialogClosed();

	/// <summary>
	/// コールバック.
	/// </summary>
	private OnDialogClosed mCallback = null;
	/// <summary>
	/// モード
	/// </summary>
	public MODE Mode { get; set; }

	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

	private GameObject mDialogCenter = null;
	/// <summary>
	/// Row whose send button was pressed; set in OnSendGiftPushed, then read and cleared by the
	/// success or failure handler.
	/// </summary>
	private GiftListItem mSelectedGiftItem = null;
	private SMVerticalListInfo mFriendListInfo;
	private SMVerticalList mFriendList;
	/// <summary>
	/// Rows added by ChangeMode in SEND mode and handed to SMVerticalList in OnOpenFinished.
	/// </summary>
	private List<SMVerticalListItem> mList = new List<SMVerticalListItem>();
	/// <summary>
	/// Set by Init. BuildDialog, ChangeMode and OnSendGiftPushed all read it, so Init must run
	/// before BuildDialog.
	/// </summary>
	private SMRoadBlockSetting mRoadBlockSetting = null;
	private ConfirmDialog mConfirmDialog = null;
	private UIButton mTabButtonSend = null;
	private UIButton mTabButtonReceive = null;

	public override void Start()
	{
		// コールバックは先に登録しておくこと!!
		Server.GiveGiftEvent += Server_OnGiveGift;

		base.Start();
	}

	public override void OnDestroy()
	{
		// Removes the handler paired with Start, so the event no longer holds this dialog once it
		// is destroyed.
		Server.GiveGiftEvent -= Server_OnGiveGift;

		base.OnDestroy();
	}
	
	/// <summary>
	/// 更新.
	/// </summary>
	public override void Update()
	{
		base.Update();

		// While the base dialog is busy, the state manager still updates but no state handler
		// runs, so a server result that arrives during an animation waits until the dialog is
		// idle.
		if (GetBusy() == true)
		{
			mState.Update();
			return;
		}

		switch (mState.GetStatus())
		{
		case RoadBlockHelpDialog.STATE.MAIN:
			break;

		case RoadBlockHelpDialog.STATE.WAIT:
			break;

		// Each handler moves the state off its NETWORK value (to MAIN on success, WAIT on
		// failure), so it runs once instead of every frame.
		case RoadBlockHelpDialog.STATE.NETWORK_00_00:
			OnNetwork_SendGiftSuccess();
			break;

		case RoadBlockHelpDialog.STATE.NETWORK_00_01:
			OnNetwork_SendGiftFail();
			break;
		}

		mState.Update();
	}
	
	public void Init(
		SMRoadBlockSetting data)
	{
		mRoadBlockSetting = data;
	}
	
	/// <summary>
	/// ダイアログを構築.
	/// </summary>
	public override void BuildDialog()
	{
		JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;

		UIFont font = GameMain.LoadFont();

		string titleText = Localization.Get("RoadBlockHelp_Title");

		// ダイアログフレームを作る
		InitDialogFrame(DIALOG_SIZE.LARGE);

		// タイトル
		InitDialogTitle(titleText);

		// Fills the RoadBlockHelp_Desc text with mRoadBlockSetting.UnlockFriends.
		string desc = Util.MakeLText("RoadBlockHelp_Desc", 
		                             mRoadBlockSetting.UnlockFriends);
		UILabel infoLabel = Util.CreateLabel("Desc",
		                                     gameObject, 
		                                     font);
		
		Util.SetLabelInfo(infoLabel, 
		                  desc,
		                  mBaseDepth + 3, 
		                  new Vector3(0.0f, -510.0f, 0.0f),
		                  24,
		                  0, 
		                  0, 
		                  UIWidget.Pivot.Center);
		SetDialogLabelEffect(infoLabel);

		// フォルダ作るだけ
		mDialogCenter = Util.CreateGameObject("GridRoot", gameObject);

		// Gathers eligible friends now; the visible list is only built later, in OnOpenFinished,
		// from mList.
		ChangeMode(MODE.SEND);
		
		// ボタン
		CreateCancelButton("OnCancelPushed");
	}

	public override void OnCloseFinished()
	{
		// The callback runs before the object is destroyed; with no callback set, the dialog just
		// destroys itself.
		if (mCallback != null)
		{
			mCallback();
		}

		Destroy(gameObject);
	}

	public override void OnBackKeyPress()
	{
		OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		if (GetBusy() == true)
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			// 処理中はキャンセル不可
			return;
		}

		mGame.PlaySe("SE_NEGATIVE", -1);

		Close();
	}

	/// <summary>
	/// モードを変更.
	/// </summary>
	private void ChangeMode(MODE mode)
	{
		// For SEND, each non-null friend gets a row unless the player already holds a matching
		// roadblock gift from them or their last request falls inside the resend interval. RECEIVE
		// only records the mode.
		Mode = mode;
		
		switch (mode)
		{
		case MODE.SEND:
		{
			if (mGame.mPlayer.Friends.Count > 0)
			{
				// The device's local clock, DateTime.Now, is the "now" for the interval check.
				DateTime serverNow = DateTime.Now;
				
				foreach (KeyValuePair<int, MyFriend> pair in mGame.mPlayer.Friends)
				{
					MyFriend friend = pair.Value;
					
					if (friend == null)
					{
						continue;
					}
					
					int userID = friend.Data.UUID;
					
					// Friends with no SendInfo entry use DateTimeUtil.UnitLocalTimeEpoch as their
					// last request time.
					DateTime lastSendTime = DateTimeUtil.UnitLocalTimeEpoch;

					if (mGame.mPlayer.SendInfo.ContainsKey(userID) == true)
					{
						lastSendTime = mGame.mPlayer.SendInfo[userID].LastRoadBlockRequestTime;
					}

					// Set when the player holds a ROADBLOCK_RES gift from this friend whose kind
					// equals this setting's Series and whose item ID equals its RoadBlockLevel;
					// such friends are skipped.
					bool alreadySendCheck = false;

					// すでに許可キーを送っているか？
					if (mGame.mPlayer.Gifts.Count > 0)
					{
						foreach(KeyValuePair<string, GiftItem> element in mGame.mPlayer.Gifts)
						{
							// ギフトキー
							GiftItem gift = element.Value;
							if (gift.GiftItemCategory == Def.ITEM_CATEGORY.ROADBLOCK_RES)
							{
								int kind = gift.Data.ItemKind;
								int itemId = gift.Data.ItemID;
								if (kind == (int)mRoadBlockSetting.Series &&
								    itemId == mRoadBlockSetting.RoadBlockLevel &&
								    gift.Data.FromID == friend.Data.UUID)
								{

									// すでに送信済み
									alreadySendCheck = true;
									break;
								}
							}
						}
					}

					if (alreadySendCheck == true)
					{
						continue;
					}

					// BetweenDays0 gives the day gap from the last request to now, and the row is
					// added only when that gap is at least Constants.SEND_ROADBLOCK_FREQ.
					if (DateTimeUtil.BetweenDays0(lastSendTime, serverNow) >= Constants.SEND_ROADBLOCK_FREQ)
					{
						mList.Add(GiftListItem.Make(null, friend));
					}
				}
			}
		}
			break;

		case MODE.RECEIVE:
		{
		}
			break;
		}
	}
	
	/// <summary>
	/// Swaps the tab graphics and puts the chosen tab's sprite at mBaseDepth + 1 and the other at
	/// mBaseDepth - 1, so the active tab draws over the inactive one.
	/// </summary>
	private void ActivateTab(MODE mode)
	{
		switch (mode)
		{
		case MODE.SEND:
		{
			Util.SetImageButtonGraphic(mTabButtonSend, "61", "61", "61");
			Util.SetImageButtonGraphic(mTabButtonReceive, "60", "60", "60");
			
			mTabButtonSend.gameObject.GetComponent<UISprite>().depth = mBaseDepth + 1;
			mTabButtonReceive.gameObject.GetComponent<UISprite>().depth = mBaseDepth - 1;
		}
			break;
			
		case MODE.RECEIVE:
		{
			Util.SetImageButtonGraphic(mTabButtonSend, "62", "62", "62");
			Util.SetImageButtonGraphic(mTabButtonReceive, "59", "59", "59");
			
			mTabButtonSend.gameObject.GetComponent<UISprite>().depth = mBaseDepth - 1;
			mTabButtonReceive.gameObject.GetComponent<UISprite>().depth = mBaseDepth + 1;
		}
			break;
		}
	}
	
	/// <summary>
	/// Row builder given to SMVerticalList. It draws one friend row into itemGO, sizing the
	/// background to the list's cell, then adds the icon, the name, the stage display and a send
	/// button.
	/// </summary>
	private void OnCreateItem_Friend(
		GameObject itemGO,
		int index,
		SMVerticalListItem item,
		SMVerticalListItem lastItem)
	{
		GiftListItem listItem = item as GiftListItem;
		
		JALTAROImage atlasHud = ResourceManager.LoadImage("HUD").Image;
		JALTAROImage atlasIcon = ResourceManager.LoadImage("ICON").Image;
		
		UIFont font = GameMain.LoadFont();
		
		UISprite spr = null;
		
		string iconName = "icon_chara00";
		string levelSpr = "lv_1";
		string nameStr = "";
		
		// Returns before any widget is created, so a row without a friend stays blank.
		if (listItem.friend == null)
		{
			return;
		}

		MyFriend data = listItem.friend;
		
		int chapter = 0;
		int stage = 0;
		
		nameStr = data.Data.Name;
		
		float cellWidth = mFriendList.mList.cellWidth;
		float cellHeight = mFriendList.mList.cellHeight;
		
		// 背景
		UISprite bg = Util.CreateSprite("Back", itemGO, atlasHud);
		Util.SetSpriteInfo(bg,
		                   "null", 
		                   mBaseDepth + 1,
		                   Vector3.zero, 
		                   Vector3.one, 
		                   false);
		bg.width = (int)cellWidth;
		bg.height = (int)cellHeight;

		// 背景
		UISprite instBG = Util.CreateSprite("Instruction", itemGO.gameObject, atlasHud);
		Util.SetSpriteInfo(instBG,
		                   "instruction_panel2", 
		                   mBaseDepth + 2,
		                   new Vector3(0f, 19f), 
		                   Vector3.one, 
		                   false);
		instBG.type = UIBasicSprite.Type.Sliced;
		instBG.SetDimensions(436, 108);
		
		// アイコン
		int i = 0;
		
		// フェイスブック
		if (GameMain.IsFacebookIconEnable() == true)
		{
			// With Facebook icons enabled, an IconID of 10000 or more shows the friend's own
			// texture, or a placeholder sprite when no texture is loaded, with a small character
			// icon overlaid near its top right.
			if (data.Data.IconID >= 10000)
			{
				if (data.Icon != null)
				{
					UITexture faceIcon = Util.CreateGameObject("friendIcon", instBG.gameObject).AddComponent<UITexture>();
					faceIcon.depth = mBaseDepth + 3;
					faceIcon.transform.localPosition = new Vector3(-165f, -9f);
					faceIcon.mainTexture = data.Icon;
					faceIcon.SetDimensions(65, 65);
				}
				else
				{
					spr = Util.CreateSprite("FriendIcon", instBG.gameObject, atlasIcon);
					Util.SetSpriteInfo(spr, 
					                   "icon_chara_facebook", 
					                   mBaseDepth + 3,
					                   new Vector3(-165f, -9f),
					                   Vector3.one, 
					                   false);
					spr.SetDimensions(65, 65);
				}
				
				// キャラに訂正
				i = data.Data.IconID - 10000;
				
				if (i >= mGame.mCompanionData.Count)
				{
					i = 0;
				}
				
				CompanionData companionData = mGame.mCompanionData[i];
				
				iconName = companionData.iconName;
				
				UISprite charaIcon = Util.CreateSprite("Icon", instBG.gameObject, atlasIcon);
				Util.SetSpriteInfo(charaIcon, 
				                   iconName, 
				                   mBaseDepth + 4,
				                   new Vector3(-138f, 24f),
				                   Vector3.one, 
				                   false);
				charaIcon.SetDimensions(50, 50);
			}
			else
			{
				// IconID is used directly as the companion index here, reduced by 10000 if needed
				// and reset to 0 when out of range.
				int idx = data.Data.IconID;
				
				if (idx >= 10000)
				{
					idx -= 10000;
				}
				
				if (idx >= mGame.mCompanionData.Count)
				{
					idx = 0;
				}
				
				CompanionData companionData = mGame.mCompanionData[idx];
				
				iconName = companionData.iconName;
				
				UISprite charaIcon = Util.CreateSprite("Icon", instBG.gameObject, atlasIcon);
				Util.SetSpriteInfo(charaIcon, 
				                   iconName, 
				                   mBaseDepth + 3,
				                   new Vector3(-156f, 3f),
				                   Vector3.one, 
				                   false);
				charaIcon.SetDimensions(84, 84);
				
				// The level sprite name is "lv_" plus IconLevel, e.g. level 3 gives lv_3; zero or
				// negative levels show lv_1.
				if (data.Data.IconLevel > 0)
				{
					levelSpr = "lv_" + data.Data.IconLevel;
				}
				else
				{
					levelSpr = "lv_1";
				}
				
				spr = Util.CreateSprite("Lv", instBG.gameObject, atlasHud);
				Util.SetSpriteInfo(spr, 
				                   levelSpr,
				                   mBaseDepth + 4,
				                   new Vector3(-156f, -37f), 
				                   Vector3.one, 
				                   false);
				
				// The small SNS badge is parented to the character icon, so its (25, 25) position
				// is relative to that icon.
				if (GameMain.IsFacebookMiniIconEnable() == true &&
				    string.IsNullOrEmpty(data.Data.Fbid) == false)
				{
					string fbHotspotGraphic = "icon_sns00_mini";
					
					spr = Util.CreateSprite("FacebookIcon", charaIcon.gameObject, atlasIcon);
					Util.SetSpriteInfo(spr, 
					                   fbHotspotGraphic,
					                   mBaseDepth + 4,
					                   new Vector3(25f, 25f), 
					                   Vector3.one, 
					                   false);
				}
			}
		}
		else
		{
			// Without Facebook icons, every friend takes this path, which matches the non-10000
			// branch above.
			int idx = data.Data.IconID;
			
			if (idx >= 10000)
			{
				idx -= 10000;
			}
			
			if (idx >= mGame.mCompanionData.Count)
			{
				idx = 0;
			}
			
			CompanionData companionData = mGame.mCompanionData[idx];
			
			iconName = companionData.iconName;
			
			UISprite charaIcon = Util.CreateSprite("Icon", instBG.gameObject, atlasIcon);
			Util.SetSpriteInfo(charaIcon, 
			                   iconName, 
			                   mBaseDepth + 3,
			                   new Vector3(-156f, 3f),
			                   Vector3.one, 
			                   false);
			charaIcon.SetDimensions(84, 84);

			if (data.Data.IconLevel > 0)
			{
				levelSpr = "lv_" + data.Data.IconLevel;
			}
			else
			{
				levelSpr = "lv_1";
			}
			
			spr = Util.CreateSprite("Lv", instBG.gameObject, atlasHud);
			Util.SetSpriteInfo(spr, 
			                   levelSpr,
			                   mBaseDepth + 4,
			                   new Vector3(-156f, -37f), 
			                   Vector3.one, 
			                   false);
			
			if (GameMain.IsFacebookMiniIconEnable() == true &&
			    string.IsNullOrEmpty(data.Data.Fbid) == false)
			{
				string fbHotspotGraphic = "icon_sns00_mini";
				
				spr = Util.CreateSprite("FacebookIcon", charaIcon.gameObject, atlasIcon);
				Util.SetSpriteInfo(spr, 
				                   fbHotspotGraphic,
				                   mBaseDepth + 4,
				                   new Vector3(25f, 25f), 
				                   Vector3.one, 
				                   false);
			}
		}

		// 名前の上에 라인
		UISprite lineTop = Util.CreateSprite("Linetop", instBG.gameObject, atlasHud);
		Util.SetSpriteInfo(lineTop, 
		                   "line00", 
		                   mBaseDepth + 3,
		                   new Vector3(51f, 7f), 
		                   Vector3.one, 
		                   false);
		lineTop.type = UIBasicSprite.Type.Sliced;
		lineTop.SetDimensions(292, 6);
		
		// 名前
		UILabel userNameDesc = Util.CreateLabel("userNameDesc", instBG.gameObject, font);
		Util.SetLabelInfo(userNameDesc, 
		                  nameStr,
		                  mBaseDepth + 4,
		                  new Vector3(51f, 24f), 
		                  26, 
		                  0, 
		                  0, 
		                  UIWidget.Pivot.Center);
		userNameDesc.color = Def.DEFAULT_MESSAGE_COLOR;
		userNameDesc.overflowMethod = UILabel.Overflow.ShrinkContent;
		userNameDesc.SetDimensions(300, 26);
		
		int series = data.Data.Series;
		
		// The area starts at 1 and is replaced from the first PlayStage entry whose series matches
		// the friend's Series. Level / 100 is integer division, so level 305 gives area 3.
		int nowArea = 1;
		List<PlayStageParam> playStage = data.Data.PlayStage;
		
		if (playStage != null &&
		    playStage.Count > 0)
		{
			{
				for (int i1 = 0; i1 < playStage.Count; i1++)
				{
					if (playStage[i1].Series == series)
					{
                        nowArea = playStage[i1].Level / 100;
						break;
					}
				}
			}
		}
		else
		{
			// Friends with no PlayStage data are shown as series 0, with the area taken from the
			// chapter that Def.SplitStageNo extracts from their Level.
			series = 0;
			
            Def.SplitStageNo(data.Data.Level, out chapter, out stage);
			nowArea = chapter;
		}
		
		SMDTools tools = new SMDTools();
		
		tools.SMDSeries(instBG.gameObject, mBaseDepth, series, nowArea, -19f, -8f);
		
		// 送信ボタン
		UIButton btn = Util.CreateJellyImageButton(
			"RemoveButton", 
			instBG.gameObject,
			atlasHud,
			Util.BUTTON_TYPE.NORMAL);

		Util.SetImageButtonInfo(btn,
		                        "LC_button_application2",
		                        "LC_button_application2",
		                        "LC_button_application2",
		                        mBaseDepth + 3,
		                        new Vector3(138f, -22f, 0f), 
		                        Vector3.one);

		// A click reaches OnSendGiftPushed with the button's GameObject, which FindListItem maps
		// back to this row.
		Util.AddImageButtonMessage(btn, this, "OnSendGiftPushed", UIButtonMessage.Trigger.OnClick);
	}
	
	public override void OnOpenFinished()
	{
		mFriendListInfo = new SMVerticalListInfo(
			1,
			512f,
			472f,
			1,
			512f,
			472f,
			1,
			121,
			0);

		// The list is built only after the open animation finishes, from rows ChangeMode already
		// gathered; Sort uses the rows' default comparer.
		mList.Sort();

		mFriendList = SMVerticalList.Make(gameObject, this, mFriendListInfo, mList, 0.0f, -18.0f, mBaseDepth + 1, true, UIScrollView.Movement.Vertical, false, false, UIWidget.Pivot.Top);
		mFriendList.OnCreateItem = OnCreateItem_Friend;
	}

	/// <summary>
	/// 送るモード
	/// </summary>
	public void OnSendTabPushed()
	{
		if (GetBusy() == true)
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			// 処理中はキャンセル不可
			return;
		}

		// Only an actual tab change plays the sound and reruns ActivateTab and ChangeMode.
		if (Mode != MODE.SEND)
		{
			mGame.PlaySe("SE_PUSH", -1);

			ActivateTab(MODE.SEND);
			ChangeMode(MODE.SEND);
		}
	}

	/// <summary>
	/// もらうモード
	/// </summary>
	public void OnReceiveTabPushed()
	{
		if (GetBusy() == true)
		{
			return;
		}

		if (mState.GetStatus() != STATE.MAIN)
		{
			// 処理中はキャンセル不可
			return;
		}

		if (Mode != MODE.RECEIVE)
		{
			mGame.PlaySe("SE_PUSH", -1);

			ActivateTab(MODE.RECEIVE);
			ChangeMode(MODE.RECEIVE);
		}
	}

	/// <summary>
	/// プレゼントを送信
	/// </summary>
	public void OnSendGiftPushed(GameObject go)
	{
		if (GetBusy() == true)
		{
			return;
		}
		
		if (mState.GetStatus() != STATE.MAIN)
		{
			// 処理中はキャンセル不可
			return;
		}

		// Maps the pressed button back to its row; a press that matches no GiftListItem does
		// nothing.
		GiftListItem listItem = mFriendList.FindListItem(go) as GiftListItem;

		if (listItem != null)
		{
			mGame.PlaySe("SE_RECEIVE_GIFT", -1);
		
			mSelectedGiftItem = listItem;
			
			// Entering WAIT before the request blocks cancel, tab and further send presses until a
			// result arrives.
			mState.Reset(STATE.WAIT, true);

			// The gift comes from this player's UUID, with the options' FbName as its message and
			// category ROADBLOCK_RES. Its kind is the player's CurrentSeries and its item ID is
			// this roadblock's level, and it is addressed to the selected friend's UUID.
			GiftItemData data = new GiftItemData();
		
			data.FromID = mGame.mPlayer.UUID;
			data.Message = mGame.mOptions.FbName;

			int targetID = mSelectedGiftItem.friend.Data.UUID;

			data.ItemCategory = (int)Def.ITEM_CATEGORY.ROADBLOCK_RES;
			int itemID = mRoadBlockSetting.RoadBlockLevel;
		
			data.ItemKind = (int)mGame.mPlayer.Data.CurrentSeries;
			data.ItemID = itemID;
		
			// Serverに送信
			bool enableNetwork = Server.GiveGift(
				data,
				targetID);
	
			// When GiveGift returns false, the failure path runs at once instead of waiting for
			// GiveGiftEvent.
			if (enableNetwork == false)
			{
				OnNetwork_SendGiftFail();
			}
		}
	}

	/// <summary>
	/// サーバーコールバック.
	/// </summary>
	void Server_OnGiveGift(int result,
	                       int code)
	{
		// A result of 0 counts as success and any other value as failure. The handler only changes
		// state; Update does the work.
		if (result == 0)
		{
			mState.Reset(STATE.NETWORK_00_00, true);
		}
		else
		{
			mState.Reset(STATE.NETWORK_00_01, true);
		}
	}
	
	void OnNetwork_SendGiftSuccess()
	{
		// The selection is cleared and the row removed. The friend's request time is then updated
		// and the game saved, so ChangeMode leaves this friend out until the interval passes
		// again.
		GiftListItem listItem = mSelectedGiftItem;
		mSelectedGiftItem = null;
		
		mFriendList.RemoveListItem(listItem);
		
		if (listItem.friend != null)
		{
			int targetID = listItem.friend.Data.UUID;
			
			mGame.mPlayer.UpdateRoadBlockRequest(targetID);
		}
		
		mGame.Save();
		
		mState.Change(STATE.MAIN);
	}
	
	void OnNetwork_SendGiftFail()
	{
		GiftListItem listItem = mSelectedGiftItem;
		mSelectedGiftItem = null;
		
		// The row is removed on failure as well. The list is then hidden and a close-only error
		// dialog is opened on the parent, 70 depth steps above this dialog.
		mFriendList.RemoveListItem(listItem);
		listItem = null;

		// WAIT stops Update from rerunning this handler and blocks input until the error dialog
		// closes.
		mState.Reset(STATE.WAIT, true);
		
		EnableList(false);
		
		GameObject anchor = gameObject.transform.parent.gameObject;
		
		mConfirmDialog = Util.CreateGameObject("ConfirmDialog", anchor).AddComponent<ConfirmDialog>();
		
		string desc = string.Format(Localization.Get("RoadBlockHelp_Error_Desc"));
		
		mConfirmDialog.Init(Localization.Get("RoadBlockHelp_Error_Title"), 
		                    desc, 
		                    ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY,
		                    true,
		                    true);
		mConfirmDialog.SetClosedCallback(OnSendErrorDialogClosed);
		mConfirmDialog.SetBaseDepth(mBaseDepth + 70);
	}
	
	/// <summary>
	/// Runs when the error dialog closes: it shows the list again and returns to MAIN so input is
	/// accepted.
	/// </summary>
	void OnSendErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		EnableList(true);
		
		mConfirmDialog = null;
		
		mState.Change(STATE.MAIN);
	}

	private void EnableList(bool enabled)
	{
		// Does nothing until OnOpenFinished has built the list.
		if (mFriendList == null)
		{
			return;
		}

		NGUITools.SetActive(mFriendList.gameObject, enabled);
	}

	/// <summary>
	/// コールバック設定.
	/// </summary>
	public void SetClosedCallback(OnDialogClosed callback)
	{
		// The stored callback is invoked in OnCloseFinished, just before the dialog object is
		// destroyed.
		mCallback = callback;
	}
}
