/*
 * Shows a modal confirmation over a player's save data and reports which of two buttons was
 * pressed. Init must run before BuildDialog, because BuildDialog reads the style and the board
 * reads the stored Player. BuildDialog picks the title, a stats board and the description text
 * from the style, then adds the Yes button and a style-dependent second button. A button press
 * records the choice and closes the dialog. OnCloseFinished then passes that choice to the
 * callback and destroys the dialog's GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Its lifecycle comes from DialogBase: BuildDialog builds the widgets, Close starts the close, and
/// OnCloseFinished runs once that close is done.
/// </summary>
public class DataConfirmDialog : DialogBase
{
    public delegate void OnDialogClosed(DataConfirmDialog.SELECT_ITEM i);

    public enum SELECT_ITEM
    {
        POSITIVE,
        NEGATIVE
    }

    public enum STYLE
    {
        NONE,
        BACK_UP,
        BACK_UP_NEWDATA,
        HAND_OFF
    }

    /// <summary>
    /// Read by BuildDialog and CreateBoard to choose the layout, the second button's sprite and
    /// whether the red speak line is shown.
    /// </summary>
    private DataConfirmDialog.STYLE mStyle;

    /// <summary>
    /// Starts at POSITIVE, the enum's zero value, so a close with no button press reports POSITIVE.
    /// </summary>
    private DataConfirmDialog.SELECT_ITEM mSelectItem;

    /// <summary>
    /// Every stat on the board comes from this player; it must be non-null for the BACK_UP,
    /// BACK_UP_NEWDATA and HAND_OFF styles, which call CreateBoard.
    /// </summary>
    private Player mData;

    private DataConfirmDialog.OnDialogClosed mCallback;

    public DataConfirmDialog()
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

    /// <summary>
    /// Only stores its arguments; building waits until BuildDialog, so call this first.
    /// </summary>
    public void Init(Player data, DataConfirmDialog.STYLE style, DataConfirmDialog.OnDialogClosed callback)
    {
        this.mData = data;
        this.mStyle = style;
        this.mCallback = callback;
    }

    public override void BuildDialog()
    {
        base.BuildDialog();
        JALTAROImage image = ResourceManager.LoadImage("HUD").Image;
        UIFont uIFont = GameMain.LoadFont();
        // NONE builds just the frame and a literal title, with no board or description; the other
        // styles add a board and a description, placed at different heights.
        switch (this.mStyle)
        {
            case DataConfirmDialog.STYLE.NONE:
            {
                base.InitDialogFrame(DialogBase.DIALOG_SIZE.LARGE, null, null, 0, 0);
                base.InitDialogTitle("NONE", null, null, 0, 0);
                break;
            }
            case DataConfirmDialog.STYLE.BACK_UP:
            case DataConfirmDialog.STYLE.BACK_UP_NEWDATA:
            {
                base.InitDialogFrame(DialogBase.DIALOG_SIZE.LARGE, null, null, 0, 0);
                base.InitDialogTitle(Localization.Get("BackupCheck_Title"), null, null, 0, 0);
                // The backup board sits 120 up and the description at -160; the hand-off layout
                // below puts the board at 0 and the description at -135.
                this.CreateBoard(base.gameObject, image, uIFont, "BackupDataBoard", Localization.Get("BackupCheck_Subject"), Localization.Get("BackupCheck_Speak"), new Vector3(0f, 120f, 0f), this.mBaseDepth + 1);
                this.CreateDesc(base.gameObject, uIFont, Localization.Get("BackupCheck_Desc"), new Vector3(0f, -160f, 0f), this.mBaseDepth + 1);
                break;
            }
            case DataConfirmDialog.STYLE.HAND_OFF:
            {
                base.InitDialogFrame(DialogBase.DIALOG_SIZE.LARGE, null, null, 0, 0);
                base.InitDialogTitle(Localization.Get("HandoffCheck_Title"), null, null, 0, 0);
                this.CreateBoard(base.gameObject, image, uIFont, "HandOffDataBoard", Localization.Get("HandoffCheck_Subject"), Localization.Get("HandoffCheck_Speak"), new Vector3(0f, 0f, 0f), this.mBaseDepth + 1);
                this.CreateDesc(base.gameObject, uIFont, Localization.Get("HandoffCheck_Desc"), new Vector3(0f, -135f, 0f), this.mBaseDepth + 1);
                break;
            }
        }
        // Both buttons share this y and sit 130 either side of centre, at depth base+4 so they
        // draw above the board.
        float buttonY = -225f;
        UIButton positiveButton = Util.CreateJellyImageButton("ButtonPositive", base.gameObject, image, Util.BUTTON_TYPE.NORMAL);
        Util.SetImageButtonInfo(positiveButton, "LC_button_yes", "LC_button_yes", "LC_button_yes", this.mBaseDepth + 4, new Vector3(-130f, buttonY, 0f), Vector3.one);
        Util.AddImageButtonMessage(positiveButton, this, "OnPositivePushed", UIButtonMessage.Trigger.OnClick);
        UIButton negativeButton = Util.CreateJellyImageButton("ButtonNegative", base.gameObject, image, Util.BUTTON_TYPE.NORMAL);
        string normalSprite;
        // Only the second button's sprite depends on the style; its handler is always
        // OnNegativePushed.
        switch (this.mStyle)
        {
            case DataConfirmDialog.STYLE.BACK_UP:
            {
                normalSprite = "LC_button_no";
                break;
            }
            case DataConfirmDialog.STYLE.BACK_UP_NEWDATA:
            {
                normalSprite = "LC_button_first";
                break;
            }
            default:
            {
                normalSprite = "9";
                break;
            }
        }
        Util.SetImageButtonInfo(negativeButton, normalSprite, normalSprite, normalSprite, this.mBaseDepth + 4, new Vector3(130f, buttonY, 0f), Vector3.one);
        Util.AddImageButtonMessage(negativeButton, this, "OnNegativePushed", UIButtonMessage.Trigger.OnClick);
    }

    /// <summary>
    /// Builds the sliced 500x165 board holding the title, one level row per played season, totals,
    /// and side-game rows. Rows are laid out from the running y in posY.
    /// </summary>
    private void CreateBoard(GameObject parent, JALTAROImage atlas, UIFont font, string ObjName, string LocName, string Speak, Vector3 pos, int depth)
    {
        UISprite uISprite = Util.CreateSprite(ObjName, parent, atlas);
        Util.SetSpriteInfo(uISprite, "149", depth, pos, Vector3.one, false, UIWidget.Pivot.Center);
        uISprite.type = UIBasicSprite.Type.Sliced;
        uISprite.SetDimensions(500, 165);
        UILabel uILabel = Util.CreateLabel("Title", uISprite.gameObject, font);
        Util.SetLabelInfo(uILabel, LocName, depth + 1, new Vector3(0f, 95f, 0f), 26, 0, 0, UIWidget.Pivot.Center);
        uILabel.overflowMethod = UILabel.Overflow.ShrinkContent;
        uILabel.color = Def.DEFAULT_MESSAGE_COLOR;
        uILabel.SetDimensions(450, 30);
        float posY = 60f;
        string[] seasonTitleKeys = new string[]
        {
            "SeasonTitle_00",
            "SeasonTitle_01",
            "SeasonTitle_02",
            "SeasonTitle_03",
            "SeasonTitle_04"
        };
        // One pass per series 0 to 4, matching the five title keys above.
        for (int i = 0; i <= 4; i++)
        {
            int level = 0;
            List<PlayStageParam> playStage = this.mData.PlayStage;
            // Takes the first PlayStage entry whose Series matches and stops; later entries for
            // the same series are ignored.
            for (int j = 0; j < playStage.Count; j++)
            {
                PlayStageParam playStageParam = playStage[j];
                if (i == playStageParam.Series)
                {
                    // Integer division by 100, so Level 1234 gives 12, and any Level under 100
                    // gives 0, which hides that series' row.
                    level = playStageParam.Level / 100;
                    break;
                }
            }
            if (level != 0)
            {
                string seasonTitle = Localization.Get(seasonTitleKeys[i]);
                string levelTitle = Localization.Get("DataCheck_LevelTitle");
                string padding = " ";
                // Pads short numbers so the digits line up: level 5 gets the widest padding, level
                // 42 a single full-width space, level 123 a plain space.
                if (level < 10)
                {
                    padding = " 　 ";
                }
                else if (level < 100)
                {
                    padding = "　";
                }
                string format = string.Format(Localization.Get("DataCheck_LevelFormat"), level);
                // posY is passed by ref, so the constructor can move the running y on for the next
                // row.
                PlayDataLabel levelLabel = new PlayDataLabel(uISprite.gameObject, font, "Level", seasonTitle, levelTitle + padding + format, 0L, 0L, 0L, ref posY, 28f, this.mBaseDepth + 2, Def.DEFAULT_MESSAGE_COLOR, 210);
            }
        }
        // Resets the running y after the series rows, so the totals start at a fixed height
        // however many series rows were added.
        posY = -93f;
        PlayDataLabel starLabel = new PlayDataLabel(uISprite.gameObject, font, "Star", "DataCheck_StarTitle", "DataCheck_StarFormat", (long)this.mData.GetRankingTotalStar(), 0L, 0L, ref posY, 28f, this.mBaseDepth + 2, Def.DEFAULT_MESSAGE_COLOR, 210);
        PlayDataLabel countLabel = new PlayDataLabel(uISprite.gameObject, font, "Count", "DataCheck_CountTitle", "DataCheck_CountFormat", (long)this.mData.Data.PlayCount, 0L, 0L, ref posY, 28f, this.mBaseDepth + 2, Def.DEFAULT_MESSAGE_COLOR, 210);
        // Splits the play time into h/m/s after truncating it to int seconds: 3725 gives 1 h, 125
        // s left, then 2 min and 5 s.
        int playSeconds = (int)this.mData.Data.TotalPlayTime;
        int hours = playSeconds / 3600;
        playSeconds %= 3600;
        int minutes = playSeconds / 60;
        int seconds = playSeconds % 60;
        PlayDataLabel timeLabel = new PlayDataLabel(uISprite.gameObject, font, "Time", "DataCheck_TimeTitle", "DataCheck_TimeFormat", (long)hours, (long)minutes, (long)seconds, ref posY, 28f, this.mBaseDepth + 2, Def.DEFAULT_MESSAGE_COLOR, 210);
        // Leaves a 10-unit gap between the totals and the two smaller rows below.
        posY -= 10f;
        // Shows the larger of the starting value and the saved last stamina; with no AdvSaveData
        // it shows the starting value and a clear count of 0.
        int stamina = Constants.ADV_FIRST_STAMINA;
        int clearCount = 0;
        if (this.mData.AdvSaveData != null)
        {
            if (this.mData.AdvSaveData.mLastStamina > stamina)
            {
                stamina = this.mData.AdvSaveData.mLastStamina;
            }
            clearCount = this.mData.AdvSaveData.GetStageClearCount();
        }
        PlayDataLabel staminaLabel = new PlayDataLabel(uISprite.gameObject, font, "advCoin", "DataCheck_GameCenter_00", "DataCheck_LevelFormat", (long)stamina, 0L, 0L, ref posY, 24f, this.mBaseDepth + 2, Def.DEFAULT_MESSAGE_COLOR, 280);
        PlayDataLabel clearCountLabel = new PlayDataLabel(uISprite.gameObject, font, "advPlayCount", "DataCheck_GameCenter_01", "DataCheck_LevelFormat", (long)clearCount, 0L, 0L, ref posY, 24f, this.mBaseDepth + 2, Def.DEFAULT_MESSAGE_COLOR, 280);
        // BACK_UP_NEWDATA and HAND_OFF get the red speak line; NONE never reaches here because it
        // does not build a board.
        if (this.mStyle != DataConfirmDialog.STYLE.BACK_UP)
        {
            UILabel speakLabel = Util.CreateLabel("Speak", uISprite.gameObject, font);
            Util.SetLabelInfo(speakLabel, Speak, depth + 1, new Vector3(0f, -245f, 0f), 18, 0, 0, UIWidget.Pivot.Center);
            speakLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
            speakLabel.color = Color.red;
            speakLabel.SetDimensions(500, 75);
        }
    }

    /// <summary>
    /// Parented to the dialog, not the board, so pos is in dialog space; text shrinks to fit a
    /// 500x100 box.
    /// </summary>
    private void CreateDesc(GameObject parent, UIFont font, string desc, Vector3 pos, int depth)
    {
        UILabel uILabel = Util.CreateLabel("Speak", parent, font);
        Util.SetLabelInfo(uILabel, desc, depth + 1, pos, 26, 0, 0, UIWidget.Pivot.Center);
        uILabel.overflowMethod = UILabel.Overflow.ShrinkContent;
        uILabel.color = Def.DEFAULT_MESSAGE_COLOR;
        uILabel.SetDimensions(500, 100);
    }

    public override void OnOpenFinished()
    {
    }

    /// <summary>
    /// The callback runs before the GameObject is destroyed, so it can still read this dialog
    /// during the call.
    /// </summary>
    public override void OnCloseFinished()
    {
        if (this.mCallback != null)
        {
            this.mCallback(this.mSelectItem);
        }
        UnityEngine.Object.Destroy(base.gameObject);
    }

    /// <summary>
    /// Left empty, so the back key does not close this dialog; only the two buttons do.
    /// </summary>
    public override void OnBackKeyPress()
    {
    }

    /// <summary>
    /// Ignored while GetBusy reports true; otherwise records POSITIVE and starts the close, and the
    /// choice is delivered in OnCloseFinished.
    /// </summary>
    public void OnPositivePushed(GameObject go)
    {
        if (!this.GetBusy())
        {
            this.mGame.PlaySe("SE_POSITIVE", -1);
            this.mSelectItem = DataConfirmDialog.SELECT_ITEM.POSITIVE;
            this.Close();
        }
    }

    /// <summary>
    /// Same as the positive handler, but records NEGATIVE and plays the negative sound.
    /// </summary>
    public void OnNegativePushed(GameObject go)
    {
        if (!this.GetBusy())
        {
            this.mGame.PlaySe("SE_NEGATIVE", -1);
            this.mSelectItem = DataConfirmDialog.SELECT_ITEM.NEGATIVE;
            this.Close();
        }
    }

    /// <summary>
    /// Replaces any callback passed to Init; only the latest one is called on close.
    /// </summary>
    public void SetClosedCallback(DataConfirmDialog.OnDialogClosed callback)
    {
        this.mCallback = callback;
    }
}
