/*
 * Shows a buy dialog for one shop item paid in gems and runs the whole purchase as a per-frame
 * state machine in Update. On open it runs a maintenance check, user auth and a gem count fetch,
 * then may start a link banner download before settling in MAIN, where the layout from BuildDialog
 * waits for the buy or cancel button. OnBuyPushed checks sale expiry and balance, and an accepted
 * gem-use confirmation resumes the machine at a second maintenance check, the buy request, local
 * bookkeeping, optional premium ticket grants and a result dialog. Child dialog callbacks mostly
 * just change mState, so Update performs the next step on a later frame, and OnCloseFinished
 * reports mItemData and mSelectItem to the caller. With invisible_through set, nothing is drawn,
 * the buy is pressed automatically on reaching MAIN, and paths that would return to MAIN close
 * with CANCEL instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UIButtonType = Util.BUTTON_TYPE;

/// <summary>
/// Dialog for one ShopItemData. Init must be called before it is built, because BuildDialog,
/// OnOpenFinished and most Update states dereference mItemData. The caller can register
/// SetClosedCallback to learn the outcome and SetAuthErrorClosedCallback for a transferred-user
/// auth result, and sets mPlace so the purchase reports carry where the dialog was opened.
/// </summary>
public class BuyBoosterDialog : DialogBase
{
	/// <summary>
	/// The integer value of a member, not its name, leaves this class: NETWORK_02_2 casts mPlace to
	/// int for SendGetBoostInShop and for ServerCram.ArcadeGetItem, so renumbering a member changes
	/// what those calls receive.
	/// </summary>
	public enum PLACE
	{
		IN_SHOP = 1,
		PRE_STAGE = 8,
		IN_STAGE = 9,
		MAP_SALE = 10,
		EVENT_SALE = 11,
		LINBANNER_MAP_SALE = 14,
		LINBANNER_EVENT_SALE = 15
	}

	/// <summary>
	/// Invoked from OnCloseFinished with the dialog's mItemData and mSelectItem; AUTHERROR_WAIT
	/// clears it before closing, so that path reports through mAuthErrorCallback instead.
	/// </summary>
	public delegate void OnDialogClosed(ShopItemData ItemData, BuyBoosterDialog.SELECT_ITEM item);

	/// <summary>
	/// mSelectItem starts at BUY_COMPLETE, the zero member, and the shown code only ever assigns
	/// CANCEL, each time followed by a Close. A close after the result dialog therefore reports
	/// BUY_COMPLETE.
	/// </summary>
	public enum SELECT_ITEM
	{
		BUY_COMPLETE,
		CANCEL,
		BUY_DOLLAR
	}

	/// <summary>
	/// Steps of the machine in Update. NETWORK_00* is user auth, NETWORK_01* the gem count fetch,
	/// MAINTENANCE_CHECK_*02 and NETWORK_02* the buy request, NETWORK_02_2_* the premium ticket
	/// grants and item refresh, NETWORK_02_3 the result dialog and NETWORK_03 the banner request.
	/// WAIT does nothing and parks the machine while a child dialog is open. Several members are
	/// cast to int and handed to error or confirm dialogs whose callbacks cast them back, so the
	/// values only have to round-trip within this enum.
	/// </summary>
	public enum STATE
	{
		MAIN,
		WAIT,
		MAINTENANCE_CHECK_START,
		MAINTENANCE_CHECK_WAIT,
		NETWORK_00,
		NETWORK_00_1,
		NETWORK_00_2,
		NETWORK_01,
		NETWORK_01_1,
		NETWORK_01_2,
		MAINTENANCE_CHECK_START02,
		MAINTENANCE_CHECK_WAIT02,
		NETWORK_02,
		NETWORK_02_1,
		NETWORK_02_2,
		NETWORK_02_3,
		NETWORK_03,
		AUTHERROR_WAIT,
		NETWORK_02_2_1,
		NETWORK_02_2_2,
		NETWORK_02_2_3,
		NETWORK_02_2_4,
		NETWORK_02_2_5,
		NETWORK_02_2_6,
		WATCH_DIALOG_CLOSED
	}

	/// <summary>
	/// Starts at MAINTENANCE_CHECK_START, so the first non-busy frame of Update begins the
	/// maintenance check without any outside call. Update calls mState.Update on every frame, busy
	/// or not.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAINTENANCE_CHECK_START);

	/// <summary>
	/// Outcome passed to mCallback; stays at BUY_COMPLETE unless a cancel, abandon or error path
	/// sets CANCEL.
	/// </summary>
	private BuyBoosterDialog.SELECT_ITEM mSelectItem;

	private BuyBoosterDialog.OnDialogClosed mCallback;

	/// <summary>
	/// Invoked in AUTHERROR_WAIT, which is reached when GameMain reports the user as transferred
	/// during auth or from PurchaseAuthError.
	/// </summary>
	private ConnectAuthParam.OnUserTransferedHandler mAuthErrorCallback;

	private Def.BOOSTER_KIND mBoosterKind;

	private ShopItemData mItemData;

	/// <summary>
	/// Dialog opened by ShowNetworkErrorDialog; its close handler resumes the flow at
	/// mStateAfterNetworkError.
	/// </summary>
	private ConfirmDialog mErrorDialog;

	/// <summary>
	/// Result dialog created in NETWORK_02_3 after a completed purchase; its close callback clears
	/// this field and closes the buy dialog.
	/// </summary>
	private TuxedoMaskDilog mTuxedMaskDialog;

	private ResLive2DAnimation mTuxedLive2D;

	/// <summary>
	/// State resumed when the ShowNetworkErrorDialog dialog closes. MAIN doubles as a give-up
	/// marker: in auto-buy mode OnNetworkErrorDialogClosed closes with CANCEL instead of returning
	/// to MAIN.
	/// </summary>
	private BuyBoosterDialog.STATE mStateAfterNetworkError;

	/// <summary>
	/// Gem price captured from GemAmount in Init. OnBuyPushed compares it with the player's Dollar
	/// and passes it to GemUseConfirmDialog, while the price label and the logging read
	/// mItemData.GemAmount directly.
	/// </summary>
	private int mPrice;

	private int mSetNum;

	/// <summary>
	/// When true, the default, OnBuyPushed refuses a sale whose end time has passed.
	/// </summary>
	private bool mCheckEndSaleTime = true;

	private bool mIsSale;

	/// <summary>
	/// Sprite names for the sale badge, indexed by the segment's SaleBannerID in CreateSaleBanner;
	/// an ID not below the array length falls back to the first entry.
	/// </summary>
	private string[] mSaleBannerList = new string[]
	{
		"LC_sale00",
		"LC_sale01",
		"LC_sale02",
		"LC_sale03"
	};

	/// <summary>
	/// Shine animation created either by BuildDialog for a MugenHeart icon that is not on sale or
	/// by CreateSaleBanner; each creation overwrites the field.
	/// </summary>
	private UISsSprite mUISsAnime;

	/// <summary>
	/// Set by the caller; read only in NETWORK_02_2, where it is cast to int for the purchase
	/// reports.
	/// </summary>
	public BuyBoosterDialog.PLACE mPlace { get; set; }

	/// <summary>
	/// mStartTime and mEndTime are copied from the matching ShopItemList entry while BuildDialog
	/// lays out a deadline. An mEndTime of 0 means no deadline: nothing is drawn and OnBuyPushed
	/// skips the expiry check. With invisible_through set, BuildDialog returns early, so mEndTime
	/// stays 0 and the auto-buy is never refused as expired.
	/// </summary>
	private double mStartTime;

	/// <summary>
	/// Unix timestamp, converted to local time both for display and for the comparison with
	/// DateTimeUtil.Now.
	/// </summary>
	private double mEndTime;

	/// <summary>
	/// Upper board that holds the item icons, tiles and the sale badge. It stays null when
	/// invisible_through skips BuildDialog, which OnOpenFinished checks before attaching the link
	/// banner.
	/// </summary>
	private UISprite MainBoard;

	/// <summary>
	/// Price label on the buy button; red when GemAmount exceeds the player's Dollar, checked again
	/// in OnPurchaseDialogClosed.
	/// </summary>
	private UILabel mLabel;

	private int mSlot;

	/// <summary>
	/// Loaded by BuildResource and read by BuildDialog for the single-item icon, so the resource
	/// phase must finish before the dialog is built.
	/// </summary>
	private ResImage mResShopImage;

	/// <summary>
	/// Set from Init's invisible_through. When true, BuildDialog draws nothing and Update presses
	/// the buy button itself on the first MAIN frame.
	/// </summary>
	private bool mInvisibleThrough;

	/// <summary>
	/// Set by Update just before the automatic OnBuyPushed, so the auto-buy fires at most once per
	/// dialog.
	/// </summary>
	private bool mInvisibleCalled;

	/// <summary>
	/// True only in auto-buy mode once the automatic press has happened. Wherever a declined
	/// confirmation, failed maintenance check or network error would otherwise send the flow to
	/// MAIN, the code checks it and closes with CANCEL, because there is no visible dialog to wait
	/// in. During the opening auth and gem fetch it is still false, so the flow reaches MAIN once.
	/// </summary>
	private bool IsInvisibleCalled
	{
		get
		{
			return this.mInvisibleThrough && this.mInvisibleCalled;
		}
	}

	/// <summary>
	/// Narrows every ShopItemList scan: null matches any entry whose ShopItemID equals
	/// mItemData.Index, while a value also requires ShopCount to equal it. With entries (id 7,
	/// count 1) and (id 7, count 2) and a target of 2, only the second supplies times, limits and
	/// the purchase record.
	/// </summary>
	private int? mTargetShopCount;

	/// <summary>
	/// Handle for the banner request made in NETWORK_03; OnCloseFinished clears it through
	/// LinkBannerManager.
	/// </summary>
	private LinkBannerRequest mLinkBannerRequest;

	/// <summary>
	/// Filled asynchronously by the GetLinkBannerRequest callback started in NETWORK_03;
	/// Routine_OnAttachBanner polls it every frame until it is set. Once set, it also stops
	/// NETWORK_03 from issuing a second request.
	/// </summary>
	private LinkBannerInfo[] mLinkBanner;

	/// <summary>
	/// Error dialog raised during the ticket grant or item refresh steps; WATCH_DIALOG_CLOSED polls
	/// it until IsClosed reports true.
	/// </summary>
	private DialogBase mWatchClosedDialog;

	/// <summary>
	/// Request id for Network_AdvSetReward. Null means the next grant is a first attempt, so a new
	/// GUID is made with retry 0. A failed grant keeps the id for its retry, and each success
	/// clears it so the next grant gets its own id.
	/// </summary>
	private string mGuID;

	public override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Runs one step of the purchase flow per frame. While GetBusy reports true only mState.Update
	/// runs and no case executes, so no request or child dialog starts then. Each case issues at
	/// most one request or creates one dialog and then changes state; polling states fall through
	/// until GameMain's done flags are set.
	/// </summary>
	public override void Update()
	{
		base.Update();
		if (GetBusy())
		{
			mState.Update();
			return;
		}
		switch (mState.GetStatus())
		{
		case STATE.MAIN:
			// Auto-buy mode: the flag is set before the call so this branch cannot fire a second
			// time, even if the flow returns to MAIN later.
			if (this.mInvisibleThrough && !this.mInvisibleCalled)
			{
				this.mInvisibleCalled = true;
				this.OnBuyPushed(null);
			}
			break;
		case STATE.WAIT:
			break;
		// Waits for an error dialog from the ticket or refresh steps to close. mJelly.Reduce(0f)
		// was applied when that dialog was raised, so ResetReduce restores it here; the state then
		// parks in WAIT and the dialog's retry or abandon callback sets the next state.
		case STATE.WATCH_DIALOG_CLOSED:
			if (this.mWatchClosedDialog && this.mWatchClosedDialog.IsClosed())
			{
				this.mWatchClosedDialog = null;
				this.mJelly.ResetReduce();
				this.mState.Change(STATE.WAIT);
			}
			break;
		case STATE.MAINTENANCE_CHECK_START:
		{
			// This first check offers RETRY, while the check before buying,
			// MAINTENANCE_CHECK_START02, offers only CLOSE.
			MaintenanceCheck(ConnectCommonErrorDialog.STYLE.CLOSE, ConnectCommonErrorDialog.STYLE.RETRY, true);
			mState.Change(BuyBoosterDialog.STATE.MAINTENANCE_CHECK_WAIT);
			break;
		}
		case STATE.MAINTENANCE_CHECK_WAIT:
		{
			// Only OK advances; any other result keeps the state, so the result is read again next
			// frame. OnCancelPushed also accepts this state, so the player can leave while the
			// check is pending.
			DialogBase.MAINTENANCE_RESULT maintenanceResult = this.MaintenanceCheckResult();
			if (maintenanceResult == DialogBase.MAINTENANCE_RESULT.OK)
			{
				mState.Change(BuyBoosterDialog.STATE.NETWORK_00);
			}
			break;
		}
		case STATE.NETWORK_00:
		{
			// A false return means no request is running, so the outcome is read from
			// GameMain.mUserAuthSucceed at once; true means the request is in flight and
			// NETWORK_00_1 polls for completion. An immediate failure shows the generic error
			// dialog and resumes at NETWORK_00.
			bool authRequested = this.mGame.Network_UserAuth();
			if (!authRequested)
			{
				if (GameMain.mUserAuthSucceed)
				{
					mState.Change(BuyBoosterDialog.STATE.NETWORK_01);
				}
				else
				{
					ShowNetworkErrorDialog(BuyBoosterDialog.STATE.NETWORK_00);
				}
			}
			else
			{
				mState.Change(BuyBoosterDialog.STATE.NETWORK_00_1);
			}
			break;
		}
		case STATE.NETWORK_00_1:
		{
			// Polled each frame until GameMain reports the auth check done.
			if (GameMain.mUserAuthCheckDone)
			{
				if (GameMain.mUserAuthSucceed)
				{
					// A transferred user cannot continue the purchase; AUTHERROR_WAIT hands
					// control to the caller's auth error callback.
					if (GameMain.mUserAuthTransfered)
					{
						mState.Change(BuyBoosterDialog.STATE.AUTHERROR_WAIT);
					}
					else
					{
						mState.Change(BuyBoosterDialog.STATE.NETWORK_00_2);
					}
				}
				else
				{
					// A failed auth that is not maintenance shows a retry-only dialog with no
					// abandon path.
					Server.ErrorCode authErrorCode = GameMain.mUserAuthErrorCode;
					if (authErrorCode != Server.ErrorCode.MAINTENANCE_MODE)
					{
						// A retry re-enters NETWORK_00, so it repeats the login step from the start.
						this.mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, (int)BuyBoosterDialog.STATE.NETWORK_00, new GameMain.OnConnectRetry(this.OnConnectErrorAuthRetry), null);
						this.mState.Change(BuyBoosterDialog.STATE.WAIT);
					}
					else
					{
						// Maintenance gets an extra abandon path that plays the negative sound and
						// closes with CANCEL.
						this.mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.MAINTENANCE_CLOSE, (int)BuyBoosterDialog.STATE.NETWORK_00, new GameMain.OnConnectRetry(this.OnConnectErrorAuthRetry), new GameMain.OnConnectAbandon(this.OnConnectErrorAuthAbandon));
						this.mState.Change(BuyBoosterDialog.STATE.WAIT);
					}
				}
			}
			break;
		}
		// Pass-through step between a finished auth and the gem count fetch.
		case STATE.NETWORK_00_2:
			this.mState.Change(BuyBoosterDialog.STATE.NETWORK_01);
			break;
		case STATE.NETWORK_01:
		{
			// Same request pattern as NETWORK_00: false means read the outcome now, true means
			// poll in NETWORK_01_1. A failed fetch shows the generic error dialog and resumes at
			// NETWORK_01.
			bool gemCountRequested = this.mGame.Network_GetGemCount();
			if (!gemCountRequested)
			{
				if (GameMain.mGetGemCountSucceed)
				{
					// On the first pass this leads to NETWORK_03 and then MAIN. It is reached
					// again after a DUPLICATE_DATA error restarts the flow at NETWORK_00; in
					// auto-buy mode that later pass closes with CANCEL instead of offering the
					// button again.
					if (!this.IsInvisibleCalled)
					{
						mState.Change(BuyBoosterDialog.STATE.NETWORK_03);
					}
					else
					{
						this.mSelectItem = BuyBoosterDialog.SELECT_ITEM.CANCEL;
						this.Close();
					}
				}
				else
				{
					ShowNetworkErrorDialog(BuyBoosterDialog.STATE.NETWORK_01);
				}
			}
			else
			{
				mState.Change(BuyBoosterDialog.STATE.NETWORK_01_1);
			}
			break;
		}
		// Polls the fetch started in NETWORK_01; the outcome is applied in NETWORK_01_2.
		case STATE.NETWORK_01_1:
		{
			if (GameMain.mGetGemCountCheckDone)
			{
				if (GameMain.mGetGemCountSucceed)
				{
					mState.Change(BuyBoosterDialog.STATE.NETWORK_01_2);
				}
				else
				{
					ShowNetworkErrorDialog(BuyBoosterDialog.STATE.NETWORK_01);
				}
			}
			break;
		}
		// Same branch as the immediate-success case in NETWORK_01.
		case STATE.NETWORK_01_2:
			if (!this.IsInvisibleCalled)
			{
				mState.Change(BuyBoosterDialog.STATE.NETWORK_03);
			}
			else
			{
				this.mSelectItem = BuyBoosterDialog.SELECT_ITEM.CANCEL;
				this.Close();
			}
			break;
		case STATE.MAINTENANCE_CHECK_START02:
			// Reached from the gem-use confirmation; both error styles are CLOSE, so this check
			// offers no retry.
			MaintenanceCheck(ConnectCommonErrorDialog.STYLE.CLOSE, ConnectCommonErrorDialog.STYLE.CLOSE, false);
			mState.Change(BuyBoosterDialog.STATE.MAINTENANCE_CHECK_WAIT02);
			break;
		case STATE.MAINTENANCE_CHECK_WAIT02:
			switch (MaintenanceCheckResult())
			{
			case DialogBase.MAINTENANCE_RESULT.OK:
				mState.Change(BuyBoosterDialog.STATE.NETWORK_02);
				break;
			case DialogBase.MAINTENANCE_RESULT.ERROR:
			case DialogBase.MAINTENANCE_RESULT.IN_MAINTENANCE:
				// ERROR or IN_MAINTENANCE abandons this buy attempt: the dialog returns to MAIN so
				// the button can be pressed again, or closes with CANCEL in auto-buy mode. Other
				// results are read again next frame.
				if (!GetBusy())
				{
					if (!this.IsInvisibleCalled)
					{
						mState.Change(BuyBoosterDialog.STATE.MAIN);
					}
					else
					{
						this.mSelectItem = BuyBoosterDialog.SELECT_ITEM.CANCEL;
						this.Close();
					}
				}
				break;
			}
			break;
		case STATE.NETWORK_02:
		{
			// Sends the buy for mItemData.Index. ConnectRetryFlg is set only by
			// OnConnectErrorBuyItemRetry and is cleared right after this send, so a retry marks
			// exactly one request.
			bool buyRequested = this.mGame.Network_BuyItem(this.mItemData.Index);
			this.mGame.ConnectRetryFlg = false;
			if (!buyRequested)
			{
				// If no request started, the generic error dialog resumes at MAIN instead of
				// resending, so the player has to confirm the gem use again.
				ShowNetworkErrorDialog(BuyBoosterDialog.STATE.MAIN);
			}
			else
			{
				mState.Change(BuyBoosterDialog.STATE.NETWORK_02_1);
			}
			break;
		}
		case STATE.NETWORK_02_1:
		{
			// Polls until the buy check is done; success moves on to the local bookkeeping in
			// NETWORK_02_2.
			if (GameMain.mBuyItemCheckDone)
			{
				if (GameMain.mBuyItemSucceed)
				{
					mState.Change(BuyBoosterDialog.STATE.NETWORK_02_2);
				}
				else
				{
					// The buy failed; each branch opens a dialog and parks in WAIT until that
					// dialog's callback chooses the next state.
					Server.ErrorCode buyItemErrorCode = GameMain.mBuyItemErrorCode;
					switch (buyItemErrorCode)
					{
					case Server.ErrorCode.MAINTENANCE_MODE:
						// A retry resends the buy request itself, with ConnectRetryFlg set to true
						// by OnConnectErrorBuyItemRetry.
						this.mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.MAINTENANCE_CLOSE, (int)BuyBoosterDialog.STATE.NETWORK_02, new GameMain.OnConnectRetry(this.OnConnectErrorBuyItemRetry), new GameMain.OnConnectAbandon(this.OnConnectErrorBuyItemAbandon));
						mState.Change(BuyBoosterDialog.STATE.WAIT);
						break;
					// DUPLICATE_DATA shows a close-only dialog whose handler restarts at
					// NETWORK_00, reloading auth and the gem count instead of resending the buy.
					case Server.ErrorCode.DUPLICATE_DATA:
						{
							ConfirmDialog confirmDialog = Util.CreateGameObject("DuplicateDataErrorDialog", base.transform.parent.gameObject).AddComponent<ConfirmDialog>();
							confirmDialog.Init(Localization.Get("Network_Error_Title"), Localization.Get("Network_Error_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true, true);
							confirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnDuplicateDataErrorDialogClosed));
							mState.Change(BuyBoosterDialog.STATE.WAIT);
							break;
						}
					default:
						// Any other error offers a retry of the buy request or an abandon that
						// closes with CANCEL.
						this.mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY_CLOSE, (int)BuyBoosterDialog.STATE.NETWORK_02, new GameMain.OnConnectRetry(this.OnConnectErrorBuyItemRetry), new GameMain.OnConnectAbandon(this.OnConnectErrorBuyItemAbandon));
						mState.Change(BuyBoosterDialog.STATE.WAIT);
						break;
					}
				}
			}
			break;
		}
		case STATE.NETWORK_02_2:
		{
			// Finds the bought entry in the segment's ShopItemList with the same match as
			// BuildDialog. The loop does not stop at the first hit, so the last matching entry
			// supplies shopItemId and shopCount; if nothing matches both stay 0 and
			// AddPurchaseItem receives (0, 0).
			int shopItemId = 0;
			int shopCount = 0;
			for (int i = 0; i < this.mGame.SegmentProfile.ShopItemList.Count; i++)
			{
				int shopItemID = this.mGame.SegmentProfile.ShopItemList[i].ShopItemID;
				bool isTargetCount = !this.mTargetShopCount.HasValue || this.mGame.SegmentProfile.ShopItemList[i].ShopCount == this.mTargetShopCount.Value;
				if (shopItemID.CompareTo(this.mItemData.Index) == 0 && isTargetCount)
				{
					shopItemId = this.mGame.SegmentProfile.ShopItemList[i].ShopItemID;
					shopCount = this.mGame.SegmentProfile.ShopItemList[i].ShopCount;
				}
			}
			// Local bookkeeping runs only after the server confirmed the buy: the bought item and
			// its shop entry are recorded on the player and saved, then the BuyBoostCount option
			// is increased and saved separately.
			this.mGame.mPlayer.BoughtItem(this.mItemData.ItemDetail);
			this.mGame.mPlayer.AddPurchaseItem(shopItemId, shopCount);
			this.mGame.Save();
			this.mGame.mOptions.BuyBoostCount++;
			this.mGame.SaveOptions();
			// Logs one user-behaviour entry: kinds are walked upward from WAVE_BOMB while the
			// integer value is below 15, and the loop breaks at the first kind the item contains.
			// The three MUGEN_HEART kinds are tested with IsMugenHeart and log BuyMugenHeart with
			// the gem price; other kinds are tested with IsBoosterInclude and log BuyBooster with
			// the shop item id and price, both cast to short. If no kind matches, nothing is
			// logged.
			for (Def.BOOSTER_KIND boosterKind = Def.BOOSTER_KIND.WAVE_BOMB; (int)boosterKind < 15; boosterKind++)
			{
				if (boosterKind == Def.BOOSTER_KIND.MUGEN_HEART15 || boosterKind == Def.BOOSTER_KIND.MUGEN_HEART30 || boosterKind == Def.BOOSTER_KIND.MUGEN_HEART60)
				{
					if (this.mItemData.ItemDetail.IsMugenHeart(boosterKind))
					{
						UserBehavior.Instance.BuyMugenHeart((short)this.mItemData.GemAmount);
						UserBehavior.Save();
						break;
					}
				}
				else if (this.mItemData.ItemDetail.IsBoosterInclude(boosterKind))
				{
					UserBehavior.Instance.BuyBooster((short)shopItemId, (short)this.mItemData.GemAmount);
					UserBehavior.Save();
					break;
				}
			}
			// Reports the bought item together with the place the dialog was opened from.
			this.mGame.SendGetBoostInShop(this.mItemData, (int)this.mPlace);
			bool hasPremiumTicket = false;
			// One pass over the bundle does two things. Each GROWUP entry is reported to
			// ServerCram.ArcadeGetItem with its count, the player's last played series and level
			// from both save data sets, the last stage, max stamina and the place. A
			// PREMIUM_TICKET or PREMIUM_SUB_TICKET entry with a count above 0 routes the flow
			// through the ticket grant steps before the result dialog.
			foreach (KeyValuePair<ShopItemDetail.ItemKind, int> bundle in this.mItemData.ItemDetail.BundleItems)
			{
				if (bundle.Key == ShopItemDetail.ItemKind.GROWUP)
				{
					int growUpNum = bundle.Value;
					int series = (int)this.mGame.mPlayer.Data.LastPlaySeries;
					int level = this.mGame.mPlayer.Data.LastPlayLevel;
					int advSeries = (int)this.mGame.mPlayer.AdvSaveData.LastPlaySeries;
					int advLevel = this.mGame.mPlayer.AdvSaveData.LastPlayLevel;
					int advLastStage = this.mGame.mPlayer.AdvLastStage;
					int advMaxStamina = this.mGame.mPlayer.AdvMaxStamina;
					ServerCram.ArcadeGetItem(growUpNum, series, level, advSeries, advLevel, 1, 10, 1, (int)this.mPlace, advLastStage, advMaxStamina);
				}
				if ((bundle.Key == ShopItemDetail.ItemKind.PREMIUM_SUB_TICKET && bundle.Value > 0) || (bundle.Key == ShopItemDetail.ItemKind.PREMIUM_TICKET && bundle.Value > 0))
				{
					hasPremiumTicket = true;
				}
			}
			if (hasPremiumTicket)
			{
				mState.Change(BuyBoosterDialog.STATE.NETWORK_02_2_1);
			}
			else
			{
				mState.Change(BuyBoosterDialog.STATE.NETWORK_02_3);
			}
			break;
		}
		case STATE.NETWORK_02_2_1:
			// Grants the main ticket when the bundle has a PREMIUM_TICKET key, otherwise skips to
			// the sub ticket step; the key's presence, not its value, decides this.
			if (!this.mItemData.ItemDetail.BundleItems.ContainsKey(ShopItemDetail.ItemKind.PREMIUM_TICKET))
			{
				mState.Reset(BuyBoosterDialog.STATE.NETWORK_02_2_3, true);
			}
			else
			{
				int retry = 0;
				if (this.mGuID == null)
				{
					this.mGuID = Guid.NewGuid().ToString();
				}
				else
				{
					retry = 1;
				}
				// The bundle value for the ticket is sent as the only element of the reward array,
				// together with mGuID, the retry flag and the tag "quest".
				this.mGame.Network_AdvSetReward(new int[]
				{
					this.mItemData.ItemDetail.BundleItems[ShopItemDetail.ItemKind.PREMIUM_TICKET]
				}, null, this.mGuID, retry, "quest");
				this.mState.Change(STATE.NETWORK_02_2_2);
			}
			break;
		case STATE.NETWORK_02_2_2:
		{
			// On success the granted value is added to AdvGotRewardList and saved, and mGuID is
			// cleared so a following sub ticket grant gets a new id.
			if (GameMain.mAdvSetRewardCheckDone)
			{
				if (GameMain.mAdvSetRewardSucceed)
				{
					this.mGame.mPlayer.AdvSaveData.AdvGotRewardList.Add((long)this.mItemData.ItemDetail.BundleItems[ShopItemDetail.ItemKind.PREMIUM_TICKET]);
					this.mGame.SaveAdvData(false, false, false);
					this.mGuID = null;
					this.mState.Change(BuyBoosterDialog.STATE.NETWORK_02_2_3);
				}
				else
				{
					// On failure the error dialog is kept in mWatchClosedDialog, the jelly effect
					// is reduced while it is open, and WATCH_DIALOG_CLOSED waits for it to close.
					Server.ErrorCode buyItemErrorCode = GameMain.mBuyItemErrorCode;
					switch (buyItemErrorCode)
					{
					case Server.ErrorCode.MAINTENANCE_MODE:
						// Maintenance offers a retry from NETWORK_02, the buy request step, or an
						// abandon that closes with CANCEL.
						this.mWatchClosedDialog = this.mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.MAINTENANCE_CLOSE, (int)BuyBoosterDialog.STATE.NETWORK_02, new GameMain.OnConnectRetry(this.OnConnectErrorBuyItemRetry), new GameMain.OnConnectAbandon(this.OnConnectErrorBuyItemAbandon));
						break;
					// DUPLICATE_DATA restarts the flow at NETWORK_00 once the player closes the
					// dialog, through OnDuplicateDataErrorDialogClosed.
					case Server.ErrorCode.DUPLICATE_DATA:
						{
							ConfirmDialog confirmDialog = Util.CreateGameObject("DuplicateDataErrorDialog", base.transform.parent.gameObject).AddComponent<ConfirmDialog>();
							confirmDialog.Init(Localization.Get("Network_Error_Title"), Localization.Get("Network_Error_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true, true);
							confirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnDuplicateDataErrorDialogClosed));
							this.mWatchClosedDialog = confirmDialog;
							break;
						}
					default:
						// A retry reissues the main ticket grant, and because mGuID is still set,
						// the request goes out with the same id and a retry flag of 1.
						this.mWatchClosedDialog = this.mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY_COUNT, (int)BuyBoosterDialog.STATE.NETWORK_02_2_1, new GameMain.OnConnectRetry(this.OnConnectErrorBuyItemRetry), new GameMain.OnConnectAbandon(this.OnConnectErrorBuyItemAbandon));
						break;
					}
					this.mJelly.Reduce(0f);
					mState.Change(BuyBoosterDialog.STATE.WATCH_DIALOG_CLOSED);
				}
			}
			break;
		}
		case STATE.NETWORK_02_2_3:
			// Same grant for the sub ticket. After the main ticket's success mGuID is null, so the
			// sub ticket's first request gets a new id with retry 0.
			if (!this.mItemData.ItemDetail.BundleItems.ContainsKey(ShopItemDetail.ItemKind.PREMIUM_SUB_TICKET))
			{
				mState.Reset(BuyBoosterDialog.STATE.NETWORK_02_2_5, true);
			}
			else
			{
				int subRetry = 0;
				if (this.mGuID == null)
				{
					this.mGuID = Guid.NewGuid().ToString();
				}
				else
				{
					subRetry = 1;
				}
				this.mGame.Network_AdvSetReward(new int[]
				{
					this.mItemData.ItemDetail.BundleItems[ShopItemDetail.ItemKind.PREMIUM_SUB_TICKET]
				}, null, this.mGuID, subRetry, "quest");
				this.mState.Change(STATE.NETWORK_02_2_4);
			}
			break;
		case STATE.NETWORK_02_2_4:
		{
			if (GameMain.mAdvSetRewardCheckDone)
			{
				if (GameMain.mAdvSetRewardSucceed)
				{
					// Success mirrors the main ticket: record the value, save, clear mGuID, then
					// refresh all items.
					this.mGame.mPlayer.AdvSaveData.AdvGotRewardList.Add((long)this.mItemData.ItemDetail.BundleItems[ShopItemDetail.ItemKind.PREMIUM_SUB_TICKET]);
					this.mGame.SaveAdvData(false, false, false);
					this.mGuID = null;
					this.mState.Change(BuyBoosterDialog.STATE.NETWORK_02_2_5);
				}
				else
				{
					Server.ErrorCode buyItemErrorCode = GameMain.mBuyItemErrorCode;
					switch (buyItemErrorCode)
					{
					// Same maintenance and DUPLICATE_DATA handling as the main ticket grant.
					case Server.ErrorCode.MAINTENANCE_MODE:
						this.mWatchClosedDialog = this.mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.MAINTENANCE_CLOSE, (int)BuyBoosterDialog.STATE.NETWORK_02, new GameMain.OnConnectRetry(this.OnConnectErrorBuyItemRetry), new GameMain.OnConnectAbandon(this.OnConnectErrorBuyItemAbandon));
						break;
					case Server.ErrorCode.DUPLICATE_DATA:
						{
							ConfirmDialog confirmDialog = Util.CreateGameObject("DuplicateDataErrorDialog", base.transform.parent.gameObject).AddComponent<ConfirmDialog>();
							confirmDialog.Init(Localization.Get("Network_Error_Title"), Localization.Get("Network_Error_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true, true);
							confirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnDuplicateDataErrorDialogClosed));
							this.mWatchClosedDialog = confirmDialog;
							break;
						}
					default:
						// A retry reissues only the sub ticket grant, not the main ticket that
						// already succeeded.
						this.mWatchClosedDialog = this.mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY_COUNT, (int)BuyBoosterDialog.STATE.NETWORK_02_2_3, new GameMain.OnConnectRetry(this.OnConnectErrorBuyItemRetry), new GameMain.OnConnectAbandon(this.OnConnectErrorBuyItemAbandon));
						break;
					}
					this.mJelly.Reduce(0f);
					mState.Change(BuyBoosterDialog.STATE.WATCH_DIALOG_CLOSED);
				}
			}
			break;
		}
		// Issues the item refresh; NETWORK_02_2_6 then waits for GameMain.mAdvGetAllItemCheckDone.
		case STATE.NETWORK_02_2_5:
			this.mGame.Network_AdvGetAllItem();
			this.mState.Change(STATE.NETWORK_02_2_6);
			break;
		case STATE.NETWORK_02_2_6:
		{
			if (GameMain.mAdvGetAllItemCheckDone)
			{
				bool getAllItemSucceed = GameMain.mAdvGetAllItemSucceed;
				if (getAllItemSucceed)
				{
					this.mState.Change(STATE.NETWORK_02_3);
				}
				else
				{
					Server.ErrorCode getAllItemErrorCode = GameMain.mAdvGetAllItemErrorCode;
					// A failure other than maintenance retries only the refresh from
					// NETWORK_02_2_5, after the ticket grants have succeeded; maintenance offers a
					// retry from NETWORK_02 or an abandon.
					if (getAllItemErrorCode != Server.ErrorCode.MAINTENANCE_MODE)
					{
						this.mWatchClosedDialog = this.mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY_COUNT, (int)BuyBoosterDialog.STATE.NETWORK_02_2_5, new GameMain.OnConnectRetry(this.OnConnectErrorBuyItemRetry), new GameMain.OnConnectAbandon(this.OnConnectErrorBuyItemAbandon));
					}
					else
					{
						this.mWatchClosedDialog = this.mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.MAINTENANCE_CLOSE, (int)BuyBoosterDialog.STATE.NETWORK_02, new GameMain.OnConnectRetry(this.OnConnectErrorBuyItemRetry), new GameMain.OnConnectAbandon(this.OnConnectErrorBuyItemAbandon));
					}
					this.mJelly.Reduce(0f);
					this.mState.Change(STATE.WATCH_DIALOG_CLOSED);
				}
			}
			break;
		}
		case STATE.NETWORK_02_3:
			// Purchase finished: opens the result dialog with the data stored in
			// mGame.mShopItemData under this item's Index and parks in WAIT. Its close callback
			// closes this dialog with mSelectItem still BUY_COMPLETE.
			this.mTuxedMaskDialog = Util.CreateGameObject("TuxedDialog", this.ParentGameObject).AddComponent<TuxedoMaskDilog>();
			this.mTuxedMaskDialog.Init(this.mGame.mShopItemData[this.mItemData.Index]);
			this.mTuxedMaskDialog.SetClosedCallback(new TuxedoMaskDilog.OnDialogClosed(this.OnTuxedMaskDialogClosed));
			mState.Change(BuyBoosterDialog.STATE.WAIT);
			break;
		case STATE.NETWORK_03:
		{
			// Requests the sale banner at most once per dialog, and only when segment data exists
			// and either the item asks for a banner or its ShopItemList entry has a
			// SaleDialogBannerURL. The entry is the first with this ShopItemID, regardless of
			// mTargetShopCount. Its URL wins; otherwise the name is built from the index, so Index
			// 305 requests "saledialog_305.png" under ShopDialogBannerBaseURL. The state moves to
			// MAIN without waiting for the download.
			if (this.mLinkBanner == null && this.mGame != null && this.mGame.SegmentProfile != null && this.mGame.SegmentProfile.ShopItemList != null)
			{
				ShopLimitedTime shopLimit = this.mGame.SegmentProfile.ShopItemList.FirstOrDefault((ShopLimitedTime n) => n.ShopItemID == this.mItemData.Index);
				if (this.mItemData.DialogShowBanner || (shopLimit != null && !string.IsNullOrEmpty(shopLimit.SaleDialogBannerURL)))
				{
					this.mLinkBannerRequest = new LinkBannerRequest();
					LinkBannerManager.Instance.ClearLinkBanner(this.mLinkBannerRequest);
					this.mLinkBannerRequest.SetHighPriority(true);
					StringBuilder stringBuilder = new StringBuilder();
					if (shopLimit != null && !string.IsNullOrEmpty(shopLimit.SaleDialogBannerURL))
					{
						stringBuilder.Append(shopLimit.SaleDialogBannerURL);
					}
					else
					{
						stringBuilder.Append(string.Format("saledialog_{0}.png", this.mItemData.Index));
					}
					LinkBannerSetting linkBannerSetting = new LinkBannerSetting();
					linkBannerSetting.BaseURL = this.mGame.SegmentProfile.ShopDialogBannerBaseURL;
					linkBannerSetting.BannerList = new List<LinkBannerDetail>();
					// Single entry with a NOP action and the item Index as its param;
					// Routine_OnAttachBanner finds it again by that param.
					linkBannerSetting.BannerList.Add(new LinkBannerDetail
					{
						Action = LinkBannerInfo.ACTION.NOP.ToString(),
						Param = this.mItemData.Index,
						FileName = stringBuilder.ToString()
					});
					LinkBannerManager.Instance.GetLinkBannerRequest(this.mLinkBannerRequest, linkBannerSetting, delegate(List<LinkBannerInfo> fn_banner_info)
					{
						this.mLinkBanner = fn_banner_info.ToArray();
					}, false);
				}
			}
			mState.Change(BuyBoosterDialog.STATE.MAIN);
			break;
		}
		case STATE.AUTHERROR_WAIT:
			// Clearing mCallback first means OnCloseFinished reports nothing to the normal close
			// handler; only mAuthErrorCallback is told before the dialog closes.
			this.SetClosedCallback(null);
			if (this.mAuthErrorCallback != null)
			{
				this.mAuthErrorCallback();
			}
			this.Close();
			mState.Change(BuyBoosterDialog.STATE.WAIT);
			break;
		}
		this.mState.Update();
	}

	/// <summary>
	/// Resumes at the state the connect error dialog was created with, for example NETWORK_00 after
	/// an auth failure.
	/// </summary>
	private void OnConnectErrorAuthRetry(int a_state)
	{
		this.mState.Change((STATE)a_state);
	}

	/// <summary>
	/// Abandon after a maintenance auth failure: plays the negative sound and closes with CANCEL.
	/// </summary>
	private void OnConnectErrorAuthAbandon()
	{
		this.mSelectItem = BuyBoosterDialog.SELECT_ITEM.CANCEL;
		this.mGame.PlaySe("SE_NEGATIVE", -1, 1f, 0f);
		this.Close();
	}

	private void OnConnectErrorSegmentRetry(int a_state)
	{
		this.mState.Change((STATE)a_state);
	}

	private void OnConnectErrorSegmentAbandon()
	{
		this.mSelectItem = BuyBoosterDialog.SELECT_ITEM.CANCEL;
		this.mGame.PlaySe("SE_NEGATIVE", -1, 1f, 0f);
		this.Close();
	}

	/// <summary>
	/// Loads the SHOP image asynchronously and yields one frame at a time until its LoadState is
	/// DONE.
	/// </summary>
	public override IEnumerator BuildResource()
	{
		this.mResShopImage = ResourceManager.LoadImageAsync("SHOP", false);
		while (this.mResShopImage.LoadState != ResourceInstance.LOADSTATE.DONE)
		{
			yield return 0;
		}
		yield break;
	}

	/// <summary>
	/// Builds the visible layout from mItemData. Auto-buy mode returns at once, leaving MainBoard,
	/// mLabel and mEndTime at their defaults. Otherwise the frame depends on SaleNum and
	/// MugenHeart, the upper board shows a single item with its count or a grid of bundle tiles,
	/// and the lower board shows description, limit, deadline and price notes. The buy button,
	/// price label, gem window and cancel button are added last.
	/// </summary>
	public override void BuildDialog()
	{
		if (this.mInvisibleThrough)
		{
			return;
		}
		// HUD supplies most sprites; the single-item icon comes from the SHOP image loaded by
		// BuildResource.
		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		JALTAROImage shopImage = this.mResShopImage.Image;
		JALTAROImage dialogBaseImage = ResourceManager.LoadImage("DIALOG_BASE").Image;
		UIFont atlasFont = GameMain.LoadFont();
		int boosterKind = (int)this.mBoosterKind;
		// MugenHeart items are recognised by their Index being a key of
		// Def.MugenHeartIdToKindData; the mapped kind also selects the time shown in their
		// description.
		bool isMugenHeart = Def.MugenHeartIdToKindData.ContainsKey(this.mItemData.Index);
		string text = string.Format(Localization.Get(this.mItemData.Name), new object[0]);
		// Sale items (SaleNum 1) and MugenHeart items get the item's own background and title
		// sprites with a title label; other items use the default frame and title. A bundle of
		// exactly two items gets a narrower board, 436 instead of 510 wide.
		if (this.mItemData.SaleNum == 1 || isMugenHeart)
		{
			base.InitDialogFrame(DialogBase.DIALOG_SIZE.LARGE, "DIALOG_BASE", this.mItemData.DialogSpriteBack, 0, 0);
			this.mTitleBoard = Util.CreateSprite("TitleBoard", base.gameObject, dialogBaseImage);
			Util.SetSpriteInfo(this.mTitleBoard, this.mItemData.DialogSpriteTitle, this.mBaseDepth + 7, new Vector3(0f, 280f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
			this.mTitleBoard.type = UIBasicSprite.Type.Sliced;
			this.mTitleBoard.SetDimensions(442, 85);
			UILabel titleLabel = Util.CreateLabel("Title", this.mTitleBoard.gameObject, atlasFont);
			Util.SetLabelInfo(titleLabel, string.Empty, this.mBaseDepth + 8, new Vector3(0f, -2f, 0f), 38, 0, 0, UIWidget.Pivot.Center);
			Util.SetLabelText(titleLabel, text);
			titleLabel.color = Color.white;
			titleLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
			titleLabel.SetDimensions(370, 38);
			titleLabel.effectStyle = UILabel.Effect.Shadow;
			this.MainBoard = Util.CreateSprite("MainBoard", base.gameObject, image);
			Util.SetSpriteInfo(this.MainBoard, "instruction_panel13", this.mBaseDepth + 2, new Vector3(0f, 105f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
			if (this.mItemData.ItemDetail.BundleItems.Count == 2)
			{
				this.MainBoard.SetDimensions(436, 210);
			}
			else
			{
				this.MainBoard.SetDimensions(510, 210);
			}
			this.MainBoard.type = UIBasicSprite.Type.Sliced;
		}
		else
		{
			base.InitDialogFrame(DialogBase.DIALOG_SIZE.LARGE, null, null, 0, 0);
			base.InitDialogTitle(text, null, null, 0, 0);
			this.MainBoard = Util.CreateSprite("MainBoard", base.gameObject, image);
			Util.SetSpriteInfo(this.MainBoard, "instruction_panel12", this.mBaseDepth + 2, new Vector3(0f, 105f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
			this.MainBoard.SetDimensions(510, 210);
			this.MainBoard.type = UIBasicSprite.Type.Sliced;
		}
		// Decorations at the top and bottom of the upper board; the bottom copy is rotated 180
		// degrees so it mirrors the top.
		UISprite accessorySprite = Util.CreateSprite("Accessory9Top", this.MainBoard.gameObject, image);
		Util.SetSpriteInfo(accessorySprite, "instruction_accessory09", this.mBaseDepth + 3, new Vector3(0f, 113f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
		accessorySprite = Util.CreateSprite("Accessory9Down", this.MainBoard.gameObject, image);
		Util.SetSpriteInfo(accessorySprite, "instruction_accessory09", this.mBaseDepth + 3, new Vector3(0f, -113f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
		accessorySprite.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
		UISprite lowerBoard = Util.CreateSprite("BoosterBoardDown", base.gameObject, image);
		Util.SetSpriteInfo(lowerBoard, "instruction_panel2", this.mBaseDepth + 2, new Vector3(0f, -101f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
		lowerBoard.SetDimensions(510, 143);
		lowerBoard.type = UIBasicSprite.Type.Sliced;
		// Single-item layout: one icon on the upper board, with description, deadline and price
		// notes on the lower board depending on SaleNum.
		if (!this.mItemData.IsSetBundle)
		{
			// Here the first matching ShopItemList entry gives the purchase limit.
			int shopItemLimit = 0;
			for (int i = 0; i < this.mGame.SegmentProfile.ShopItemList.Count; i++)
			{
				int shopItemID = this.mGame.SegmentProfile.ShopItemList[i].ShopItemID;
				bool isTargetCount = !this.mTargetShopCount.HasValue || this.mGame.SegmentProfile.ShopItemList[i].ShopCount == this.mTargetShopCount.Value;
				if (shopItemID.CompareTo(this.mItemData.Index) == 0 && isTargetCount)
				{
					shopItemLimit = this.mGame.SegmentProfile.ShopItemList[i].ShopItemLimit;
					break;
				}
			}
			// With a positive limit the description moves up to y 9 to make room for a red
			// remaining-limit line at y -34; without one it is centred and shrinks to fit 500 by
			// 130.
			if (this.mItemData.SaleNum == 0)
			{
				string description = Localization.Get(this.mItemData.Desc);
				if (isMugenHeart)
				{
					// The description is a format string whose {0} receives this MugenHeart kind's
					// table value divided by 60 with integer division, so 1800 becomes 30.
					int limitSeconds = Def.MugenHeartLimitTimeData[Def.MugenHeartIdToKindData[this.mItemData.Index]];
					description = string.Format(description, limitSeconds / 60);
				}
				if (shopItemLimit > 0)
				{
					UILabel uILabel2 = Util.CreateLabel("Desc", lowerBoard.gameObject, atlasFont);
					Util.SetLabelInfo(uILabel2, description, this.mBaseDepth + 3, new Vector3(0f, 9f, 0f), 31, 0, 0, UIWidget.Pivot.Center);
					DialogBase.SetDialogLabelEffect2(uILabel2);
					uILabel2.fontSize = 24;
					uILabel2.spacingY = 5;
					string limitText = string.Format(Localization.Get("ShopItemDesc_Store_SET_Rem"), shopItemLimit);
					uILabel2 = Util.CreateLabel("LimitDesc", lowerBoard.gameObject, atlasFont);
					Util.SetLabelInfo(uILabel2, limitText, this.mBaseDepth + 3, new Vector3(0f, -34f, 0f), 31, 0, 0, UIWidget.Pivot.Center);
					uILabel2.fontSize = 20;
					uILabel2.color = Color.red;
				}
				else
				{
					UILabel uILabel2 = Util.CreateLabel("Desc", lowerBoard.gameObject, atlasFont);
					Util.SetLabelInfo(uILabel2, description, this.mBaseDepth + 3, new Vector3(0f, -2f, 0f), 31, 0, 0, UIWidget.Pivot.Center);
					DialogBase.SetDialogLabelEffect2(uILabel2);
					uILabel2.fontSize = 24;
					uILabel2.spacingY = 10;
					uILabel2.overflowMethod = UILabel.Overflow.ShrinkContent;
					uILabel2.SetDimensions(500, 130);
				}
			}
			UISprite innerBoard = Util.CreateSprite("BoosterBoardIn", this.MainBoard.gameObject, image);
			Util.SetSpriteInfo(innerBoard, "instruction_panel14", this.mBaseDepth + 3, new Vector3(0f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
			innerBoard.SetDimensions(495, 195);
			innerBoard.type = UIBasicSprite.Type.Sliced;
			string text4 = this.mItemData.IconName;
			// A MugenHeart icon is centred without a count, with a large shine effect when not on
			// sale; other items show the icon on the left followed by the localized "Xtext" label
			// and the default quantity as number images.
			if (isMugenHeart)
			{
				UISprite boosterIcon = Util.CreateSprite("BoosterIcon", this.MainBoard.gameObject, shopImage);
				Util.SetSpriteInfo(boosterIcon, text4, this.mBaseDepth + 3, new Vector3(0f, -3f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
				boosterIcon.SetDimensions(145, 145);
				if (this.mItemData.SaleNum == 0)
				{
					this.mUISsAnime = Util.CreateGameObject("SHINE", this.MainBoard.gameObject).AddComponent<UISsSprite>();
					this.mUISsAnime.Animation = ResourceManager.LoadSsAnimation("EFFECT_SHINE_BIG_01").SsAnime;
					this.mUISsAnime.depth = this.mBaseDepth + 10;
					this.mUISsAnime.transform.localPosition = new Vector3(180f, 108f, 0f);
					this.mUISsAnime.transform.localScale = new Vector3(1f, 1f, 1f);
					this.mUISsAnime.Play();
				}
			}
			else
			{
				UISprite boosterIcon = Util.CreateSprite("BoosterIcon", this.MainBoard.gameObject, shopImage);
				Util.SetSpriteInfo(boosterIcon, text4, this.mBaseDepth + 3, new Vector3(-80f, -3f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
				boosterIcon.SetDimensions(145, 145);
				text4 = Localization.Get("Xtext");
				UILabel uILabel2 = Util.CreateLabel("NumDesc", this.MainBoard.gameObject, atlasFont);
				Util.SetLabelInfo(uILabel2, text4, this.mBaseDepth + 3, new Vector3(25f, -6f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
				DialogBase.SetDialogLabelEffect2(uILabel2);
				uILabel2.fontSize = 56;
				uILabel2.color = new Color(0.7372549f, 0.7176471f, 0.08235294f, 1f);
				NumberImageString numberImageString = Util.CreateGameObject("NumDefault", this.MainBoard.gameObject).AddComponent<NumberImageString>();
				numberImageString.Init(2, this.mItemData.DefaultNum, this.mBaseDepth + 3, 1f, UIWidget.Pivot.Center, false, image, false, Res.BuyNumImageString);
				numberImageString.SetPitch(80f);
				// One-digit quantities sit at x 98; two or more digits at x 124 so the wider
				// number keeps clear of the label.
				if (this.mItemData.DefaultNum < 10)
				{
					numberImageString.transform.localPosition = new Vector3(98f, 0f, 0f);
				}
				else
				{
					numberImageString.transform.localPosition = new Vector3(124f, 0f, 0f);
				}
			}
			// Non-sale deadline: scans all entries and keeps the last match, overwriting the limit
			// read earlier.
			if (this.mItemData.SaleNum == 0)
			{
				for (int j = 0; j < this.mGame.SegmentProfile.ShopItemList.Count; j++)
				{
					int shopItemID = this.mGame.SegmentProfile.ShopItemList[j].ShopItemID;
					bool isTargetCount = !this.mTargetShopCount.HasValue || this.mGame.SegmentProfile.ShopItemList[j].ShopCount == this.mTargetShopCount.Value;
					if (shopItemID.CompareTo(this.mItemData.Index) == 0 && isTargetCount)
					{
						this.mStartTime = this.mGame.SegmentProfile.ShopItemList[j].StartTime;
						this.mEndTime = this.mGame.SegmentProfile.ShopItemList[j].EndTime;
						shopItemLimit = this.mGame.SegmentProfile.ShopItemList[j].ShopItemLimit;
					}
				}
				// A zero end time draws no deadline. The end time is shown in local time as month,
				// day, hour and minute; a zero minute becomes "00" and any other minute is written
				// as its number, so 14:30 shows hour 14 and minute "30".
				if (this.mEndTime != 0.0)
				{
					bool toLocal = true;
					DateTime endDateTime = DateTimeUtil.UnixTimeStampToDateTime(this.mEndTime, toLocal);
					string minuteText = "00";
					if (endDateTime.Minute != 0)
					{
						minuteText = string.Empty + endDateTime.Minute;
					}
					string deadlineText = string.Format(Localization.Get("ShopItemDesc_Store_SET_Head"), new object[]
					{
						endDateTime.Month,
						endDateTime.Day,
						endDateTime.Hour,
						minuteText
					});
					UISprite deadlineFrame = Util.CreateSprite("MessageFrameTitle", lowerBoard.gameObject, image);
					Util.SetSpriteInfo(deadlineFrame, "instruction_accessory11", this.mBaseDepth + 3, new Vector3(0f, 67f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
					deadlineFrame.type = UIBasicSprite.Type.Sliced;
					deadlineFrame.SetDimensions(452, 40);
					UILabel uILabel3 = Util.CreateLabel("RedDesc", deadlineFrame.gameObject, atlasFont);
					Util.SetLabelInfo(uILabel3, deadlineText, this.mBaseDepth + 4, new Vector3(0f, 0f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
					DialogBase.SetDialogLabelEffect2(uILabel3);
					uILabel3.fontSize = 22;
					uILabel3.color = Color.red;
				}
				// A SupplementKey note takes priority; only without it, and only when
				// GemDefaultAmount is above GemAmount, is the normal price shown struck through
				// with a gem icon.
				if (!string.IsNullOrEmpty(this.mItemData.SupplementKey))
				{
					UISprite gemFrame = Util.CreateSprite("BotFrameGem", lowerBoard.gameObject, image);
					Util.SetSpriteInfo(gemFrame, "instruction_accessory12", this.mBaseDepth + 3, new Vector3(0f, -71f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
					gemFrame.type = UIBasicSprite.Type.Sliced;
					gemFrame.SetDimensions(368, 48);
					UILabel uILabel3 = Util.CreateLabel("WhiteDescLeft", gemFrame.gameObject, atlasFont);
					Util.SetLabelInfo(uILabel3, Localization.Get(this.mItemData.SupplementKey), this.mBaseDepth + 4, new Vector3(0f, 4f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
					DialogBase.SetDialogLabelEffect2(uILabel3);
					uILabel3.fontSize = 22;
					uILabel3.color = Color.white;
					Util.SetLabeShrinkContent(uILabel3, 350, 28);
				}
				else if (this.mItemData.GemDefaultAmount > this.mItemData.GemAmount)
				{
					UISprite gemFrame = Util.CreateSprite("BotFrameGem", lowerBoard.gameObject, image);
					Util.SetSpriteInfo(gemFrame, "instruction_accessory12", this.mBaseDepth + 3, new Vector3(0f, -71f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
					gemFrame.type = UIBasicSprite.Type.Sliced;
					gemFrame.SetDimensions(368, 48);
					string normalPriceText = string.Format(Localization.Get("ShopItemDesc_Normal_Price"), new object[0]);
					string normalPriceGemText = string.Format(Localization.Get("ShopItemDesc_Normal_Price_Gem"), this.mItemData.GemDefaultAmount);
					UILabel uILabel3 = Util.CreateLabel("WhiteDescLeft", gemFrame.gameObject, atlasFont);
					Util.SetLabelInfo(uILabel3, normalPriceText, this.mBaseDepth + 4, new Vector3(-84f, 4f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
					DialogBase.SetDialogLabelEffect2(uILabel3);
					uILabel3.fontSize = 22;
					uILabel3.color = Color.white;
					UISprite gemIcon = Util.CreateSprite("Gem", gemFrame.gameObject, image);
					Util.SetSpriteInfo(gemIcon, "icon_currency_jemMini", this.mBaseDepth + 4, new Vector3(18f, 6.5f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
					uILabel3 = Util.CreateLabel("WhiteDescRight", gemFrame.gameObject, atlasFont);
					Util.SetLabelInfo(uILabel3, normalPriceGemText, this.mBaseDepth + 4, new Vector3(82f, 4f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
					DialogBase.SetDialogLabelEffect2(uILabel3);
					uILabel3.fontSize = 22;
					uILabel3.color = Color.white;
					UISprite strikeLine = Util.CreateSprite("MessageFrameTitle", uILabel3.gameObject, image);
					Util.SetSpriteInfo(strikeLine, "line_cancellation2", this.mBaseDepth + 5, new Vector3(0f, 2f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
					UISprite uISprite9 = Util.CreateSprite("MessageFrameTitle", gemFrame.gameObject, image);
					Util.SetSpriteInfo(uISprite9, "instruction_accessory13", this.mBaseDepth + 4, new Vector3(153f, 6f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
				}
			}
			// Sale single item: the limit is reset and read again, the end time is converted even
			// when 0 but drawn only when non-zero, and the sale badge is added after the deadline.
			if (this.mItemData.SaleNum == 1)
			{
				shopItemLimit = 0;
				for (int k = 0; k < this.mGame.SegmentProfile.ShopItemList.Count; k++)
				{
					int shopItemID = this.mGame.SegmentProfile.ShopItemList[k].ShopItemID;
					bool isTargetCount = !this.mTargetShopCount.HasValue || this.mGame.SegmentProfile.ShopItemList[k].ShopCount == this.mTargetShopCount.Value;
					if (shopItemID.CompareTo(this.mItemData.Index) == 0 && isTargetCount)
					{
						this.mStartTime = this.mGame.SegmentProfile.ShopItemList[k].StartTime;
						this.mEndTime = this.mGame.SegmentProfile.ShopItemList[k].EndTime;
						shopItemLimit = this.mGame.SegmentProfile.ShopItemList[k].ShopItemLimit;
					}
				}
				bool toLocal = true;
				DateTime endDateTime = DateTimeUtil.UnixTimeStampToDateTime(this.mEndTime, toLocal);
				string description = Localization.Get(this.mItemData.Desc);
				if (isMugenHeart)
				{
					int limitSeconds = Def.MugenHeartLimitTimeData[Def.MugenHeartIdToKindData[this.mItemData.Index]];
					description = string.Format(description, limitSeconds / 60);
				}
				if (shopItemLimit > 0)
				{
					UILabel uILabel2 = Util.CreateLabel("Desc", lowerBoard.gameObject, atlasFont);
					Util.SetLabelInfo(uILabel2, description, this.mBaseDepth + 3, new Vector3(0f, 9f, 0f), 31, 0, 0, UIWidget.Pivot.Center);
					DialogBase.SetDialogLabelEffect2(uILabel2);
					uILabel2.fontSize = 24;
					uILabel2.spacingY = 5;
					string limitText = string.Format(Localization.Get("ShopItemDesc_Store_SET_Rem"), shopItemLimit);
					uILabel2 = Util.CreateLabel("LimitDesc", lowerBoard.gameObject, atlasFont);
					Util.SetLabelInfo(uILabel2, limitText, this.mBaseDepth + 3, new Vector3(0f, -34f, 0f), 31, 0, 0, UIWidget.Pivot.Center);
					uILabel2.fontSize = 20;
					uILabel2.color = Color.red;
				}
				else
				{
					UILabel uILabel2 = Util.CreateLabel("Desc", lowerBoard.gameObject, atlasFont);
					Util.SetLabelInfo(uILabel2, description, this.mBaseDepth + 3, new Vector3(0f, -5f, 0f), 31, 0, 0, UIWidget.Pivot.Center);
					DialogBase.SetDialogLabelEffect2(uILabel2);
					uILabel2.fontSize = 24;
					uILabel2.spacingY = 10;
				}
				if (this.mEndTime != 0.0)
				{
					string minuteText = "00";
					if (endDateTime.Minute != 0)
					{
						minuteText = string.Empty + endDateTime.Minute;
					}
					string deadlineText = string.Format(Localization.Get("ShopItemDesc_Store_SET_Head"), new object[]
					{
						endDateTime.Month,
						endDateTime.Day,
						endDateTime.Hour,
						minuteText
					});
					UISprite deadlineFrame = Util.CreateSprite("MessageFrameTitle", lowerBoard.gameObject, image);
					Util.SetSpriteInfo(deadlineFrame, "instruction_accessory11", this.mBaseDepth + 3, new Vector3(0f, 67f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
					deadlineFrame.type = UIBasicSprite.Type.Sliced;
					deadlineFrame.SetDimensions(452, 40);
					UILabel uILabel3 = Util.CreateLabel("RedDesc", deadlineFrame.gameObject, atlasFont);
					Util.SetLabelInfo(uILabel3, deadlineText, this.mBaseDepth + 4, new Vector3(0f, 0f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
					DialogBase.SetDialogLabelEffect2(uILabel3);
					uILabel3.fontSize = 22;
					uILabel3.color = Color.red;
				}
				this.CreateSaleBanner(this.MainBoard.gameObject);
				if (!string.IsNullOrEmpty(this.mItemData.SupplementKey))
				{
					UISprite gemFrame = Util.CreateSprite("BotFrameGem", lowerBoard.gameObject, image);
					Util.SetSpriteInfo(gemFrame, "instruction_accessory12", this.mBaseDepth + 3, new Vector3(0f, -71f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
					gemFrame.type = UIBasicSprite.Type.Sliced;
					gemFrame.SetDimensions(368, 48);
					UILabel uILabel3 = Util.CreateLabel("WhiteDescLeft", gemFrame.gameObject, atlasFont);
					Util.SetLabelInfo(uILabel3, Localization.Get(this.mItemData.SupplementKey), this.mBaseDepth + 4, new Vector3(0f, 4f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
					DialogBase.SetDialogLabelEffect2(uILabel3);
					uILabel3.fontSize = 22;
					uILabel3.color = Color.white;
					Util.SetLabeShrinkContent(uILabel3, 350, 28);
				}
				else if (this.mItemData.GemDefaultAmount > this.mItemData.GemAmount)
				{
					if (isMugenHeart)
					{
						UISprite gemFrame = Util.CreateSprite("BotFrameGem", lowerBoard.gameObject, image);
						Util.SetSpriteInfo(gemFrame, "instruction_accessory12", this.mBaseDepth + 3, new Vector3(0f, -71f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
						gemFrame.type = UIBasicSprite.Type.Sliced;
						gemFrame.SetDimensions(368, 48);
						UILabel uILabel3 = Util.CreateLabel("WhiteDescLeft", gemFrame.gameObject, atlasFont);
						Util.SetLabelInfo(uILabel3, Localization.Get("ShopItemDesc_Normal_Price02"), this.mBaseDepth + 4, new Vector3(-136f, 4f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
						DialogBase.SetDialogLabelEffect2(uILabel3);
						uILabel3.fontSize = 22;
						uILabel3.color = Color.white;
						uILabel3.overflowMethod = UILabel.Overflow.ShrinkContent;
						uILabel3.SetDimensions(76, 28);
						UISprite gemIcon = Util.CreateSprite("Gem", gemFrame.gameObject, image);
						Util.SetSpriteInfo(gemIcon, "icon_currency_jemMini", this.mBaseDepth + 4, new Vector3(-85f, 6.5f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
						uILabel3 = Util.CreateLabel("WhiteDescGem", gemFrame.gameObject, atlasFont);
						Util.SetLabelInfo(uILabel3, string.Empty + this.mItemData.GemDefaultAmount, this.mBaseDepth + 4, new Vector3(-40f, 4f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
						DialogBase.SetDialogLabelEffect2(uILabel3);
						uILabel3.fontSize = 22;
						uILabel3.color = Color.white;
						UISprite strikeLine = Util.CreateSprite("Correctionline", uILabel3.gameObject, image);
						Util.SetSpriteInfo(strikeLine, "line_cancellation2", this.mBaseDepth + 5, new Vector3(2f, 2f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
						strikeLine.width = 60;
						// Percentage off is 100 minus the truncated ratio of sale to default
						// price: 60 of 100 gives 60, so 40 off; 70 of 90 gives 77.77, truncated to
						// 77, so 23 off.
						int discountPercent = 100 - (int)((float)this.mItemData.GemAmount / (float)this.mItemData.GemDefaultAmount * 100f);
						string discountText = string.Format(Localization.Get("ShopItemDesc_Normal_Price_OFF"), discountPercent);
						uILabel3 = Util.CreateLabel("WhiteDescRight", gemFrame.gameObject, atlasFont);
						Util.SetLabelInfo(uILabel3, discountText, this.mBaseDepth + 4, new Vector3(65f, 4f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
						DialogBase.SetDialogLabelEffect2(uILabel3);
						uILabel3.fontSize = 16;
						uILabel3.color = Color.yellow;
						UISprite uISprite13 = Util.CreateSprite("MessageFrameTitle", gemFrame.gameObject, image);
						Util.SetSpriteInfo(uISprite13, "instruction_accessory13", this.mBaseDepth + 4, new Vector3(153f, 6f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
					}
					else
					{
						UISprite gemFrame = Util.CreateSprite("BotFrameGem", lowerBoard.gameObject, image);
						Util.SetSpriteInfo(gemFrame, "instruction_accessory12", this.mBaseDepth + 3, new Vector3(0f, -71f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
						gemFrame.type = UIBasicSprite.Type.Sliced;
						gemFrame.SetDimensions(368, 48);
						string normalPriceText = string.Format(Localization.Get("ShopItemDesc_Normal_Price"), new object[0]);
						string normalPriceGemText = string.Format(Localization.Get("ShopItemDesc_Normal_Price_Gem"), this.mItemData.GemDefaultAmount);
						UILabel uILabel3 = Util.CreateLabel("WhiteDescLeft", gemFrame.gameObject, atlasFont);
						Util.SetLabelInfo(uILabel3, normalPriceText, this.mBaseDepth + 4, new Vector3(-84f, 4f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
						DialogBase.SetDialogLabelEffect2(uILabel3);
						uILabel3.fontSize = 22;
						uILabel3.color = Color.white;
						UISprite gemIcon = Util.CreateSprite("Gem", gemFrame.gameObject, image);
						Util.SetSpriteInfo(gemIcon, "icon_currency_jemMini", this.mBaseDepth + 4, new Vector3(18f, 6.5f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
						uILabel3 = Util.CreateLabel("WhiteDescRight", gemFrame.gameObject, atlasFont);
						Util.SetLabelInfo(uILabel3, normalPriceGemText, this.mBaseDepth + 4, new Vector3(82f, 4f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
						DialogBase.SetDialogLabelEffect2(uILabel3);
						uILabel3.fontSize = 22;
						uILabel3.color = Color.white;
						UISprite strikeLine = Util.CreateSprite("MessageFrameTitle", uILabel3.gameObject, image);
						Util.SetSpriteInfo(strikeLine, "line_cancellation2", this.mBaseDepth + 5, new Vector3(0f, 2f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
						UISprite uISprite16 = Util.CreateSprite("MessageFrameTitle", gemFrame.gameObject, image);
						Util.SetSpriteInfo(uISprite16, "instruction_accessory13", this.mBaseDepth + 4, new Vector3(153f, 6f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
					}
				}
			}
		}
		else
		{
			// Set bundle layout: on sale the deadline, limit and badge follow as in the
			// single-item sale case; without a sale only the description is drawn, in a larger
			// font.
			string description = Localization.Get(this.mItemData.Desc);
			if (isMugenHeart)
			{
				int limitSeconds = Def.MugenHeartLimitTimeData[Def.MugenHeartIdToKindData[this.mItemData.Index]];
				description = string.Format(description, limitSeconds / 60);
			}
			if (this.mItemData.SaleNum == 1)
			{
				for (int l = 0; l < this.mGame.SegmentProfile.ShopItemList.Count; l++)
				{
					int shopItemID = this.mGame.SegmentProfile.ShopItemList[l].ShopItemID;
					bool isTargetCount = !this.mTargetShopCount.HasValue || this.mGame.SegmentProfile.ShopItemList[l].ShopCount == this.mTargetShopCount.Value;
					if (shopItemID.CompareTo(this.mItemData.Index) == 0 && isTargetCount)
					{
						this.mStartTime = this.mGame.SegmentProfile.ShopItemList[l].StartTime;
						this.mEndTime = this.mGame.SegmentProfile.ShopItemList[l].EndTime;
					}
				}
				bool toLocal = true;
				DateTime endDateTime = DateTimeUtil.UnixTimeStampToDateTime(this.mEndTime, toLocal);
				// Set bundles on sale show the same deadline banner as single items.
				if (this.mEndTime != 0.0)
				{
					string minuteText = "00";
					if (endDateTime.Minute != 0)
					{
						minuteText = string.Empty + endDateTime.Minute;
					}
					string deadlineText = string.Format(Localization.Get("ShopItemDesc_Store_SET_Head"), new object[]
					{
						endDateTime.Month,
						endDateTime.Day,
						endDateTime.Hour,
						minuteText
					});
					UISprite deadlineFrame = Util.CreateSprite("MessageFrameTitle", lowerBoard.gameObject, image);
					Util.SetSpriteInfo(deadlineFrame, "instruction_accessory11", this.mBaseDepth + 3, new Vector3(0f, 67f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
					deadlineFrame.type = UIBasicSprite.Type.Sliced;
					deadlineFrame.SetDimensions(452, 40);
					UILabel uILabel4 = Util.CreateLabel("RedDesc", deadlineFrame.gameObject, atlasFont);
					Util.SetLabelInfo(uILabel4, deadlineText, this.mBaseDepth + 4, new Vector3(0f, 0f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
					DialogBase.SetDialogLabelEffect2(uILabel4);
					uILabel4.fontSize = 22;
					uILabel4.color = Color.red;
				}
				// The limit is read in a separate pass; as in the other scans, the last matching
				// entry wins.
				int shopItemLimit = 0;
				for (int m = 0; m < this.mGame.SegmentProfile.ShopItemList.Count; m++)
				{
					int shopItemID = this.mGame.SegmentProfile.ShopItemList[m].ShopItemID;
					bool isTargetCount = !this.mTargetShopCount.HasValue || this.mGame.SegmentProfile.ShopItemList[m].ShopCount == this.mTargetShopCount.Value;
					if (shopItemID.CompareTo(this.mItemData.Index) == 0 && isTargetCount)
					{
						shopItemLimit = this.mGame.SegmentProfile.ShopItemList[m].ShopItemLimit;
					}
				}
				if (shopItemLimit > 0)
				{
					UILabel uILabel2 = Util.CreateLabel("Desc", lowerBoard.gameObject, atlasFont);
					Util.SetLabelInfo(uILabel2, description, this.mBaseDepth + 3, new Vector3(0f, 9f, 0f), 31, 0, 0, UIWidget.Pivot.Center);
					DialogBase.SetDialogLabelEffect2(uILabel2);
					uILabel2.fontSize = 24;
					uILabel2.spacingY = 5;
					string limitText = string.Format(Localization.Get("ShopItemDesc_Store_SET_Rem"), shopItemLimit);
					uILabel2 = Util.CreateLabel("LimitDesc", lowerBoard.gameObject, atlasFont);
					Util.SetLabelInfo(uILabel2, limitText, this.mBaseDepth + 3, new Vector3(0f, -34f, 0f), 31, 0, 0, UIWidget.Pivot.Center);
					uILabel2.fontSize = 20;
					uILabel2.color = Color.red;
				}
				else
				{
					UILabel uILabel2 = Util.CreateLabel("Desc", lowerBoard.gameObject, atlasFont);
					Util.SetLabelInfo(uILabel2, description, this.mBaseDepth + 3, new Vector3(0f, -5f, 0f), 31, 0, 0, UIWidget.Pivot.Center);
					DialogBase.SetDialogLabelEffect2(uILabel2);
					uILabel2.fontSize = 24;
					uILabel2.spacingY = 10;
				}
				this.CreateSaleBanner(this.MainBoard.gameObject);
				if (!string.IsNullOrEmpty(this.mItemData.SupplementKey))
				{
					UISprite gemFrame = Util.CreateSprite("BotFrameGem", lowerBoard.gameObject, image);
					Util.SetSpriteInfo(gemFrame, "instruction_accessory12", this.mBaseDepth + 3, new Vector3(0f, -71f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
					gemFrame.type = UIBasicSprite.Type.Sliced;
					gemFrame.SetDimensions(368, 48);
					UILabel uILabel3 = Util.CreateLabel("WhiteDescLeft", gemFrame.gameObject, atlasFont);
					Util.SetLabelInfo(uILabel3, Localization.Get(this.mItemData.SupplementKey), this.mBaseDepth + 4, new Vector3(0f, 4f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
					DialogBase.SetDialogLabelEffect2(uILabel3);
					uILabel3.fontSize = 22;
					uILabel3.color = Color.white;
					Util.SetLabeShrinkContent(uILabel3, 350, 28);
				}
				else if (this.mItemData.GemDefaultAmount > this.mItemData.GemAmount)
				{
					if (isMugenHeart)
					{
						UISprite gemFrame = Util.CreateSprite("BotFrameGem", lowerBoard.gameObject, image);
						Util.SetSpriteInfo(gemFrame, "instruction_accessory12", this.mBaseDepth + 3, new Vector3(0f, -71f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
						gemFrame.type = UIBasicSprite.Type.Sliced;
						gemFrame.SetDimensions(368, 48);
						UILabel uILabel3 = Util.CreateLabel("WhiteDescLeft", gemFrame.gameObject, atlasFont);
						Util.SetLabelInfo(uILabel3, Localization.Get("ShopItemDesc_Normal_Price02"), this.mBaseDepth + 4, new Vector3(-136f, 4f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
						DialogBase.SetDialogLabelEffect2(uILabel3);
						uILabel3.fontSize = 22;
						uILabel3.color = Color.white;
						uILabel3.overflowMethod = UILabel.Overflow.ShrinkContent;
						uILabel3.SetDimensions(76, 28);
						UISprite gemIcon = Util.CreateSprite("Gem", gemFrame.gameObject, image);
						Util.SetSpriteInfo(gemIcon, "icon_currency_jemMini", this.mBaseDepth + 4, new Vector3(-85f, 6.5f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
						uILabel3 = Util.CreateLabel("WhiteDescGem", gemFrame.gameObject, atlasFont);
						Util.SetLabelInfo(uILabel3, string.Empty + this.mItemData.GemDefaultAmount, this.mBaseDepth + 4, new Vector3(-40f, 4f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
						DialogBase.SetDialogLabelEffect2(uILabel3);
						uILabel3.fontSize = 22;
						uILabel3.color = Color.white;
						UISprite strikeLine = Util.CreateSprite("Correctionline", uILabel3.gameObject, image);
						Util.SetSpriteInfo(strikeLine, "line_cancellation2", this.mBaseDepth + 5, new Vector3(2f, 2f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
						strikeLine.width = 60;
						// Same discount rule as the single-item sale layout.
						int discountPercent = 100 - (int)((float)this.mItemData.GemAmount / (float)this.mItemData.GemDefaultAmount * 100f);
						string discountText = string.Format(Localization.Get("ShopItemDesc_Normal_Price_OFF"), discountPercent);
						uILabel3 = Util.CreateLabel("WhiteDescRight", gemFrame.gameObject, atlasFont);
						Util.SetLabelInfo(uILabel3, discountText, this.mBaseDepth + 4, new Vector3(65f, 4f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
						DialogBase.SetDialogLabelEffect2(uILabel3);
						uILabel3.fontSize = 16;
						uILabel3.color = Color.yellow;
						UISprite uISprite20 = Util.CreateSprite("MessageFrameTitle", gemFrame.gameObject, image);
						Util.SetSpriteInfo(uISprite20, "instruction_accessory13", this.mBaseDepth + 4, new Vector3(153f, 6f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
					}
					else if (this.mItemData.ItemDetail.GROWUP == 0)
					{
						UISprite gemFrame = Util.CreateSprite("BotFrameGem", lowerBoard.gameObject, image);
						Util.SetSpriteInfo(gemFrame, "instruction_accessory12", this.mBaseDepth + 3, new Vector3(0f, -71f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
						gemFrame.type = UIBasicSprite.Type.Sliced;
						gemFrame.SetDimensions(368, 48);
						string normalPriceText = string.Format(Localization.Get("ShopItemDesc_Normal_Price"), new object[0]);
						string normalPriceGemText = string.Format(Localization.Get("ShopItemDesc_Normal_Price_Gem"), this.mItemData.GemDefaultAmount);
						UILabel uILabel3 = Util.CreateLabel("WhiteDescLeft", gemFrame.gameObject, atlasFont);
						Util.SetLabelInfo(uILabel3, normalPriceText, this.mBaseDepth + 4, new Vector3(-84f, 4f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
						DialogBase.SetDialogLabelEffect2(uILabel3);
						uILabel3.fontSize = 22;
						uILabel3.color = Color.white;
						UISprite gemIcon = Util.CreateSprite("Gem", gemFrame.gameObject, image);
						Util.SetSpriteInfo(gemIcon, "icon_currency_jemMini", this.mBaseDepth + 4, new Vector3(18f, 6.5f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
						uILabel3 = Util.CreateLabel("WhiteDescRight", gemFrame.gameObject, atlasFont);
						Util.SetLabelInfo(uILabel3, normalPriceGemText, this.mBaseDepth + 4, new Vector3(82f, 4f, 0f), 22, 0, 0, UIWidget.Pivot.Center);
						DialogBase.SetDialogLabelEffect2(uILabel3);
						uILabel3.fontSize = 22;
						uILabel3.color = Color.white;
						UISprite strikeLine = Util.CreateSprite("MessageFrameTitle", uILabel3.gameObject, image);
						Util.SetSpriteInfo(strikeLine, "line_cancellation2", this.mBaseDepth + 5, new Vector3(0f, 2f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
						UISprite uISprite23 = Util.CreateSprite("MessageFrameTitle", gemFrame.gameObject, image);
						Util.SetSpriteInfo(uISprite23, "instruction_accessory13", this.mBaseDepth + 4, new Vector3(153f, 6f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
					}
				}
			}
			else
			{
				UILabel uILabel2 = Util.CreateLabel("Desc", lowerBoard.gameObject, atlasFont);
				Util.SetLabelInfo(uILabel2, description, this.mBaseDepth + 3, new Vector3(0f, -2f, 0f), 31, 0, 0, UIWidget.Pivot.Center);
				DialogBase.SetDialogLabelEffect2(uILabel2);
				uILabel2.fontSize = 26;
				uILabel2.spacingY = 10;
			}
			// Tiles are drawn only when no banner will cover the board; the banner condition
			// matches the one in NETWORK_03 and OnOpenFinished.
			ShopLimitedTime shopLimitedTime = this.mGame.SegmentProfile.ShopItemList.FirstOrDefault((ShopLimitedTime n) => n.ShopItemID == this.mItemData.Index);
			if (!this.mItemData.DialogShowBanner && (shopLimitedTime == null || string.IsNullOrEmpty(shopLimitedTime.SaleDialogBannerURL)))
			{
				int tileIndex = 0;
				using (Dictionary<ShopItemDetail.ItemKind, int>.Enumerator enumerator = this.mItemData.ItemDetail.BundleItems.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						KeyValuePair<ShopItemDetail.ItemKind, int> bundleItem = enumerator.Current;
						Vector3 vector = new Vector3(0f, 0f, 0f);
						Vector3 localPosition = new Vector3(0f, 0f, 0f);
						// Tiles form a two-column grid: x is -126 + 252 × column and y is 51 - 102
						// × row. Four items fill (-126, 51), (126, 51), (-126, -51) and (126,
						// -51). With two items both are centred at x 0 and stacked at y 51 and
						// -51; with three, the third is centred under the first two. A fifth item
						// would land at y -153.
						int row = tileIndex / 2;
						float column = (float)(tileIndex % 2);
						if (this.mItemData.ItemDetail.BundleItems.Count == 2)
						{
							column = 0.5f;
							if (tileIndex == 1)
							{
								row = 1;
							}
						}
						if (this.mItemData.ItemDetail.BundleItems.Count == 3 && tileIndex == 2)
						{
							column = 0.5f;
						}
						UISprite itemTile = Util.CreateSprite("BoosterBoardIn", this.MainBoard.gameObject, image);
						Util.SetSpriteInfo(itemTile, "instruction_panel14", this.mBaseDepth + 3, new Vector3(-126f + 252f * column, (float)(51 - 102 * row), 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
						itemTile.SetDimensions(250, 100);
						itemTile.type = UIBasicSprite.Type.Sliced;
						string iconName = string.Empty;
						// Each bundle kind indexes mBoosterData by its integer value to get the
						// buy icon name.
						BoosterData boosterData = this.mGame.mBoosterData[(int)bundleItem.Key];
						iconName = boosterData.iconBuy;
						UISprite itemIcon = Util.CreateSprite("ItemIcon", itemTile.gameObject, image);
						Util.SetSpriteInfo(itemIcon, iconName, this.mBaseDepth + 3, new Vector3(-63f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
						itemIcon.SetDimensions(92, 92);
						text = Localization.Get("Xtext");
						UILabel numLabel = Util.CreateLabel("NumDesc", itemTile.gameObject, atlasFont);
						Util.SetLabelInfo(numLabel, text, this.mBaseDepth + 3, new Vector3(5f, -5.4f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
						DialogBase.SetDialogLabelEffect2(numLabel);
						numLabel.fontSize = 45;
						numLabel.color = new Color(0.7372549f, 0.7176471f, 0.08235294f, 1f);
						NumberImageString numberImageString = Util.CreateGameObject("NumDefault", itemTile.gameObject).AddComponent<NumberImageString>();
						// Each tile shows the count at 0.75 size, scaled to 0.8 again, with
						// tighter kerning than the single-item number.
						numberImageString.Init(2, bundleItem.Value, this.mBaseDepth + 3, 0.75f, UIWidget.Pivot.Center, false, image, false, Res.BuyNumImageString);
						numberImageString.SetKerning(-5f);
						numberImageString.transform.localPosition = new Vector3(67f, 0f, 0f);
						numberImageString.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
						tileIndex++;
					}
				}
			}
		}
		GameObject buyButtonObject = null;
		// A MugenHeart cannot be bought while the player's status is not NONE: the button is a
		// gray sprite with no click message, though it still carries the price label.
		if (isMugenHeart && this.mGame.mPlayer.Data.mMugenHeart != Player.MUGENHEART_STATUS.NONE)
		{
			UISprite noBuyButton = Util.CreateSprite("NoBuyButton", base.gameObject, image);
			Util.SetSpriteInfo(noBuyButton, "LC_button_buy", this.mBaseDepth + 3, new Vector3(0f, -233f, 0f), Vector3.one, false, UIWidget.Pivot.Center, null);
			noBuyButton.color = Color.gray;
			buyButtonObject = noBuyButton.gameObject;
		}
		else
		{
			UIButton buyButton = Util.CreateJellyImageButton("BuyButton", base.gameObject, image, UIButtonType.NORMAL);
			Util.SetImageButtonInfo(buyButton, "LC_button_buy", "LC_button_buy", "LC_button_buy", this.mBaseDepth + 3, new Vector3(0f, -233f, 0f), Vector3.one);
			Util.AddImageButtonMessage(buyButton, this, "OnBuyPushed", UIButtonMessage.Trigger.OnClick);
			buyButtonObject = buyButton.gameObject;
		}
		if (buyButtonObject != null)
		{
			this.mLabel = Util.CreateLabel("Price", buyButtonObject, atlasFont);
			Util.SetLabelInfo(this.mLabel, string.Concat(this.mItemData.GemAmount), this.mBaseDepth + 4, new Vector3(61f, -5f, 0f), 30, 0, 0, UIWidget.Pivot.Center);
			DialogBase.SetDialogLabelEffect2(this.mLabel);
			// Red price when the player cannot afford it; OnBuyPushed then offers the gem purchase
			// dialog.
			if (this.mItemData.GemAmount > this.mGame.mPlayer.Dollar)
			{
				this.mLabel.color = new Color(1f, 0.1f, 0.1f);
			}
		}
		// The cancel button calls OnCancelPushed.
		base.CreateGemWindow(false);
		base.CreateCancelButton("OnCancelPushed");
	}

	/// <summary>
	/// Closing the result dialog ends a successful purchase; mSelectItem has not been changed, so
	/// the caller receives BUY_COMPLETE.
	/// </summary>
	private void OnTuxedMaskDialogClosed(TuxedoMaskDilog.SELECT_ITEM i)
	{
		this.mState.Change(STATE.MAIN);
		this.mTuxedMaskDialog = null;
		this.Close();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	/// <summary>
	/// Clears GetGemCountFreqFlag before restarting at NETWORK_00, so auth and the gem count fetch
	/// run again instead of resending the buy.
	/// </summary>
	private void OnDuplicateDataErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		this.mGame.GetGemCountFreqFlag = false;
		this.mState.Change(BuyBoosterDialog.STATE.NETWORK_00);
	}

	/// <summary>
	/// Marks the next request as a retry and resumes at the state the error dialog carried, for
	/// example NETWORK_02 to resend the buy.
	/// </summary>
	private void OnConnectErrorBuyItemRetry(int a_state)
	{
		this.mGame.ConnectRetryFlg = true;
		this.mState.Change((STATE)a_state);
	}

	/// <summary>
	/// Clears the retry flag so a later request is not marked as a retry, then closes with CANCEL.
	/// </summary>
	private void OnConnectErrorBuyItemAbandon()
	{
		this.mGame.ConnectRetryFlg = false;
		this.mSelectItem = BuyBoosterDialog.SELECT_ITEM.CANCEL;
		this.mGame.PlaySe("SE_NEGATIVE", -1, 1f, 0f);
		this.Close();
	}

	/// <summary>
	/// Shared handler for requests that did not start or failed: remembers where to resume, parks
	/// the machine in WAIT and shows an OK-only error dialog built from two localized strings.
	/// </summary>
	private void ShowNetworkErrorDialog(STATE aNextState)
	{
		this.mStateAfterNetworkError = aNextState;
		this.mState.Reset(STATE.WAIT, true);
		this.mErrorDialog = Util.CreateGameObject("StoreError", this.ParentGameObject).AddComponent<ConfirmDialog>();
		string desc = Localization.Get("Network_Error_Desc01") + Localization.Get("Network_ErrorTwo_Desc");
		this.mErrorDialog.Init(Localization.Get("Network_Error_Title"), desc, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true, true);
		this.mErrorDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnNetworkErrorDialogClosed));
	}

	private void OnNetworkErrorDialogClosed(ConfirmDialog.SELECT_ITEM i)
	{
		// In auto-buy mode a MAIN resume would leave an invisible dialog waiting, so it closes
		// with CANCEL; any other state, such as NETWORK_01 after a failed gem fetch, is entered
		// again.
		if (this.IsInvisibleCalled && this.mStateAfterNetworkError == STATE.MAIN)
		{
			this.mSelectItem = BuyBoosterDialog.SELECT_ITEM.CANCEL;
			this.Close();
		}
		else
		{
			this.mState.Change(this.mStateAfterNetworkError);
		}
	}

	/// <summary>
	/// Must run before the dialog is built. Stores the item and snapshots its GemAmount as mPrice;
	/// invisible_through turns on auto-buy mode, is_check_end_sale_time controls the expiry check
	/// in OnBuyPushed, and target_shop_count narrows ShopItemList scans to one ShopCount.
	/// </summary>
	public void Init(ShopItemData a_item, bool invisible_through = false, bool is_check_end_sale_time = true, int? target_shop_count = null)
	{
		this.mItemData = a_item;
		this.mPrice = a_item.GemAmount;
		this.mInvisibleThrough = invisible_through;
		this.mCheckEndSaleTime = is_check_end_sale_time;
		this.mTargetShopCount = target_shop_count;
	}

	public override void OnOpenFinished()
	{
		// The banner slot is made only if BuildDialog created MainBoard and the same banner
		// condition as NETWORK_03 holds; the coroutine then waits for the download.
		ShopLimitedTime shopLimit = this.mGame.SegmentProfile.ShopItemList.FirstOrDefault((ShopLimitedTime n) => n.ShopItemID == this.mItemData.Index);
		if (this.MainBoard != null && (this.mItemData.DialogShowBanner || (shopLimit != null && !string.IsNullOrEmpty(shopLimit.SaleDialogBannerURL))))
		{
			GameObject a_parent = Util.CreateGameObject("Banner", this.MainBoard.gameObject);
			base.StartCoroutine(this.Routine_OnAttachBanner(a_parent, this.mItemData.Index));
		}
	}

	/// <summary>
	/// Releases the banner request, reports the item and mSelectItem to mCallback if one is set,
	/// then destroys this dialog's GameObject.
	/// </summary>
	public override void OnCloseFinished()
	{
		if (this.mLinkBannerRequest != null)
		{
			LinkBannerManager.Instance.ClearLinkBanner(this.mLinkBannerRequest);
		}
		this.mLinkBannerRequest = null;
		this.mLinkBanner = null;
		if (this.mCallback != null)
		{
			this.mCallback(this.mItemData, this.mSelectItem);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// The back key behaves like the cancel button, including its busy and state guards.
	/// </summary>
	public override void OnBackKeyPress()
	{
		this.OnCancelPushed(null);
	}

	/// <summary>
	/// Starts a purchase, from the button or the auto-buy in Update; ignored while busy or outside
	/// MAIN. An expired sale shows a notice and then closes. If mPrice is at most the player's
	/// Dollar (50 against 50 passes), a gem-use confirmation is shown; otherwise a yes/no dialog
	/// offers to buy more gems. Each branch leaves the machine in WAIT until that dialog's callback
	/// runs.
	/// </summary>
	public void OnBuyPushed(GameObject go)
	{
		if (this.GetBusy())
		{
			return;
		}
		if (this.mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		if (this.mCheckEndSaleTime)
		{
			bool toLocal = true;
			DateTime saleEndTime = DateTimeUtil.UnixTimeStampToDateTime(this.mEndTime, toLocal);
			DateTime now = DateTimeUtil.Now();
			// The expiry check applies only when an end time was read; an mEndTime of 0 never
			// expires.
			if (this.mEndTime != 0.0 && saleEndTime < now)
			{
				ConfirmDialog confirmDialog = Util.CreateGameObject("ConfirmDialog", base.transform.parent.gameObject).AddComponent<ConfirmDialog>();
				confirmDialog.Init(Localization.Get("ShopItemTitle_BuySale_Timeout"), Localization.Get("ShopItemDesc_BuySale_Timeout"), ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSEBUTTON, true, true);
				confirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnSaleTimeOutClosed));
				this.mState.Change(BuyBoosterDialog.STATE.WAIT);
				return;
			}
		}
		if (this.mPrice <= this.mGame.mPlayer.Dollar)
		{
			GemUseConfirmDialog gemUseConfirmDialog = Util.CreateGameObject("GemUseConfirmDialog", base.transform.parent.gameObject).AddComponent<GemUseConfirmDialog>();
			// The state the purchase flow resumes in when the player confirms
			// (OnGemUseConfirmClosed casts it to STATE), so a maintenance check always runs
			// right before the buy request.
			gemUseConfirmDialog.Init(this.mPrice, (int)BuyBoosterDialog.STATE.MAINTENANCE_CHECK_START02, true);
			gemUseConfirmDialog.SetClosedCallback(new GemUseConfirmDialog.OnDialogClosed(this.OnGemUseConfirmClosed));
			this.mState.Reset(BuyBoosterDialog.STATE.WAIT, true);
		}
		else
		{
			ConfirmDialog confirmDialog = Util.CreateGameObject("ConfirmDialog", base.transform.parent.gameObject).AddComponent<ConfirmDialog>();
			confirmDialog.Init(Localization.Get("NoMoreSD_Title"), Localization.Get("NoMoreSD_Desc"), ConfirmDialog.CONFIRM_DIALOG_STYLE.YES_NO, true, true);
			confirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(this.OnConfirmClosed));
			this.mState.Change(BuyBoosterDialog.STATE.WAIT);
		}
	}

	/// <summary>
	/// Ends the dialog with CANCEL after the sale-ended notice.
	/// </summary>
	public void OnSaleTimeOutClosed(ConfirmDialog.SELECT_ITEM item)
	{
		this.mSelectItem = BuyBoosterDialog.SELECT_ITEM.CANCEL;
		this.mState.Change(STATE.MAIN);
		this.Close();
	}

	/// <summary>
	/// YES resumes at the state value the confirmation was given, MAINTENANCE_CHECK_START02; any
	/// other answer returns to MAIN, or closes with CANCEL in auto-buy mode.
	/// </summary>
	public void OnGemUseConfirmClosed(GemUseConfirmDialog.SELECT_ITEM item, int aValue)
	{
		if (item == GemUseConfirmDialog.SELECT_ITEM.YES)
		{
			this.mState.Change((STATE)aValue);
		}
		else if (!this.IsInvisibleCalled)
		{
			this.mState.Change(STATE.MAIN);
		}
		else
		{
			this.mSelectItem = BuyBoosterDialog.SELECT_ITEM.CANCEL;
			this.Close();
		}
	}

	/// <summary>
	/// YES opens the gem purchase dialog at this dialog's base depth plus 10 and keeps this one in
	/// WAIT; an auth error there reaches AUTHERROR_WAIT through PurchaseAuthError. Any other answer
	/// returns to MAIN, or closes in auto-buy mode.
	/// </summary>
	public void OnConfirmClosed(ConfirmDialog.SELECT_ITEM item)
	{
		if (item == ConfirmDialog.SELECT_ITEM.YES)
		{
			PurchaseDialog purchaseDialog = PurchaseDialog.CreatePurchaseDialog(base.transform.parent.gameObject);
			purchaseDialog.SetBaseDepth(this.mBaseDepth + 10);
			purchaseDialog.SetClosedCallback(new PurchaseDialog.OnDialogClosed(this.OnPurchaseDialogClosed));
			purchaseDialog.SetAuthErrorClosedCallback(new ConnectAuthParam.OnUserTransferedHandler(this.PurchaseAuthError));
		}
		else if (!this.IsInvisibleCalled)
		{
			this.mState.Change(STATE.MAIN);
		}
		else
		{
			this.mSelectItem = BuyBoosterDialog.SELECT_ITEM.CANCEL;
			this.Close();
		}
	}

	private void PurchaseAuthError()
	{
		this.mState.Change(STATE.AUTHERROR_WAIT);
	}

	/// <summary>
	/// After the gem purchase dialog the gem counter is refreshed from Dollar and the price label
	/// checked again: red while GemAmount still exceeds Dollar, otherwise SetDialogLabelEffect2 is
	/// applied to it. The player must press buy again; in auto-buy mode the dialog closes with
	/// CANCEL.
	/// </summary>
	public void OnPurchaseDialogClosed()
	{
		this.mGemDisplayNum = this.mGame.mPlayer.Dollar;
		if (this.mGemNumLabel != null)
		{
			this.mGemNumLabel.text = string.Empty + this.mGemDisplayNum;
		}
		if (this.mLabel != null)
		{
			if (this.mItemData.GemAmount > this.mGame.mPlayer.Dollar)
			{
				this.mLabel.color = new Color(1f, 0.1f, 0.1f);
			}
			else
			{
				DialogBase.SetDialogLabelEffect2(this.mLabel);
			}
		}
		if (!this.IsInvisibleCalled)
		{
			this.mState.Change(STATE.MAIN);
		}
		else
		{
			this.mSelectItem = BuyBoosterDialog.SELECT_ITEM.CANCEL;
			this.Close();
		}
	}

	/// <summary>
	/// Cancel is accepted only in MAIN or while the first maintenance check is pending, so it
	/// cannot interrupt a running auth, buy or grant step.
	/// </summary>
	public void OnCancelPushed(GameObject go)
	{
		if (this.GetBusy())
		{
			return;
		}

		if (this.mState.GetStatus() != STATE.MAIN && this.mState.GetStatus() != STATE.MAINTENANCE_CHECK_WAIT)
		{
			return;
		}

		this.mGame.PlaySe("SE_NEGATIVE", -1, 1f, 0f);
		this.mSelectItem = BuyBoosterDialog.SELECT_ITEM.CANCEL;
		this.Close();
	}

	/// <summary>
	/// Receives the item and outcome from OnCloseFinished.
	/// </summary>
	public void SetClosedCallback(BuyBoosterDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}

	public void SetAuthErrorClosedCallback(ConnectAuthParam.OnUserTransferedHandler callback)
	{
		this.mAuthErrorCallback = callback;
	}

	/// <summary>
	/// Adds the sale badge at (180, 108) on a_root with a shine effect. The sprite comes from the
	/// segment's SaleBannerID: ID 2 picks the third name in mSaleBannerList, while an ID of 4 or
	/// more keeps the first name.
	/// </summary>
	private void CreateSaleBanner(GameObject a_root)
	{
		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		string spriteName = this.mSaleBannerList[0];
		if ((this.mItemData != null) && (this.mGame.mSegmentProfile != null))
		{
			ShopLimitedTime limitItem = this.mGame.mSegmentProfile.GetShopLimitedTime(this.mItemData.Index);
			if ((limitItem != null) && (limitItem.SaleBannerID < mSaleBannerList.Length))
			{
				spriteName = this.mSaleBannerList[limitItem.SaleBannerID];
			}
		}
		UISprite saleBanner = Util.CreateSprite("Banner", a_root, image);
		Util.SetSpriteInfo(saleBanner, spriteName, this.mBaseDepth + 5, new UnityEngine.Vector3(180f, 108f, 0f), UnityEngine.Vector3.one, false, UIWidget.Pivot.Center);
		this.mUISsAnime = Util.CreateGameObject("SHINE", saleBanner.gameObject).AddComponent<UISsSprite>();
		this.mUISsAnime.Animation = ResourceManager.LoadSsAnimation("EFFECT_SHINE_ON_LABEL").SsAnime;
		this.mUISsAnime.depth = this.mBaseDepth + 10;
		this.mUISsAnime.Play();
	}

	/// <summary>
	/// Shows a gray placeholder with a loading animation, waits until the banner request has filled
	/// mLinkBanner, and looks up the entry whose param equals this item's Index. If that entry
	/// carries a texture, it is shown at its own size and the placeholders are removed. The outer
	/// loop body runs once, and SubLocalPositionY(5f) is applied to the slot either way.
	/// </summary>
	private IEnumerator Routine_OnAttachBanner(GameObject go, int param)
	{
		// A destroyed slot object ends the routine at once.
		if (!go)
		{
			yield break;
		}
		UISprite bg = Util.CreateSprite("BackGround", go, ResourceManager.LoadImage("HUD").Image);
		Util.SetSpriteInfo(bg, "bg00w", mBaseDepth + 3, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		Util.SetSpriteSize(bg, 484, 180);
		bg.color = Color.gray;
		UISsSprite loading = Util.CreateUISsSprite("LoadingAnime", go, "ADV_FIGURE_LOADING", Vector3.zero, Vector3.one, mBaseDepth + 4);
		while (true)
		{
			while (this.mLinkBanner == null)
			{
				yield return null;
			}
			LinkBannerInfo info = this.mLinkBanner.FirstOrDefault((LinkBannerInfo n) => n.param == param);
			while (info == null)
			{
				yield return null;
			}
			if (info.banner != null)
			{
				UITexture texture = go.AddComponent<UITexture>();
				texture.depth = mBaseDepth + 4;
				texture.mainTexture = info.banner;
				texture.SetDimensions(info.banner.width, info.banner.height);
				if (loading)
				{
					GameMain.SafeDestroy(loading.gameObject);
				}
				if (bg)
				{
					GameMain.SafeDestroy(bg.gameObject);
				}
				loading = null;
				bg = null;
			}
			go.transform.SubLocalPositionY(5f);
			break;
		}
		yield break;
	}
}
