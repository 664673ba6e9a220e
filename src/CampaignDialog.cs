/*
 * Shows a purchase-campaign offer: a banner fetched through the link-banner system, the item's
 * price, a buy button and a cancel button. Init must run before BuildDialog, because it sets the
 * campaign ID and item kind that the layout reads, and it also increments and saves the campaign's
 * show count. BuildDialog registers a listener that stores the fetched banner info in mLinkBanner,
 * and the LoadBannerAsync coroutine polls that field to replace its placeholder with the texture.
 * Either button, or the back key, records a selection and closes the dialog. OnCloseFinished then
 * reports the outcome, invokes the callback and destroys the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CampaignDialog : DialogBase
{
    public enum SELECT_ITEM
    {
        POSITIVE,
        NEGATIVE
    }

    public delegate void OnDialogClosed(SELECT_ITEM i);

    /// <summary>
    /// Holds POSITIVE, the enum's zero value, until a button handler sets it. OnCloseFinished reads
    /// it both for the report and for the callback.
    /// </summary>
    private SELECT_ITEM mSelectItem;

    private OnDialogClosed mCallback;

    private bool mButtonSeEnable = true;

    private int mCampaignID;

    private PItem.KIND mIapID;

    /// <summary>
    /// Stays null until the request's per-banner listener fires. LoadBannerAsync waits on this
    /// field.
    /// </summary>
    private LinkBannerInfo mLinkBanner;

    private LinkBannerRequest mLinkBannerReq;

    public CampaignDialog()
    {
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
    }

    public override void BuildDialog()
    {
        JALTAROImage image = ResourceManager.LoadImage("HUD").Image;

        UIFont atlasFont = GameMain.LoadFont();

        InitDialogFrame(DialogBase.DIALOG_SIZE.LARGE, null, null, 590, 560);

        string text = string.Empty;
        DateTime campaignEndTime = DateTime.Now;
        // The title is set only when an end time is found; otherwise the dialog has no title. Hour
        // and minute are padded to two digits, so an end time of 9:05 is passed as "09" and "05".
        if (mGame.GetCampaignEndTime(mCampaignID, ref campaignEndTime, true))
        {
            text = string.Format(Localization.Get("Gemsale01_Title"), new object[]
            {
                campaignEndTime.Month,
                campaignEndTime.Day,
                campaignEndTime.Hour.ToString("00"),
                campaignEndTime.Minute.ToString("00")
            });
            InitDialogTitle(text, null, null, 0, 0);
        }
        UISprite name_title = null;

        GameObject go = Util.CreateGameObject("Banner", base.gameObject);
        go.transform.SetLocalPosition(0f, 90f);
        // Starts before the request below is made. The coroutine only polls mLinkBanner, so it
        // waits until the listener fills it in.
        base.StartCoroutine(this.LoadBannerAsync(go, 500, 194, false));
        string url = mGame.GetCampaignImageURL(mCampaignID);
        mLinkBanner = null;
        mLinkBannerReq = new LinkBannerRequest();
        // Clears any banner already held for this request object before it is given the new
        // setting.
        LinkBannerManager.Instance.ClearLinkBanner(mLinkBannerReq);
        mLinkBannerReq.SetHighPriority(true);
        LinkBannerSetting linkBannerSetting = new LinkBannerSetting();
        linkBannerSetting.BannerList = new List<LinkBannerDetail>();
        // The campaign URL is split at its last slash. The part after the slash becomes the file
        // name, and the part up to and including it becomes BaseURL. With no slash, LastIndexOf
        // gives -1, so the file name is the whole URL and BaseURL is empty.
        linkBannerSetting.BannerList.Add(new LinkBannerDetail
        {
            Action = LinkBannerInfo.ACTION.NOP.ToString(),
            Param = 0,
            FileName = url.Substring(url.LastIndexOf("/") + 1)
        });
        // The listener is attached only while none exists on the request. It writes each received
        // banner into mLinkBanner, where LoadBannerAsync picks it up.
        if (mLinkBannerReq.mReceiveEveryTimeCallback == null)
        {
            mLinkBannerReq.mReceiveEveryTimeCallback = new LinkBannerRequest.OnReceiveEveryTimeCallback();
            mLinkBannerReq.mReceiveEveryTimeCallback.AddListener(delegate(LinkBannerInfo info)
            {
                mLinkBanner = info;
            });
        }
        linkBannerSetting.BaseURL = url.Substring(0, url.LastIndexOf("/") + 1);
        // The list callback is empty; results reach the dialog only through the per-banner
        // listener above.
        LinkBannerManager.Instance.GetLinkBannerRequest(mLinkBannerReq, linkBannerSetting, delegate (List<LinkBannerInfo> info)
        {
        }, false);

        // The depths stack the price frame (+7) under the price label (+8) under the buy button
        // (+9). Both characters sit lower, at +5 and +6.
        name_title = Util.CreateSprite("PriceFrame", base.gameObject, image);
        Util.SetSpriteInfo(name_title, "instruction_panel2", mBaseDepth + 7, new Vector3(0f, -60f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
        name_title.type = UIBasicSprite.Type.Sliced;
        name_title.SetDimensions(500, 40);

        UILabel unitPrice = Util.CreateLabel("Price", base.gameObject, atlasFont);
        // Looks up the item by the kind that Init resolved from the campaign's IAP name, then
        // shows its formatted price.
        PItem pitem = PurchaseManager.instance.GetItemFromKIND(mIapID);
        Util.SetLabelInfo(unitPrice, pitem.FormattedPrice, mBaseDepth + 8, new Vector3(0f, -60f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
        unitPrice.color = Def.DEFAULT_MESSAGE_COLOR;
        unitPrice.overflowMethod = UILabel.Overflow.ShrinkContent;
        unitPrice.SetDimensions(500, 24);

        UIButton buy_button = Util.CreateJellyImageButton("ButtonCampaign", base.gameObject, image, Util.BUTTON_TYPE.NORMAL);
        Util.SetImageButtonInfo(buy_button, "LC_button_jemshop_go", "LC_button_jemshop_go", "LC_button_jemshop_go", mBaseDepth + 9, new Vector3(0f, -140f, 0f), Vector3.one);
        // A click calls OnPositivePushed, which records POSITIVE and closes the dialog.
        Util.AddImageButtonMessage(buy_button, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);

        name_title = Util.CreateSprite("Runa", base.gameObject, image);
        Util.SetSpriteInfo(name_title, "chara_play_runa", mBaseDepth + 5, new Vector3(-140f, -222f, 0f), Vector3.one, false, UIWidget.Pivot.Center);

        name_title = Util.CreateSprite("Alt", base.gameObject, image);
        Util.SetSpriteInfo(name_title, "chara_play_alt", mBaseDepth + 6, new Vector3(140f, -222f, 0f), Vector3.one, false, UIWidget.Pivot.Center);

        // The cancel button takes the same path as the back key, through OnCancelPushed.
        CreateCancelButton("OnCancelPushed");
    }

    public override void OnOpenFinished()
    {
        base.OnOpenFinished();
    }

    public override void OnCloseFinished()
    {
        // The report is skipped when no campaign dictionary exists. Init creates the dictionary
        // and the entry for mCampaignID, so after Init the lookup below finds a record.
        if (mGame.mServerCramVariableData.PurchaseCampaign != null)
        {
            // The end type is 1 when the buy button closed the dialog, and 0 for cancel or the
            // back key.
            int endType;
            if (mSelectItem == SELECT_ITEM.POSITIVE)
            {
                endType = 1;
            }
            else
            {
                endType = 0;
            }
            int campaignGroupID = mGame.GetCampaignGroupID(mCampaignID);
            ServerCramVariableData.PurchaseCampaignInfo purchaseCampaignInfo = mGame.mServerCramVariableData.PurchaseCampaign[mCampaignID];
            // Reports the group ID, the item kind, the first-offer time truncated to int, and the
            // show count that Init has already incremented.
            ServerCram.GemGuidanceDialog(campaignGroupID, (int)mIapID, (int)purchaseCampaignInfo.StartOfferTime, purchaseCampaignInfo.ShowDialogCount, endType);
        }
        if (mCallback != null)
        {
            // The callback runs before the object is destroyed, so the caller receives the
            // selection while the dialog still exists.
            mCallback(mSelectItem);
        }
        UnityEngine.Object.Destroy(base.gameObject);
    }

    public override void OnBackKeyPress()
    {
        OnCancelPushed(null);
    }

    public void OnPositivePushed(GameObject go)
    {
        // Pushes are ignored while the base reports busy, so a press during a transition neither
        // changes the selection nor calls Close again.
        if (!GetBusy())
        {
            if (this.mButtonSeEnable)
            {
                mGame.PlaySe("SE_POSITIVE", -1, 1f, 0f);
            }
            mSelectItem = SELECT_ITEM.POSITIVE;
            Close();
        }
    }

    public void OnCancelPushed(GameObject go)
    {
        if (!GetBusy())
        {
            if (this.mButtonSeEnable)
            {
                mGame.PlaySe("SE_NEGATIVE", -1, 1f, 0f);
            }
            mSelectItem = SELECT_ITEM.NEGATIVE;
            Close();
        }
    }

    public void SetClosedCallback(CampaignDialog.OnDialogClosed callback)
    {
        mCallback = callback;
    }

    /// <summary>
    /// Resolves the item kind from the campaign's IAP name. It then makes sure a campaign record
    /// exists for cp_id and counts this display in it.
    /// </summary>
    public void Init(int cp_id)
    {
        this.mCampaignID = cp_id;
        this.mIapID = PurchaseManager.instance.GetItemKind(this.mGame.GetCampaignIapName(cp_id));
        if (this.mGame.mServerCramVariableData.PurchaseCampaign == null)
        {
            this.mGame.mServerCramVariableData.PurchaseCampaign = new Dictionary<int, ServerCramVariableData.PurchaseCampaignInfo>();
        }
        if (!this.mGame.mServerCramVariableData.PurchaseCampaign.ContainsKey(cp_id))
        {
            // The first display creates the record with zero counts and StartOfferTime set to the
            // current Unix timestamp. Later calls skip this branch, so the offer time is never
            // reset.
            this.mGame.mServerCramVariableData.PurchaseCampaign.Add(cp_id, new ServerCramVariableData.PurchaseCampaignInfo
            {
                BuyCount = 0,
                ShowDialogCount = 0, 
                StartOfferTime = (long)DateTimeUtil.DateTimeToUnixTimeStamp(System.DateTime.Now, true),
                Place = 27
            });
        }
        // The record is read, incremented and stored back, so the change lands in the dictionary
        // whether PurchaseCampaignInfo is a value type or a reference type. After the first
        // display, ShowDialogCount is 1.
        ServerCramVariableData.PurchaseCampaignInfo purchaseCampaignInfo = this.mGame.mServerCramVariableData.PurchaseCampaign[cp_id];
        purchaseCampaignInfo.ShowDialogCount++;
        this.mGame.mServerCramVariableData.PurchaseCampaign[cp_id] = purchaseCampaignInfo;
        // Saves at once, before the dialog is built or closed.
        this.mGame.SaveServerCramVariableData();
    }

    /// <summary>
    /// Draws a gray background and a loading animation sized width by height, then waits for
    /// mLinkBanner. If a texture arrives, it adds a UITexture at depth base+3, sized to the texture
    /// when is_resize is true and otherwise to width by height (500 by 194 here), and removes the
    /// placeholders. If the banner arrives without a texture, the placeholder stays and the
    /// coroutine ends.
    /// </summary>
    private IEnumerator LoadBannerAsync(GameObject go, int width, int height, bool is_resize)
    {
        // Stops at once if the target object is already destroyed.
        if (!go)
        {
            yield break;
        }
        JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
        UISprite bg = Util.CreateSprite("BackGround", go, atlas);
        Util.SetSpriteInfo(bg, "bg00w", mBaseDepth + 4, Vector3.zero, Vector3.one, false);
        Util.SetSpriteSize(bg, width, height);
        bg.color = Color.gray;
        UISsSprite loading = Util.CreateUISsSprite("LoadingAnime", go, "ADV_FIGURE_LOADING", Vector3.zero, Vector3.one, mBaseDepth + 5);
        for (;;)
        {
            while (mLinkBanner == null)
            {
                yield return null;
            }
            if (mLinkBanner.banner != null)
            {
                UITexture tex = go.AddComponent<UITexture>();
                tex.depth = mBaseDepth + 3;
                tex.mainTexture = mLinkBanner.banner;
                if (is_resize)
                {
                    tex.SetDimensions(mLinkBanner.banner.width, mLinkBanner.banner.height);
                }
                else
                {
                    tex.SetDimensions(width, height);
                }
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
                break;
            }
            if (mLinkBanner != null && mLinkBanner.banner == null)
            {
                break;
            }
            yield return null;
        }
    }
}
