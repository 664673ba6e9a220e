/*
 * Builds and runs the bingo event's cockpit on top of EventCockpit. The first INIT frame of Update
 * creates the status area, item buttons, sale and Mugen heart icons, and starts a coroutine that
 * loads a Live2D figure and builds the re-lottery button; Update moves to MAIN only after that
 * coroutine sets Live2DLoadEnd. In MAIN, each frame re-reads the sale and Mugen heart flags and
 * re-places the how-to button. The sale, Mugen heart and how-to icons go under the bottom-right
 * anchor in landscape and bottom-left in portrait, and SetLayout and SetFukidashiLayout move the
 * character, balloon and footer when orientation changes. SetTotalBingoNum has to run before
 * CreateCockpitStatus for the title board and balloon to show that count.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// キャラ放置ゲーCockpitベース
/// EventBingoScene専用に更新
/// </summary>
public class EventBingoCockpit : EventCockpit
{
    /// <summary>
    /// Sale icon slots for bingo: the first slot sits at x -55, y 304, and each further slot steps
    /// 110 units left because the interval is negative. The _P and _L pairs hold the same numbers.
    /// </summary>
    protected const float SaleIconBingoBasePosX_P = -55f;
    protected const float SaleIconBingoBasePosY_P = 304f;
    protected const float SaleIconBingoBasePosX_L = -55f;
    protected const float SaleIconBingoBasePosY_L = 304f;
    protected const float SaleIconBingoPlaceInterval = -110f;

    /// <summary>
    /// Title sprite built by CreateEventTitleBoard; it is kept so a rebuild can destroy the old
    /// board, along with its child digit sprites, before making a new one.
    /// </summary>
    private UISprite mTitleBoard;
    /// <summary>
    /// Count shown on the title board and used for the balloon's remaining number; only
    /// SetTotalBingoNum writes it, and readers use whatever value it holds when they run.
    /// </summary>
    private int mTotalBingoCount;

    #region 再抽選用のUI
    /// <summary>
    /// Set as the very last step of CreateRelotteryItems; Update stays in INIT until it turns true.
    /// </summary>
    private bool Live2DLoadEnd = false;
    private Live2DRender mNekoL2DRender = null;
    private UITexture mNekoL2DTexture = null;
    private GameObject mReLotteryRoot = null;
    private UIButton mReLottery = null;
    private UISprite mFukidashiSprite = null;
    private Transform mCharacterTrans = null;
    /// <summary>
    /// Guards the one-time creation in INIT, since Update keeps running that branch every frame
    /// while it waits for the Live2D load.
    /// </summary>
    private bool InitFirst = true;
    //ReLotteryボタンのJellyImageButton取得用
    private JellyImageButton reLotteryJelly;
    /// <summary>
    /// Cached on the first UpdateReLotteryButton call, like reLotteryJelly above.
    /// </summary>
    private BoxCollider reLotteryCollider;
    //補足用の吹き出し
    private GameObject mFukidashiRoot = null;
    /// <summary>
    /// Labels inside the balloon, kept so SetFukidashiLayout can counter-mirror them; like
    /// mFukidashiRoot they stay null when no balloon is made.
    /// </summary>
    private GameObject mAtoNanbingoGO = null;
    private GameObject mDeGetGO = null;

    /// <summary>
    /// True while MoveReLotteryButtonStart is sliding the group; a later call waits on it, so two
    /// slides never run at once.
    /// </summary>
    private bool IsMoveNow = false;
    #endregion
    //商品一覧ボタンの常設化対応
    protected GameObject mFooterRoot = null;

    protected override void Update()
    {
        if (mGSM == null)
        {
            // ロード中はこれ以上更新しない
            return;
        }
        switch (mState.GetStatus())
        {
        case Cockpit.STATE.INIT:
            // Status is built before Items so that the SetLayout call at the end of
            // CreateCockpitItems already finds the character and balloon to place.
            if (InitFirst)
            {
                InitFirst = false;

                CreateCockpitStatus(40);
                CreateCockpitItems(40);
                CreateCockpitDebug(40, -90);

                //セール
                CreateSaleItem(40);
                //無限ハート
                CreateMugenHeart(40);

                // Runs across several frames; its last step sets Live2DLoadEnd, which lets the
                // check below switch to MAIN.
                StartCoroutine(CreateRelotteryItems(40));

                if (!mButtonEnableFlg)
                {
                    SetEnableButtonAction(false);   // ボタンアクション抑制
                    mButtonEnableFlg = true;
                }
            }

            if (Live2DLoadEnd == true)
            {
                mState.Change(STATE.MAIN);
            }
            break;
        case Cockpit.STATE.OPEN:
            // Guarded by IsChanged so the callback is tied to the change into OPEN rather than to
            // every OPEN frame.
            if (mState.IsChanged())
            {
                if (mOpenCallback != null)
                {
                    mOpenCallback(false);
                }
            }
            break;
        // ShopBagEnable and ShopMugenHeartEnable mirror mShopflg and mMugenflg each frame.
        // HowToButtonLocation also runs every frame, so the how-to button follows orientation
        // changes.
        case Cockpit.STATE.MAIN:
            //セールフラグのアップデート
            UpdateSaleFlg();
            if (mShopflg == true)
            {
                ShopBagEnable = true;
            }
            else
            {
                ShopBagEnable = false;
            }

            //無限ハートフラグのアップデート
            UpdateMugenHeartIconFlg();

            if (mMugenflg == true)
            {
                ShopMugenHeartEnable = true;
            }
            else
            {
                ShopMugenHeartEnable = false;
            }

            HowToButtonLocation();

            break;
        case Cockpit.STATE.CLOSE:
            break;
        case Cockpit.STATE.MOVE:
            if (mState.IsChanged())
            {
                // On the change into MOVE, the previous state picks the callback: leaving OPEN
                // reports a close and leaving CLOSE reports an open. Both pass true, while the
                // OPEN branch above passes false.
                switch (mState.GetPreStatus())
                {
                case Cockpit.STATE.OPEN:
                    if (mCloseCallback != null)
                    {
                        mCloseCallback(true);
                    }
                    break;
                case Cockpit.STATE.CLOSE:
                    if (mOpenCallback != null)
                    {
                        mOpenCallback(true);
                    }
                    break;
                }
            }
			break;
		default:
            break;
		}
		mState.Update();

		// These per-frame updates run in every state; only the early return while mGSM is null
		// skips them.
		UpdateUIPanel();
        UpdateHUD();
        UpdateDrawFlag();
        UpdateDrawOptionFlag();
        UpdateStatus();
    }

    /// <summary>
    /// Builds the shop bag button and its sale badge at the spot ShopBugLocation returns. The
    /// button starts hidden, and UpdateShopBagbutton runs as a coroutine alongside it.
    /// </summary>
    protected override void CreateSaleItem(int baseDepth)
    {
        // Each ShopBugLocation call also re-parents the bag and moves the debug button.
        float posx = ShopBugLocation().x;
        float posy = ShopBugLocation().y;
        UnityEngine.GameObject anchor = null;

        if (Util.ScreenOrientation == ScreenOrientation.LandscapeLeft || Util.ScreenOrientation == ScreenOrientation.LandscapeRight)
        {
            anchor = mAnchorBR.gameObject;
        }
        else
        {
            anchor = mAnchorBL.gameObject;
        }

        //じゅりーとアイコンのセット
        UpdateSaleFlg();

        shopBagbutton = Util.CreateJellyImageButton("shopbagbutton", anchor, HudAtlas, Util.BUTTON_TYPE.NORMAL);
        Util.SetImageButtonInfo(shopBagbutton, "button_itemset3", "button_itemset3", "button_itemset3", baseDepth + 2, new Vector3(posx, posy, 0), Vector3.one);
        mCockpitButtons.Add(shopBagbutton);
        Util.AddImageButtonMessage(shopBagbutton, mGSM, "OnStoreBagPushed", UIButtonMessage.Trigger.OnClick);
        NGUITools.SetActive(shopBagbutton.gameObject, false);
        UISprite wsprite = shopBagbutton.GetComponent<UISprite>();
        // Fits the sprite into a 100-unit box and keeps its aspect ratio: a 200x120 sprite becomes
        // 100 wide and (100/200)*120 = 60 high, and a square one stays 100x100.
        if (wsprite != null)
        {
            int w = 100, h = 100;
            if (wsprite.width > wsprite.height)
            {
                w = 100;
                h = (int)(((float)w / (float)wsprite.width) * (float)wsprite.height);
            }
            else if (wsprite.height > wsprite.width)
            {
                h = 100;
                w = (int)(((float)h / (float)wsprite.height) * (float)wsprite.width);
            }
            wsprite.SetDimensions(w, h);
        }
        StartCoroutine(UpdateShopBagbutton(shopBagbutton, baseDepth + 4));

        shopBagSalesprite = Util.CreateSprite("shopBugSale", shopBagbutton.gameObject, HudAtlas);
        Util.SetSpriteInfo(shopBagSalesprite, "LC_sale_mini00", baseDepth + 3, new Vector3(0, -49, 0), Vector2.one, false, UIWidget.Pivot.Center);

        // The badge is shifted by (-10, -5) unless the current sale item has its own SaleIconName,
        // in which case it is not shifted; when mSaleItemID is not in mShopItemData the shift
        // stays.
        Vector3 offsetvec = new Vector3(-10.0f, -5.0f);
        if(mGame.mShopItemData.ContainsKey(mSaleItemID))
        {
            if (!string.IsNullOrEmpty(mGame.mShopItemData[mSaleItemID].SaleIconName))
            {
                offsetvec = Vector3.zero;
            }
        }
        StartCoroutine(UpdateSaleBound(shopBagSalesprite, offsetvec, false));
    }

    /// <summary>
    /// Returns the shop bag position for the current orientation. When the Mugen heart icon is
    /// shown, the bag moves one 110-unit slot inward (landscape -55 to -165, portrait 335 to 225)
    /// and the heart takes the outer slot. As side effects it re-parents the bag to the matching
    /// anchor and repositions the debug button.
    /// </summary>
    protected override Vector3 ShopBugLocation()
    {
        Vector3 local;

        if (Util.ScreenOrientation == ScreenOrientation.LandscapeLeft || Util.ScreenOrientation == ScreenOrientation.LandscapeRight)
        {
            if (shopBagbutton != null)
            {
                shopBagbutton.transform.SetParent(mAnchorBR.transform);
            }
            if (mMugenflg == true)
            {
                local = new Vector3(-165f, 304f);
            }
            else
            {
                local = new Vector3(-55f, 304f);
            }
            if (mButtonDebug != null)
            {
                mButtonDebug.transform.localPosition = new Vector3(60, -320, 0);
            }
        }
        else 
        {
            if (shopBagbutton != null)
            {
                shopBagbutton.transform.SetParent(mAnchorBL.transform);
            }
            if (mMugenflg == true)
            {
                local = new Vector3(225f, 304f);
            }
            else
            {
                local = new Vector3(335f, 304f);
            }
            if (mButtonDebug != null)
            {
                mButtonDebug.transform.localPosition = new Vector3(60, -200, 0);
            }  
        }

        return local;
    }

    /// <summary>
    /// Same pattern as CreateSaleItem for the Mugen heart button: it starts hidden,
    /// UpdateShopMugenHeartbutton runs as a coroutine, and the badge sits 44 below.
    /// </summary>
    protected override void CreateMugenHeart(int baseDepth)
    {
        float posx = MugenHeartLocation().x;
        float posy = MugenHeartLocation().y;
        UnityEngine.GameObject anchor = null;

        if (Util.ScreenOrientation == ScreenOrientation.LandscapeLeft || Util.ScreenOrientation == ScreenOrientation.LandscapeRight)
        {
            anchor = mAnchorBR.gameObject;
        }
        else
        {
            anchor = mAnchorBL.gameObject;
        }

        //じゅりーとアイコンのセット
        UpdateMugenHeartIconFlg();

        mugenHeartbutton = Util.CreateJellyImageButton("mugenheartbutton", anchor, HudAtlas, Util.BUTTON_TYPE.NORMAL);
        Util.SetImageButtonInfo(mugenHeartbutton, "button_heartinfinite", "button_heartinfinite", "button_heartinfinite", baseDepth + 2, new Vector3(posx, posy, 0), Vector3.one);
        mCockpitButtons.Add(mugenHeartbutton);
        Util.AddImageButtonMessage(mugenHeartbutton, mGSM, "OnMugenHeartButtonPushed", UIButtonMessage.Trigger.OnClick);
        NGUITools.SetActive(mugenHeartbutton.gameObject, false);
        StartCoroutine(UpdateShopMugenHeartbutton(mugenHeartbutton));

        // The alternate badge is used only when an item is set (ID not 0) and its SaleNum is 0.
        // The ID test comes first, so ID 0 never reaches the mShopItemData lookup.
        string spritename = "LC_sale_mini00";
        if (mMugenHeartItemID != 0 && (mGame.mShopItemData[mMugenHeartItemID].SaleNum == 0 ))
        {
            spritename = "LC_sale_mini01";
        }
        mugenHeartSalesprite = Util.CreateSprite("mugenHeartSprite", mugenHeartbutton.gameObject, HudAtlas);
        Util.SetSpriteInfo(mugenHeartSalesprite, spritename, baseDepth + 3, new Vector3(0, -44, 0), Vector2.one, false, UIWidget.Pivot.Center);
        StartCoroutine(UpdateSaleBound(mugenHeartSalesprite, Vector3.zero, true));
    }

    /// <summary>
    /// Fixed slot for the heart: (-55, 299) under the bottom-right anchor in landscape and (335,
    /// 299) under bottom-left in portrait. The shop bag gives up this slot whenever the heart is
    /// shown.
    /// </summary>
    protected override Vector3 MugenHeartLocation()
    {
        Vector3 local;

        if (Util.ScreenOrientation == ScreenOrientation.LandscapeLeft || Util.ScreenOrientation == ScreenOrientation.LandscapeRight)
        {
            if (mugenHeartbutton != null)
            {
                mugenHeartbutton.transform.SetParent(mAnchorBR.transform);
            }
            local = new Vector3(-55f, 299f);
        }
        else
        {
            if (mugenHeartbutton != null)
            {
                mugenHeartbutton.transform.SetParent(mAnchorBL.transform);
            }
            local = new Vector3(335f, 299f);
        }

        return local;
    }

    /// <summary>
    /// Places the all-crush icon after however many of the bag and heart icons are showing: x = -55
    /// + (-110 × count). So 0 icons give -55, 1 gives -165 and 2 give -275, always at y 304.
    /// </summary>
    protected override Vector3 AllCrushIconLocation()
    {
        Vector3 local;
        int showCount = 0;
        if (mShopflg == true)
        {
            showCount++;
        }
        if (mMugenflg == true)
        {
            showCount++;
        }


        if (Util.ScreenOrientation == ScreenOrientation.LandscapeLeft || Util.ScreenOrientation == ScreenOrientation.LandscapeRight)
        {
            local = new Vector3((SaleIconBingoBasePosX_P + (SaleIconBingoPlaceInterval * (float)showCount)), SaleIconBingoBasePosY_P);
        }
        else
        {
            local = new Vector3((SaleIconBingoBasePosX_P + (SaleIconBingoPlaceInterval * (float)showCount)), SaleIconBingoBasePosY_P);
        }

        return local;
    }

    /// <summary>
    /// Re-parents and positions the how-to button for the current orientation. It is called every
    /// MAIN frame and after the footer is built.
    /// </summary>
    protected void HowToButtonLocation()
    {
        if (Util.ScreenOrientation == ScreenOrientation.LandscapeLeft || Util.ScreenOrientation == ScreenOrientation.LandscapeRight)
        {
            if (mHowToPlay != null)
            {
                mHowToPlay.transform.SetParent(mAnchorBR.transform);
                mHowToPlay.SetLocalPosition(-55f, 55f);
            }
        }
        else
        {
            if (mHowToPlay != null)
            {
                mHowToPlay.transform.SetParent(mAnchorBL.transform);
                mHowToPlay.SetLocalPosition(487f, 55f);
            }

        }

    }

    /// <summary>
    /// Rebuilds the top-left title board for the current event: the title sprite from the banner
    /// atlas, a panel under it, and the count as digit sprites beside a slash and a fixed pair of
    /// digit sprites 4 and 0. Any earlier board is destroyed first, so the method can be called
    /// again to refresh the count.
    /// </summary>
    public void CreateEventTitleBoard()
    {
        if (mTitleBoard != null)
        {
            Destroy(mTitleBoard.gameObject);
            mTitleBoard = null;
        }

        // The InSessionEventList lookup uses the player's current event ID as the key, so that
        // event has to be present.
        int eventID = mGame.mPlayer.Data.CurrentEventID;
        SMEventPageData mapdata = GameMain.GetEventPageData(eventID);
        JALTAROImage mEventMapAtlas = ResourceManager.LoadImage(mapdata.EventSetting.MapAtlasKey).Image;
        JALTAROImage mHudAtlas = ResourceManager.LoadImage("EVENTHUD").Image;

        SMSeasonEventSetting settings = mGame.mEventData.InSessionEventList[eventID];

        JALTAROImage EventPanelAtlas = ResourceManager.LoadImage(settings.BannerAtlas).Image;

        // In landscape the board sits 5 units higher (-120 instead of -125).
        float ypos = -125;
        if (Util.ScreenOrientation == ScreenOrientation.LandscapeLeft || Util.ScreenOrientation == ScreenOrientation.LandscapeRight)
        {
            ypos = -120;
        }
        mTitleBoard = Util.CreateSprite("TitleBoard", mAnchorTL.gameObject, EventPanelAtlas);
        Util.SetSpriteInfo(mTitleBoard, mapdata.EventSetting.MapEventTitle, 35, new Vector3(190f, ypos, 0f), Vector3.one, false, UIWidget.Pivot.Center);

        UISprite totalBingoBoard = Util.CreateSprite("TotalBigoBoard", mTitleBoard.gameObject, mEventMapAtlas);
        Util.SetSpriteInfo(totalBingoBoard, "LC_event_instruction_panel02", 35, new Vector3(0f, -95f, 0f), Vector3.one, false, UIWidget.Pivot.Center);

        //Hudアトラスからデノミを取得
        UISprite sprite = Util.CreateSprite("Denomi1", totalBingoBoard.gameObject, mHudAtlas);
        Util.SetSpriteInfo(sprite, "event01_num0", 36, new Vector3(42f, -11f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
        sprite.gameObject.transform.localScale = new Vector3(0.7f, 0.7f);

        sprite = Util.CreateSprite("Denomi10", totalBingoBoard.gameObject, mHudAtlas);
        Util.SetSpriteInfo(sprite, "event01_num4", 36, new Vector3(23f, -11f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
        sprite.gameObject.transform.localScale = new Vector3(0.7f, 0.7f);
        
        sprite = Util.CreateSprite("slash", totalBingoBoard.gameObject, mHudAtlas);
        Util.SetSpriteInfo(sprite, "event01_num_slash", 36, new Vector3(9f, -11f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
        sprite.gameObject.transform.localScale = new Vector3(0.7f, 0.7f);
        
        // The count is drawn from right to left: the ones digit goes at x -12, and the tens digit
        // goes at x -42 only when the count is 10 or more. A count of 27 shows sprites 2 and 7,
        // and a count of 5 shows only 5.
        sprite = Util.CreateSprite("Mole1", totalBingoBoard.gameObject, mHudAtlas);
        Util.SetSpriteInfo(sprite, "event01_num" + (mTotalBingoCount % 10).ToString(), 36, new Vector3(-12f, -7f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
        sprite.gameObject.transform.localScale = new Vector3(1.1f, 1.1f);

        if (mTotalBingoCount / 10 != 0)
        {
            sprite = Util.CreateSprite("Mole10", totalBingoBoard.gameObject, mHudAtlas);
            Util.SetSpriteInfo(sprite, "event01_num" + (mTotalBingoCount / 10).ToString(), 36, new Vector3(-42f, -7f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
            sprite.gameObject.transform.localScale = new Vector3(1.1f, 1.1f);
        }
    }

    /// <summary>
    /// Extends the base status area with the title board, one panel per anchor, the Live2D cockpit
    /// character and the balloon showing the remaining bingos.
    /// </summary>
    protected override void CreateCockpitStatus(int baseDepth)
    {
        base.CreateCockpitStatus(baseDepth);

        CreateEventTitleBoard();

        //NGUI11対応
        UIPanel panelT = mCockpitRoot.GetComponent<UIPanel>();
        if (panelT != null)
        {
            Destroy(panelT);
        }

        // The root's UIPanel is replaced by one panel per anchor so each group gets its own
        // sortingOrder: 38 for the top and the two bottom-corner anchors, 37 for bottom-centre and
        // 7 for centre.
        mAnchorT.gameObject.AddComponent<UIPanel>().sortingOrder = 38;
        mAnchorTL.gameObject.AddComponent<UIPanel>().sortingOrder = 38;
        mAnchorTR.gameObject.AddComponent<UIPanel>().sortingOrder = 38;
        mAnchorB.gameObject.AddComponent<UIPanel>().sortingOrder = 37;
        mAnchorBL.gameObject.AddComponent<UIPanel>().sortingOrder = 38;
        mAnchorBR.gameObject.AddComponent<UIPanel>().sortingOrder = 38;
        mAnchorC.gameObject.AddComponent<UIPanel>().sortingOrder = 7;

        SMEventPageData mapdata = GameMain.GetCurrentEventPageData();
        JALTAROImage EventMapAtlas = ResourceManager.LoadImage(mapdata.EventSetting.MapAtlasKey).Image;
        UIFont mFont = GameMain.LoadFont();

        //キャラクタの配置
        GameObject go = null;
        // The character holder starts under the centre anchor at (136, 320), which is the portrait
        // spot; SetLayout moves it for landscape.
        go = Util.CreateGameObject("Character", mAnchorC.gameObject);
        mCharacterTrans = go.transform;
        mCharacterTrans.SetLocalPosition(136, 320);
        CreateLive2d(mGame.mCompanionData[mapdata.BingoMapSetting.EventCockpitCharaID], CompanionData.MOTION.STAY0,
                     new IntVector2(275, 275), new IntVector2(275, 275), mGSM.MapPageRoot, go, Vector3.zero, 32, 0.5f);

        // Remaining bingos to the next threshold. With FirstGetBingoNum 5 and SecondGetBingoNum
        // 10, a total of 3 gives 2, a total of 7 gives 3, and a total of 10 or more leaves 0, so
        // no balloon is made.
        int AtoNanBingo = 0;

        //スクリプト上でメッセージをいじらなくて良いようにリアルタイムで残り回数をチェック
        if (mTotalBingoCount < mapdata.BingoMapSetting.FirstGetBingoNum )
        {
            AtoNanBingo = mapdata.BingoMapSetting.FirstGetBingoNum - mTotalBingoCount;
        }
        else if (mTotalBingoCount < mapdata.BingoMapSetting.SecondGetBingoNum )
        {
            AtoNanBingo = mapdata.BingoMapSetting.SecondGetBingoNum - mTotalBingoCount;
        }

        if (AtoNanBingo > 0)
        {
            float SpaceValue = 0.0f;
            
            // The balloon hangs under the character object, so it moves with the character when
            // SetLayout re-parents it.
            mFukidashiRoot = Util.CreateGameObject("FukidashiParent", go);
            UISprite fukidashi = Util.CreateSprite("Fukidashi", mFukidashiRoot, EventMapAtlas);
            Util.SetSpriteInfo(fukidashi, "bng_fukidashi00", 36, new Vector3(41f, 76f, 0), Vector3.one, false, UIWidget.Pivot.BottomLeft);
            fukidashi.SetDimensions(138, 86);
            // Pulses the balloon between normal scale and 1.05 in a ping-pong loop.
            TweenUtil.ScaleTo(fukidashi.gameObject, new Vector3(1.05f, 1.05f, 1f), iTween.EaseType.spring, iTween.LoopType.pingPong, 1f);
            
            mFukidashiSprite = fukidashi;

            UILabel label = Util.CreateLabel("AtoNanbingo", fukidashi.gameObject, mFont);
            Util.SetLabelInfo(label, string.Format(Localization.Get("BINGO_CharacterIncentive_00"), AtoNanBingo), 37, new Vector3(69f, 53f + SpaceValue, 0), 26, 0, 0, UIWidget.Pivot.Center);
            label.color = new UnityEngine.Color(238f / 255f, 66f / 255f, 115 / 255f);

            UILabel label2 = Util.CreateLabel("DeGet", fukidashi.gameObject, mFont);
            Util.SetLabelInfo(label2, Localization.Get("BINGO_CharacterIncentive_01"), 37, new Vector3(69f, 32f + SpaceValue, 0), 16, 0, 0, UIWidget.Pivot.Center);
            label2.color = new UnityEngine.Color(238f / 255f, 66f / 255f, 115 / 255f);

            mAtoNanbingoGO = label.gameObject;
            mDeGetGO = label2.gameObject;

            // Applies the current orientation once here; SetLayout reapplies it on later changes.
            SetFukidashiLayout(Util.ScreenOrientation);
        }
    }

    /// <summary>
    /// Adds the footer frame to the base items, then lays everything out. Because Update runs this
    /// after CreateCockpitStatus, this SetLayout call also places the character and balloon.
    /// </summary>
    protected override void CreateCockpitItems(int baseDepth)
    {
        base.CreateCockpitItems(baseDepth);

        GameObject anchor = mAnchorB.gameObject;
        UISprite sprite;
        float spaceValue = 0.0f;
        float spaceBottom = 170f;

        // 商品一覧ボタンの常設化対応　下段配置物の背景
        mFooterRoot = Util.CreateGameObject("FooterParent", anchor);

        // Two copies of one frame sprite with a bottom-left pivot, the second flipped with x scale
        // -1. They sit at x -2 and +2, so they extend in opposite directions and overlap by 4
        // units, both 170 below the anchor.
        sprite = Util.CreateSprite("StatusR", mFooterRoot, HudAtlas);
        Util.SetSpriteInfo(sprite, "menubar_frame", baseDepth, new Vector3(-2.0f, spaceValue - spaceBottom, 0.0f), new Vector3(1f, 1f, 1f), false, UIWidget.Pivot.BottomLeft);

        sprite = Util.CreateSprite("StatusL", mFooterRoot, HudAtlas);
        Util.SetSpriteInfo(sprite, "menubar_frame", baseDepth, new Vector3(2.0f, spaceValue - spaceBottom, 0.0f), new Vector3(-1f, 1f, 1f), false, UIWidget.Pivot.BottomLeft);

        HowToButtonLocation();

        //セット後の位置調整
        SetLayout(Util.ScreenOrientation);
    }

    private void UpdateHUD()
    {
    }

    /// <summary>
    /// Only stores the value; the title board and balloon read it when they are built, so call this
    /// before CreateCockpitStatus or rebuild the board with CreateEventTitleBoard afterwards.
    /// </summary>
    public void SetTotalBingoNum(int _count)
    {
        mTotalBingoCount = _count;
    }

    #region 再抽選ボタン用の記述
    /// <summary>
    /// Coroutine that builds the re-lottery group under the bottom-left anchor: rope and drum
    /// sprites, a Live2D figure rendered into a 400x400 texture, and the button on top. It yields
    /// each frame until the model has loaded, and only then finishes and sets Live2DLoadEnd.
    /// </summary>
    public IEnumerator CreateRelotteryItems(int depth)
    {
        GameObject anchor = mAnchorBL.gameObject;

        int eventID = mGame.mPlayer.Data.CurrentEventID;
        SMEventPageData mapdata = GameMain.GetEventPageData(eventID);
        JALTAROImage EventMapAtlas = ResourceManager.LoadImage(mapdata.EventSetting.MapAtlasKey).Image;

        //ルートオブジェクトの作成
        mReLotteryRoot = Util.CreateGameObject("ReLotteryRoot", anchor);
        // Resting position. MoveReLotteryButtonStart slides the group 270 units left to -190 and
        // back to x 80.
        mReLotteryRoot.transform.localPosition = new Vector3(80f, 290f, 0f);

        JALTAROImage atlasEVENTBINGO = ResourceManager.LoadImage("EVENTBINGO").Image;

        //ひも部分の描画
        UISprite lace = Util.CreateSprite("runa_lace", mReLotteryRoot, atlasEVENTBINGO);
        // Depths rise from rope (+1) through drum (+2) and figure (+3) to button (+4), so the
        // button draws above the rest.
        Util.SetSpriteInfo(lace, "runa_lace", depth + 1, new Vector3(0.0f, 21f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);

        //筒部分の描画
        UISprite GaraGara = Util.CreateSprite("GaraGara", mReLotteryRoot, EventMapAtlas);
        Util.SetSpriteInfo(GaraGara, "event_lottery", depth + 2, new Vector3(15f, 25f, 0f), Vector3.one, false, UIWidget.Pivot.Center);

        mNekoL2DRender = mGame.CreateLive2DRender(400, 400);
        {
            GameObject go = Util.CreateGameObject("CharNeko", mNekoL2DRender.gameObject);
            Live2DInstance mNekoL2DInst = go.AddComponent<Live2DInstance>();
            mNekoL2DInst.Init(mapdata.BingoMapSetting.ReLotteryLive2d, new Vector3(0.0f, 0.0f, 0.0f), 1f, Live2DInstance.PIVOT.CENTER, new Color(1f, 1f, 1f, 1f), true);

            // Checks once per frame; the instance's position, motion and registration with the
            // render happen only after loading ends.
            while (!mNekoL2DInst.IsLoadFinished())
            {
                yield return 0;
            } 

            mNekoL2DInst.Position = new Vector3(0f, 0.0f, -50f);
            mNekoL2DInst.StartMotion("motions/talk00.mtn", true, -1);

            mNekoL2DRender.ResisterInstance(mNekoL2DInst);
        }

        mNekoL2DTexture = Util.CreateGameObject("Neko", mReLotteryRoot).AddComponent<UITexture>();
        // The UITexture shows the render's output, so the figure appears as an ordinary widget
        // inside the group.
        mNekoL2DTexture.mainTexture = mNekoL2DRender.RenderTexture;
        mNekoL2DTexture.SetDimensions(400, 400);
        mNekoL2DTexture.transform.localPosition = new Vector3(-30f, 170f, 0f);
        mNekoL2DTexture.depth = depth + 3;

        mReLottery = Util.CreateJellyImageButton("ReLottery", mReLotteryRoot, EventMapAtlas, Util.BUTTON_TYPE.NORMAL);
        Util.SetImageButtonInfo(mReLottery, "LC_button_lottery", "LC_button_lottery", "LC_button_lottery",
                                        depth + 4, new Vector3(10.0f, -30.0f, 0.0f), Vector3.one);

        Util.AddImageButtonMessage(mReLottery, mGSM, "OnReLotteryButtonPushed", UIButtonMessage.Trigger.OnClick);
        
        // Replaces the button's hit box with a fixed 115x110 box centred 10 units left of and 38
        // units above the button.
        BoxCollider collider = mReLottery.GetComponent<BoxCollider>();

        if (collider != null)
        {
            collider.center = new Vector3(-10, 38, 0);
            collider.size = new Vector3(115, 110, 1);
        }

        mCockpitButtons.Add(mReLottery);

        Live2DLoadEnd = true;
    }

    /// <summary>
    /// The render object comes from mGame.CreateLive2DRender rather than from this cockpit's
    /// anchors, so the render and the texture that shows it are destroyed here before base cleanup.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mNekoL2DTexture != null)
        {
            Destroy(mNekoL2DTexture.gameObject);
        }

        if (mNekoL2DRender != null)
        {
            Destroy(mNekoL2DRender.gameObject);
        }
        
        base.OnDestroy();
    }

    /// <summary>
    /// Turns the re-lottery button on or off for both its look and its input by switching the
    /// JellyImageButton state and the BoxCollider together. Both components are fetched on the
    /// first call and then cached. Before CreateRelotteryItems has made the button, the call does
    /// nothing.
    /// </summary>
    public void UpdateReLotteryButton(bool setEnable)
    {
        if (mReLottery != null)
        {
            if (reLotteryJelly == null)
            {
                reLotteryJelly = mReLottery.GetComponent<JellyImageButton>();
            }
            reLotteryJelly.SetButtonEnable(setEnable);

            if (reLotteryCollider == null)
            {
                reLotteryCollider = mReLottery.GetComponent<BoxCollider>();
            }
            reLotteryCollider.enabled = setEnable;
        }
    }

    /// <summary>
    /// Returns at once; if calls overlap, they wait on IsMoveNow inside the coroutine.
    /// </summary>
    public void MoveReLotteryButton(bool outsideMode)
    {
        StartCoroutine(MoveReLotteryButtonStart(outsideMode));
    }

    private IEnumerator MoveReLotteryButtonStart(bool outsideMode)
    {
        if (mReLotteryRoot == null)
        {
            yield break;
        }

        // A second call waits here until the running slide clears IsMoveNow, so slides run one
        // after another.
        while (IsMoveNow == true)
        {
            yield return null;
        }

        IsMoveNow = true;
        int moveBase = 1;
        float nowPosX = mReLotteryRoot.transform.localPosition.x;
        float nowPosY = mReLotteryRoot.transform.localPosition.y;

        //外側へは移動量をマイナスへ
        if (outsideMode == true)
        {
            moveBase = -1;
        }

        // Moves 1 unit per step for up to 270 steps and yields on every 20th step, so the slide
        // spans 14 frames. From x 80 an outward slide ends at -190, and from -190 an inward slide
        // ends at 80.
        for (int i = 1; i <= 270; i += 1)
        {
            mReLotteryRoot.transform.localPosition = new Vector3(nowPosX + (i * moveBase), nowPosY, 0f);

            if ((i % 20) == 0)
            {
                yield return null;
            }

            //内側への移動終了
            if (outsideMode == false)
            {
                // This break fires only if an inward slide passes x 80 before its 270 steps run
                // out, which means it started to the right of -190.
                if (mReLotteryRoot.transform.localPosition.x > 80f)
                {
                    break;
                }
            }
        }

        //移動終了後の手動ピッタリ補正
        if (outsideMode == false)
        {
            // At the inward end the group makes a small bounce: +1, +2, +3 units and then -1, -2,
            // -3, one frame each, from x 80 out to 86 and back. It then rests at (80, nowPosY).
            // The outward end snaps straight to -190.
            mReLotteryRoot.transform.localPosition = new Vector3(80f, 300f, 0f);

            for (int i = 1; i <= 3; i += 1)
            {
                mReLotteryRoot.transform.localPosition = new Vector3(mReLotteryRoot.transform.localPosition.x + i, nowPosY, 0f);
                yield return null;
            }

            for (int i = 1; i <= 3; i += 1)
            {
                mReLotteryRoot.transform.localPosition = new Vector3(mReLotteryRoot.transform.localPosition.x - i, nowPosY, 0f);
                yield return null;
            }

            mReLotteryRoot.transform.localPosition = new Vector3(80f, nowPosY, 0f);

        }
        else
        {
            mReLotteryRoot.transform.localPosition = new Vector3(-190f, nowPosY, 0f);
        }

        IsMoveNow = false;

        yield break;
    }
    #endregion

    #region キャラジャンプ時に反映する各種表示物の処理
    /// <summary>
    /// Hides the balloon, then waits for the base jump-up to finish.
    /// </summary>
    public override IEnumerator JumpUpLive2dCharacter(CompanionData.MOTION motion)
    {
        if (mFukidashiSprite != null)
        {
            NGUITools.SetActive(mFukidashiSprite.gameObject, false);
        }

        yield return StartCoroutine(base.JumpUpLive2dCharacter(motion));

    }

    public override IEnumerator JumpDownLive2dCharacter(CompanionData.MOTION motion, CompanionData.MOTION after_loop_motion = CompanionData.MOTION.STAY0)
    {
        //ジャンプダウン中に表示処理を入れると実際の床に沈み込んで見えるので挙動修正
        yield return StartCoroutine(base.JumpDownLive2dCharacter(motion, after_loop_motion));

        if (mFukidashiSprite != null)
        {
            NGUITools.SetActive(mFukidashiSprite.gameObject, true);
        }
    }

    //Landscape切り替え時に各フキダシーなどの表示物を配置変更
    public override void SetLayout(ScreenOrientation o)
    {
        base.SetLayout(o);

        // After the base layout, the character is re-parented: to the centre anchor at (136, 320)
        // in portrait and to the bottom-left anchor at (463, 320) in landscape. Other orientations
        // leave it where it is.
        switch (o)
        {
        case ScreenOrientation.Portrait:
        case ScreenOrientation.PortraitUpsideDown:

            if (mCharacterTrans != null)
            {
                mCharacterTrans.SetParent(mAnchorC.transform);
                mCharacterTrans.SetLocalPosition(136, 320);
            }
            break;

        case ScreenOrientation.LandscapeLeft:
        case ScreenOrientation.LandscapeRight:

            if (mCharacterTrans != null)
            {
                mCharacterTrans.SetParent(mAnchorBL.transform);
                mCharacterTrans.SetLocalPosition(463.0f, 320);
            }
            break;

        default:
            break;
        }

        // Runs for every orientation; those the switch above skips fall into the landscape default
        // of SetFukidashiLayout.
        SetFukidashiLayout(o);

        //商品一覧ボタンの下段配置変更
        if (o == ScreenOrientation.Portrait || o == ScreenOrientation.PortraitUpsideDown)
        {
            if (mFooterRoot != null)
            {
                mFooterRoot.transform.localPosition = Vector3.zero;
            }
        }
        else if (o == ScreenOrientation.LandscapeLeft || o == ScreenOrientation.LandscapeRight)
        {
            if (mFooterRoot != null)
            {
                mFooterRoot.transform.localPosition = new Vector3(0f, -200.0f, 0f);
            }
        }
    }

    /// <summary>
    /// In landscape the balloon root is mirrored (x scale -1) and lowered 50 units. The two labels
    /// also get x scale -1, so their combined scale is back to +1 and the text reads normally while
    /// the bubble shape faces the other way. Portrait resets all three to scale 1 and the root to
    /// the origin.
    /// </summary>
    private void SetFukidashiLayout(ScreenOrientation o)
    {
        switch (o)
        {
        case ScreenOrientation.Portrait:
        case ScreenOrientation.PortraitUpsideDown:
            //基本は縦設定なので、横を縦で使用する場合はReset
            if (mFukidashiRoot != null)
            {
                mFukidashiRoot.transform.SetLocalScale(1, 1);
                mFukidashiRoot.transform.SetLocalPosition(0,0, 0.0f);
            }

            if (mAtoNanbingoGO != null)
            {
                mAtoNanbingoGO.transform.SetLocalScale(1, 1);
            }

            if (mDeGetGO != null)
            {
                mDeGetGO.transform.SetLocalScale(1, 1);
            }
            break;

        default:
            //横は左右逆のままでOK
            if (mFukidashiRoot != null)
            {
                mFukidashiRoot.transform.SetLocalScale(-1, 1);
                mFukidashiRoot.transform.SetLocalPosition(0, -50, 0.0f);
            }

            if (mAtoNanbingoGO != null)
            {
                mAtoNanbingoGO.transform.SetLocalScale(-1, 1);
            }

            if (mDeGetGO != null)
            {
                mDeGetGO.transform.SetLocalScale(-1, 1);
            }
            break;
        }
    }
    #endregion
}
