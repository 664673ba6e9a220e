/*
 * Runs an in-app purchase dialog as a state machine that Update advances once per frame. The flow
 * goes through authentication, a billing check, a product query, birthday lookup or entry,
 * recovery of unfinished purchases, tier selection, a server charge check, the store purchase,
 * consumption and a server gem grant. Store results arrive through PurchaseManager callbacks
 * registered in InitManager; they set isConnnection and isSucess, which the polling states read.
 * Server results come from static GameMain flags. Popups go through CreateErrorMessage, which
 * parks the machine in ERROR until the popup's callback picks the next state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public class PurchaseDialog : DialogBase
{
	public int resultflag;

	/// <summary>
	/// Set false by StartCheckTimeOut and set true by the OnTimeOut coroutine once its seconds have
	/// passed.
	/// </summary>
	public bool timeoutflag;

	/// <summary>
	/// True while a store request is outstanding. The store callbacks set it false, and
	/// GET_TIER_INFO, PURCHASE and CONSUME_PRODUCT wait for that before reading isSucess.
	/// </summary>
	public bool isConnnection;

	/// <summary>
	/// Outcome of the latest store callback. It is only meaningful once isConnnection has gone back
	/// to false.
	/// </summary>
	public bool isSucess;

	public bool isFailProducts;

	/// <summary>
	/// Purchase first sets this to -1, then to realtimeSinceStartup when it actually hands a
	/// product to the store.
	/// </summary>
	protected float PurchaseStartTime;

	/// <summary>
	/// Product IDs that CONSUME_PRODUCT passes to consumeProducts. OPSucceededEvent fills it from a
	/// new purchase; RESTORE_TRANSACTIONS_CHECK fills it with the first unconsumed store purchase.
	/// </summary>
	protected string[] successItemID;

	protected ConfirmDialog mConfirmDialog;

	/// <summary>
	/// Purchase and the store failure callbacks set FAIL or CANCEL. PURCHASE checks only for
	/// CANCEL; any other value takes the failure path.
	/// </summary>
	public PurchaseDialog.FAILKIND failKind;

	/// <summary>
	/// Passed through to GameMain.MakePurchaseInfoAndroid when a consume succeeds.
	/// </summary>
	public int itemKind;

	protected string mMessage;

	/// <summary>
	/// waittime and duration form the timer used by SetTickWait and CheckTickWait.
	/// </summary>
	protected float waittime;

	protected float duration;

	protected float lastTime;

	/// <summary>
	/// Set after a failed purchase. GET_TIER_INFO then goes to RESTORE_TRANSACTIONS_CHECK after its
	/// re-query instead of building the tier list a second time.
	/// </summary>
	protected bool purchaseFailed;

	/// <summary>
	/// Six strings, the same count as the FAILKIND values.
	/// </summary>
	public readonly string[] failTextTbl = new string[]
	{
		"Purchase fail",
		"Purchase fail",
		"Purchase cancel",
		"Cant Purchase Max SD",
		"Cant Purchase in continuity",
		"ParentalControl"
	};

	/// <summary>
	/// Starts in INIT, so the first Update that is not busy begins the authentication step.
	/// </summary>
	private StatusManager<PurchaseDialog.STATE> mState = new StatusManager<PurchaseDialog.STATE>(PurchaseDialog.STATE.INIT);

	/// <summary>
	/// Null until CreateList runs; the centering block in Update checks for that.
	/// </summary>
	protected SMVerticalList mTierSelectList;

	/// <summary>
	/// Purchases that the latest inventory query reported as not yet consumed. Recovery consumes
	/// index 0, and CONSUME_PRODUCT removes index 0 after each successful consume.
	/// </summary>
	protected List<Prime31.GooglePurchase> mNotConsumedGPList = new List<Prime31.GooglePurchase>();

	/// <summary>
	/// SKU info keyed by productId and rebuilt on every inventory query. CreateList only shows
	/// items found here, and Purchase looks up the selected item here.
	/// </summary>
	protected Dictionary<string, Prime31.GoogleSkuInfo> mGoogleSkuInfoDict = new Dictionary<string, Prime31.GoogleSkuInfo>();

	private List<SMVerticalListItem> mTierList = new List<SMVerticalListItem>();

	private static SMVerticalListInfo TierListInfo = new SMVerticalListInfo(1, 510f, 420f, 1, 510f, 420f, 1, 126, 0);

	/// <summary>
	/// Same layout as TierListInfo, except the two 420 values are 400.
	/// </summary>
	private static SMVerticalListInfo TierListInfoEn = new SMVerticalListInfo(1, 510f, 400f, 1, 510f, 400f, 1, 126, 0);

	protected bool mPurchasePossible;

	/// <summary>
	/// Holds the value from AgeConfirmationDialog until SET_BIRTHDAY sends it to the server.
	/// </summary>
	protected string mBirthday;

	/// <summary>
	/// The row at mCenterIndex, captured by OnCreateItem_Tier; the list is scrolled to this row.
	/// </summary>
	protected GameObject mCenterGameobject;

	protected int mCenterIndex;

	/// <summary>
	/// Counts centering frames. Values 0 and 1 center the list, 2 turns centering off, and 3 or
	/// more means centering is finished.
	/// </summary>
	protected int mCenterScrollCount;

	/// <summary>
	/// Filled by BuildResource; each row's currency icon is drawn from this atlas.
	/// </summary>
	protected JALTAROImage mAtlasMailBox;

	/// <summary>
	/// Run by OnCloseFinished just before the dialog object is destroyed. AUTHERROR_WAIT clears it
	/// first, so on that path only mAuthErrorCallback runs.
	/// </summary>
	protected PurchaseDialog.OnDialogClosed mCallback;

	protected ConnectAuthParam.OnUserTransferedHandler mAuthErrorCallback;

	protected EULADialog mEULADialog;

	/// <summary>
	/// Set by OnBuyPushed and cleared in INIT. PURCHASE_CHECK and Purchase read it.
	/// </summary>
	public PItem selectPItem;

	/// <summary>
	/// Built by OCPSucceededEvent when a consume succeeds; ADD_GEM and UPDATE_GEM read it
	/// afterward.
	/// </summary>
	protected GameMain.PurchaseInfo purchaseInfo;

	public bool purchasing;

	public bool purchased;

	/// <summary>
	/// CleanupManager nulls every PurchaseManager handler and resets restoreMode before InitManager
	/// points the handlers at this instance.
	/// </summary>
	public override void Start()
	{
		base.Start();
		this.CleanupManager();
		this.InitManager();
	}

	public void Init(string message)
	{
		this.mMessage = message;
	}

	/// <summary>
	/// Yields each frame until the MAIL_BOX image finishes loading. The icons that
	/// OnCreateItem_Tier draws need mAtlasMailBox.
	/// </summary>
	public override IEnumerator BuildResource()
	{
		ResImage image = ResourceManager.LoadImageAsync("MAIL_BOX", false);
		while (image == null || image.LoadState != ResourceInstance.LOADSTATE.DONE)
		{
			yield return null;
		}
		this.mAtlasMailBox = image.Image;
		yield break;
	}

	/// <summary>
	/// Builds the frame, the title, a rules button that calls OnPushedDisplay, and the cancel
	/// button. The rules button's sprite and collider are both sized 280 by 48, so the area that
	/// accepts clicks matches what is drawn.
	/// </summary>
	public override void BuildDialog()
	{
		JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
		UIFont atlasFont = GameMain.LoadFont();
		string text = Localization.Get("Purchase_Title");
		base.InitDialogFrame(DialogBase.DIALOG_SIZE.LARGE, null, null, 0, 0);
		base.InitDialogTitle(text, null, null, 0, 0);
		UIButton rulesButton = Util.CreateJellyImageButton("Display", base.gameObject, image, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(rulesButton, "instruction_panel7", "instruction_panel7", "instruction_panel7", this.mBaseDepth + 5, Vector3.zero, Vector3.one);
		Util.AddImageButtonMessage(rulesButton, this, "OnPushedDisplay", UIButtonMessage.Trigger.OnClick);
		rulesButton.transform.localPosition = new Vector3(0f, -238f);
		UISprite buttonSprite = rulesButton.GetComponent<UISprite>();
		if (buttonSprite != null)
		{
			buttonSprite.SetDimensions(280, 48);
			buttonSprite.type = UIBasicSprite.Type.Sliced;
		}
		BoxCollider buttonCollider = rulesButton.GetComponent<BoxCollider>();
		if (buttonCollider != null)
		{
			buttonCollider.center = new Vector3(0f, 0f, 0f);
			buttonCollider.size = new Vector3(280f, 48f, 1f);
		}
		UILabel rulesLabel = Util.CreateLabel("Label", rulesButton.gameObject, atlasFont);
		text = Util.MakeLText("Rules_Title01", new object[0]);
		// The label sits one depth above the button sprite so it draws on top.
		Util.SetLabelInfo(rulesLabel, text, this.mBaseDepth + 6, new Vector3(0f, -1f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
		rulesLabel.color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
		base.CreateCancelButton("OnCancelPushed");
	}

	public override void OnOpenFinished()
	{
	}

	/// <summary>
	/// The callback runs before Destroy, while this object and its fields still exist.
	/// </summary>
	public override void OnCloseFinished()
	{
		if (this.mCallback != null)
		{
			this.mCallback();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Goes through the cancel path, so the back key has an effect only in TIER_SELECT.
	/// </summary>
	public override void OnBackKeyPress()
	{
		this.OnCancelPushed(null);
	}

	/// <summary>
	/// Ignored outside TIER_SELECT and while the dialog is busy, so the dialog cannot be closed
	/// partway through a network or store step.
	/// </summary>
	public void OnCancelPushed(GameObject go)
	{
		if (this.mState.GetStatus() != PurchaseDialog.STATE.TIER_SELECT)
		{
			return;
		}
		if (!this.GetBusy())
		{
			this.mGame.PlaySe("SE_NEGATIVE", -1, 1f, 0f);
			this.Close();
		}
	}

	public void SetClosedCallback(PurchaseDialog.OnDialogClosed callback)
	{
		this.mCallback = callback;
	}

	public void SetAuthErrorClosedCallback(ConnectAuthParam.OnUserTransferedHandler callback)
	{
		this.mAuthErrorCallback = callback;
	}

	/// <summary>
	/// OnCreateItem_Tier names each buy button "BuyButton@" plus the item ID. Splitting on '@'
	/// gives that ID at index 1; for example "BuyButton@X" gives "X".
	/// </summary>
	public void OnBuyPushed(GameObject go)
	{
		if (this.mState.GetStatus() != PurchaseDialog.STATE.TIER_SELECT)
		{
			return;
		}
		string[] nameParts = go.name.Split(new char[]
		{
			'@'
		});
		PItem item = PurchaseManager.instance.GetItem(nameParts[1]);
		this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
		this.selectPItem = item;
		this.purchasing = true;
		// PURCHASE_CHECK begins the sale and charge checks on the next Update that is not busy.
		this.mState.Change(PurchaseDialog.STATE.PURCHASE_CHECK);
	}

	/// <summary>
	/// Looks up the store SKU for the selected item and, if an entry is there, starts the store
	/// purchase with a developer payload and marks a request as outstanding. The result arrives
	/// later through OPSucceededEvent or OPFailedEvent, which PURCHASE polls.
	/// </summary>
	protected void Purchase()
	{
		this.PurchaseStartTime = -1f;
		Prime31.GoogleSkuInfo googleSkuInfo = this.mGoogleSkuInfoDict[this.selectPItem.itemID];
		if (googleSkuInfo != null)
		{
			this.PurchaseStartTime = Time.realtimeSinceStartup;
			string payload = GameMain.MakeDeveloperPayload();
			Prime31.GoogleIAB.purchaseProduct(this.selectPItem.itemID, payload);
			this.isConnnection = true;
			this.isSucess = false;
			Server.ManualConnecting = true;
			return;
		}
		this.failKind = PurchaseDialog.FAILKIND.FAIL;
	}

	/// <summary>
	/// Runs only DialogBase.Update, without the state machine that this class adds in Update.
	/// </summary>
	protected void DialogBaseUpdate()
	{
		base.Update();
	}

	public override void Update()
	{
		base.Update();
		// While the dialog is busy, only the state manager is updated; no state logic or centering
		// runs.
		if (this.GetBusy())
		{
			this.mState.Update();
			return;
		}
		switch (this.mState.GetStatus())
		{
		case PurchaseDialog.STATE.INIT:
			this.selectPItem = null;
			this.purchasing = false;
			this.mState.Change(PurchaseDialog.STATE.AUTH_CHECK);
			break;
		case PurchaseDialog.STATE.AUTH_CHECK:
			// The auth time is recorded before the request is sent. The result is read from the
			// GameMain flags in AUTH_CHECK_WAIT.
			this.mGame.mPlayer.Data.LastGetAuthTime = DateTimeUtil.UnitLocalTimeEpoch;
			this.mGame.Network_UserAuth();
			this.mState.Change(PurchaseDialog.STATE.AUTH_CHECK_WAIT);
			break;
		case PurchaseDialog.STATE.AUTH_CHECK_WAIT:
			// Waits until the auth request finishes. Success without a transfer continues, a
			// transfer leads to AUTHERROR_WAIT, maintenance mode opens the retry dialog, and any
			// other error closes the dialog after a popup.
			if (GameMain.mUserAuthCheckDone)
			{
				if (GameMain.mUserAuthSucceed)
				{
					if (!GameMain.mUserAuthTransfered)
					{
						this.mState.Change(PurchaseDialog.STATE.IS_PURCHASE_POSSIBLE);
					}
					else
					{
						this.mState.Change(PurchaseDialog.STATE.AUTHERROR_WAIT);
					}
				}
				else
				{
					Server.ErrorCode authErrorCode = GameMain.mUserAuthErrorCode;
					if (authErrorCode != Server.ErrorCode.MAINTENANCE_MODE)
					{
						this.CreateErrorMessage(Localization.Get("Purchase_NetworkErrorTitle"), Localization.Get("Purchase_NetworkErrorDesc"), PurchaseDialog.STATE.CLOSE);
					}
					else
					{
						// The state passed here comes back through OnConnectErrorAuthRetry, so a
						// retry re-runs authentication.
						this.mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.MAINTENANCE_CLOSE, (int)PurchaseDialog.STATE.AUTH_CHECK, new GameMain.OnConnectRetry(this.OnConnectErrorAuthRetry), new GameMain.OnConnectAbandon(this.OnConnectErrorAuthAbandon));
						// WAIT has no case below, so the machine idles until the retry or abandon
						// callback acts.
						this.mState.Change(PurchaseDialog.STATE.WAIT);
					}
				}
			}
			break;
		case PurchaseDialog.STATE.IS_PURCHASE_POSSIBLE:
			// If payments are not possible, a popup is shown and the dialog then closes.
			this.mPurchasePossible = PurchaseManager.instance.CanMakePayments();
			if (this.mPurchasePossible)
			{
				this.mState.Change(PurchaseDialog.STATE.GET_TIER_INFO);
			}
			else
			{
				this.CreateErrorMessage(Localization.Get("Purchase fail title"), Localization.Get("ParentalControl"), PurchaseDialog.STATE.CLOSE);
			}
			break;
		case PurchaseDialog.STATE.GET_TIER_INFO:
			// IsChanged is true on the first pass after entering a state, so the request is sent
			// only once. Later passes wait for an inventory callback to clear isConnnection.
			if (this.mState.IsChanged())
			{
				PurchaseManager.instance.RequestProductData();
				this.mGame.StartConnecting();
				this.isSucess = false;
				this.isConnnection = true;
			}
			else if (!this.isConnnection)
			{
				this.mGame.FinishConnecting();
				if (this.isSucess)
				{
					// After a failed purchase the list already exists, so it goes straight to
					// recovery with the fresh inventory and clears the flag.
					if (this.purchaseFailed)
					{
						this.mState.Change(PurchaseDialog.STATE.RESTORE_TRANSACTIONS_CHECK);
						this.purchaseFailed = false;
						break;
					}
					this.CreateList();
					this.mState.Change(PurchaseDialog.STATE.GET_BIRTHDAY);
				}
				else
				{
					this.CreateErrorMessage(Localization.Get("Purchase_NetworkErrorTitle"), Localization.Get("Purchase fail products"), PurchaseDialog.STATE.CLOSE);
				}
			}
			break;
		case PurchaseDialog.STATE.GET_BIRTHDAY:
			if (this.mState.IsChanged())
			{
				this.mGame.Network_GetBirthday();
				this.mGame.StartConnecting();
			}
			else if (GameMain.mGetBirthdayCheckDone)
			{
				this.mGame.FinishConnecting();
				if (GameMain.mGetBirthdaySucceed)
				{
					// An empty or null birthday from the server sends the user to enter one;
					// otherwise the flow moves on to recovery.
					if (string.IsNullOrEmpty(GameMain.mGetBirthdayValue))
					{
						this.mState.Change(PurchaseDialog.STATE.INPUT_BIRTHDAY);
					}
					else
					{
						this.mState.Change(PurchaseDialog.STATE.RESTORE_TRANSACTIONS_CHECK);
					}
				}
				else
				{
					this.CreateErrorMessage(Localization.Get("Purchase_NetworkErrorTitle"), Localization.Get("Purchase_NetworkErrorDesc"), PurchaseDialog.STATE.CLOSE);
				}
			}
			break;
		case PurchaseDialog.STATE.INPUT_BIRTHDAY:
			if (this.mState.IsChanged())
			{
				// The age dialog is placed under this dialog's parent. The state stays in
				// INPUT_BIRTHDAY until the age dialog's callback changes it.
				GameObject obj = Util.CreateGameObject("InputBirthdayDialog", base.transform.parent.gameObject);
				AgeConfirmationDialog ageconfirmationDialog = obj.AddComponent<AgeConfirmationDialog>();
				ageconfirmationDialog.SetClosedCallback(delegate(string birthday)
				{
					this.mBirthday = birthday;
					this.mState.Change(PurchaseDialog.STATE.SET_BIRTHDAY);
				});
			}
			break;
		case PurchaseDialog.STATE.SET_BIRTHDAY:
			if (this.mState.IsChanged())
			{
				this.mGame.Network_SetBirthday(this.mBirthday);
				this.mGame.StartConnecting();
			}
			else if (GameMain.mSetBirthdayCheckDone)
			{
				this.mGame.FinishConnecting();
				if (GameMain.mSetBirthdaySucceed)
				{
					this.mState.Change(PurchaseDialog.STATE.RESTORE_TRANSACTIONS_CHECK);
				}
				else
				{
					this.CreateErrorMessage(Localization.Get("Purchase_NetworkErrorTitle"), Localization.Get("Purchase_SetBirthdayFailedDesc"), PurchaseDialog.STATE.CLOSE);
				}
			}
			break;
		case PurchaseDialog.STATE.RESTORE_TRANSACTIONS_CHECK:
			// Handles a logged purchase first. A purchaseState of 100 whose product the store
			// still lists as unconsumed has its log completed and saved, and lastOnePLog is set to
			// null. Any other logged entry is marked COMPLETED or left as it is, and a popup leads
			// to RESTORE_TRANSACTIONS, which resends the logged receipt.
			if (PurchaseManager.LogData.HasPLog())
			{
				PurchaseLog.PLog lastOnePLog = PurchaseManager.LogData.GetLastOnePLog();
				if (lastOnePLog.purchaseState == 100)
				{
					for (int i = 0; i < this.mNotConsumedGPList.Count; i++)
					{
						if (this.mNotConsumedGPList[i].productId == lastOnePLog.itemID)
						{
							PurchaseManager.LogData.PurchaseComplete();
							PurchaseManager.SavePurchaseData();
							lastOnePLog = null;
							break;
						}
					}
					if (lastOnePLog != null)
					{
						PurchaseManager.LogData.SetLastOnePLogStatus(PurchaseLog.PLog.State.COMPLETED);
						this.CreateErrorMessage(Localization.Get("Purchase_RecoverTitle"), Localization.Get("Purchase_RecoverDesc"), PurchaseDialog.STATE.RESTORE_TRANSACTIONS);
					}
				}
				else
				{
					this.CreateErrorMessage(Localization.Get("Purchase_RecoverTitle"), Localization.Get("Purchase_RecoverDesc"), PurchaseDialog.STATE.RESTORE_TRANSACTIONS);
				}
			}
			// HasPLog is checked a second time so this branch sees the log after PurchaseComplete
			// may have changed it. It then handles unconsumed store purchases.
			if (!PurchaseManager.LogData.HasPLog())
			{
				if (this.mNotConsumedGPList.Count > 0)
				{
					// Only the first unconsumed purchase is handled per pass. After its consume
					// and grant, UPDATE_GEM returns here. With two unconsumed purchases, the loop
					// runs twice before the flow reaches TIER_SELECT.
					this.successItemID = new string[1];
					this.successItemID[0] = this.mNotConsumedGPList[0].productId;
					PItem item = PurchaseManager.instance.GetItem(this.mNotConsumedGPList[0].productId);
					if (item != null)
					{
						// The store's signature is copied onto the PItem before consumption.
						item.signature = this.mNotConsumedGPList[0].signature;
						this.CreateErrorMessage(Localization.Get("Purchase_RecoverTitle"), Localization.Get("Purchase_RecoverDesc"), PurchaseDialog.STATE.CONSUME_PRODUCT);
					}
					else
					{
						// A product that PurchaseManager does not know stays in the list, and the
						// flow goes straight to tier selection.
						this.mState.Change(PurchaseDialog.STATE.TIER_SELECT);
					}
				}
				else
				{
					this.mState.Change(PurchaseDialog.STATE.TIER_SELECT);
				}
			}
			break;
		case PurchaseDialog.STATE.RESTORE_TRANSACTIONS:
			if (this.mState.IsChanged())
			{
				PurchaseLog.PLog lastOnePLog = PurchaseManager.LogData.GetLastOnePLog();
				// Sends the logged item index, receipt and signature, tagged as a transaction
				// recovery.
				GameMain.mBuyGemPlace = ServerIAP.BuyGemPlace.TRANSACTION;
				this.mGame.Network_BuyGem(PurchaseManager.instance.GetItemIdx(lastOnePLog.itemID), lastOnePLog.receipt, lastOnePLog.signature);
				this.mGame.StartConnecting();
			}
			else if (GameMain.mBuyGemCheckDone)
			{
				this.mGame.FinishConnecting();
				// On success the log is completed and the flow returns to the check, so further
				// pending entries are handled. On failure the popup re-enters this state, and the
				// same receipt is sent again.
				if (GameMain.mBuyGemSucceed)
				{
					PurchaseManager.LogData.PurchaseComplete();
					PurchaseManager.SavePurchaseData();
					this.CreateErrorMessage(Localization.Get("Purchase_RecoverTitle"), Localization.Get("Purchase_RecoverSuccess"), PurchaseDialog.STATE.RESTORE_TRANSACTIONS_CHECK);
				}
				else
				{
					this.CreateErrorMessage(Localization.Get("Purchase_RecoverTitle"), Localization.Get("Purchase_RecoverFail"), PurchaseDialog.STATE.RESTORE_TRANSACTIONS);
				}
			}
			break;
		case PurchaseDialog.STATE.TIER_SELECT:
			// TIER_SELECT only waits; OnBuyPushed, OnPushedDisplay and OnCancelPushed move the
			// state from here.
			if (this.mState.IsChanged())
			{
			}
			break;
		case PurchaseDialog.STATE.PURCHASE_CHECK:
			if (this.mState.IsChanged())
			{
				// The item needs a sale entry, and that entry must be in its time window, before
				// the server charge check is sent.
				CampaignSaleEntry iAPSale = this.mGame.SegmentProfile.GetIAPSale(this.selectPItem.ItemID);
				if (iAPSale == null)
				{
					this.CreateErrorMessage(Localization.Get("Purchase fail title"), Localization.Get("Purchase fail"), PurchaseDialog.STATE.TIER_SELECT);
					break;
				}
				if (!iAPSale.InTime())
				{
					this.CreateErrorMessage(Localization.Get("Purchase fail title"), Localization.Get("Purchase fail time"), PurchaseDialog.STATE.TIER_SELECT);
					break;
				}
				this.mGame.Network_ChargeCheck(this.selectPItem.ItemNo);
				this.mGame.StartConnecting();
			}
			else if (GameMain.mChargeCheckCheckDone)
			{
				this.mGame.FinishConnecting();
				if (GameMain.mChargeCheckSucceed)
				{
					if (GameMain.mChargeCheckResult)
					{
						// An allowed charge with age type 1 or 2 first shows a parental
						// confirmation. Choosing YES goes to PURCHASE; any other choice returns to
						// the list.
						if (GameMain.mChargeCheckAgeType == 1 || GameMain.mChargeCheckAgeType == 2)
						{
							string parentConfirmDesc = Localization.Get("Purchase_ParentConfirmDesc") + "\n[FF0000]" + Localization.Get("AgeConfimation_Desc03") + "[-]";
							GameObject obj = Util.CreateGameObject("ConfirmDialog", base.transform.parent.gameObject);
							ConfirmDialog confirmDialog = obj.AddComponent<ConfirmDialog>();
							confirmDialog.Init(Localization.Get("Purchase_ParentConfirmTitle"), parentConfirmDesc, ConfirmDialog.CONFIRM_DIALOG_STYLE.IMAGE_CHOICE, DialogBase.DIALOG_SIZE.MEDIUM, "LC_button_purchase", "LC_button_disagree", true);
							confirmDialog.SetClosedCallback(delegate(ConfirmDialog.SELECT_ITEM i)
							{
								if (i == ConfirmDialog.SELECT_ITEM.YES)
								{
									this.mState.Change(PurchaseDialog.STATE.PURCHASE);
								}
								else
								{
									this.mState.Change(PurchaseDialog.STATE.TIER_SELECT);
								}
							});
							// ERROR has no case, so nothing happens until the confirmation
							// callback changes the state.
							this.mState.Change(PurchaseDialog.STATE.ERROR);
						}
						else
						{
							this.mState.Change(PurchaseDialog.STATE.PURCHASE);
						}
					}
					else if (!GameMain.mChargeCheckLimitResult)
					{
						this.CreateErrorMessage(Localization.Get("Purchase_ChargeCheckFailed"), Localization.Get("Cant Purchase Max SD"), PurchaseDialog.STATE.TIER_SELECT);
					}
					else if (!GameMain.mChargeCheckAgeResult)
					{
						if (GameMain.mChargeCheckAgeType == 1)
						{
							this.CreateErrorMessage(Localization.Get("Purchase_ChargeCheckFailed"), Localization.Get("Purchase_ChargeCheckFailed_AGE1"), PurchaseDialog.STATE.TIER_SELECT);
						}
						else if (GameMain.mChargeCheckAgeType == 2)
						{
							this.CreateErrorMessage(Localization.Get("Purchase_ChargeCheckFailed"), Localization.Get("Purchase_ChargeCheckFailed_AGE2"), PurchaseDialog.STATE.TIER_SELECT);
						}
						else
						{
							this.CreateErrorMessage(Localization.Get("Purchase_ChargeCheckFailed"), Localization.Get("Purchase_ChargeCheckFailed_AGE3"), PurchaseDialog.STATE.TIER_SELECT);
						}
					}
				}
				else
				{
					this.CreateErrorMessage(Localization.Get("Purchase_NetworkErrorTitle"), Localization.Get("Purchase_NetworkErrorDesc"), PurchaseDialog.STATE.TIER_SELECT);
				}
			}
			break;
		case PurchaseDialog.STATE.PURCHASE:
			if (this.mState.IsChanged())
			{
				this.Purchase();
			}
			else if (!this.isConnnection)
			{
				// Success moves on to consuming the product. A cancel returns to the list. Any
				// other failure sets purchaseFailed and re-queries the inventory through
				// GET_TIER_INFO, which then runs the recovery check.
				if (this.isSucess)
				{
					this.mState.Change(PurchaseDialog.STATE.CONSUME_PRODUCT);
				}
				else if (this.failKind == PurchaseDialog.FAILKIND.CANCEL)
				{
					this.CreateErrorMessage(Localization.Get("Purchase fail title"), Localization.Get("Purchase cancel"), PurchaseDialog.STATE.TIER_SELECT);
				}
				else
				{
					this.purchaseFailed = true;
					this.CreateErrorMessage(Localization.Get("Purchase fail title"), Localization.Get("Purchase fail"), PurchaseDialog.STATE.GET_TIER_INFO);
				}
			}
			break;
		case PurchaseDialog.STATE.CONSUME_PRODUCT:
			if (this.mState.IsChanged())
			{
				// Consumes whatever successItemID holds: either the IDs from OPSucceededEvent or
				// the single recovered productId.
				Prime31.GoogleIAB.consumeProducts(this.successItemID);
				this.isConnnection = true;
				this.isSucess = false;
			}
			else if (!this.isConnnection)
			{
				if (this.isSucess)
				{
					// The Count check prevents RemoveAt(0) on an empty list when the consumed item
					// came from a new purchase rather than the recovery list.
					if (this.mNotConsumedGPList.Count > 0)
					{
						this.mNotConsumedGPList.RemoveAt(0);
					}
					this.mState.Change(PurchaseDialog.STATE.ADD_GEM);
				}
				else
				{
					this.CreateErrorMessage(Localization.Get("Purchase fail title"), Localization.Get("Purchase fail"), PurchaseDialog.STATE.TIER_SELECT);
				}
			}
			break;
		case PurchaseDialog.STATE.ADD_GEM:
			if (this.mState.IsChanged())
			{
				// Asks the server to grant the gems for purchaseInfo. Purchase history, the
				// purchased flag and behavior stats are saved locally in the same step. Each entry
				// into this state, including a retry, runs this block again.
				this.mGame.Network_BuyGem(this.purchaseInfo.IAPNo, this.purchaseInfo.ReceiptDataString, this.purchaseInfo.ReceiptSignature);
				this.mGame.StartConnecting();
				if (this.purchaseInfo != null)
				{
					this.mGame.mOptions.AddPurchaseHistory(DateTime.Now, (float)this.purchaseInfo.TierData.Cost, this.purchaseInfo.TierData.CurrencyCode);
					this.mGame.SaveOptions();
					this.mGame.mServerCramVariableData.mPurchased = true;
					this.mGame.SaveServerCramVariableData();
					UserBehavior.Instance.AddPurchase((short)this.purchaseInfo.IAPNo, -1, -1);
					UserBehavior.Save();
				}
			}
			else if (GameMain.mBuyGemCheckDone)
			{
				this.mGame.FinishConnecting();
				if (GameMain.mBuyGemSucceed)
				{
					this.mState.Change(PurchaseDialog.STATE.PURCHASE_END);
				}
				else
				{
					// The retry popup's callback re-enters ADD_GEM, so the grant is sent again
					// until the server accepts it.
					this.CreateErrorMessage(Localization.Get("Purchase_NetworkErrorTitle"), Localization.Get("Purchase_NetworkErrorDesc"), delegate(ConfirmDialog.SELECT_ITEM i)
					{
						this.mState.Change(PurchaseDialog.STATE.ADD_GEM);
					});
				}
			}
			break;
		case PurchaseDialog.STATE.PURCHASE_END:
			this.mState.Change(PurchaseDialog.STATE.UPDATE_GEM);
			break;
		case PurchaseDialog.STATE.UPDATE_GEM:
			if (this.mState.IsChanged())
			{
				// The success popup leads back to RESTORE_TRANSACTIONS_CHECK, so any remaining
				// unconsumed purchases are handled before the list is shown again.
				this.CreateErrorMessage(Localization.Get("Purchase success title"), Localization.Get("Purchase success"), PurchaseDialog.STATE.RESTORE_TRANSACTIONS_CHECK);
				PurchaseManager.LogData.PurchaseComplete();
				PurchaseManager.SavePurchaseData();
				ITierData tierData = null;
				if (this.purchaseInfo != null)
				{
					tierData = this.purchaseInfo.TierData;
				}
				if (tierData == null)
				{
					// Returns from Update early, so the centering block and mState.Update are
					// skipped for this frame.
					return;
				}
				string currencyCode = tierData.CurrencyCode;
				int itemNo = tierData.ItemNo;
				string itemID = tierData.ItemID;
				double cost = tierData.Cost;
				// Each payment is reported as one unit priced at the full tier cost.
				int quantity = 1;
				double price = cost;
				SingletonMonoBehaviour<Marketing>.Instance.PartytrackSendPayment(itemID, quantity, currencyCode, price);
				SingletonMonoBehaviour<Marketing>.Instance.AdjustSendPayment(itemNo, currencyCode, price);
			}
			break;
		case PurchaseDialog.STATE.CLOSE:
			this.Close();
			break;
		case PurchaseDialog.STATE.AUTHERROR_WAIT:
			// The close callback is cleared so that only the auth error callback runs. The state
			// then parks in WAIT so this case does not run again.
			this.SetClosedCallback(null);
			if (this.mAuthErrorCallback != null)
			{
				this.mAuthErrorCallback();
			}
			this.Close();
			this.mState.Change(PurchaseDialog.STATE.WAIT);
			break;
		}
		// Centering runs on two frames, if the list has a row at mCenterIndex, with the center
		// item shifted up 25 units during each CenterOn call and put back right after. On the
		// third frame centering is turned off, and the counter then stays above 2, so none of this
		// runs again.
		if (this.mTierSelectList != null && this.mTierSelectList.IsContentsCreated && this.mCenterGameobject != null && this.mCenterScrollCount < 2)
		{
			float centerShiftY = 25f;
			this.mCenterGameobject.transform.localPosition -= new Vector3(0f, -centerShiftY, 0f);
			this.mTierSelectList.CenterOn(this.mCenterGameobject);
			this.mCenterScrollCount++;
			this.mCenterGameobject.transform.localPosition -= new Vector3(0f, centerShiftY, 0f);
		}
		else if (this.mCenterScrollCount == 2)
		{
			this.mTierSelectList.CenterOffEnabled();
			this.mCenterScrollCount++;
		}
		this.mState.Update();
	}

	/// <summary>
	/// Shows an OK-only popup under this dialog's parent and parks the machine in ERROR. The
	/// captured nextState is applied when the popup closes.
	/// </summary>
	private void CreateErrorMessage(string title, string text, PurchaseDialog.STATE nextState)
	{
		GameObject obj = Util.CreateGameObject("ConfirmDialog", base.transform.parent.gameObject);
		ConfirmDialog confirmDialog = obj.AddComponent<ConfirmDialog>();
		confirmDialog.Init(title, text, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true, true);
		confirmDialog.SetClosedCallback(delegate(ConfirmDialog.SELECT_ITEM i)
		{
			this.mState.Change(nextState);
		});
		this.mState.Change(PurchaseDialog.STATE.ERROR);
	}

	/// <summary>
	/// Same as the other overload, except the caller supplies the close action; ADD_GEM uses it to
	/// retry.
	/// </summary>
	private void CreateErrorMessage(string title, string text, ConfirmDialog.OnDialogClosed onCloseFunc)
	{
		GameObject obj = Util.CreateGameObject("ConfirmDialog", base.transform.parent.gameObject);
		ConfirmDialog confirmDialog = obj.AddComponent<ConfirmDialog>();
		confirmDialog.Init(title, text, ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true, true);
		confirmDialog.SetClosedCallback(onCloseFunc);
		this.mState.Change(PurchaseDialog.STATE.ERROR);
	}

	/// <summary>
	/// OnCommonDialogClosed and OnErrorDialogClosed only clear mConfirmDialog.
	/// </summary>
	public void OnCommonDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		this.mConfirmDialog = null;
	}

	public void OnErrorDialogClosed(ConfirmDialog.SELECT_ITEM item)
	{
		this.mConfirmDialog = null;
	}

	/// <summary>
	/// Uses the default layout, a y offset of 10, and centering on index 2, the third row.
	/// </summary>
	protected virtual void CreateList()
	{
		this.CreateList(PurchaseDialog.TierListInfo, 0f, 10f, 2);
	}

	/// <summary>
	/// Builds one row per PurchaseManager item that has store SKU info and an enabled, in-time sale
	/// entry. Rows are sorted with CompareByShowId and then given to a new SMVerticalList. If no
	/// item qualifies, the list is created with no rows and no center row.
	/// </summary>
	protected void CreateList(SMVerticalListInfo aListInfo, float aPosX, float aPosY, int aCenterIndex)
	{
		this.mTierList.Clear();
		List<TierSelectListItem> saleItems = new List<TierSelectListItem>();
		for (int i = 0; i < PurchaseManager.instance.mPItems.Count; i++)
		{
			if (this.mGoogleSkuInfoDict.ContainsKey(PurchaseManager.instance.mPItems[i].itemID))
			{
				CampaignSaleEntry iAPSale = this.mGame.SegmentProfile.GetIAPSale(PurchaseManager.instance.mPItems[i].ItemID);
				if (iAPSale != null && iAPSale.IsEnable() && iAPSale.InTime())
				{
					TierSelectListItem tierSelectListItem = new TierSelectListItem();
					tierSelectListItem.enable = true;
					tierSelectListItem.googleSkuInfo = this.mGoogleSkuInfoDict[PurchaseManager.instance.mPItems[i].itemID];
					tierSelectListItem.pItem = PurchaseManager.instance.mPItems[i];
					// Price and title shown on the row come from the store's SKU info, not from
					// PItem.
					tierSelectListItem.price = tierSelectListItem.googleSkuInfo.price;
					tierSelectListItem.name = tierSelectListItem.googleSkuInfo.title;
					tierSelectListItem.amount = PurchaseManager.instance.mPItems[i].amount.ToString();
					tierSelectListItem.mCampaignSaleEntry = iAPSale;
					saleItems.Add(tierSelectListItem);
				}
			}
		}
		saleItems.Sort(new Comparison<TierSelectListItem>(TierSelectListItem.CompareByShowId));
		for (int j = 0; j < saleItems.Count; j++)
		{
			this.mTierList.Add(saleItems[j]);
		}
		this.mTierSelectList = SMVerticalList.Make(base.gameObject, this, aListInfo, this.mTierList, aPosX, aPosY, this.mBaseDepth + 1, true, UIScrollView.Movement.Vertical, false, false, UIWidget.Pivot.Top);
		this.mTierSelectList.OnCreateItem = new SMVerticalList.OnCreateItemDelegate(this.OnCreateItem_Tier);
		this.mTierSelectList.OnBeforeCreate = new System.Action(this.OnBeforeCreate_Tier);
		this.mTierSelectList.OnCreateFinish = new SMVerticalList.OnCreateFinishDelegate(this.OnCreateFinish_Tier);
		this.mCenterIndex = aCenterIndex;
	}

	/// <summary>
	/// Builds one row: background, currency icon, optional sale badge, price box, sale text, name,
	/// amount and buy button. The buy button's name carries the item ID that OnBuyPushed reads.
	/// </summary>
	private void OnCreateItem_Tier(GameObject itemGO, int index, SMVerticalListItem item, SMVerticalListItem lastItem)
	{
		ResImage image = ResourceManager.LoadImage("HUD");
		UIFont atlasFont = GameMain.LoadFont();
		float cellWidth = this.mTierSelectList.mList.cellWidth;
		float cellHeight = this.mTierSelectList.mList.cellHeight;
		TierSelectListItem tierSelectListItem = (TierSelectListItem)item;
		// Centering needs this object. With fewer rows than mCenterIndex + 1 it stays null and
		// Update skips centering.
		if (index == this.mCenterIndex)
		{
			this.mCenterGameobject = itemGO;
		}
		UISprite uisprite = Util.CreateSprite("Back", itemGO, image.Image);
		Util.SetSpriteInfo(uisprite, "instruction_panel2", this.mBaseDepth + 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		uisprite.type = UIBasicSprite.Type.Sliced;
		uisprite.width = (int)cellWidth;
		uisprite.height = (int)cellHeight;
		string iconKey = null;
		// An iconID of 7 or more falls outside IconList and uses "icon_currency" instead.
		if (tierSelectListItem.pItem.iconID < PurchaseDialog.IconList.Count)
		{
			iconKey = PurchaseDialog.IconList[tierSelectListItem.pItem.iconID];
		}
		if (string.IsNullOrEmpty(iconKey))
		{
			iconKey = "icon_currency";
		}
		uisprite = Util.CreateSprite("Gem", itemGO, this.mAtlasMailBox);
		Util.SetSpriteInfo(uisprite, iconKey, this.mBaseDepth + 2, new Vector3(-192f, 0f, 0f), new Vector3(1.1f, 1.1f, 1f), false, UIWidget.Pivot.Center);
		string saleBadgeSprite = string.Empty;
		int imageNo = tierSelectListItem.mCampaignSaleEntry.ImageNo;
		// ImageNo 1, 2 and 3 each choose a badge sprite; any other value leaves the string empty
		// and no badge is drawn.
		if (imageNo != 1)
		{
			if (imageNo != 2)
			{
				if (imageNo == 3)
				{
					saleBadgeSprite = "LC_sale_mini01";
				}
			}
			else
			{
				saleBadgeSprite = "LC_sale_mini00";
			}
		}
		else
		{
			saleBadgeSprite = "LC_instruction_accessory00";
		}
		if (!string.IsNullOrEmpty(saleBadgeSprite))
		{
			uisprite = Util.CreateSprite("GoodItem", itemGO, image.Image);
			Util.SetSpriteInfo(uisprite, saleBadgeSprite, this.mBaseDepth + 2, new Vector3(-89f, -3f, 0f), new Vector3(1.1f, 1.1f, 1f), false, UIWidget.Pivot.Center);
		}
		uisprite = Util.CreateSprite("CostBack", itemGO, image.Image);
		Util.SetSpriteInfo(uisprite, "buy_panel", this.mBaseDepth + 2, new Vector3(24f, -31f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		uisprite.type = UIBasicSprite.Type.Sliced;
		uisprite.width = 120;
		uisprite.height = 40;
		UILabel uilabel = Util.CreateLabel("Price", uisprite.gameObject, atlasFont);
		Util.SetLabelInfo(uilabel, tierSelectListItem.price, this.mBaseDepth + 4, new Vector3(50f, -1f, 0f), 22, 0, 0, UIWidget.Pivot.Right);
		uilabel.color = Def.DEFAULT_MESSAGE_COLOR;
		string saleText = tierSelectListItem.mCampaignSaleEntry.Text;
		uilabel = Util.CreateLabel("Gem_Gain", itemGO.gameObject, atlasFont);
		Util.SetLabelInfo(uilabel, saleText, this.mBaseDepth + 4, new Vector3(-32f, -2f, 0f), 20, 0, 0, UIWidget.Pivot.Left);
		uilabel.color = new Color32(242, 55, 117, byte.MaxValue);
		uilabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		uilabel.SetDimensions(160, 20);
		uisprite = Util.CreateSprite("Line", itemGO, image.Image);
		Util.SetSpriteInfo(uisprite, "line00", this.mBaseDepth + 2, new Vector3(50f, 12f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		uisprite.type = UIBasicSprite.Type.Sliced;
		uisprite.width = 360;
		uisprite.height = 6;
		// Only the text before the first '(' is shown; for example "Gems (Extra)" shows as "Gems
		// ".
		string[] nameParts = tierSelectListItem.name.Split(new char[]
		{
			'('
		});
		uilabel = Util.CreateLabel("Name", itemGO, atlasFont);
		Util.SetLabelInfo(uilabel, nameParts[0], this.mBaseDepth + 4, new Vector3(-120f, 30f, 0f), 24, 0, 0, UIWidget.Pivot.Left);
		uilabel.color = Def.DEFAULT_MESSAGE_COLOR;
		uilabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		uilabel.SetDimensions(300, 24);
		uilabel = Util.CreateLabel("Amount", itemGO, atlasFont);
		Util.SetLabelInfo(uilabel, Localization.Get("Xtext") + tierSelectListItem.amount, this.mBaseDepth + 4, new Vector3(-129f, -32f, 0f), 24, 0, 0, UIWidget.Pivot.Left);
		uilabel.color = Def.DEFAULT_MESSAGE_COLOR;
		UIButton buyButton = Util.CreateJellyImageButton("BuyButton@" + tierSelectListItem.pItem.ItemID, itemGO, image.Image, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(buyButton, "LC_button_buy3", "LC_button_buy3", "LC_button_buy3", this.mBaseDepth + 3, new Vector3(180f, -26f, 0f), Vector3.one);
		Util.AddImageButtonMessage(buyButton, this, "OnBuyPushed", UIButtonMessage.Trigger.OnClick);
	}

	/// <summary>
	/// Empty here; virtual so that subclasses can act before the list is created.
	/// </summary>
	public virtual void OnBeforeCreate_Tier()
	{
	}

	/// <summary>
	/// Empty here; virtual so that subclasses can act once the list has been created.
	/// </summary>
	public virtual void OnCreateFinish_Tier()
	{
	}

	/// <summary>
	/// Resets the elapsed time and sets the limit that CheckTickWait compares against.
	/// </summary>
	protected void SetTickWait(float _time)
	{
		this.duration = 0f;
		this.waittime = _time;
	}

	/// <summary>
	/// Call once per frame. Each call adds the frame's delta, and it returns true once the total
	/// exceeds waittime; with 1 second at a steady 60 fps, that is around the 61st call.
	/// </summary>
	protected bool CheckTickWait()
	{
		this.duration += Time.deltaTime;
		return this.duration > this.waittime;
	}

	/// <summary>
	/// Unity's StopCoroutine with a string only stops coroutines started by name, so starting
	/// OnTimeOut by name here lets a later call replace the running timer.
	/// </summary>
	public void StartCheckTimeOut(float _time)
	{
		base.StopCoroutine("OnTimeOut");
		this.timeoutflag = false;
		base.StartCoroutine("OnTimeOut", _time);
	}

	public IEnumerator OnTimeOut(float _time)
	{
		yield return new WaitForSeconds(_time);
		this.timeoutflag = true;
		yield break;
	}

	/// <summary>
	/// Opens the EULA dialog as a child only from TIER_SELECT. Resetting to WAIT blocks the buy and
	/// cancel handlers until OnEULADialogClosed resets the state to TIER_SELECT.
	/// </summary>
	public virtual void OnPushedDisplay()
	{
		if (this.mState.GetStatus() != PurchaseDialog.STATE.TIER_SELECT)
		{
			return;
		}
		this.mEULADialog = Util.CreateGameObject("EULADialog", base.gameObject).AddComponent<EULADialog>();
		this.mEULADialog.Init(EULADialog.MODE.AS);
		this.mEULADialog.SetCallback(new EULADialog.OnDialogClosed(this.OnEULADialogClosed));
		this.mState.Reset(PurchaseDialog.STATE.WAIT, true);
	}

	public virtual void OnEULADialogClosed(EULADialog.SELECT_ITEM item)
	{
		this.mEULADialog = null;
		this.mState.Reset(PurchaseDialog.STATE.TIER_SELECT, true);
	}

	/// <summary>
	/// Points every PurchaseManager event at this instance. The billing-support and
	/// awaiting-verification handlers are empty.
	/// </summary>
	public void InitManager()
	{
		PurchaseManager.instance.restoreMode = false;
		PurchaseManager.instance.onBillingSupportedEventFunc = new PurchaseManager.OnBillingSupportedEventFunc(this.OBSupportedEvent);
		PurchaseManager.instance.onBillingNotSupportedEventFunc = new PurchaseManager.OnBillingNotSupportedEventFunc(this.OBNotSupportedEvent);
		PurchaseManager.instance.onQueryInventorySucceededEventFunc = new PurchaseManager.OnQueryInventorySucceededEventFunc(this.OQInventorySucceededEvent);
		PurchaseManager.instance.onQueryInventoryFailedEventFunc = new PurchaseManager.OnQueryInventoryFailedEventFunc(this.OQInventoryFailedEvent);
		PurchaseManager.instance.onPurchaseCompleteAwaitingVerificationEventFunc = new PurchaseManager.OnPurchaseCompleteAwaitingVerificationEventFunc(this.OPCompleteAwaitingVerificationEvent);
		PurchaseManager.instance.onPurchaseSucceededEventFunc = new PurchaseManager.OnPurchaseSucceededEventFunc(this.OPSucceededEvent);
		PurchaseManager.instance.onPurchaseFailedEventFunc = new PurchaseManager.OnPurchaseFailedEventFunc(this.OPFailedEvent);
		PurchaseManager.instance.onConsumePurchaseSucceededEventFunc = new PurchaseManager.OnConsumePurchaseSucceededEventFunc(this.OCPSucceededEvent);
		PurchaseManager.instance.onConsumePurchaseFailedEventFunc = new PurchaseManager.OnConsumePurchaseFailedEventFunc(this.OCPFailedEvent);
	}

	public void CleanupManager()
	{
		PurchaseManager.instance.restoreMode = false;
		PurchaseManager.instance.onBillingSupportedEventFunc = null;
		PurchaseManager.instance.onBillingNotSupportedEventFunc = null;
		PurchaseManager.instance.onQueryInventorySucceededEventFunc = null;
		PurchaseManager.instance.onQueryInventoryFailedEventFunc = null;
		PurchaseManager.instance.onPurchaseCompleteAwaitingVerificationEventFunc = null;
		PurchaseManager.instance.onPurchaseSucceededEventFunc = null;
		PurchaseManager.instance.onPurchaseFailedEventFunc = null;
		PurchaseManager.instance.onConsumePurchaseSucceededEventFunc = null;
		PurchaseManager.instance.onConsumePurchaseFailedEventFunc = null;
	}

	/// <summary>
	/// Converts the int passed to CreateConnectErrorDialog back to a STATE.
	/// </summary>
	private void OnConnectErrorAuthRetry(int a_state)
	{
		this.mState.Change((PurchaseDialog.STATE)a_state);
	}

	private void OnConnectErrorAuthAbandon()
	{
		this.mGame.PlaySe("SE_NEGATIVE", -1, 1f, 0f);
		this.Close();
	}

	private void OBSupportedEvent()
	{
	}

	private void OBNotSupportedEvent(string _s0)
	{
	}

	/// <summary>
	/// Replaces the unconsumed purchases and the SKU dictionary with the query results, then sets
	/// the flags last. A duplicate productId in _l1 makes Dictionary.Add throw.
	/// </summary>
	private void OQInventorySucceededEvent(List<Prime31.GooglePurchase> _l0, List<Prime31.GoogleSkuInfo> _l1)
	{
		this.mNotConsumedGPList.Clear();
		for (int i = 0; i < _l0.Count; i++)
		{
			this.mNotConsumedGPList.Add(_l0[i]);
		}
		this.mGoogleSkuInfoDict.Clear();
		for (int j = 0; j < _l1.Count; j++)
		{
			this.mGoogleSkuInfoDict.Add(_l1[j].productId, _l1[j]);
		}
		this.isConnnection = false;
		this.isSucess = true;
	}

	/// <summary>
	/// Empties both collections and reports failure, so GET_TIER_INFO shows the products error and
	/// the dialog closes.
	/// </summary>
	private void OQInventoryFailedEvent(string _s0)
	{
		this.mNotConsumedGPList.Clear();
		this.mGoogleSkuInfoDict.Clear();
		this.isConnnection = false;
		this.isSucess = false;
	}

	private void OPCompleteAwaitingVerificationEvent(string _s0, string _s1)
	{
	}

	/// <summary>
	/// Copies the IDs of every purchased item into successItemID for CONSUME_PRODUCT; an empty list
	/// produces a zero-length array.
	/// </summary>
	private void OPSucceededEvent(List<PItem> _plist)
	{
		this.isConnnection = false;
		this.isSucess = true;
		this.successItemID = new string[_plist.Count];
		int itemIndex = 0;
		foreach (PItem pitem in _plist)
		{
			this.successItemID[itemIndex] = pitem.itemID;
			itemIndex++;
		}
	}

	private void OPFailedEvent(string _s0)
	{
		this.isConnnection = false;
		this.isSucess = false;
		Server.ManualConnecting = false;
		this.failKind = PurchaseDialog.FAILKIND.FAIL;
	}

	/// <summary>
	/// A _state of 0 means success and builds purchaseInfo for ADD_GEM. Any other value is reported
	/// as a failure of kind CANCEL.
	/// </summary>
	private void OCPSucceededEvent(Prime31.GooglePurchase _gp, int _state, PItem item)
	{
		if (_state == 0)
		{
			this.isConnnection = false;
			this.isSucess = true;
			Server.ManualConnecting = false;
			this.purchaseInfo = GameMain.MakePurchaseInfoAndroid(_gp, item, this.itemKind);
		}
		else
		{
			this.isConnnection = false;
			this.isSucess = false;
			Server.ManualConnecting = false;
			this.failKind = PurchaseDialog.FAILKIND.CANCEL;
		}
	}

	private void OCPFailedEvent(string _s0)
	{
		this.isConnnection = false;
		this.isSucess = false;
		Server.ManualConnecting = false;
		this.failKind = PurchaseDialog.FAILKIND.FAIL;
	}

	/// <summary>
	/// The profile flag chooses between this class and PurchaseFullDialog. The second is returned
	/// as a PurchaseDialog, so it derives from this class.
	/// </summary>
	public static PurchaseDialog CreatePurchaseDialog(GameObject aParent)
	{
		PurchaseDialog result = null;
		if (SingletonMonoBehaviour<GameMain>.Instance.GameProfile.mOldPurchaseDialog)
		{
			result = Util.CreateGameObject("PurchasDialog", aParent).AddComponent<PurchaseDialog>();
		}
		else
		{
			result = Util.CreateGameObject("PurchaseFullDialog", aParent).AddComponent<PurchaseFullDialog>();
		}
		return result;
	}

	public const int IAP_CHEAT_NO = 255;

	public const string IAP_CHEAT_ORDER_NAME = "Cheat_itemID";

	public const string IAP_CHEAT_ORDER_ID = "Cheat_orderID";

	/// <summary>
	/// Indexed by PItem.iconID in OnCreateItem_Tier; seven entries, so valid indexes are 0 to 6.
	/// </summary>
	private static List<string> IconList = new List<string>
	{
		"icon_currency",
		"icon_currency2",
		"icon_currency3",
		"icon_currency4",
		"icon_currency5",
		"icon_currency6",
		"icon_currency7"
	};

	public enum FAILKIND
	{
		NO,
		FAIL,
		CANCEL,
		MAXOVER,
		TIME,
		PARETNAL_CTRL
	}

	public enum ITEMKIND
	{
		DOLLAR,
		REWARD_NOAH,
		REWARD_ADWAYS
	}

	public delegate void OnDialogClosed();

	/// <summary>
	/// ERROR, WAIT, FAIL and EDITOR_WAIT have no case in Update. In those states the machine only
	/// waits for a callback or Reset to change the state.
	/// </summary>
	public enum STATE
	{
		INIT,
		AUTH_CHECK,
		AUTH_CHECK_WAIT,
		IS_PURCHASE_POSSIBLE,
		GET_TIER_INFO,
		GET_BIRTHDAY,
		INPUT_BIRTHDAY,
		SET_BIRTHDAY,
		RESTORE_TRANSACTIONS_CHECK,
		RESTORE_TRANSACTIONS,
		TIER_SELECT,
		PURCHASE_CHECK,
		PURCHASE,
		CONSUME_PRODUCT,
		ADD_GEM,
		PURCHASE_END,
		UPDATE_GEM,
		CLOSE,
		ERROR,
		FAIL,
		WAIT,
		EDITOR_WAIT,
		AUTHERROR_WAIT
	}
}
