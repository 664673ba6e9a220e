/*
 * Shows the player's friend list in a scrolling dialog and lets the player remove a friend through
 * a confirm dialog and a server call. BuildDialog sorts the friends into mList, OnOpenFinished
 * passes that list to an SMVerticalList, and OnCreateItem_Friend builds each row when the list
 * asks for it. Rows whose Facebook photo is still loading are queued in mFriendIconCheckData, and
 * Update finishes them while the state is MAIN. Removal moves through STATE: MAIN to WAIT on the
 * delete tap, then NETWORK_00 to send, NETWORK_00_01 to wait for Server.RemoveFriendEvent,
 * NETWORK_01_00 or NETWORK_01_01 to show the result, and back to MAIN when that dialog closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FriendListDialog : DialogBase
{
	/// <summary>
	/// Drives the removal flow. Update only acts on MAIN, NETWORK_00, NETWORK_01_00 and
	/// NETWORK_01_01, so WAIT and NETWORK_00_01 are idle states that wait for a callback.
	/// </summary>
	protected StatusManager<FriendListDialog.STATE> mState = new StatusManager<FriendListDialog.STATE>(FriendListDialog.STATE.MAIN);
	private FriendListDialog.OnDialogClosed mCallback;

	private SMVerticalListInfo mFriendListInfo;

	private SMVerticalList mFriendList;

	/// <summary>
	/// The friend chosen for removal, set in OnRemovePushed. Each of the success and failure paths
	/// clears it.
	/// </summary>
	private FriendItem mSelectedFriend;

	/// <summary>
	/// The delete button that was tapped. SendRemoveSuccess uses it to find which list row to
	/// remove.
	/// </summary>
	private GameObject mSelectedFriendGameObject;

	private List<SMVerticalListItem> mList = new List<SMVerticalListItem>();

	private string mFriendNum;

	private UILabel mFriendNumLabel;

	private float mBasePosY;

	private ConfirmDialog mConfirmDialog;

	private RemoveFriendConfirmDialog mRemoveConfirmDialog;

	private bool mStageOpenGiftReceived;

	/// <summary>
	/// Server id passed to Server.RemoveFriend. It holds -1 until a confirm dialog returns a
	/// non-negative uuid.
	/// </summary>
	private int mRemoveUUID = -1;

	private FBUserManager mFBUserManager;

	/// <summary>
	/// Rows waiting for their Facebook photo. OnCreateItem_Friend adds entries in the LOADING case,
	/// and Update removes each entry once its download finishes or its row is gone.
	/// </summary>
	private List<FriendIconCheckData> mFriendIconCheckData = new List<FriendIconCheckData>();

	/// <summary>
	/// Taken once in Start, so the "days since last visit" text on every row is measured from the
	/// same moment.
	/// </summary>
	private DateTime mNow;

	/// <summary>
	/// Handler for Server.RemoveFriendEvent. A result of 0 counts as success and any other value as
	/// failure. Update then acts on the new state on a later frame.
	/// </summary>
	private void Server_OnRemoveFriend(int result, int code)
	{
		if (result == 0)
		{
			mState.Reset(FriendListDialog.STATE.NETWORK_01_00, true);
		}
		else
		{
			mState.Reset(FriendListDialog.STATE.NETWORK_01_01, true);
		}
	}

	/// <summary>
	/// Completes a confirmed removal. It deletes the row from the scroll list, removes the friend
	/// from the player data, refreshes the count label and saves, then shows a close-only notice.
	/// The state stays WAIT until that notice closes.
	/// </summary>
	private void SendRemoveSuccess()
	{
		FriendItem friend = this.mSelectedFriend;
		this.mSelectedFriend = null;
		// The stored button GameObject is used to find the row's index, because the list removes
		// rows by position.
		int listIndex = this.mFriendList.FindListIndexOf(this.mSelectedFriendGameObject);
		this.mFriendList.RemoveListItem(listIndex);
		// Lets the list update its layout after a row has been removed.
		this.mFriendList.OnScreenChanged(true);
		DateTime dateTime = DateTime.Now;
		int unixTime = (int)DateTimeUtil.LoacalDateTimeToUnixTimeStamp(dateTime);
		int series = 1;
		int level = 0;
		int currentLevel = this.mGame.mPlayer.CurrentLevel;
		int lifeCount = this.mGame.mPlayer.LifeCount;
		int totalStars = this.mGame.mPlayer.TotalStars;
		this.mGame.mPlayer.RemoveFriend(friend.Info);
		// Recomputed from the player's friend collection after RemoveFriend, so the label shows
		// the new count against Constants.GAME_FRIEND_MAX.
		this.mFriendNum = string.Format(Localization.Get("FriendTotalNum"), this.mGame.mPlayer.Friends.Count, Constants.GAME_FRIEND_MAX);
		Util.SetLabelText(this.mFriendNumLabel, this.mFriendNum);
		this.mGame.Save();
		string message = Localization.Get("Reary_DestroyAF_Desc");
		GameObject parent = this.ParentGameObject;
		this.mConfirmDialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();
		this.mConfirmDialog.Init(Localization.Get("Reary_DestroyAF_Title"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true, true);
		this.mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnRemoveSuccessDialogClosed));
		// Puts the notice 70 depth units above this dialog so it draws on top of the rows.
		this.mConfirmDialog.SetBaseDepth(this.mBaseDepth + 70);
		this.mState.Reset(FriendListDialog.STATE.WAIT, true);
	}

	/// <summary>
	/// Shown both when sending fails and when the server reports a failure. The error text joins
	/// two localized strings. The list is left unchanged, so the friend's row stays.
	/// </summary>
	private void SendRemoveFail()
	{
		FriendItem friend = this.mSelectedFriend;
		this.mSelectedFriend = null;
		string message = Localization.Get("Network_Error_Desc01") + Localization.Get("Network_ErrorTwo_Desc");
		GameObject parent = this.ParentGameObject;
		this.mConfirmDialog = Util.CreateGameObject("ConfirmDialog", parent).AddComponent<ConfirmDialog>();
		this.mConfirmDialog.Init(Localization.Get("Gift_Error_Title"), message, ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true, true);
		this.mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnRemoveErrorDialogClosed));
		this.mConfirmDialog.SetBaseDepth(this.mBaseDepth + 70);
		this.mState.Reset(FriendListDialog.STATE.WAIT, true);
	}

	/// <summary>
	/// Subscribes to the removal result before base.Start. While this dialog is alive, the Facebook
	/// user manager is switched to priority mode, and OnDestroy switches it back.
	/// </summary>
	public override void Start()
	{
		if (this.mGame.mFbUserMngFriend != null)
		{
			this.mFBUserManager = GameMain.Instance.mFbUserMngFriend;
			this.mFBUserManager.SetPriority(true);
		}
		Server.RemoveFriendEvent += new Action<int, int>(this.Server_OnRemoveFriend);
		this.mNow = DateTime.Now;
		base.Start();
	}

	public override void OnDestroy()
	{
		// Unsubscribing with a new delegate over the same target and method works because delegate
		// equality compares those two. Without this, the static event would still call into a
		// destroyed dialog.
		Server.RemoveFriendEvent -= new Action<int, int>(this.Server_OnRemoveFriend);
		if (this.mGame.mFbUserMngFriend != null)
		{
			this.mFBUserManager.SetPriority(false);
		}
		base.OnDestroy();
	}

	/// <summary>
	/// base.Update runs first. While GetBusy() is true, only the state manager ticks and the switch
	/// is skipped, so no icon polling or network step happens during that time.
	/// </summary>
	public override void Update()
	{
		base.Update();
		if (this.GetBusy())
		{
			this.mState.Update();
			return;
		}
		switch (this.mState.GetStatus())
		{
		case FriendListDialog.STATE.MAIN:
			// Polls pending photo downloads every frame in MAIN. The list is walked from the end
			// so that RemoveAt(i) does not shift entries that have not been visited yet.
			if (this.mGame.mFbUserMngFriend != null && this.mFriendIconCheckData.Count > 0)
			{
				JALTAROImage image = ResourceManager.LoadImage("ICON").Image;
				int rowDepth = this.mBaseDepth + 5;
				for (int i = this.mFriendIconCheckData.Count - 1; i >= 0; i--)
				{
					FriendIconCheckData friendIconCheckData = this.mFriendIconCheckData[i];
					// An entry whose row has been destroyed has nothing to attach to and is dropped.
					if (null == friendIconCheckData.boardImage)
					{
						this.mFriendIconCheckData.RemoveAt(i);
						continue;
					}
					FBUserData.STATE iconStatus = this.mFBUserManager.GetIconStatus(friendIconCheckData.uuid);
					// Only a finished download, either successful or failed, is handled. Entries
					// that are still loading stay queued for a later frame.
					if (iconStatus == FBUserData.STATE.SUCCESS || iconStatus == FBUserData.STATE.FAILURE)
					{
						if (null != friendIconCheckData.loadingIcon)
						{
							// Destroys the loading sprite component before the final icon is
							// placed under the same board.
							UnityEngine.Object.Destroy(friendIconCheckData.loadingIcon);
						}
						Texture2D icon = this.mFBUserManager.GetIcon(friendIconCheckData.uuid);
						if (null != icon)
						{
							UITexture uITexture = Util.CreateGameObject("Icon", friendIconCheckData.boardImage.gameObject).AddComponent<UITexture>();
							uITexture.depth = rowDepth + 2;
							uITexture.transform.localPosition = new Vector3(-194f, 3f, 0f);
							uITexture.mainTexture = icon;
							uITexture.SetDimensions(80, 80);
							// Entries are only queued for IconID >= 10000, so this index is never
							// negative. For example, an iconid of 10003 gives 3, and any result at
							// or past mCompanionData.Count falls back to companion 0.
							int companionIndex = friendIconCheckData.iconid - 10000;
							if (companionIndex >= this.mGame.mCompanionData.Count)
							{
								companionIndex = 0;
							}
							string iconName = this.mGame.mCompanionData[companionIndex].iconName;
							UISprite companionIcon = Util.CreateSprite("Icon", uITexture.gameObject, image);
							Util.SetSpriteInfo(companionIcon, iconName, rowDepth + 3, new Vector3(28f, 28f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
							companionIcon.SetDimensions(50, 50);
						}
						else
						{
							// With no texture available, the default Facebook character sprite
							// takes the photo's place. The companion badge is still added on top
							// of it.
							string imageName = "icon_chara_facebook";
							UISprite fallbackIcon = Util.CreateSprite("Icon", friendIconCheckData.boardImage.gameObject, image);
							Util.SetSpriteInfo(fallbackIcon, imageName, rowDepth + 2, new Vector3(-194f, 3f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
							fallbackIcon.SetDimensions(80, 80);
							int companionIndex = friendIconCheckData.iconid - 10000;
							if (companionIndex >= this.mGame.mCompanionData.Count)
							{
								companionIndex = 0;
							}
							string iconName = this.mGame.mCompanionData[companionIndex].iconName;
							UISprite companionIcon = Util.CreateSprite("Icon", fallbackIcon.gameObject, image);
							Util.SetSpriteInfo(companionIcon, iconName, rowDepth + 3, new Vector3(28f, 28f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
							companionIcon.SetDimensions(50, 50);
						}
						// The entry is dropped whether or not a texture arrived, so each row is
						// resolved once.
						this.mFriendIconCheckData.RemoveAt(i);
					}
				}
			}
			break;
		case FriendListDialog.STATE.NETWORK_00:
			// Runs once per entry into NETWORK_00. Network_RemoveFriend moves the state on right
			// away, so the request is not sent again on the next frame.
			this.Network_RemoveFriend();
			break;
		case FriendListDialog.STATE.NETWORK_01_00:
			this.SendRemoveSuccess();
			break;
		case FriendListDialog.STATE.NETWORK_01_01:
			this.SendRemoveFail();
			break;
		}
		this.mState.Update();
	}

	/// <summary>
	/// Builds the static parts of the dialog and fills mList. The scroll list itself is created
	/// later, in OnOpenFinished, from this data.
	/// </summary>
	public override void BuildDialog()
	{
		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		UIFont atlasFont = GameMain.LoadFont();
		base.InitDialogFrame(DialogBase.DIALOG_SIZE.LARGE, null, null, 0, 0);
		string title = Localization.Get("FriendList");
		base.InitDialogTitle(title, null, null, 0, 0);
		this.mFriendListInfo = new SMVerticalListInfo(1, 512f, 430f, 1, 512f, 430f, 1, 140, 0);
		this.SetLayout(Util.ScreenOrientation);
		string text = string.Format(Localization.Get("Com_Notice02"), new object[0]);
		UILabel uILabel = Util.CreateLabel("Desc", base.gameObject, atlasFont);
		Util.SetLabelInfo(uILabel, text, this.mBaseDepth + 1, new Vector3(-120f, 217f, 0f), 16, 0, 0, UIWidget.Pivot.Left);
		uILabel.color = new Color(0.54509807f, 0.38431373f, 0.18039216f, 1f);
		// Friend entries are wrapped as FriendItem objects and sorted before being copied into
		// mList, which the scroll list later reads in that order.
		List<FriendItem> friendItems = new List<FriendItem>();
		foreach (KeyValuePair<int, MyFriend> current in this.mGame.mPlayer.Friends)
		{
			friendItems.Add(FriendItem.Make(current.Value));
		}
		friendItems.Sort(new Comparison<FriendItem>(this.FriendItemSort));
		this.mList.Clear();
		for (int i = 0; i < friendItems.Count; i++)
		{
			this.mList.Add(friendItems[i]);
		}
		text = string.Format(Localization.Get("FriendTotal"), new object[0]);
		uILabel = Util.CreateLabel("FriendTotalDesk", base.gameObject, atlasFont);
		Util.SetLabelInfo(uILabel, text, this.mBaseDepth + 3, new Vector3(9f, -257f, 0f), 22, 0, 0, UIWidget.Pivot.Left);
		uILabel.color = Def.DEFAULT_MESSAGE_COLOR;
		// Format arguments are the current friend count and the maximum, in that order.
		this.mFriendNum = string.Format(Localization.Get("FriendTotalNum"), this.mGame.mPlayer.Friends.Count, Constants.GAME_FRIEND_MAX);
		this.mFriendNumLabel = Util.CreateLabel("FriendNumDesk", base.gameObject, atlasFont);
		Util.SetLabelInfo(this.mFriendNumLabel, this.mFriendNum, this.mBaseDepth + 3, new Vector3(171f, -257f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
		this.mFriendNumLabel.color = Def.DEFAULT_MESSAGE_COLOR;
		base.CreateCancelButton("OnCancelPushed");
		// Reset on every build. OnCloseFinished passes this value to the closed callback.
		this.mStageOpenGiftReceived = false;
	}

	/// <summary>
	/// Orders friends by UpdateTimeEpoch, newest first. For example, with a at 100 and b at 200 it
	/// returns 1, so b sorts ahead of a. Equal times give 0.
	/// </summary>
	public int FriendItemSort(FriendItem a, FriendItem b)
	{
		if (b.Info.Data.UpdateTimeEpoch > a.Info.Data.UpdateTimeEpoch)
		{
			return 1;
		}
		if (a.Info.Data.UpdateTimeEpoch > b.Info.Data.UpdateTimeEpoch)
		{
			return -1;
		}
		return 0;
	}

	public override void OnScreenChanged(ScreenOrientation o)
	{
		// Layout changes are skipped while the dialog is busy.
		if (!this.GetBusy())
		{
			this.SetLayout(o);
		}
	}

	private void SetLayout(ScreenOrientation o)
	{
		Vector2 screenSize = Util.LogScreenSize();
		if (o == ScreenOrientation.Portrait || o == ScreenOrientation.PortraitUpsideDown)
		{
		}
		else if (o != ScreenOrientation.LandscapeLeft)
		{
			if (o == ScreenOrientation.LandscapeRight)
			{
			}
		}
	}

	/// <summary>
	/// Row builder called by the scroll list for each item. It lays out a panel holding a friend
	/// icon, the last-visit text, a stage badge, the name and a delete button. The icon source
	/// depends on whether Facebook icons are enabled and on the state of the photo download.
	/// </summary>
	private void OnCreateItem_Friend(GameObject itemGO, int index, SMVerticalListItem item, SMVerticalListItem lastItem)
	{
		int rowDepth = this.mBaseDepth + 5;
		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		JALTAROImage iconImage = ResourceManager.LoadImage("ICON").Image;
		UIFont atlasFont = GameMain.LoadFont();
		FriendItem friendItem = item as FriendItem;
		string imageName = "icon_chara_facebook";
		string levelImageName = "lv_1";
		// Companion index for the non-Facebook icon. IconIDs of 10000 and up are offset, and
		// smaller ones are used as they are. For example, 10002 gives 2 and 5 gives 5, and with
		// only 4 companions the 5 falls back to 0.
		int companionIndex = 0;
		if (friendItem.Info.Data.IconID >= 10000)
		{
			companionIndex = friendItem.Info.Data.IconID - 10000;
		}
		else
		{
			companionIndex = friendItem.Info.Data.IconID;
		}
		if (companionIndex >= this.mGame.mCompanionData.Count)
		{
			companionIndex = 0;
		}
		CompanionData companionData = this.mGame.mCompanionData[companionIndex];
		imageName = companionData.iconName;
		int iconLevel = friendItem.Info.Data.IconLevel;
		levelImageName = "lv_" + iconLevel;
		int mainStage;
		int stageNo;
		Def.SplitStageNo(friendItem.Info.Data.Level, out mainStage, out stageNo);
		string title = string.Format(Localization.Get("Stage_Data"), mainStage);
		string userName = friendItem.Info.Data.Name;
		float cellWidth = this.mFriendList.mList.cellWidth;
		float cellHeight = this.mFriendList.mList.cellHeight;
		UISprite uISprite = Util.CreateSprite("Back", itemGO, image);
		Util.SetSpriteInfo(uISprite, "null", this.mBaseDepth + 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		uISprite.width = (int)cellWidth;
		uISprite.height = (int)cellHeight;
		UISprite board = Util.CreateSprite("Instruction", itemGO.gameObject, image);
		Util.SetSpriteInfo(board, "instruction_panel2", rowDepth, new Vector3(0f, 10f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		board.type = UIBasicSprite.Type.Sliced;
		board.SetDimensions(430, 128);
		// Facebook photos are only shown when the feature is enabled and the IconID is in the
		// 10000+ range.
		if (GameMain.IsFacebookIconEnable() && friendItem.Info.Data.IconID >= 10000)
		{
			if (this.mGame.mFbUserMngFriend != null)
			{
				Texture2D icon = this.mFBUserManager.GetIcon(friendItem.Info.Data.UUID);
				FBUserData.STATE iconStatus = this.mFBUserManager.GetIconStatus(friendItem.Info.Data.UUID);
				// DEFAULT and FAILURE use the photo already stored on the friend's info, LOADING
				// shows a placeholder and queues the row for Update, and SUCCESS uses the texture
				// the manager has downloaded.
				switch (iconStatus)
				{
				case FBUserData.STATE.DEFAULT:
				case FBUserData.STATE.FAILURE:
					if (null != friendItem.Info.Icon)
					{
						UITexture photo = Util.CreateGameObject("FriendIcon", board.gameObject).AddComponent<UITexture>();
						photo.depth = rowDepth + 1;
						photo.transform.localPosition = new Vector3(-165f, -5f, 0f);
						photo.mainTexture = friendItem.Info.Icon;
						photo.SetDimensions(65, 65);
					}
					else
					{
						UISprite defaultIcon = Util.CreateSprite("FriendIcon", board.gameObject, iconImage);
						Util.SetSpriteInfo(defaultIcon, "icon_chara_facebook", rowDepth + 1, new Vector3(-165f, 3f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
						defaultIcon.SetDimensions(80, 80);
					}
					// Small companion badge shown over the photo, using the same offset-and-clamp
					// rule as the icon index above.
					int iconIndex = friendItem.Info.Data.IconID - 10000;
					if (iconIndex >= this.mGame.mCompanionData.Count)
					{
						iconIndex = 0;
					}
					string iconName = this.mGame.mCompanionData[iconIndex].iconName;
					uISprite = Util.CreateSprite("Icon", board.gameObject, iconImage);
					Util.SetSpriteInfo(uISprite, iconName, rowDepth + 3, new Vector3(-138f, 25f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
					uISprite.SetDimensions(45, 45);
					break;
				case FBUserData.STATE.LOADING:
				{
					// A placeholder sprite is shown now. Update destroys it and puts the real icon
					// in its place once the status becomes SUCCESS or FAILURE.
					string loadingImageName = "icon_chara_facebook02";
					UISprite loadingIcon = Util.CreateSprite("Icon", board.gameObject, iconImage);
					Util.SetSpriteInfo(loadingIcon, loadingImageName, rowDepth + 2, new Vector3(-165f, 3f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
					loadingIcon.SetDimensions(80, 80);
					FriendIconCheckData friendIconCheckData = new FriendIconCheckData();
					friendIconCheckData.boardImage = board;
					friendIconCheckData.loadingIcon = loadingIcon;
					friendIconCheckData.uuid = friendItem.Info.Data.UUID;
					friendIconCheckData.iconid = friendItem.Info.Data.IconID;
					this.mFriendIconCheckData.Add(friendIconCheckData);
					break;
				}
				case FBUserData.STATE.SUCCESS:
					icon = this.mFBUserManager.GetIcon(friendItem.Info.Data.UUID);
					if (null != icon)
					{
						UITexture photo = Util.CreateGameObject("FriendIcon", board.gameObject).AddComponent<UITexture>();
						photo.depth = rowDepth + 1;
						photo.transform.localPosition = new Vector3(-165f, -5f, 0f);
						photo.mainTexture = icon;
						photo.SetDimensions(65, 65);
					}
					else
					{
						UISprite defaultIcon = Util.CreateSprite("FriendIcon", board.gameObject, iconImage);
						Util.SetSpriteInfo(defaultIcon, "icon_chara_facebook", rowDepth + 1, new Vector3(-165f, 3f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
						defaultIcon.SetDimensions(80, 80);
					}
					int iconIndex2 = friendItem.Info.Data.IconID - 10000;
					if (iconIndex2 >= this.mGame.mCompanionData.Count)
					{
						iconIndex2 = 0;
					}
					string iconName2 = this.mGame.mCompanionData[iconIndex2].iconName;
					uISprite = Util.CreateSprite("Icon", board.gameObject, iconImage);
					Util.SetSpriteInfo(uISprite, iconName2, rowDepth + 3, new Vector3(-138f, 25f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
					uISprite.SetDimensions(45, 45);
					break;
				}
			}
			else
			{
				// Without a user manager, only the photo already held in the friend's info can be
				// shown.
				if (null != friendItem.Info.Icon)
				{
					UITexture photo = Util.CreateGameObject("FriendIcon", board.gameObject).AddComponent<UITexture>();
					photo.depth = rowDepth + 1;
					photo.transform.localPosition = new Vector3(-165f, -5f, 0f);
					photo.mainTexture = friendItem.Info.Icon;
					photo.SetDimensions(65, 65);
				}
				else
				{
					uISprite = Util.CreateSprite("FriendIcon", board.gameObject, iconImage);
					Util.SetSpriteInfo(uISprite, "icon_chara_facebook", rowDepth + 1, new Vector3(-165f, -5f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
					uISprite.SetDimensions(65, 65);
				}
				int iconIndex = friendItem.Info.Data.IconID - 10000;
				if (iconIndex >= this.mGame.mCompanionData.Count)
				{
					iconIndex = 0;
				}
				string iconName = this.mGame.mCompanionData[iconIndex].iconName;
				uISprite = Util.CreateSprite("Icon", board.gameObject, iconImage);
				Util.SetSpriteInfo(uISprite, iconName, rowDepth + 3, new Vector3(-138f, 25f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
				uISprite.SetDimensions(45, 45);
			}
		}
		else
		{
			// Non-Facebook row: the companion's own icon, plus a level badge named "lv_" followed
			// by IconLevel. For example, IconLevel 3 gives "lv_3".
			uISprite = Util.CreateSprite("FriendIcon", board.gameObject, iconImage);
			Util.SetSpriteInfo(uISprite, imageName, rowDepth + 1, new Vector3(-160f, 3f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			uISprite.SetDimensions(80, 80);
			uISprite = Util.CreateSprite("CharaLv", board.gameObject, image);
			Util.SetSpriteInfo(uISprite, levelImageName, rowDepth + 2, new Vector3(-160f, -37f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			// The small SNS mark is added only when the friend has a non-empty Fbid.
			if (GameMain.IsFacebookMiniIconEnable() && !string.IsNullOrEmpty(friendItem.Info.Data.Fbid))
			{
				string snsImageName = "icon_sns00_mini";
				uISprite = Util.CreateSprite("FacebookIcon", board.gameObject, iconImage);
				Util.SetSpriteInfo(uISprite, snsImageName, rowDepth + 4, new Vector3(-136f, 28f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			}
		}
		uISprite = Util.CreateSprite("Line00", board.gameObject, image);
		Util.SetSpriteInfo(uISprite, "line00", rowDepth + 1, new Vector3(53f, 17f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		uISprite.type = UIBasicSprite.Type.Sliced;
		uISprite.SetDimensions(292, 6);
		UILabel uILabel = Util.CreateLabel("LastLogin", board.gameObject, atlasFont);
		Util.SetLabelInfo(uILabel, Localization.Get("LastVisit"), rowDepth + 2, new Vector3(-104f, 3f, 0f), 16, 0, 0, UIWidget.Pivot.Left);
		uILabel.color = Def.DEFAULT_MESSAGE_COLOR;
		DateTime date = DateTimeUtil.UnixTimeStampToDateTime(friendItem.Info.Data.UpdateTimeEpoch, true);
		// Whole days from the friend's last update to mNow. A value of 0 or less shows the
		// "LastVisitData02" text, 30 or more is capped and shown as 30, and anything else is shown
		// as is. For example, 7 days shows 7 and 45 days shows 30.
		long daysSinceVisit = DateTimeUtil.BetweenDays0(date, this.mNow);
		string lastVisitText;
		if (daysSinceVisit <= 0L)
		{
			lastVisitText = Localization.Get("LastVisitData02");
		}
		else if (daysSinceVisit >= 30L)
		{
			lastVisitText = string.Format(Localization.Get("LastVisitData01"), 30);
		}
		else
		{
			lastVisitText = string.Format(Localization.Get("LastVisitData00"), daysSinceVisit);
		}
		UILabel daysLabel = Util.CreateLabel("LastLoginDays", board.gameObject, atlasFont);
		// The days label is left-pivoted at the right edge of the "LastVisit" label, so it follows
		// straight after that text whatever its width.
		float x = uILabel.transform.localPosition.x + (float)uILabel.width;
		float y = uILabel.transform.localPosition.y;
		Util.SetLabelInfo(daysLabel, lastVisitText, rowDepth + 2, new Vector3(x, y, 0f), 16, 0, 0, UIWidget.Pivot.Left);
		daysLabel.color = new Color(1f, 0.1f, 0.1f);
		daysLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		daysLabel.SetDimensions(200, 16);
		int series = friendItem.Info.Data.Series;
		int stageNumber = 1;
		List<PlayStageParam> playStage = friendItem.Info.Data.PlayStage;
		// If PlayStage has entries, the entry matching the friend's Series gives the stage number
		// as Level / 100. For example, 1200 gives 12. If no entry matches, the number stays 1.
		if (playStage != null && playStage.Count != 0)
		{
			for (int i = 0; i < playStage.Count; i++)
			{
				if (playStage[i].Series == series)
				{
					stageNumber = playStage[i].Level / 100;
					break;
				}
			}
		}
		else
		{
			// With no PlayStage data, series 0 is used and the stage comes from splitting the
			// single Level value.
			series = 0;
			Def.SplitStageNo(friendItem.Info.Data.Level, out mainStage, out stageNo);
			stageNumber = mainStage;
		}
		SMDTools sMDTools = new SMDTools();
		sMDTools.SMDSeries(board.gameObject, rowDepth, series, stageNumber, -17f, -18f);
		uILabel = Util.CreateLabel("UserName", board.gameObject, atlasFont);
		Util.SetLabelInfo(uILabel, userName, rowDepth + 1, new Vector3(53f, 34f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
		uILabel.color = Def.DEFAULT_MESSAGE_COLOR;
		uILabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		uILabel.SetDimensions(297, 26);
		UIButton removeButton = Util.CreateJellyImageButton("RemoveButton", board.gameObject, image, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(removeButton, "LC_button_delete2", "LC_button_delete2", "LC_button_delete2", rowDepth + 1, new Vector3(142f, -32f, 0f), Vector3.one);
		// The button's GameObject is passed to OnRemovePushed, which uses it to look up the row's
		// FriendItem.
		Util.AddImageButtonMessage(removeButton, this, "OnRemovePushed", UIButtonMessage.Trigger.OnClick);
	}

	public override void OnOpenFinished()
	{
		// Creates the scroll list from mList once the open animation has finished. Rows are built
		// through OnCreateItem_Friend, which is assigned just below.
		this.mFriendList = SMVerticalList.Make(base.gameObject, this, this.mFriendListInfo, this.mList, 0f, -20f, this.mBaseDepth + 1, true, UIScrollView.Movement.Vertical, false, false, UIWidget.Pivot.Top);
		this.mFriendList.OnCreateItem = new SMVerticalList.OnCreateItemDelegate(this.OnCreateItem_Friend);
	}

	/// <summary>
	/// Reports the stage-open flag to the owner before the dialog destroys its own GameObject.
	/// </summary>
	public override void OnCloseFinished()
	{
		if (this.mCallback != null)
		{
			this.mCallback(this.mStageOpenGiftReceived);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public override void Close()
	{
		base.Close();
		// The scroll list is destroyed when closing starts and its reference cleared, so
		// EnableList and later calls see null.
		if (this.mFriendList != null)
		{
			GameMain.SafeDestroy(this.mFriendList.gameObject);
			this.mFriendList = null;
		}
	}

	/// <summary>
	/// The back key follows the same path as the cancel button, including its guards.
	/// </summary>
	public override void OnBackKeyPress()
	{
		this.OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		if (this.GetBusy())
		{
			return;
		}
		// Cancel is ignored outside MAIN, so the dialog cannot close while a removal is in
		// progress.
		if (this.mState.GetStatus() != FriendListDialog.STATE.MAIN)
		{
			return;
		}
		this.mGame.PlaySe("SE_NEGATIVE", -1, 1f, 0f);
		this.Close();
	}

	/// <summary>
	/// Opens the removal confirmation for the tapped row. The null check on mRemoveConfirmDialog
	/// stops a second confirm dialog from opening while one is already showing.
	/// </summary>
	private void OnRemovePushed(GameObject go)
	{
		if (this.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != FriendListDialog.STATE.MAIN)
		{
			return;
		}
		FriendItem friendItem = this.mFriendList.FindListItem(go) as FriendItem;
		if (friendItem != null && this.mRemoveConfirmDialog == null)
		{
			this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
			this.mSelectedFriend = friendItem;
			this.mSelectedFriendGameObject = go;
			// Copies the friend's data into the form the confirm dialog expects.
			SearchUserData searchUserData = new SearchUserData();
			searchUserData.uuid = friendItem.Info.Data.UUID;
			searchUserData.iconid = friendItem.Info.Data.IconID;
			searchUserData.iconlvl = friendItem.Info.Data.IconLevel;
			searchUserData.series = friendItem.Info.Data.Series;
			searchUserData.lvl = friendItem.Info.Data.Level;
			searchUserData.nickname = friendItem.Info.Data.Name;
			searchUserData.fbid = friendItem.Info.Data.Fbid;
			searchUserData.PlayStage = friendItem.Info.Data.PlayStage;
			this.mRemoveConfirmDialog = Util.CreateGameObject("RemoveConfirm", this.ParentGameObject).AddComponent<RemoveFriendConfirmDialog>();
			this.mRemoveConfirmDialog.Init(searchUserData);
			this.mRemoveConfirmDialog.SetClosedCallback(new RemoveFriendConfirmDialog.OnDialogClosed(this.OnConfirmDialogClosed));
			// WAIT keeps Update idle and blocks further taps until OnConfirmDialogClosed picks the
			// next state.
			this.mState.Change(FriendListDialog.STATE.WAIT);
		}
	}

	/// <summary>
	/// Handles the user's choice in the confirm dialog. REMOVE with a negative uuid goes straight
	/// to the failure notice. Any other choice returns to MAIN.
	/// </summary>
	private void OnConfirmDialogClosed(RemoveFriendConfirmDialog.SELECT_ITEM i, int uuid)
	{
		if (i == RemoveFriendConfirmDialog.SELECT_ITEM.REMOVE)
		{
			if (uuid < 0)
			{
				this.SendRemoveFail();
				return;
			}
			this.mRemoveUUID = uuid;
			this.mState.Change(FriendListDialog.STATE.NETWORK_00);
		}
		else
		{
			this.mState.Change(FriendListDialog.STATE.MAIN);
		}
		// Clearing the reference allows OnRemovePushed to open a new confirm dialog later.
		this.mRemoveConfirmDialog = null;
	}

	/// <summary>
	/// Both result notices end the same way: the list is re-enabled, the reference is cleared and
	/// the state returns to MAIN.
	/// </summary>
	private void OnRemoveSuccessDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		this.EnableList(true);
		this.mConfirmDialog = null;
		this.mState.Change(FriendListDialog.STATE.MAIN);
	}

	private void OnRemoveErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		this.EnableList(true);
		this.mConfirmDialog = null;
		this.mState.Change(FriendListDialog.STATE.MAIN);
	}

	private void EnableList(bool enabled)
	{
		// Returns without doing anything once Close has cleared the list.
		if (this.mFriendList == null)
		{
			return;
		}
		NGUITools.SetActive(this.mFriendList.gameObject, enabled);
	}

	public void SetClosedCallback(FriendListDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}

	/// <summary>
	/// Sends the removal request. If the send cannot start, the state goes straight to the failure
	/// path. Otherwise NETWORK_00_01 waits, with no action in Update, until Server_OnRemoveFriend
	/// resets the state.
	/// </summary>
	private void Network_RemoveFriend()
	{
		if (!Server.RemoveFriend(this.mRemoveUUID))
		{
			this.mState.Change(FriendListDialog.STATE.NETWORK_01_01);
			return;
		}
		this.mState.Change(FriendListDialog.STATE.NETWORK_00_01);
	}

	/// <summary>
	/// Receives mStageOpenGiftReceived when the dialog finishes closing.
	/// </summary>
	public delegate void OnDialogClosed(bool stageOpen);

	/// <summary>
	/// Removal flow states. NETWORK_00 sends the request, NETWORK_00_01 waits for the server,
	/// NETWORK_01_00 is success and NETWORK_01_01 is failure.
	/// </summary>
	public enum STATE
	{
		MAIN,
		WAIT,
		NETWORK_00,
		NETWORK_00_01,
		NETWORK_01_00,
		NETWORK_01_01
	}
}
