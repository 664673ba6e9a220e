/*
 * Shows a stamp card for a special daily event: a 4×6 grid of stamp slots with the card's reward
 * in the last slot. Stamps already on the card are drawn at once, and newly earned stamps are then
 * stamped one at a time with an animation. BuildDialog reads mCount, which one of the Init
 * overloads sets, and uses it to pick the card, the reward and any overflow. It also leaves
 * mXleft/mYdown at the next free slot, so Update can continue the animation from there. Once
 * stamping and any completion effect finish, OK and how-to buttons appear. Closing hands mAfter
 * and the earned reward to the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GetSPStampDialog : DialogBase {
  /// <summary>
  /// MAIN accepts the OK and how-to buttons; WAIT makes both handlers return early, for example
  /// while the how-to dialog is open.
  /// </summary>
  public enum STATE {
    MAIN,
    WAIT
  }

  /// <summary>
  /// Called from OnCloseFinished with mAfter and mGetAccessoryData. The accessory is null unless a
  /// card was filled during this showing.
  /// </summary>
  public delegate void OnDialogClosed(int i, AccessoryData a);

  protected StatusManager<GetSPStampDialog.STATE> mState = new StatusManager<GetSPStampDialog.STATE>(GetSPStampDialog.STATE.MAIN);
  /// <summary>
  /// Stamps left over past the end of the current card. It is set only when the card fills,
  /// otherwise it stays 0. Example: 22 stamps before and 26 in total gives card 1 and mAfter = 26 -
  /// 24 = 2.
  /// </summary>
  public int mAfter;
  private GetSPStampDialog.OnDialogClosed mCallback;
  private AccessoryData mGetAccessoryData;
  private string mIconName = "null";
  public AccessoryData mData;
  /// <summary>
  /// Set by Init(int). Like a non-null mData, it turns on new-stamp mode, in which mCount stamps
  /// are animated instead of drawn statically.
  /// </summary>
  private bool mSedondRound;
  private int KeyCount = 0;
  private bool mIsGotGem;
  /// <summary>
  /// New stamps still waiting to be animated. Update decrements it once per stamp and forces it to
  /// 0 when the card fills.
  /// </summary>
  private int mCount;
  /// <summary>
  /// Stamps placed in the current row. After the sixth it resets to 0 and the next row begins.
  /// </summary>
  private int mNumberCount;
  /// <summary>
  /// Local position of the next stamp slot. It starts at (-175, 105) and moves 70 per column and
  /// row, matching the grid drawn in BuildDialog.
  /// </summary>
  private float mXleft;
  private float mYdown;
  private bool mStampComplete;
  private UISsSprite mUISsAnime;
  private ResSsAnimation mResSsAnime;
  private JALTAROImage atlas;
  private string mText = string.Empty;
  private string mLastStage = string.Empty;
  private string mImagename = string.Empty;
  private UILabel mLabelText;
  /// <summary>
  /// Stays true until the OK and how-to buttons are created. This prevents creating them twice and
  /// makes OnBackKeyPress ignore the back key until they exist.
  /// </summary>
  private bool mOKEnable = true;
  private bool mStampEnable = true;
  private bool mStampLastEnable = true;
  /// <summary>
  /// Cycles 0→1→2→3→0 so successive stamps use four different sound variants.
  /// </summary>
  private int mPlaySeFlg;
  /// <summary>
  /// Time since stamping ended. Set to -2 after the completion effect, which adds a delay before
  /// the buttons appear.
  /// </summary>
  private float mCounter;
  private float mStampCounter;
  private SPDailyDialog mSPDailyDialog;
  private string mHowToURL = string.Empty;
  public long mStarttime;
  public long mEndtime;
  public int mSpecialEventID;
  public int mImageID;
  public int mSPNum;
  public List<int> mAccessoryList;
  /// <summary>
  /// Slot background colour as 0–255 channels; only the first three entries are read.
  /// </summary>
  public List<int> mBackPanelRGBA;

  public bool IsLastSheet { get; private set; }

  public bool IsAfterComplete { get; private set; }

  public override void Start() {
    base.Start();
  }

  public override void OnDestroy() {
    base.OnDestroy();
  }

  /// <summary>
  /// Earned-stamp mode: the number of stamps to animate comes from the accessory's GetGotIDByNum.
  /// </summary>
  public void Init(AccessoryData a_data) {
    this.mData = a_data;
    this.mCount = a_data.GetGotIDByNum();
  }

  /// <summary>
  /// Earned-stamp mode with a given count, flagged through mSedondRound instead of mData.
  /// </summary>
  public void Init(int num) {
    this.mCount = num;
    this.mSedondRound = true;
  }

  /// <summary>
  /// While the dialog is busy, only the state machine runs. Otherwise this animates pending stamps,
  /// then either plays the completion effect or adds the buttons.
  /// </summary>
  public override void Update() {
    base.Update();
    if (this.GetBusy()) {
      this.mState.Update();
    } else {
      if (this.mCount != 0) {
        this.mStampCounter += Time.deltaTime;
        // One stamp every 0.2 s, so three new stamps take about 0.6 s.
        if ((double) this.mStampCounter > 0.200000002980232) {
          ++this.mNumberCount;
          if (this.mPlaySeFlg == 0) {
            this.mGame.PlaySe("SE_SPDAILY_STAMP", -1, 1f, 0.5f);
            this.mPlaySeFlg = 1;
          } else if (this.mPlaySeFlg == 1) {
            this.mGame.PlaySe("SE_SPDAILY_STAMP", 1, 1f, 0.5f);
            this.mPlaySeFlg = 2;
          } else if (this.mPlaySeFlg == 2) {
            this.mGame.PlaySe("SE_SPDAILY_STAMP", 3, 1f, 0.5f);
            this.mPlaySeFlg = 3;
          } else {
            this.mGame.PlaySe("SE_SPDAILY_STAMP", 2, 1f, 0.5f);
            this.mPlaySeFlg = 0;
          }
          // Takes the stamp effect animation and replaces its "stamp" part's UVs and vertices with
          // this event's stamp icon. It then spawns a one-shot sprite at the next slot.
          this.mResSsAnime = ResourceManager.LoadSsAnimation("EFFECT_STAMP_DAILY");
          SsAnimation ssAnime = this.mResSsAnime.SsAnime;
          foreach (SsPartRes part in ssAnime.PartList) {
            string stampImageName = "icon_specialdaily_stamp0" + (object) this.mImageID;
            if ("stamp".CompareTo(part.Name) == 0) {
              Vector2[] uv;
              Vector3[] vertices;
              this.GetTextureParts(stampImageName, part.OriginX, part.OriginY, out uv, out vertices);
              part.UVs = uv;
              part.OrgVertices = vertices;
              UISsSprite uiSsSprite = Util.CreateGameObject("SPStampSSS", this.gameObject).AddComponent<UISsSprite>();
              uiSsSprite.Animation = ResourceManager.LoadSsAnimation("EFFECT_STAMP_DAILY").SsAnime;
              uiSsSprite.depth = this.mBaseDepth + 4;
              uiSsSprite.transform.localPosition = new Vector3(this.mXleft, this.mYdown, 0.0f);
              uiSsSprite.transform.localScale = new Vector3(1f, 1f, 1f);
              uiSsSprite.PlayCount = 1;
              uiSsSprite.Play();
            }
          }
          // Advance one column. When six stamps have filled the row (x = -175…175), wrap to x =
          // -175 one row lower.
          this.mXleft += 70f;
          if ((double) this.mNumberCount > 5.0) {
            this.mYdown -= 70f;
            this.mXleft = -175f;
            this.mNumberCount = 0;
          }
          this.mStampCounter = 0.0f;
          --this.mCount;
          // Rows sit at y = 105, 35, -35 and -105, so y = -175 means all 24 slots are filled. Any
          // remaining new stamps are dropped (they are counted in mAfter instead) and the
          // completion effect is queued.
          if ((double) this.mYdown <= -175.0) {
            this.mStampComplete = true;
            this.mCount = 0;
          }
        }
      }
      // Earned-stamp mode only. Waits 1.1 s after the last stamp. If the card was filled, the
      // completion effect plays first, and resetting mCounter to -2 delays the buttons by about
      // 3.1 s more. Otherwise the buttons are created once, guarded by mOKEnable.
      if (this.mCount == 0 && this.mData != null || this.mCount == 0 && this.mSedondRound) {
        this.mCounter += Time.deltaTime;
        if (this.mOKEnable && (double) this.mCounter > 1.10000002384186) {
          if (this.mStampComplete) {
            this.mGame.PlaySe("SE_DIALY_COMPLETE_STAMP", -1, 1f, 0.0f);
            this.mGame.PlaySe("VOICE_029", 2, 1f, 0.0f);
            this.mUISsAnime = Util.CreateGameObject("CompAnime", this.gameObject).AddComponent<UISsSprite>();
            this.mUISsAnime.Animation = ResourceManager.LoadSsAnimation("EFFECT_STAMP_COMP").SsAnime;
            this.mUISsAnime.depth = this.mBaseDepth + 4;
            this.mUISsAnime.transform.localPosition = new Vector3(0.0f, 8f, 0.0f);
            this.mUISsAnime.transform.localScale = new Vector3(1f, 1f, 1f);
            this.mUISsAnime.PlayCount = 1;
            this.mUISsAnime.Play();
            this.mStampComplete = false;
            this.mCounter = -2f;
            this.IsAfterComplete = true;
          } else {
            string spriteName = "LC_button_ok2";
            UIButton okButton = Util.CreateJellyImageButton("ButtonOK", this.gameObject, this.atlas, Util.BUTTON_TYPE.NORMAL);
            Util.SetImageButtonInfo(okButton, spriteName, spriteName, spriteName, this.mBaseDepth + 3, new Vector3(0.0f, -227f, 0.0f), Vector3.one);
            Util.AddImageButtonMessage(okButton, (MonoBehaviour) this, "OnClosePushed", UIButtonMessage.Trigger.OnClick);
            this.mOKEnable = false;
            UIButton howToButton = Util.CreateJellyImageButton("howtoButton", this.gameObject, this.atlas, Util.BUTTON_TYPE.NORMAL);
            Util.SetImageButtonInfo(howToButton, "LC_button_howto150", "LC_button_howto150", "LC_button_howto150", this.mBaseDepth + 3, new Vector3(180f, -227f, 0.0f), Vector3.one);
            Util.AddImageButtonMessage(howToButton, (MonoBehaviour) this, "OnHowToPushed", UIButtonMessage.Trigger.OnClick);
          }
        }
      } else if (this.mCount == 0 && this.mOKEnable) {
        string spriteName = "LC_button_ok2";
        UIButton okButton = Util.CreateJellyImageButton("ButtonOK", this.gameObject, this.atlas, Util.BUTTON_TYPE.NORMAL);
        Util.SetImageButtonInfo(okButton, spriteName, spriteName, spriteName, this.mBaseDepth + 3, new Vector3(0.0f, -227f, 0.0f), Vector3.one);
        Util.AddImageButtonMessage(okButton, (MonoBehaviour) this, "OnClosePushed", UIButtonMessage.Trigger.OnClick);
        UIButton howToButton = Util.CreateJellyImageButton("howtoButton", this.gameObject, this.atlas, Util.BUTTON_TYPE.NORMAL);
        Util.SetImageButtonInfo(howToButton, "LC_button_howto150", "LC_button_howto150", "LC_button_howto150", this.mBaseDepth + 3, new Vector3(180f, -227f, 0.0f), Vector3.one);
        Util.AddImageButtonMessage(howToButton, (MonoBehaviour) this, "OnHowToPushed", UIButtonMessage.Trigger.OnClick);
        this.mOKEnable = false;
      }
      this.mState.Update();
    }
  }

  /// <summary>
  /// Reads the active event, works out which card the stamps before this showing belong to, and
  /// draws the card. When the event is absent, the ID, image and colour keep their defaults and the
  /// fallback stamp image is used.
  /// </summary>
  public override void BuildDialog() {
    this.atlas = ResourceManager.LoadImage("HUD").Image;
    if (this.mGame.EventProfile.SDailyEvent != null) {
      this.mStarttime = this.mGame.EventProfile.SDailyEvent.StartTime;
      this.mEndtime = this.mGame.EventProfile.SDailyEvent.EndTime;
      this.mSpecialEventID = this.mGame.EventProfile.SDailyEvent.SpecialEventID;
      this.mHowToURL = this.mGame.EventProfile.SDailyEvent.HowToUrl;
      // Linear search for the event's data by ID. If nothing matches, mImageID stays 0 and
      // mBackPanelRGBA stays null (default slot colour).
      for (int index = 0; index < this.mGame.mSpecialDailyEventData.Count; ++index) {
        if (this.mSpecialEventID.CompareTo(this.mGame.mSpecialDailyEventData[index].ID) == 0) {
          this.mImageID = this.mGame.mSpecialDailyEventData[index].ImageID;
          this.mBackPanelRGBA = this.mGame.mSpecialDailyEventData[index].BackImageRGBA;
          break;
        }
      }
    }
    this.mSPNum = this.mGame.mPlayer.GetSPDailyCount(this.mSpecialEventID);
    if (this.mGame.EventProfile.SDailyEvent != null) {
      string imageName = "icon_specialdaily_stamp0" + (object) this.mImageID;
      this.mImagename = imageName;
    } else
      this.mImagename = "icon_specialdaily_stamp00";
    this.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, this.mBaseZ);
    UIFont font = GameMain.LoadFont();
    this.InitDialogFrame(DialogBase.DIALOG_SIZE.LARGE, (string) null, (string) null, 0, 0);
    this.InitDialogTitle(string.Empty, (string) null, (string) null, 0, 0);
    UILabel label = Util.CreateLabel("Title", this.gameObject, font);
    int cardNo = 1;
    // Each card holds 24 stamps. The card is chosen by the count before the new stamps. Example:
    // mSPNum 50, mCount 3 → 47 before → card 2; since 48 <= 50, mAfter = 2 and the reward is
    // RewardList[1].
    int stampsPerCard = 24;
    int stampsBefore = this.mSPNum - this.mCount;
    if (stampsBefore < stampsPerCard) {
      cardNo = 1;
      if (stampsPerCard <= this.mSPNum) {
        this.mAfter = this.mSPNum - stampsPerCard;
        this.mGetAccessoryData = this.mGame.GetAccessoryData(this.mGame.mSpecialDailyEventData[this.mSpecialEventID].RewardList[0].RewardID);
      }
    } else if (stampsPerCard <= stampsBefore && stampsBefore < stampsPerCard * 2) {
      cardNo = 2;
      if (stampsPerCard * 2 <= this.mSPNum) {
        this.mAfter = this.mSPNum - stampsPerCard * 2;
        this.mGetAccessoryData = this.mGame.GetAccessoryData(this.mGame.mSpecialDailyEventData[this.mSpecialEventID].RewardList[1].RewardID);
      }
    } else if (stampsPerCard * 2 <= stampsBefore && stampsBefore < stampsPerCard * 3) {
      cardNo = 3;
      if (stampsPerCard * 3 <= this.mSPNum) {
        this.mAfter = this.mSPNum - stampsPerCard * 3;
        this.mGetAccessoryData = this.mGame.GetAccessoryData(this.mGame.mSpecialDailyEventData[this.mSpecialEventID].RewardList[2].RewardID);
      }
    } else if (stampsPerCard * 3 <= stampsBefore && stampsBefore < stampsPerCard * 4) {
      cardNo = 4;
      if (stampsPerCard * 4 <= this.mSPNum) {
        this.mAfter = this.mSPNum - stampsPerCard * 4;
        this.mGetAccessoryData = this.mGame.GetAccessoryData(this.mGame.mSpecialDailyEventData[this.mSpecialEventID].RewardList[3].RewardID);
      }
    } else if (stampsPerCard * 4 <= stampsBefore) {
      if (stampsPerCard * 5 <= this.mSPNum) {
        this.mAfter = 0;
        this.mGetAccessoryData = this.mGame.GetAccessoryData(this.mGame.mSpecialDailyEventData[this.mSpecialEventID].RewardList[4].RewardID);
      }
      cardNo = 5;
      this.IsLastSheet = true;
    }
    // Description keys are built from the event ID and the zero-based card index; the title key
    // takes the card number as a format argument.
    this.mText = string.Format(Localization.Get("SDaily_DescA_" + (object) this.mSpecialEventID));
    this.mText += "\n" + string.Format(Localization.Get("SDaily_DescB_" + (object) this.mSpecialEventID + "_" + (object) (cardNo - 1)));
    Util.SetLabelInfo(label, string.Format(Localization.Get("SDaily_Title_" + (object) this.mSpecialEventID), (object) cardNo), this.mBaseDepth + 135, new Vector3(41f, 289f, 0.0f), 26, 0, 0, UIWidget.Pivot.Center);
    label.color = new Color(0.4392157f, 0.4313726f, 0.1764706f, 1f);
    JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
    UISprite titleIcon = Util.CreateSprite("TitleIcon", this.gameObject, atlas);
    Util.SetSpriteInfo(titleIcon, this.mImagename, this.mBaseDepth + 135, new Vector3(-139f, 302f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
    UISprite board = Util.CreateSprite("BoosterBoard", this.gameObject, this.atlas);
    Util.SetSpriteInfo(board, "instruction_panel2", this.mBaseDepth + 2, new Vector3(0.0f, -4f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
    board.SetDimensions(510, 325);
    board.type = UIBasicSprite.Type.Sliced;
    GameObject frameRoot = Util.CreateGameObject("FrameRoot", this.gameObject);
    float posX = -175f;
    float posY = 105f;
    // Draws the 4×6 slot backgrounds on the same 70-unit grid that the stamps use.
    for (int row = 0; row < 4; ++row) {
      for (int column = 0; column < 6; ++column) {
        UISprite stampBack = Util.CreateSprite("StampBack", frameRoot.gameObject, this.atlas);
        Util.SetSpriteInfo(stampBack, "dailyEvent_stamppanel", this.mBaseDepth + 2, new Vector3(posX, posY, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
        if (this.mBackPanelRGBA == null) {
          stampBack.color = new Color(0.9568628f, 0.9529412f, 0.8784314f);
        } else {
          // Converts 0–255 channels to Unity's 0–1 range, for example 255 → 1.0.
          stampBack.color = new Color((float) this.mBackPanelRGBA[0] / (float) byte.MaxValue, (float) this.mBackPanelRGBA[1] / (float) byte.MaxValue, (float) this.mBackPanelRGBA[2] / (float) byte.MaxValue);
        }
        stampBack.SetDimensions(66, 66);
        posX += 70f;
      }
      posX = -175f;
      posY -= 70f;
    }
    // The current card's reward icon goes in the bottom-right slot (175, -105). Boosters show
    // their icon, gems show the gem icon with the count from GetGotIDByNum, and other types show
    // no icon.
    AccessoryData accessoryData = this.mGame.GetAccessoryData(this.mGame.mSpecialDailyEventData[this.mSpecialEventID].RewardList[cardNo - 1].RewardID);
    if (accessoryData.AccessoryType == AccessoryData.ACCESSORY_TYPE.BOOSTER) {
      Def.BOOSTER_KIND boosterKind = Def.BOOSTER_KIND.NONE;
      int boosterLevel;
      accessoryData.GetBooster(out boosterKind, out boosterLevel);
      BoosterData boosterData = this.mGame.mBoosterData[(int) boosterKind];
      UISprite rewardSprite = Util.CreateSprite("item", frameRoot.gameObject, this.atlas);
      Util.SetSpriteInfo(rewardSprite, boosterData.iconNameOff, this.mBaseDepth + 2, new Vector3(175f, -105f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
      rewardSprite.SetDimensions(66, 66);
    } else if (accessoryData.AccessoryType == AccessoryData.ACCESSORY_TYPE.GEM) {
      UISprite rewardSprite = Util.CreateSprite("item", frameRoot.gameObject, this.atlas);
      Util.SetSpriteInfo(rewardSprite, "icon_currency_jem", this.mBaseDepth + 2, new Vector3(175f, -105f, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
      rewardSprite.SetDimensions(66, 66);
      UILabel uiLabel = Util.CreateLabel("boosterNum", rewardSprite.gameObject, font);
      int gotIdByNum = accessoryData.GetGotIDByNum();
      Util.SetLabelInfo(uiLabel, Localization.Get("Xtext"), this.mBaseDepth + 3, new Vector3(-15.5f, -22f, 0.0f), 20, 0, 0, UIWidget.Pivot.Center);
      uiLabel.color = new Color(0.4823529f, 0.4352941f, 0.1294118f, 1f);
      NumberImageString numberImageString = Util.CreateGameObject("Number", uiLabel.gameObject).AddComponent<NumberImageString>();
      numberImageString.Init(2, gotIdByNum, this.mBaseDepth + 3, 0.53f, UIWidget.Pivot.Center, false, atlas, false, null);
      numberImageString.transform.localPosition = new Vector3(25f, 1.4f, 0.0f);
      numberImageString.SetPitch(30f);
    }
    this.mXleft = -175f;
    this.mYdown = 105f;
    // Earned-stamp mode draws only the stamps that were on this card before. Example: mSPNum 30,
    // mCount 3 → card 2 and drawnCount = 30 - 24 - 3 = 3, so stamps land at x -175, -105, -35 and
    // Update starts at x = 35.
    if (this.mData != null || this.mSedondRound) {
      int newStampCount = this.mCount;
      int drawnCount = this.mSPNum - stampsPerCard * (cardNo - 1) - newStampCount;
      this.mXleft = -175f;
      this.mYdown = 105f;
      this.mNumberCount = 0;
      for (int index = 0; index < drawnCount; ++index) {
        ++this.mNumberCount;
        UISprite stampSprite = Util.CreateSprite("IconImage", frameRoot.gameObject, this.atlas);
        Util.SetSpriteInfo(stampSprite, this.mImagename, this.mBaseDepth + 3, new Vector3(this.mXleft, this.mYdown, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
        stampSprite.SetDimensions(60, 60);
        this.mXleft += 70f;
        if ((double) this.mNumberCount > 5.0) {
          this.mYdown -= 70f;
          this.mXleft = -175f;
          this.mNumberCount = 0;
        }
        // Stops after the 24th stamp so the loop never draws past the grid.
        if (index == 23)
          break;
      }
      UILabel uiLabel = Util.CreateLabel("Text", this.gameObject, font);
      Util.SetLabelInfo(uiLabel, this.mText, this.mBaseDepth + 2, new Vector3(0.0f, 196f, 0.0f), 26, 0, 0, UIWidget.Pivot.Center);
      uiLabel.color = new Color(0.4666667f, 0.4588235f, 0.2f);
    } else {
      this.mXleft = -175f;
      this.mYdown = 105f;
      int drawnCount = this.mSPNum - stampsPerCard * (cardNo - 1);
      if (drawnCount >= 24)
        drawnCount = 24;
      this.mNumberCount = 0;
      for (int index = 0; index < drawnCount; ++index) {
        ++this.mNumberCount;
        UISprite stampSprite = Util.CreateSprite("IconImage", frameRoot.gameObject, this.atlas);
        Util.SetSpriteInfo(stampSprite, this.mImagename, this.mBaseDepth + 3, new Vector3(this.mXleft, this.mYdown, 0.0f), Vector3.one, false, UIWidget.Pivot.Center);
        stampSprite.SetDimensions(60, 60);
        this.mXleft += 70f;
        if ((double) this.mNumberCount > 5.0) {
          this.mYdown -= 70f;
          this.mXleft = -175f;
          this.mNumberCount = 0;
        }
      }
      UILabel uiLabel = Util.CreateLabel("Text", this.gameObject, font);
      Util.SetLabelInfo(uiLabel, this.mText, this.mBaseDepth + 2, new Vector3(0.0f, 196f, 0.0f), 26, 0, 0, UIWidget.Pivot.Center);
      uiLabel.color = new Color(0.4666667f, 0.4588235f, 0.2f);
    }
    this.mGame.PlaySe("SE_ACCESSORY_UNLOCK", -1, 1f, 0.0f);
  }

  /// <summary>
  /// Opens the how-to dialog with the event's URL and switches to WAIT so OK and how-to are ignored
  /// until its callback returns.
  /// </summary>
  public void OnHowToPushed() {
    if (this.GetBusy() || this.mState.GetStatus() != GetSPStampDialog.STATE.MAIN)
      return;
    this.mSPDailyDialog = Util.CreateGameObject("SPDailyDialog", this.ParentGameObject).AddComponent<SPDailyDialog>();
    this.mSPDailyDialog.Init(this.mHowToURL);
    this.mSPDailyDialog.SetCallback(new SPDailyDialog.OnDialogClosed(this.OnSPDailyDialogClosed));
    this.mState.Reset(GetSPStampDialog.STATE.WAIT, true);
  }

  /// <summary>
  /// The how-to dialog has closed; drop the reference and accept input again.
  /// </summary>
  public void OnSPDailyDialogClosed(SPDailyDialog.SELECT_ITEM item) {
    this.mSPDailyDialog = (SPDailyDialog) null;
    this.mState.Reset(GetSPStampDialog.STATE.MAIN, true);
  }

  public void OnClosePushed() {
    if (this.GetBusy() || this.mState.GetStatus() != GetSPStampDialog.STATE.MAIN)
      return;
    this.mGame.PlaySe("SE_POSITIVE", -1, 1f, 0.0f);
    this.Close();
  }

  public override void Close() {
    base.Close();
  }

  public override void OnOpenFinished() {
    base.OnOpenFinished();
  }

  /// <summary>
  /// Delivers the overflow count and earned reward, if a callback was registered.
  /// </summary>
  public override void OnCloseFinished() {
    if (this.mCallback == null)
      return;
    this.mCallback(this.mAfter, this.mGetAccessoryData);
  }

  /// <summary>
  /// The back key works only after the OK button exists and then acts like pressing OK, including
  /// the state check.
  /// </summary>
  public override void OnBackKeyPress() {
    if (this.mOKEnable)
      return;
    this.OnClosePushed();
  }

  public void SetClosedCallback(GetSPStampDialog.OnDialogClosed callback) {
    this.mCallback = callback;
  }

  /// <summary>
  /// Lets the owner block or restore button input by switching between WAIT and MAIN.
  /// </summary>
  public void SetInputEnabled(bool _enable) {
    if (_enable)
      this.mState.Reset(GetSPStampDialog.STATE.MAIN, true);
    else
      this.mState.Reset(GetSPStampDialog.STATE.WAIT, true);
  }

  /// <summary>
  /// Builds a quad for the named atlas sprite so an animation part can show it. UVs run top-left,
  /// top-right, bottom-right, bottom-left across the sprite's atlas rectangle. Vertices use the
  /// same corner order, relative to the part's origin, with padding removed. Example: pixel size
  /// 80×80, padding 5 on each side, origin (40, 40) → offset (45, 45) and size 70×70, giving left
  /// -45, right 25, top 45, bottom -25.
  /// </summary>
  private void GetTextureParts(string changeName, int originX, int originY, out Vector2[] uv, out Vector3[] verts) {
    Vector2 offset = this.atlas.GetOffset(changeName);
    Vector2 size = this.atlas.GetSize(changeName);
    float uvLeft = offset.x;
    float uvBottom = offset.y;
    float uvRight = offset.x + size.x;
    float uvTop = offset.y + size.y;
    uv = new Vector2[4]{ new Vector2(uvLeft, uvTop), new Vector2(uvRight, uvTop), new Vector2(uvRight, uvBottom), new Vector2(uvLeft, uvBottom)};
    Vector4 padding = this.atlas.GetPixelPadding(changeName);
    size = this.atlas.GetPixelSize(changeName);
    offset = new Vector2((float) originX, (float) originY);
    offset.x += padding.x;
    offset.y += padding.y;
    size.x -= padding.x + padding.z;
    size.y -= padding.y + padding.w;
    float vertLeft = -offset.x;
    float vertBottom = -(size.y - offset.y);
    float vertRight = size.x - offset.x;
    float vertTop = offset.y;
    float vertZ = 0.0f;
    verts = new Vector3[4]{
      new Vector3(vertLeft, vertTop, vertZ),
      new Vector3(vertRight, vertTop, vertZ),
      new Vector3(vertRight, vertBottom, vertZ),
      new Vector3(vertLeft, vertBottom, vertZ)
    };
  }
}
