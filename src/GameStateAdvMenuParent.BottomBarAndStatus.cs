/*
 * Builds and maintains the adventure menu's bottom navigation bar and its header status displays.
 * CreateBottomBarInner lays out six image buttons that send click messages back to this state.
 * UpdateBottomButtons disables the button matching the current mMode and locks the gacha button
 * until a tutorial is complete. Several endless coroutines poll game and player data once per
 * frame to refresh labels, plus buttons and event or campaign effects, and each stops itself once
 * the object or label it drives becomes null. Banner callbacks store server lists into shared
 * fields and flags, and the purchase and stamina handlers hold the state machine in WAIT behind a
 * grey-out until a dialog's close callback restores mDialogReturnState.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class GameStateAdvMenuParent : GameState
{
    /// <summary>
    /// Creates a BottomButtonsParent object under _parent, hangs six buttons on it and adds each
    /// one to buttonList. Each button uses the same sprite for all three states and is drawn at
    /// baseDepth + 1. Its click is routed to this instance by method name, so a handler renamed
    /// without updating the string here no longer receives clicks.
    /// </summary>
    protected virtual void CreateBottomBarInner(GameObject _parent, int baseDepth)
    {
        JALTAROImage HudImage = ResourceManager.LoadImage("HUD").Image;
        JALTAROImage ADVHudImage = ResourceManager.LoadImage("ADVHUD").Image;

        UIFont atlasFont = GameMain.LoadFont();

        // 下部のボタン
        mBottomButtonsParentGO = Util.CreateGameObject("BottomButtonsParent", _parent);
        mBottomButtonsParentGO.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        // On wide screens the whole bar is scaled down slightly, so that six buttons 105 units
        // apart fit a narrower aspect.
        if (Util.IsWideScreen())
        {
            // Dividing the short side by the long side gives the same ratio in either orientation,
            // and that ratio is never above 1.
            float screenScaleRatio = 0;
            if (Screen.width > Screen.height)
            {
                screenScaleRatio = (float)Screen.height / (float)Screen.width;
            }
            else
            {
                screenScaleRatio = (float)Screen.width / (float)Screen.height;
            }
            
            float aimScaleRatio = 9.0f / 16.0f;
            float velocity = 0.4617052f;
            float maxScaleChange = 0.06f;

            // The scale shrinks linearly as the ratio falls below 9:16. A ratio of 0.5625 gives 1
            // - 0 = 1.0. A ratio equal to velocity gives 1 - 1 * 0.06 = 0.94. Nothing clamps the
            // result, so narrower screens go below 0.94.
            float bottomScale = 1.0f - ((aimScaleRatio - screenScaleRatio) / (aimScaleRatio - velocity) ) * maxScaleChange;
            mBottomButtonsParentGO.transform.SetLocalScale(bottomScale);
        }

        UIButton button;
        float buttonDis = 105;
        int buttonCount = 6;
        // Centres the row on x = 0. With 105 spacing and 6 buttons, posX = -(105 * 5) / 2 =
        // -262.5, so the buttons sit at -262.5, -157.5, -52.5, 52.5, 157.5 and 262.5.
        float posX = -(buttonDis * (buttonCount - 1)) / 2.0f;
        float posX2 = posX;
        float posY = 50.0f;

        // ホーム
        mHomeButtonGO = Util.CreateGameObject("HomeButtonGO", mBottomButtonsParentGO);
        mHomeButtonGO.transform.localPosition = new Vector3(posX2, posY, 0.0f);
        button = Util.CreateJellyImageButton("HomeButton", mHomeButtonGO, ADVHudImage, Util.BUTTON_TYPE.NORMAL);
        Util.SetImageButtonInfo(button,"LC_menu_btn_home_ON","LC_menu_btn_home_ON","LC_menu_btn_home_ON",baseDepth + 1,Vector3.zero, Vector3.one);
        // The string must match a handler method name on this class, because the message is
        // delivered by name on click.
        Util.AddImageButtonMessage(button, this, "OnHomePushed", UIButtonMessage.Trigger.OnClick);
        // The field keeps the UIButton so UpdateBottomButtons can enable or disable it later. The
        // *GO field keeps the holder object that the coroutines below attach effects to.
        mHomeButton = button;
        buttonList.Add(button);
        posX2 += buttonDis;

        // パーティ
        mTeamButtonGO = Util.CreateGameObject("TeamButtonGO", mBottomButtonsParentGO);
        mTeamButtonGO.transform.localPosition = new Vector3(posX2, posY, 0.0f);
        button = Util.CreateJellyImageButton("TeamButton", mTeamButtonGO, ADVHudImage, Util.BUTTON_TYPE.NORMAL);
        Util.SetImageButtonInfo(button, "LC_menu_btn_team_ON", "LC_menu_btn_team_ON", "LC_menu_btn_team_ON", baseDepth + 1, Vector3.zero, Vector3.one);
        Util.AddImageButtonMessage(button, this, "OnTeamPushed", UIButtonMessage.Trigger.OnClick);
        mTeamButton = button;
        buttonList.Add(button);
        posX2 += buttonDis;

        // クエストスキップパネル（プレイ）
        mDungeonButtonGO = Util.CreateGameObject("DungeonButtonGO", mBottomButtonsParentGO);
        mDungeonButtonGO.transform.localPosition = new Vector3(posX2, posY, 0.0f);
        button = Util.CreateJellyImageButton("PlayButton", mDungeonButtonGO, ADVHudImage, Util.BUTTON_TYPE.NORMAL);
        Util.SetImageButtonInfo(button, "LC_menu_btn_play_ON", "LC_menu_btn_play_ON", "LC_menu_btn_play_ON", baseDepth + 1, Vector3.zero, Vector3.one);
        Util.AddImageButtonMessage(button, this, "OnDungeonPushed", UIButtonMessage.Trigger.OnClick);
        mDungeonButton = button;
        buttonList.Add(button);
        posX2 += buttonDis;

        // ガシャ
        mGachaButtonGO = Util.CreateGameObject("GachaButtonGO", mBottomButtonsParentGO);
        mGachaButtonGO.transform.localPosition = new Vector3(posX2, posY, 0.0f);
        button = Util.CreateJellyImageButton("GasyaButton", mGachaButtonGO, ADVHudImage, Util.BUTTON_TYPE.NORMAL);
        Util.SetImageButtonInfo(button, "LC_menu_btn_gasya_ON", "LC_menu_btn_gasya_ON", "LC_menu_btn_gasya_ON", baseDepth + 1, Vector3.zero, Vector3.one);
        Util.AddImageButtonMessage(button, this, "OnGachaPushed", UIButtonMessage.Trigger.OnClick);
        mGachaButton = button;
        buttonList.Add(button);
        posX2 += buttonDis;

        // メール
        mMailButtonGO = Util.CreateGameObject("MailButtonGO", mBottomButtonsParentGO);
        mMailButtonGO.transform.localPosition = new Vector3(posX2, posY, 0.0f);
        button = Util.CreateJellyImageButton("MailButton", mMailButtonGO, ADVHudImage, Util.BUTTON_TYPE.NORMAL);
        Util.SetImageButtonInfo(button, "LC_menu_btn_mail_ON", "LC_menu_btn_mail_ON", "LC_menu_btn_mail_ON", baseDepth + 1, Vector3.zero, Vector3.one);
        Util.AddImageButtonMessage(button, this, "OnMailPushed", UIButtonMessage.Trigger.OnClick);
        mMailButton = button;
        buttonList.Add(button);
        posX2 += buttonDis;

        // 設定
        mSettingButtonGO = Util.CreateGameObject("SettingButtonGO", mBottomButtonsParentGO);
        mSettingButtonGO.transform.localPosition = new Vector3(posX2, posY, 0.0f);
        button = Util.CreateJellyImageButton("SettingButton", mSettingButtonGO, ADVHudImage, Util.BUTTON_TYPE.NORMAL);
        Util.SetImageButtonInfo(button, "LC_menu_btn_menu_ON", "LC_menu_btn_menu_ON", "LC_menu_btn_menu_ON", baseDepth + 1, Vector3.zero, Vector3.one);
        Util.AddImageButtonMessage(button, this, "OnSettingPushed", UIButtonMessage.Trigger.OnClick);
        mSettingButton = button;
        buttonList.Add(button);

        posX2 += buttonDis;
    }
    /// <summary>
    /// Disables the bottom button of the screen currently shown and enables the other five. It then
    /// applies the tutorial lock on the gacha button, so it should run after every change of mMode
    /// or mOtherMode. It needs CreateBottomBarInner to have filled the six button fields first.
    /// </summary>
    private void UpdateBottomButtons()
    {
        switch (mMode)
        {
            case MODE.HOME:
                mHomeButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(false);
                mTeamButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(true);
                mDungeonButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(true);
                mGachaButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(true);
                mMailButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(true);
                mSettingButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(true);
                break;
            case MODE.TEAM:
                mHomeButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(true);
                mTeamButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(false);
                mDungeonButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(true);
                mGachaButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(true);
                mMailButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(true);
                mSettingButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(true);
                break;
            case MODE.DUNGEON:
                mHomeButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(true);
                mTeamButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(true);
                mDungeonButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(false);
                mGachaButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(true);
                mMailButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(true);
                mSettingButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(true);
                break;
            // Both gacha modes count as the gacha screen and disable the same button.
            case MODE.GACHA_MENU:
            case MODE.GACHA:
                mHomeButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(true);
                mTeamButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(true);
                mDungeonButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(true);
                mGachaButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(false);
                mMailButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(true);
                mSettingButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(true);
                break;
            case MODE.OTHER:
                mHomeButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(true);
                mTeamButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(true);
                mDungeonButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(true);
                mGachaButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(true);

                // In OTHER mode the mail button is disabled on the mail screen, and the settings
                // button is disabled for every other OTHER_MODE value.
                if (mOtherMode == OTHER_MODE.MAIL)
                {
                    mMailButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(false);
                    mSettingButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(true);
                }
                else
                {
                    mMailButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(true);
                    mSettingButton.gameObject.GetComponent<JellyImageButton>().SetButtonEnable(false);

                }
                break;
            // Any mode not listed leaves all six buttons as they were.
            default:
                break;
        }

        // The tutorial check runs after the mode switch, so it overrides whatever the switch did
        // to the gacha button.
        if (mGame.mTutorialManager.IsTeamAdvTutorialCompleted() == false)
        {
            // The lock sprite is created only once and is kept in mGashaLockGO, so repeated calls
            // do not stack further sprites on the button.
            if (mGashaLockGO == null)
            {
                JALTAROImage atlas = ResourceManager.LoadImage("ADVHUD").Image;

                UISprite sprite = Util.CreateSprite("Lock", mGachaButton.gameObject, atlas);
                // The sprite is drawn at mBaseDepth + 4, which uses the field and not the
                // baseDepth argument passed to CreateBottomBarInner.
                Util.SetSpriteInfo(sprite, "adv_play_panel_lock", mBaseDepth + 4, new Vector3(0.0f, 0f, 0.0f), Vector3.one, false);
                sprite.type = UIBasicSprite.Type.Sliced;
                mGashaLockGO = sprite.gameObject;
            }

            // This runs on every call while the tutorial is incomplete, even when the lock sprite
            // already exists.
            mGachaButton.GetComponent<JellyImageButton>().SetButtonEnable(false);
        }
        else
        {
            // ガシャ解放
            GashaUnlock();
        }
    }

    /// <summary>
    /// Runs once per frame until mDungeonButton is null and drives the effects on the dungeon
    /// button. A looping shine stays on the button while an event can be entered. On each pass, a
    /// one-shot "event now" animation plays for a GLA event and then for a non-GLA event, and the
    /// coroutine waits for each one to finish. While it waits, its other checks are suspended.
    /// </summary>
    IEnumerator UpdateGameCenterButton(int depth)
    {
        
        // These flags are captured by the AnimationFinished lambdas below. They are set in the
        // callback and reset here after each wait, so the next pass waits again.
        bool evenNowAnimeFinished = false;
        bool evenNow2AnimeFinished = false;

        while (true)
        {
            if (mDungeonButton == null)
            {
                yield break;
            }
            // All three conditions must hold for any event effect to appear. Otherwise the else
            // branch at the bottom removes the shine.
            if (mGame.EnableAdvEnter() == true && mGame.IsPlayEventDungeon() == true && mGame.GetNowAdvEventIdList() != null)
            {
                // Records that a GLA event was handled this pass, so the later branch does not
                // delete the shine it just created.
                bool canGlaEvent = false;
                if (mGame.GLAEventOpenNow() == true)
                {
                    canGlaEvent = true;
                    // The shine is created only when it is missing, and one object is shared by
                    // both event kinds. It sits at depth - 1, one level below the one-shot
                    // effects.
                    if (mDungeonButtonEffect == null)
                    {
                        mDungeonButtonEffect = Util.CreateUISsSprite("DungeonButtonEffect", mDungeonButton.gameObject, "EFFECT_BUTTON_SHINE", new Vector3(0f, 0f, 0.0f), new Vector3(0.6f, 0.6f, 1f), depth - 1);
                        mDungeonButtonEffect.gameObject.SetActive(true);
                    }
                    // A new one-shot effect is created on each pass while the event stays open.
                    // The animation therefore repeats continuously, with a one-frame gap between
                    // runs.
                    UISsSprite evEffect = Util.CreateUISsSprite("EventNow2Effect", mDungeonButton.gameObject, "EFFECT_EVENT2_NOW", new Vector3(0f, 0f, 0.0f), new Vector3(1f, 1f, 1f), depth);
                    evEffect.AnimationFinished = (sp) =>
                        {
                            evenNow2AnimeFinished = true;
                        };
                    evEffect.PlayCount = 1;
                    evEffect.Play();

                    // Yields one frame after Play before it starts polling the flag.
                    yield return null;

                    while (evenNow2AnimeFinished == false)
                    {
                        yield return null;
                    }

                    evenNow2AnimeFinished = false;
                    // This is Unity's null check on the effect component. The effect object is
                    // destroyed once its animation ends.
                    if (evEffect != null)
                    {
                        Destroy(evEffect.gameObject);
                        evEffect = null;
                    }
                }
                // This is checked on the same pass as the GLA branch. When both event kinds are
                // open, the two animations play back to back before the loop yields.
                if (mGame.EventOpenNow_NotGLA() == true)
                {
                    if (mDungeonButtonEffect == null)
                    {
                        mDungeonButtonEffect = Util.CreateUISsSprite("DungeonButtonEffect", mDungeonButton.gameObject, "EFFECT_BUTTON_SHINE", new Vector3(0f, 0f, 0.0f), new Vector3(0.6f, 0.6f, 1f), depth - 1);
                        mDungeonButtonEffect.gameObject.SetActive(true);
                    }
                    UISsSprite evEffect = Util.CreateUISsSprite("EventNowEffect", mDungeonButton.gameObject, "EFFECT_EVENT_NOW", new Vector3(0f, 0f, 0.0f), new Vector3(1f, 1f, 1f), depth);
                    evEffect.AnimationFinished = (sp) =>
                        {
                            evenNowAnimeFinished = true;
                        };
                    evEffect.PlayCount = 1;
                    evEffect.Play();

                    yield return null;

                    while (evenNowAnimeFinished == false)
                    {
                        yield return null;
                    }

                    evenNowAnimeFinished = false;
                    if (evEffect != null)
                    {
                        Destroy(evEffect.gameObject);
                        evEffect = null;
                    }
                }
                else if(canGlaEvent == false)
                {
                    // This branch is reached only when no event of either kind is open. It removes
                    // the shine, and is the only place in the loop that does so while the three
                    // outer conditions hold.
                    if (mDungeonButtonEffect != null)
                    {
                        Destroy(mDungeonButtonEffect.gameObject);
                        mDungeonButtonEffect = null;
                    }
                }
            }
            else
            {
                // When the outer conditions fail, the shine is removed at once, whatever event
                // state there is.
                if (mDungeonButtonEffect != null)
                {
                    Destroy(mDungeonButtonEffect.gameObject);
                    mDungeonButtonEffect = null;
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Runs once per frame until mStaminaBaseGO is null. It shows the campaign appeal and medal
    /// effects next to the stamina display while a timed charge campaign is running, and removes
    /// them outside that window or when the profile has no such settings.
    /// </summary>
    IEnumerator UpdateMedalRecCPEffect(int depth)
    {
        while (true)
        {
            if (mStaminaBaseGO == null)
            {
                yield break;
            }

            //チャージキャンペーン専用エフェクト表示（コインチャージ）
            if (mGame.SegmentProfile != null && mGame.SegmentProfile.AdvRecSettings != null)
            {
                bool toLocalTime = true;
                // These defaults are replaced at once by the converted timestamps, so they never
                // take part in a comparison.
                System.DateTime capStart = System.DateTime.MaxValue;
                System.DateTime capEnd = System.DateTime.MinValue;

                // StartTime and EndTime are Unix timestamps that are converted to local time. They
                // are compared with the device clock moved back by GameMain.mServerTimeDiff
                // seconds.
                capStart = DateTimeUtil.UnixTimeStampToDateTime(mGame.SegmentProfile.AdvRecSettings.StartTime, toLocalTime);
                capEnd = DateTimeUtil.UnixTimeStampToDateTime(mGame.SegmentProfile.AdvRecSettings.EndTime, toLocalTime);

                //キャンペーン開催時間中かどうか
                if (capStart <= System.DateTime.Now.AddSeconds(GameMain.mServerTimeDiff * -1) &&
                    System.DateTime.Now.AddSeconds(GameMain.mServerTimeDiff * -1) < capEnd)
                {
                    //開催時間中で、かつ会話中専用演出エフェクトが未生成
                    if (mMedalCPAppealEffect == null && mMedalCPEffect == null)
                    {
                        // This runs inside the half-open window capStart <= now < capEnd, and only
                        // when neither medal effect exists. An effect that already exists is never
                        // recreated within the window.
                        mMedalCPAppealEffect = Util.CreateUISsSprite("MedalCPAppealEffect", mStaminaBaseGO, "EFFECT_CAMPAIGN_APPEAL", new Vector3(-105.0f, 0f, 0.0f), new Vector3(1f, 1f, 1f), depth + 5);
                        mMedalCPAppealEffect.gameObject.SetActive(true);

                        mMedalCPEffect = Util.CreateUISsSprite("MedalCPEffect", mStaminaBaseGO, "EFFECT_MEDAL_CP", new Vector3(-45.0f, -15.0f, 0.0f), new Vector3(1f, 1f, 1f), depth + 5);
                        mMedalCPEffect.gameObject.SetActive(true);

                        // When the gem campaign effects are already showing, both gem effects are
                        // destroyed and recreated alongside the new medal effects, so both pairs
                        // start playing at the same moment. UpdateGemRecCPEffect does the same
                        // thing in the other direction.
                        if (mGemCPAppealEffect != null && mGemCPEffect != null)
                        {
                            Destroy(mGemCPAppealEffect.gameObject);
                            mGemCPAppealEffect = null;
                            Destroy(mGemCPEffect.gameObject);
                            mGemCPEffect = null;

                            mGemCPAppealEffect = Util.CreateUISsSprite("GemCPAppealEffect", mGemBaseGO, "EFFECT_CAMPAIGN_APPEAL", new Vector3(-60.0f, 0f, 0.0f), new Vector3(1f, 1f, 1f), depth + 5);
                            mGemCPAppealEffect.gameObject.SetActive(true);

                            mGemCPEffect = Util.CreateUISsSprite("GemCPEffect", mGemBaseGO, "EFFECT_GEM_CP", new Vector3(-10.0f, -15f, 0.0f), new Vector3(1f, 1f, 1f), depth + 5);
                            mGemCPEffect.gameObject.SetActive(true);
                        }

                    }
                }
                else //開催時間外
                {
                    // The pair is destroyed only when both fields are set, just as it is created
                    // only when both are null.
                    if (mMedalCPAppealEffect != null && mMedalCPEffect != null)
                    {
                        Destroy(mMedalCPAppealEffect.gameObject);
                        mMedalCPAppealEffect = null;
                        Destroy(mMedalCPEffect.gameObject);
                        mMedalCPEffect = null;
                    }
                }
            }
            else //常設チャージ
            {
                // Without campaign settings the stamina charge is the regular one, so any campaign
                // effects are removed.
                if (mMedalCPAppealEffect != null && mMedalCPEffect != null)
                {
                    Destroy(mMedalCPAppealEffect.gameObject);
                    mMedalCPAppealEffect = null;
                    Destroy(mMedalCPEffect.gameObject);
                    mMedalCPEffect = null;
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Runs once per frame until mGemBaseGO is null and mirrors UpdateMedalRecCPEffect for the gem
    /// display. Here the campaign is judged by mGame.IsCampaignAvailable(), not by a time window.
    /// </summary>
    IEnumerator UpdateGemRecCPEffect(int depth)
    {
        while (true)
        {
            if (mGemBaseGO == null)
            {
                yield break;
            }

            //チャージキャンペーン専用エフェクト表示（ジェムチャージ）
            if (mGame.IsCampaignAvailable() == true)
            {
                // The pair is created only when both gem effects are null, so an existing pair
                // keeps playing without being restarted.
                if (mGemCPAppealEffect == null && mGemCPEffect == null)
                {
                    mGemCPAppealEffect = Util.CreateUISsSprite("GemCPAppealEffect", mGemBaseGO, "EFFECT_CAMPAIGN_APPEAL", new Vector3(-60.0f, 0f, 0.0f), new Vector3(1f, 1f, 1f), depth + 5);
                    mGemCPAppealEffect.gameObject.SetActive(true);

                    mGemCPEffect = Util.CreateUISsSprite("GemCPEffect", mGemBaseGO, "EFFECT_GEM_CP", new Vector3(-10.0f, -15f, 0.0f), new Vector3(1f, 1f, 1f), depth + 5);
                    mGemCPEffect.gameObject.SetActive(true);

                    // If the medal effects exist, they are destroyed and rebuilt under
                    // mStaminaBaseGO, at the same positions and depth that UpdateMedalRecCPEffect
                    // uses. This restarts them together with the new gem effects.
                    if (mMedalCPAppealEffect != null && mMedalCPEffect != null)
                    {
                        Destroy(mMedalCPAppealEffect.gameObject);
                        mMedalCPAppealEffect = null;
                        Destroy(mMedalCPEffect.gameObject);
                        mMedalCPEffect = null;

                        mMedalCPAppealEffect = Util.CreateUISsSprite("MedalCPAppealEffect", mStaminaBaseGO, "EFFECT_CAMPAIGN_APPEAL", new Vector3(-105.0f, 0f, 0.0f), new Vector3(1f, 1f, 1f), depth + 5);
                        mMedalCPAppealEffect.gameObject.SetActive(true);

                        mMedalCPEffect = Util.CreateUISsSprite("MedalCPEffect", mStaminaBaseGO, "EFFECT_MEDAL_CP", new Vector3(-45.0f, -15.0f, 0.0f), new Vector3(1f, 1f, 1f), depth + 5);
                        mMedalCPEffect.gameObject.SetActive(true);
                    }

                }
            }
            else
            {
                // When the campaign ends, the gem pair is removed, but the medal pair is left
                // alone.
                if (mGemCPAppealEffect != null && mGemCPEffect != null)
                {
                    Destroy(mGemCPAppealEffect.gameObject);
                    mGemCPAppealEffect = null;
                    Destroy(mGemCPEffect.gameObject);
                    mGemCPEffect = null;
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Runs once per frame until mGasyaIconAttention is null and keeps the gacha icon's attention
    /// marker matching mGame.IsGasyaIconPopUp().
    /// </summary>
    IEnumerator UpdateGasyaIconEffect()
    {
        while (true)
        {
            // 確保されていない対象は即座に無視
            if (mGasyaIconAttention == null)
            {
                yield break;
            }

            // 現在設定されているガチャダイアログのポップアップ判定
            if (mGame.IsGasyaIconPopUp())
            {
                // The marker is set on every frame, not just when the value changes.
                mGasyaIconAttention.SetAttentionEnable(true);
            }
            else
            {
                mGasyaIconAttention.SetAttentionEnable(false);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Refreshes the stamina count and recovery timer labels once per frame. Each label is
    /// rewritten only when its displayed value changes. The coroutine ends only when both labels
    /// are null, and a single null label is simply skipped.
    /// </summary>
    protected virtual IEnumerator UpdateStaminaInfo(UILabel StaminaNum, UILabel StaminaTime)
    {
        int stamina_num = 0;
        int old_stamina_num = -1;
        long old_min = -1;
        long old_sec = -1;
        bool old_cheat_flag = false;
        while (true)
        {
            if (StaminaNum == null && StaminaTime == null)
            {
                yield break;
            }

            if (StaminaNum != null)
            {
                // stamina_num caches the last value read. Its starting value of 0 and
                // old_stamina_num's starting value of -1 decide when the label is first written.
                if (stamina_num != mGame.mPlayer.AdvStamina)
                {
                    stamina_num = mGame.mPlayer.AdvStamina;
                    if (stamina_num != old_stamina_num)
                    {
                        old_stamina_num = stamina_num;
                        // Displays current and maximum stamina, for example "7/20". The maximum is
                        // read fresh whenever the count changes.
                        Util.SetLabelText(StaminaNum, stamina_num + "/" + mGame.mPlayer.AdvMaxStamina);
                    }
                }
            }
            if (StaminaTime != null)
            {
                long totalSec = mGame.GetAdvStaminaRecoverSec();
                // Recovery times from 0 to 5999 seconds are shown as minutes and seconds, so the
                // minutes never exceed 99.
                if (totalSec < 6000 && 0 <= totalSec)
                {
                    if (mGame.mPlayer.AdvStamina >= mGame.mPlayer.AdvMaxStamina)
                    {
                        // At or above maximum stamina, the localized HUD_LifeMax text is shown
                        // instead of a timer.
                        Util.SetLabelText(StaminaTime, Localization.Get("HUD_LifeMax"));
                    }
                    else
                    {
                        // Example: totalSec = 125 gives min = 2 and sec = 5, which the format
                        // below shows as "2:05". Minutes are not padded, and seconds always have
                        // two digits.
                        long min = totalSec / 60;
                        long sec = totalSec % 60;
                        // old_min and old_sec hold the last time written, so the label is not
                        // reformatted every frame while the second stays the same.
                        if (min != old_min || sec != old_sec)
                        {
                            old_min = min;
                            old_sec = sec;

                            Util.SetLabelText(StaminaTime, string.Format("{0:0}:{1:00}", min, sec));
                        }
                    }

                }
                else
                {
                    if (mGame.mPlayer.AdvStamina >= mGame.mPlayer.AdvMaxStamina)
                    {
                        Util.SetLabelText(StaminaTime, Localization.Get("HUD_LifeMax"));
                    }
                    else
                    {
                        // A negative time or one of 6000 seconds or more is shown as "0:00" while
                        // stamina is below maximum.
                        long min = 0;
                        long sec = 0;
                        Util.SetLabelText(StaminaTime, string.Format("{0:0}:{1:00}", min, sec));
                    }
                }


            }
            yield return null;
        }
    }

    /// <summary>
    /// Keeps the gem label equal to mGame.mPlayer.Dollar, comparing against a cached copy that
    /// starts at 0. It ends when the label is null.
    /// </summary>
    protected virtual IEnumerator UpdateGemNum(UILabel GemNum)
    {
        int gem_num = 0;
        while (true)
        {
            if (GemNum == null)
            {
                yield break;
            }

            if (gem_num != mGame.mPlayer.Dollar)
            {
                gem_num = mGame.mPlayer.Dollar;
                Util.SetLabelText(GemNum, string.Format("{0}", gem_num));
            }
            yield return null;
        }
    }

    /// <summary>
    /// Keeps the label equal to the charge experience in AdvSaveData, comparing against a cached
    /// copy that starts at 0. It ends when the label is null.
    /// </summary>
    protected virtual IEnumerator UpdateChargeXPNum(UILabel _numlabel)
    {
        int num = 0;
        while (true)
        {
            if (_numlabel == null)
            {
                yield break;
            }

            if (num != mGame.mPlayer.AdvSaveData.mChargeExp)
            {
                num = mGame.mPlayer.AdvSaveData.mChargeExp;
                Util.SetLabelText(_numlabel, string.Format("{0}", num));
            }
            yield return null;
        }
    }

    /// <summary>
    /// Runs once per frame until the button is null and keeps the stamina plus button enabled only
    /// while stamina is below maximum.
    /// </summary>
    protected virtual IEnumerator UpdateStaminaPlusButton(UIButton StaminaPlus)
    {
        // plus_flag assumes the button starts enabled. The first SetButtonEnable call therefore
        // happens only once stamina reaches the maximum.
        bool plus_flag = true;
        while (true)
        {
            if (StaminaPlus == null)
            {
                yield break;
            }

            // Enabled only below maximum stamina. SetButtonEnable is called only when this
            // changes.
            bool by_enable = mGame.mPlayer.AdvStamina < mGame.mPlayer.AdvMaxStamina;
            if (plus_flag != by_enable)
            {
                plus_flag = by_enable;
                StaminaPlus.GetComponent<JellyImageButton>().SetButtonEnable(by_enable);
            }

            yield return null;
        }
    }

    /// <summary>
    /// Keeps GemPlus's active state matching by_enable, and calls NGUITools.SetActive only when the
    /// value differs from the last one applied. It ends once the button is null.
    /// </summary>
    protected virtual IEnumerator UpdateGemPlusButton(UIButton GemPlus)
    {
        bool plus_flag = true;
        while (true)
        {
            if (GemPlus == null)
            {
                yield break;
            }
            bool by_enable = true;
            if (plus_flag != by_enable)
            {
                plus_flag = by_enable;
                NGUITools.SetActive(GemPlus.gameObject, plus_flag);
            }

            yield return null;            
        }
    }
    //========================================
    // コールバック
    //========================================
    // バナー情報取得時に呼ばれる
    public void OnGetHomeLinkBannerComplete(List<LinkBannerInfo> aBannerList)
    {
        // ホーム用のデータの更新
        mGame.advlinkbn_InfoList = aBannerList;
    }

    // バナー情報取得時に呼ばれる
    public void OnGetGashaLinkBannerComplete(List<LinkBannerInfo> aBannerList)
    {
        // Any earlier dictionary is emptied and dropped, so the result reflects only this list.
        if (mGashaImageInfoDir != null)
        {
            mGashaImageInfoDir.Clear();
            mGashaImageInfoDir = null;
        }

        mGashaImageInfoDir = new Dictionary<int, GashaImageInfo>();

        // Entries are grouped by param. ADV_GASHA_BN entries set the main banner, with a later one
        // overwriting an earlier one, and every other action is appended to mInfoList in list
        // order. Example: (3, ADV_GASHA_BN, A), (3, other, B), (3, other, C) gives entry 3 with
        // mBanner A and mInfoList [B, C].
        for (int i = 0; i < aBannerList.Count; i++)
        {
            if (mGashaImageInfoDir.ContainsKey(aBannerList[i].param) == false)
            {
                mGashaImageInfoDir[aBannerList[i].param] = new GashaImageInfo(aBannerList[i].param);
            }

            if (aBannerList[i].action == LinkBannerInfo.ACTION.ADV_GASHA_BN)
            {
                mGashaImageInfoDir[aBannerList[i].param].mBanner = aBannerList[i].banner;
            }
            else
            {
                mGashaImageInfoDir[aBannerList[i].param].mInfoList.Add(aBannerList[i].banner);
            }
        }
        // The ready flag is raised and the in-progress flag cleared only after the whole list has
        // been processed.
        mGetGashaBannerComplete = true;

        GetGashaInfoNow = false;
    }

    public void OnDLGashaLinkBannerComplete(List<LinkBannerInfo> aBannerList)
    {
        // Only clears the in-progress flag. It leaves mGetGashaBannerComplete and the dictionary
        // unchanged.
        GetGashaInfoNow = false;
    }

    /// <summary>
    /// Drops the gacha banner data and lowers the ready flag, so any code checking
    /// mGetGashaBannerComplete treats the banners as not yet loaded.
    /// </summary>
    public void ClearGashaLinkBanner()
    {
        if (mGashaImageInfoDir != null)
        {
            mGashaImageInfoDir.Clear();
            mGashaImageInfoDir = null;
        }

        mGetGashaBannerComplete = false;
    }

    public void OnGetPGEventLinkBannerComplete(List<LinkBannerInfo> aBannerList)
    {
        // A null list is accepted and only raises the flag. Entries with the same param overwrite
        // one another, so the last one wins.
        if (aBannerList != null)
        {
            for (int i = 0; i < aBannerList.Count; i++)
            {
                mGame.mPGEventBannerDict[aBannerList[i].param] = aBannerList[i].banner;
            }
        }
        // The flag is set whether or not any banners arrived.
        mGetPGEventBanner = true;
    }


    //========================================
    // GemIAPで何かする場合ここから
    //========================================
    public void OnSDPushed(GameObject go)
    {
        // Ignores the press while the state is busy, so a second dialog cannot open over the
        // first.
        if (IsBusy())
        {
            return;
        }
        // The grey-out started here is undone by GrayIn in OnPurchaseDialogClosed, so the two must
        // stay paired.
        StartCoroutine(GrayOut());
        // Records which screen opened the gem purchase. ServerIAP uses this value as the purchase
        // place.
        GameMain.mBuyGemPlace = ServerIAP.BuyGemPlace.ADV_COKPIT;

        // モーダルダイアログ生成
        PurchaseDialog d = PurchaseDialog.CreatePurchaseDialog(mGlobalMenuPanel.gameObject);

        // 状態遷移 - モーダルダイアログが閉じるまで待機
        mState.Reset(STATE.WAIT, false);

        // ダイアログ終了時のコールバックを設定しておく
        d.SetClosedCallback(OnPurchaseDialogClosed);
    }


    // ジェムショップウィンドウを閉じた時に呼ばれる
    protected void OnPurchaseDialogClosed()
    {
        StartCoroutine(GrayIn());
        if (mMode != MODE.OTHER)
        {
            // mDialogReturnState is not set by the handlers here. It must already hold the state
            // to resume before a dialog is opened.
            mState.Change(mDialogReturnState);
            // Returning to GACHA_MAIN requires mSubGameState to be a SubGameStateAdvGacha, because
            // the cast throws otherwise. The window is refreshed so that a gem count changed by
            // the purchase is shown.
            if (mDialogReturnState == STATE.GACHA_MAIN)
            {
                ((SubGameStateAdvGacha)mSubGameState).UpdateGashaWindow();
            }

        }
        else
        {
            // In OTHER mode the state is restored and the current sub-state is then asked to end.
            mState.Change(mDialogReturnState);
            mSubGameState.EndRequest();
        }
    }

    //スタミナ追加ウィンドウ表示
    public void OnStaminaPushed(GameObject go)
    {
        // Same guard as OnSDPushed. Nothing happens while the state is busy.
        if (IsBusy())
        {
            return;
        }
        StartCoroutine(GrayOut());
        // Tags any gem purchase made from this dialog as coming from the stamina screen.
        GameMain.mBuyGemPlace = ServerIAP.BuyGemPlace.ADV_STAMINA;

        // モーダルダイアログ生成
        BuyAdvStaminaDialog d = Util.CreateGameObject("BuyStaminaDialog", mGlobalMenuPanel.gameObject).AddComponent<BuyAdvStaminaDialog>(); ;

        // 状態遷移 - モーダルダイアログが閉じるまで待機
        mState.Reset(STATE.WAIT, false);
        // 表示場所を設定
        d.Place = 0;

        // ダイアログ終了時のコールバックを設定しておく
        d.SetClosedCallback(OnStaminaDialogDialogClosed);
        // 認証エラー、引継ぎ時のコールバック
        d.SetAuthErrorClosedCallback(OnDialogAuthErrorClosed);
        // Besides the normal close, authentication and maintenance errors have their own close
        // handlers, so those paths also have to end the WAIT state.
        d.SetMaintenanceErrorClosedCallback(OnDialogMaintenanceErrorClosed);
    }

    // スタミナ追加ダイアログを閉じた時に呼ばれる
    protected void OnStaminaDialogDialogClosed(BuyAdvStaminaDialog.SELECT_ITEM i)
    {
        // The selected item is ignored. Closing always undoes the grey-out and resumes
        // mDialogReturnState.
        StartCoroutine(GrayIn());
        mState.Change(mDialogReturnState);
    }
}
