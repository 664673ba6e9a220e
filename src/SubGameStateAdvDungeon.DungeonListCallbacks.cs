/*
 * Builds the rows of the dungeon selection list and then drives what happens once the list is
 * ready and finished sliding in. OnCreateItem_Dungeon runs once per row; it reads the dungeon's
 * save data to decide whether the dungeon opens at once, is queued in mUnlockDungeonDataList for
 * an unlock presentation, or is shown locked, then builds the board, labels and go button. It
 * records rows in mCreatedDungeonData, buttons in buttonList and mNext2ButtonEnableList, and area
 * labels in mAreaLabelDict. OnCreateFinish_Dungeon runs after all rows exist and attaches a
 * slide-in behavior whose completion calls OnMoveFinished_Dungeon. For tower events it also
 * scrolls to the newly unlocked dungeon. OnMoveFinished_Dungeon re-enables footer widgets and
 * held-back go buttons, picks the next state, and shows the event guide the first time an event is
 * opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class SubGameStateAdvDungeon : AdvSubGameState
{
    //ダンジョンリストアイテム作成コールバック
    private void OnCreateItem_Dungeon(GameObject itemGO, int index, SMVerticalListItem item, SMVerticalListItem lastItem)
    {
        //コンポーネント
        AdvListItem_Dungeon listitem = item as AdvListItem_Dungeon;

        //デプス
        int depth = mItemList.ListBaseDepth + 1;

        //イメージの読み込み
        JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
        // adv_hud supplies the pulsing New icon, while adv_play supplies the Cleared mark, the go
        // button and the lock icon used further down.
        JALTAROImage adv_hud = ResourceManager.LoadImage("ADVHUD").Image;
        JALTAROImage adv_play = ResourceManager.LoadImage("ADVMENUPLAY").Image;

        //FONT
        UIFont mFont = GameMain.LoadFont();

        //Create sprites
        UISprite Mask = null;
        UISprite Back = null;
        UILabel TmpLabel = null;

        //Dungeon Info with button info
        AdvItemDungeonData listinfo = new AdvItemDungeonData();

        //各サイズの相対参照用
        float cellWidth = mItemList.mList.cellWidth;
        // The cell size makes the gray backing fill the whole row. The casts below drop any
        // fraction, so a cell width of 120.7 gives a 120 px sprite.
        float cellHeight = mItemList.mList.cellHeight;

        //背景のグレー
        Back = Util.CreateSprite("Back", itemGO, atlas);
        Util.SetSpriteInfo(Back, "null", depth + 1, Vector3.zero, Vector3.one, false);
        Back.width = (int)cellWidth;
        Back.height = (int)cellHeight;

        AdvListItem_Dungeon m_saveddata = listitem;
        // The opened flag is read once, before the loop below may set it, so a dungeon opened here
        // is still treated as unopened for the rest of this call.
        bool mSaveData = m_saveddata.data.SaveData.mOpend;

        listinfo.listitemdata = m_saveddata;
        listinfo.itemGo = itemGO;
        listinfo.item = item;
        listinfo.lastItem = lastItem;

        //追加解放ダンジョンフラグ
        bool unlockFlag = false;

        //ダンジョンセーブデータに登録されていない時
        if (!mSaveData)
        {
            // This finds the settings entry for this dungeon's difficulty. The break after the
            // first match means only one entry is used. If no entry matches, nothing is opened or
            // queued and the save data stays unchanged.
            for (int i = 0; i < mGame.GameProfile.AdvSettings.MaxLvl.Count; ++i)
            {
                if (mGame.GameProfile.AdvSettings.MaxLvl[i].difficulty == m_saveddata.data.difficulty)
                {
                    //最初のステージの時は、Openステータスにする
                    if (mGame.GameProfile.AdvSettings.MaxLvl[i].first == m_saveddata.data.index && m_saveddata.data.difficulty != 0 || m_saveddata.data.index == 60000)
                    {
                        // This branch runs for the first dungeon of a non-zero difficulty, or for
                        // index 60000 at any difficulty, because && binds before ||. The dungeon
                        // is opened and the save is written at once.
                        m_saveddata.data.SaveData.mOpend = true;
                        mGame.SaveAdvData(false, false, false);
                    }
                    //解除ダンジョンの時(通常系)
                    else if (m_saveddata.data.unlockdungeon != 0 && m_saveddata.data.eventType == 0)
                    {
                        // Regular dungeons with an unlock requirement are queued for the unlock
                        // presentation. Setting mPlayed to false makes the New icon appear, and
                        // unlockFlag makes the go button start locked further down.
                        unlockFlag = true;
                        m_saveddata.data.SaveData.mPlayed = false;
                        mUnlockDungeonDataList.Add(m_saveddata.data);
                        if (mGame.GameProfile.AdvSettings.MaxLvl[i].first == m_saveddata.data.index && m_saveddata.data.difficulty == (int)Def.AdvDungeonDifficulty.NORMAL)
                        {
                            // firstUnlockFlg is raised only when the queued dungeon is the first
                            // one of the NORMAL difficulty.
                            firstUnlockFlg = true;
                        }
                    }
                    //解除ダンジョンの時(塔イベ)
                    else if (m_saveddata.data.unlockdungeon != 0 && m_saveddata.data.eventType == 2)
                    {
                        // Tower event dungeons are queued only once IsUnlock passes. They do not
                        // set unlockFlag, so their go button is not locked by the unlock branch.
                        if (m_saveddata.data.IsUnlock())
                        {
                            mUnlockDungeonDataList.Add(m_saveddata.data);
                        }
                    }
                    //解除ダンジョンの時(ポイント獲得イベ)
                    else if (m_saveddata.data.unlockdungeon != 0 && m_saveddata.data.eventType == 3)
                    {
                        if (m_saveddata.data.IsUnlock())
                        {
                            // Point-get event dungeons behave like regular unlocks, but only once
                            // IsUnlock passes. Until then nothing is queued, and the lock is drawn
                            // by the event-type-3 branch further down.
                            unlockFlag = true;
                            m_saveddata.data.SaveData.mPlayed = false;
                            mUnlockDungeonDataList.Add(m_saveddata.data);
                        }
                    }
                    else
                    {
                        // This covers dungeons with no unlock requirement, and event types other
                        // than 0, 2 and 3. They are opened and saved immediately.
                        m_saveddata.data.SaveData.mOpend = true;
                        mGame.SaveAdvData(false, false, false);
                    }

                    break;
                }
            }
        }

        JALTAROImage board_atlas = null;
        // Regular dungeons use this panel from ADVMENUPLAY. Event types 2 and 3 load a per-event
        // atlas named with a two-digit id, so eventId 5 loads "ADVEVENTHUD05".
        string board_atlas_img = "adv_dungeon00";
        if (m_saveddata.data.eventType == 2)
        {
            board_atlas = ResourceManager.LoadImage("ADVEVENTHUD" + m_saveddata.data.eventId.ToString("00")).Image;
            board_atlas_img = "adv_stage_panel_tower";
        }
        else if (m_saveddata.data.eventType == 3)
        {
            board_atlas = ResourceManager.LoadImage("ADVEVENTHUD" + m_saveddata.data.eventId.ToString("00")).Image;
            board_atlas_img = "adv_play_panel10_03";
        }
        else
        {
            board_atlas = ResourceManager.LoadImage("ADVMENUPLAY").Image;
        }

        // Mask holds the board panel. Most of the later widgets are parented to it, so their
        // positions are measured from the board's centre.
        Mask = Util.CreateSprite("Board", itemGO, board_atlas);
        Util.SetSpriteInfo(Mask, board_atlas_img, depth + 2, new Vector3(0, 0, 0), Vector3.one, false);
        // The Sliced type lets the panel stretch to its widget size without distorting its
        // corners.
        Mask.type = UIBasicSprite.Type.Sliced;

        if (m_saveddata.data.eventType == 3)
        {
            //領域表示枠
            Back = Util.CreateSprite("AreaPanel", Mask.gameObject, board_atlas);
            // Back is reused here; the gray backing sprite already exists, so only the variable is
            // overwritten.
            Util.SetSpriteInfo(Back, "adv_play_area_panel", depth + 3, new Vector3(-187, 15, 0), Vector3.one, false, UIWidget.Pivot.Center);
        }

        //リストアイテム保存
        listinfo.boardImage = Mask.gameObject;
        // The row is recorded so OnCreateFinish_Dungeon can later find its GameObject by dungeon
        // index.
        mCreatedDungeonData.Add(listinfo);

        //クリアステータスの設定
        bool mSaveDataClear = false;
        // Clear status is read only for event types 0 and 2, so point-get event dungeons never
        // show the Cleared mark.
        if (m_saveddata.data.eventType == 0 || m_saveddata.data.eventType == 2)
        {
            mSaveDataClear = m_saveddata.data.SaveData.mClear;
        }

        //未解放ダンジョン対応
        bool isDungeonUnlock = true;
        // isDungeonUnlock becomes false only for a point-get dungeon that is not unlockable yet,
        // which keeps the New icon off locked boards.
        if (m_saveddata.data.eventType == 3 && !m_saveddata.data.IsUnlock())
        {
            isDungeonUnlock = false;
        }

        //未プレイ＝New Clear＝クリア
        if (!m_saveddata.data.SaveData.mPlayed && isDungeonUnlock)
        {
            //new_icon
            Back = Util.CreateSprite("New", Mask.gameObject, adv_hud);
            // The icon sits near the board's top-left corner, using integer halves. A 600×120
            // board puts it at (-250, 49).
            Util.SetSpriteInfo(Back, "gsy_icon_new_small", depth + 10, new Vector3((-Mask.width / 2) + 50, (Mask.height / 2) - 11, 0), Vector3.one, false);
            // The icon pulses between normal scale and 1.1 in a ping-pong loop every 0.5 seconds.
            TweenUtil.ScaleTo(Back.gameObject, new Vector3(1.1f, 1.1f, 1f), iTween.EaseType.spring, iTween.LoopType.pingPong, 0.5f);
            if (unlockFlag)
            {
                // The New icon of a row being unlocked is kept for the unlock presentation. If
                // several rows qualify, the last one created wins.
                mNewEffectSprite = Back;
            }
        }
        else if (mSaveDataClear)
        {
            //clear
            Back = Util.CreateSprite("Cleared", Mask.gameObject, adv_play);
            // The Cleared mark appears only when the dungeon has been played; the New icon takes
            // precedence.
            Util.SetSpriteInfo(Back, "adv_clear", depth + 10, new Vector3((-Mask.width / 2) + 67, (Mask.height / 2) - 11, 0), Vector3.one, false);
        }

        //DungeonName
        string use_name = m_saveddata.data.name;
        UILabel Name = Util.CreateLabel("DungeonName", Mask.gameObject, mFont);
        if (m_saveddata.data.eventType == 2) //塔イベダンジョン名表示初期座標
        {
            // The tower name is right-pivoted so it ends just left of the go button at x=175.
            Util.SetLabelInfo(Name, use_name, depth + 4, new Vector3(-65, -7, 0), 28, 0, 0, UIWidget.Pivot.Right);
            Name.effectStyle = UILabel.Effect.Outline8;
            Name.effectColor = Color.white;
            Name.effectDistance = new Vector2(2, 2);
            Name.SetDimensions(170, 50);
            Name.color = Def.DEFAULT_ADV_MESSAGE_COLOR;
        }
        else if (m_saveddata.data.eventType == 3) //ポイント獲得イベダンジョン名表示初期座標
        {
            Util.SetLabelInfo(Name, use_name, depth + 4, new Vector3(-243, 15, 0), 25, 0, 0, UIWidget.Pivot.Left);
            // The width comes from TOWEREVENT_DUNGEON_HEIGHT, and the height is fixed at 50.
            Name.SetDimensions(TOWEREVENT_DUNGEON_HEIGHT, 50);
            Name.color = Color.white;
            Name.effectStyle = UILabel.Effect.Shadow;
            Name.effectColor = Color.black;
            Name.effectDistance = new Vector2(1, 1);
        }
        else//通常系ダンジョン名表示初期座標
        {
            Util.SetLabelInfo(Name, use_name, depth + 4, new Vector3(-240, 0, 0), 32, 0, 0, UIWidget.Pivot.Left);
            Name.SetDimensions(400, 50);
            Name.color = Def.DEFAULT_ADV_MESSAGE_COLOR;
        }
        // ShrinkContent scales long names down to fit the dimensions set above instead of wrapping
        // them.
        Name.overflowMethod = UILabel.Overflow.ShrinkContent;

        if (m_saveddata.data.eventType == 3)//ポイント獲得イベントダンジョンの時
        {
            //領域立て処理
            AdvStageData tAreaStage = null;

            // For point-get dungeons, the stage shown as the current area is picked from this
            // dungeon's stages. With no stage list, no area label is made.
            List<AdvStageData> stageDataList = mGame.GetAdvStageDataListFromDungeon(m_saveddata.data.index);

            if (stageDataList != null)
            {
                // The sort uses AdvStageData's own ordering, so index 0 below is its first stage
                // in that order.
                stageDataList.Sort();

                // When this dungeon was just cleared in the point-get event, the area resets to
                // its first stage. Otherwise the first unlocked stage in sorted order is used.
                if (bPGEventDungeonClear && mLastStageData.dungeon_index == m_saveddata.data.index)
                {
                    //ポイント獲得イベのダンジョンをクリアしたとき
                    tAreaStage = stageDataList[0];
                }
                else
                {
                    // If no stage is unlocked, tAreaStage stays null and the area label is
                    // skipped.
                    for (int i = 0; i < stageDataList.Count(); ++i)
                    {
                        if (stageDataList[i].IsUnlock())
                        {
                            tAreaStage = stageDataList[i];
                            break;
                        }
                    }
                }
            }

            if (tAreaStage != null)
            {
                UILabel AreaLabelDesc = Util.CreateLabel("NowArea", Mask.gameObject, mFont);
                Util.SetLabelInfo(AreaLabelDesc, tAreaStage.name, depth + 4, new Vector3(-103, -20, 0), 26, 0, 0, UIWidget.Pivot.Center);
                AreaLabelDesc.color = Color.white;

                // Colors come from the selected event's color table when the key exists; otherwise
                // the fixed default below is used. The same fallback pattern repeats for the point
                // labels.
                if (mGame.mAdvPointGetEventDataDict.ContainsKey(mSelectedEventID) && mGame.mAdvPointGetEventDataDict[mSelectedEventID].mPGEvColorDataDict.ContainsKey(AdvPointGetEventData.COLOR_TYPE.STAGEAREA))
                {
                    AreaLabelDesc.effectColor = mGame.mAdvPointGetEventDataDict[mSelectedEventID].mPGEvColorDataDict[AdvPointGetEventData.COLOR_TYPE.STAGEAREA];
                }
                else//default
                {
                    AreaLabelDesc.effectColor = new Color32(94, 38, 89, 255);
                }

                AreaLabelDesc.effectStyle = UILabel.Effect.Shadow;
                AreaLabelDesc.effectDistance = new Vector2(3, 2);

                // The label is stored under the dungeon index, replacing any earlier label for the
                // same index.
                mAreaLabelDict[m_saveddata.data.index] = AreaLabelDesc;
            }

            //データ取得
            int tClearPoint = 0;

            // The clear point stays 0 when either the event or this dungeon is missing from the
            // event data.
            if (mGame.mAdvPointGetEventDataDict.ContainsKey(mSelectedEventID) && mGame.mAdvPointGetEventDataDict[mSelectedEventID].mPGEvDungeonDataDict.ContainsKey(m_saveddata.data.index))
            {
                tClearPoint = mGame.mAdvPointGetEventDataDict[mSelectedEventID].mPGEvDungeonDataDict[m_saveddata.data.index].mDungeonClearPoint;
            }

            //クリア報酬ポイント文字
            UILabel ClearPointDesc = Util.CreateLabel("ClearPointDesc", Mask.gameObject, mFont);
            Util.SetLabelInfo(ClearPointDesc, Localization.Get("AdvEvPointCourseClear00"), depth + 4, new Vector3(30, 20, 0), 15, 0, 0, UIWidget.Pivot.Center);
            if (mGame.mAdvPointGetEventDataDict.ContainsKey(mSelectedEventID) && mGame.mAdvPointGetEventDataDict[mSelectedEventID].mPGEvColorDataDict.ContainsKey(AdvPointGetEventData.COLOR_TYPE.POINT_TXT_FRONT))
            {
                ClearPointDesc.color = mGame.mAdvPointGetEventDataDict[mSelectedEventID].mPGEvColorDataDict[AdvPointGetEventData.COLOR_TYPE.POINT_TXT_FRONT];
            }
            else//default
            {
                ClearPointDesc.color = new Color32(40, 75, 77, 255);
            }

            if (mGame.mAdvPointGetEventDataDict.ContainsKey(mSelectedEventID) && mGame.mAdvPointGetEventDataDict[mSelectedEventID].mPGEvColorDataDict.ContainsKey(AdvPointGetEventData.COLOR_TYPE.POINT_TXT_BACK))
            {
                ClearPointDesc.effectColor = mGame.mAdvPointGetEventDataDict[mSelectedEventID].mPGEvColorDataDict[AdvPointGetEventData.COLOR_TYPE.POINT_TXT_BACK];
            }
            else//default
            {
                ClearPointDesc.effectColor = Color.white;
            }

            ClearPointDesc.effectStyle = UILabel.Effect.Outline8;
            ClearPointDesc.effectDistance = new Vector2(2, 2);

            //クリア報酬ポイント数値
            UILabel ClearPoint = Util.CreateLabel("ClearPoint", Mask.gameObject, mFont);
            // Concatenating with "" turns the integer into its decimal text, so 1500 is shown as
            // "1500".
            Util.SetLabelInfo(ClearPoint, "" + tClearPoint, depth + 4, new Vector3(30, -17, 0), 38, 0, 0, UIWidget.Pivot.Center);
            if (mGame.mAdvPointGetEventDataDict.ContainsKey(mSelectedEventID) && mGame.mAdvPointGetEventDataDict[mSelectedEventID].mPGEvColorDataDict.ContainsKey(AdvPointGetEventData.COLOR_TYPE.POINT_NUM_BACK))
            {
                ClearPoint.color = mGame.mAdvPointGetEventDataDict[mSelectedEventID].mPGEvColorDataDict[AdvPointGetEventData.COLOR_TYPE.POINT_NUM_BACK];
            }
            else//default
            {
                ClearPoint.color = new Color32(0, 81, 203, 255);
            }
            ClearPoint.effectColor = Color.white;
            ClearPoint.effectStyle = UILabel.Effect.Outline8;
            ClearPoint.effectDistance = new Vector2(2, 2);
        }

        //各ダンジョンへのボタン
        UIButton TmpButton = Util.CreateJellyImageButton("Getbutton", Mask.gameObject, adv_play, Util.BUTTON_TYPE.NORMAL);
        // The tower button is lowered by 7 to line up with the tower name label at y=-7.
        if (m_saveddata.data.eventType == 2)//TowerEventDungeon
        {
            Util.SetImageButtonInfo(TmpButton, "LC_button_go", "LC_button_go", "LC_button_go", depth + 4, new Vector3(175, -7, 0), Vector3.one);
        }
        else//Normal
        {
            Util.SetImageButtonInfo(TmpButton, "LC_button_go", "LC_button_go", "LC_button_go", depth + 4, new Vector3(175, 0, 0), Vector3.one);
        }
        // A click sends the OnGoPushed_Dungeon message to this state object.
        Util.AddImageButtonMessage(TmpButton, this, "OnGoPushed_Dungeon", UIButtonMessage.Trigger.OnClick);
        // UIDragScrollView lets a drag that starts on the button still scroll the list.
        UIDragScrollView SDragSC2 = TmpButton.gameObject.AddComponent<UIDragScrollView>();
        SDragSC2.scrollView = mItemList.mListScrollView;
        // This component carries the row's list item and index, which tells the click handler
        // which dungeon was chosen.
        SMVerticalComponent component = TmpButton.gameObject.AddComponent<SMVerticalComponent>();
        component.ListItem = listitem;
        component.Index = index;

        if (unlockFlag)
        {
            JellyImageButton tButton = TmpButton.GetComponent<JellyImageButton>();
            if (tButton != null)
            {
                // A dungeon awaiting unlock starts disabled, with a lock icon on top. The lock
                // sprite and button are kept in fields for the unlock presentation; only the last
                // locked row's references survive.
                tButton.SetButtonEnable(false);
            }
            Back = Util.CreateSprite("Lock" + index, TmpButton.gameObject, adv_play);
            Util.SetSpriteInfo(Back, "adv_play_panel_lock", depth + 6, new Vector3(0, 0, 0), Vector3.one, false);

            mLockIconSprite = Back;
            mLockButton = tButton;

            // The locked button still joins buttonList, unlike the point-get locked case below.
            buttonList.Add(TmpButton);
        }
        else if (m_saveddata.data.eventType == 3 && !m_saveddata.data.IsUnlock())
        {
            JellyImageButton tButton = TmpButton.GetComponent<JellyImageButton>();
            if (tButton != null)
            {
                tButton.SetButtonEnable(false);
            }
            // Disabling the collider as well stops taps from reaching the button at all. This
            // button joins neither buttonList nor mNext2ButtonEnableList, so it stays locked after
            // the slide.
            BoxCollider tBC = TmpButton.GetComponent<BoxCollider>();
            if (tBC != null)
            {
                tBC.enabled = false;
            }
            Back = Util.CreateSprite("Lock" + index, TmpButton.gameObject, adv_play);
            Util.SetSpriteInfo(Back, "adv_play_panel_lock", depth + 6, new Vector3(0, 0, 0), Vector3.one, false);
        }
        else
        {
            //next2ボタンの対象です
            JellyImageButton buttonCom = TmpButton.GetComponent<JellyImageButton>();
            // Playable buttons start disabled and are enabled in OnMoveFinished_Dungeon once the
            // slide ends, so taps during the slide-in are ignored.
            if (buttonCom != null)
            {
                buttonCom.SetButtonEnable(false);
                mNext2ButtonEnableList.Add(buttonCom);
            }

            buttonList.Add(TmpButton);
        }

        //DebugOnly:Create debug infomations
        if (GameMain.USE_DEBUG_DIALOG && mGame.mDebugAdvShowStageInfo)
        {
            TmpLabel = Util.CreateLabel("StageNameDebug", TmpButton.gameObject, mFont);
            // Casting to the enum prints the difficulty's name, or its number when no name
            // matches.
            use_name = "Dif:" + (Def.AdvDungeonDifficulty)m_saveddata.data.difficulty;
            Util.SetLabelInfo(TmpLabel, use_name, depth + 5, new Vector3(80, 50, 0), 18, 0, 0, UIWidget.Pivot.Right);
            TmpLabel.color = Def.DEFAULT_ADV_MESSAGE_COLOR;
            TmpLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
        }

        //生成リストに追加
        if (itemGO != null)
        {
            //スロットの実態ゲームオブジェクト
            itemGoList.Add(itemGO);
        }
    }

    //作成終了後に呼ばれるコールバック
    private void OnCreateFinish_Dungeon()
    {
        //共通の作成終了後コールバック
        CreateDungeonFinished();
        
        //見切れ対策。
        if (mClippingPanelGO != null)
        {
            // Turning the panel off and on again forces its widgets to refresh so items are not
            // clipped.
            NGUITools.SetActive(mClippingPanelGO, false);
            NGUITools.SetActive(mClippingPanelGO, true);
        }

        // The slide-in setup and auto-centering run only when mIsOrtChange is false. Otherwise the
        // list keeps its current position and OnMoveFinished_Dungeon is not hooked up here.
        if (mIsOrtChange == false)
        {
            //リスト位置セット
            mItemListPGO.transform.localPosition = new Vector3(mItemListPGO_Pos.x, mItemListPGO_Pos.y, 0);

            //移動ビヘイビアセット
            SMListMoveSlide behavior = mItemList.gameObject.AddComponent<SMListMoveSlide>();
            // One slide entry is made per row GameObject, in list order, with its index.
            List<SMListMoveSlideItem> itemList = new List<SMListMoveSlideItem>();

            for (int i = 0; i < mItemList.ListItems.Count; i++)
            {
                SMListMoveSlideItem item;

                item = new SMListMoveSlideItem();
                item.Index = i;
                item.GO = mItemList.ListItems[i];

                itemList.Add(item);
            }

            // The slide behavior is started from the stored initial and target offsets, with 500f
            // and false passed as they stand.
            behavior.Init(mSlideInInitPosOffset, 500f, mSlideInTargetPosOffset, itemList, false);

            mItemListBehavior = behavior;
            // OnMoveFinished_Dungeon is registered to run when the slide behavior completes.
            mItemList.SetBehavior(mItemListBehavior, OnMoveFinished_Dungeon);

            // ダンジョン選択画面開いた時に、解放したダンジョンが現在画面の中央にいない場合画面をスライドさせて進捗状況を見せる
            switch (mSelectDGMode)
            {
                case DGMODE.TOWER_EVENT:
                    // Auto-centering happens only after a first clear of the last played dungeon,
                    // and only if something was queued for unlock. The first queued dungeon is the
                    // target.
                    if (mIsLastPlayDungeonFirstClear && mUnlockDungeonDataList.Count > 0)
                    {
                        UICenterOnChild coc = mItemList.mList.GetComponent<UICenterOnChild>();
                        if (coc)
                        {
                            // The queued dungeon is matched to its created row by index. Rows with
                            // missing data are skipped by the null checks.
                            AdvItemDungeonData unlockedDungeonData = mCreatedDungeonData.FirstOrDefault(
                            a => (a.listitemdata != null &&
                                a.listitemdata.data != null &&
                                a.listitemdata.data.index == mUnlockDungeonDataList[0].index));
                            if (unlockedDungeonData != null && unlockedDungeonData.itemGo)
                            {
                                // The original spring strength is saved, then raised to 10000
                                // before centering so the jump is near instant. The onFinished
                                // callback restores the saved value.
                                float strength = coc.springStrength;
                                coc.onFinished = () =>
                                {
                                    // After centering, the scrollbar is kept inside 0.01 to 0.99,
                                    // so a value of 1.0 becomes 0.99 and 0.0 becomes 0.01.
                                    if (mItemList.mListScrollView.verticalScrollBar.value > 0.99f)
                                    {
                                        mItemList.mListScrollView.verticalScrollBar.value = 0.99f;
                                    }
                                    else if (mItemList.mListScrollView.verticalScrollBar.value < 0.01f)
                                    {
                                        mItemList.mListScrollView.verticalScrollBar.value = 0.01f;
                                    }
                                    coc.springStrength = strength;                                                    
                                };
                                coc.springStrength = 10000f;
                                coc.Recenter();
                                // Centering runs in three steps: Recenter first, then
                                // DetachScrollCentering, then CenterOn the unlocked row's
                                // transform.
                                coc.DetachScrollCentering();
                                coc.CenterOn(unlockedDungeonData.itemGo.transform);
                            }
                        }
                    }
                    break;
            }
        }
    }

    //リストスライドの終了後に呼ばれるコールバック
    private void OnMoveFinished_Dungeon()
    {
        // These flags mark the slide as done and allow the tutorial check.
        moving = false;

        //チュートリアルメッセージを見れる状態設定
        mIsNeedTutorialCheck = true;

        mIsDungeonListItemMoveFinished = true;
        mIsDungeonListItemMoving = false;

        //見切れ対策。
        if (mClippingPanelGO != null)
        {
            // Unlike the creation callback, this toggles the panel's children rather than the
            // panel itself to refresh clipping.
            NGUITools.SetActiveChildren(mClippingPanelGO, false);
            NGUITools.SetActiveChildren(mClippingPanelGO, true);
        }

        //フッターボタン類をここで有効にする。
        //ボタン
        if (mReturnButton != null)
        {
            // The footer widgets, hidden while the list slides in, are shown now. Each one is
            // skipped if it was never created.
            NGUITools.SetActiveSelf(mReturnButton.gameObject, true);
        }

        if (mDifficultySprite != null)
        {
            NGUITools.SetActiveSelf(mDifficultySprite.gameObject, true);
        }
        if (mHowToPlayButton != null)
        {
            NGUITools.SetActiveSelf(mHowToPlayButton.gameObject, true);
        }
        if (mRewardListButton != null)
        {
            NGUITools.SetActiveSelf(mRewardListButton.gameObject, true);
        }

        if (mPointGauge != null)
        {
            NGUITools.SetActiveSelf(mPointGauge.gameObject, true);
        }

        if (mSpListPanel != null)
        {
            NGUITools.SetActiveSelf(mSpListPanel.gameObject, true);
        }

        if (mSpListButton != null)
        {
            NGUITools.SetActiveSelf(mSpListButton.gameObject, true);
        }

        if (mSpListLabel != null)
        {
            NGUITools.SetActiveSelf(mSpListLabel.gameObject, true);
        }

        //ダンジョン名x2したやつのタップ判定を有効にする。
        for (int i = 0; i < mNext2ButtonEnableList.Count; i++)
        {
            // The held-back go buttons are enabled, then the list is cleared so a later slide does
            // not enable them again.
            mNext2ButtonEnableList[i].SetButtonEnable(true);
        }
        mNext2ButtonEnableList.Clear();


        //領域が増えたがSPが足りない状態の時に選択されるエリア
        if (mAreaReset == true)
        {
            // A pending area reset takes precedence and opens the area map. Otherwise, only the
            // point-get mode may open its own map.
            mAreaReset = false;
            state = DEF_STATE.OPEN_AREA_MAP;
        }
        else if (mSelectDGMode == DGMODE.POINTGET_EVENT)
        {
            // The event point map opens only when the after-event points for the selected event
            // are present and non-zero.
            if (mGame.mAfterEventPointDict.ContainsKey(mSelectedEventID) && mGame.mAfterEventPointDict[mSelectedEventID] != 0)
            {
                state = DEF_STATE.OPEN_EVENT_POINTGET_MAP;
            }
        }

        //ポイント獲得なら初回に説明表示
        if (mSelectDGMode == DGMODE.POINTGET_EVENT ||
            mSelectDGMode == DGMODE.TOWER_EVENT)
        {
            // For point-get and tower events, the guide is shown once per event id. The save entry
            // is marked as shown and saved before the guide opens.
            bool bShowInfo = false;

            if (mGame.mPlayer.AdvSaveData.mAdvEventShowInfoSaveDict.ContainsKey(mSelectedEventID))
            {
                // An existing entry is shown only while mShowInfo is false; it is then flipped to
                // true so the guide does not repeat.
                if (mGame.mPlayer.AdvSaveData.mAdvEventShowInfoSaveDict[mSelectedEventID].mShowInfo == false)
                {
                    bShowInfo = true;
                    mGame.mPlayer.AdvSaveData.mAdvEventShowInfoSaveDict[mSelectedEventID].mShowInfo = true;
                    mGame.SaveAdvData(false, false, false);
                }
            }
            else
            {
                // With no entry yet, a new one is created already marked as shown and saved, and
                // the guide opens this time.
                bShowInfo = true;
                AdvEventShowInfo tShowInfo = new AdvEventShowInfo();
                tShowInfo.mEventId = mSelectedEventID;
                tShowInfo.mShowInfo = true;
                mGame.mPlayer.AdvSaveData.mAdvEventShowInfoSaveDict[tShowInfo.mEventId] = tShowInfo;
                mGame.SaveAdvData(false, false, false);
            }

            if (bShowInfo == true)
            {
                // The save is already written by the time the guide opens, so it will not appear
                // again even if the player leaves right away.
                OnPushedHowToPlay();
            }
        }
    }
}
