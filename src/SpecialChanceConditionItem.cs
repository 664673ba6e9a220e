/*
 * Defines a Unity asset that holds designer-set conditions for one chance mode and decides,
 * through IsAchieve, whether the current play state meets all of them. IsAchieve reads the
 * GameMain singleton and its player data, plus an Option the caller fills with facts known only at
 * that moment. It runs a fixed sequence of checks: play location, earned stars, owned and unowned
 * boosters, pre-play booster use, continue count and play situation. Each check has its own toggle
 * and fails fast with false, so true comes back only when every enabled check passes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using SpecialChanceConditionSet;

/// <summary>
/// Each asset is one rule set. The mIs fields and mContinueType switch individual checks on, and
/// their paired value fields are read only when that switch is set.
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObject/Condition Item")]
public sealed class SpecialChanceConditionItem : ScriptableObject
{
    #region 定数
    
    /// <summary>
    /// IsAchieve divides the GetStar play-situation value by this number: the quotient encodes the
    /// upper star bound and the remainder encodes the lower one.
    /// </summary>
    public const int GET_STAR_PARAM_DIGIT = 1000;  // 取得した星数を指定するための4つ目のパラメータの桁数
    /// <summary>
    /// IsAchieve subtracts 1 from each decoded star bound, which matches this offset. A stored 0
    /// therefore means "no bound" rather than zero stars.
    /// </summary>
    public const int GET_STAR_PARAM_OFFSET = 1;  // エクセルに書き込まれるべき数値
    
    #endregion 定数
    
    #region プロパティ
    
    public CHANCE_MODE Mode
    {
        get { return mMode; }
    }
    
    // 所持ブースター判定のブースター(判定を使わなければ空)。チャンスを受けるとこれを使う
    public Def.BOOSTER_KIND [] PossessBooster
    {
        // When the toggle is off, callers get an empty array, so they never see a configured list
        // that is not in force.
        get { return mIsPossessBooster ? mPossessBooster : new Def.BOOSTER_KIND[0]; }
    }
    
    #endregion プロパティ
    
    #region フィールド
    
    /// <summary>
    /// Exposed only through Mode; IsAchieve does not read it.
    /// </summary>
    [Tooltip ("チャンスモード")]
    [SerializeField]
    private CHANCE_MODE mMode;
    
    /// <summary>
    /// A bit set of allowed locations. IsAchieve requires the bit for the current event type or
    /// stage series, and also the DailyChallenge bit during a daily challenge.
    /// </summary>
    [Tooltip ("発生箇所")]
    [SerializeField]
    private EffectPoint mEffectPoint;
    
    [Tooltip ("取得星数判定を使用する判定")]
    [SerializeField]
    private bool mIsAcquisitionStarRange;
    
    /// <summary>
    /// Inclusive bounds, x = minimum and y = maximum, compared against the stars recorded in the
    /// current stage's clear data.
    /// </summary>
    [Tooltip ("取得星数")]
    [SerializeField]
    private Vector2 mAcquisitionStarRange;
    
    [Tooltip ("所持ブースター判定を使用する判定")]
    [SerializeField]
    private bool mIsPossessBooster;
    
    [Tooltip ("所持ブースター判定")]
    [SerializeField]
    private Def.BOOSTER_KIND [] mPossessBooster;
    
    [Tooltip ("未所持ブースター判定を使用する判定")]
    [SerializeField]
    private bool mIsNoPossessBooster;
    
    [Tooltip ("未所持ブースター判定")]
    [SerializeField]
    private Def.BOOSTER_KIND [] mNoPossessBooster;
    
    [Tooltip ("事前ブースター使用数判定を使用する判定")]
    [SerializeField]
    private bool mIsUseBeforeBoostersCount;
    
    /// <summary>
    /// Inclusive bounds, x to y, compared against the player's UsePlusChanceBoosterCount.
    /// </summary>
    [Tooltip ("事前ブースター使用数判定")]
    [SerializeField]
    private Vector2 mUseBeforeBoostersRange;
    
    [Tooltip ("特定の事前ブースター使用判定を使用する判定")]
    [SerializeField]
    private bool mIsUseBeforeBooster;
    
    /// <summary>
    /// A designer-facing subset that IsAchieve maps onto Def.BOOSTER_KIND. The numeric values are
    /// what gets serialized, so renumbering them changes existing assets.
    /// </summary>
    public enum BeforeBoosterKind : int
    {
        WaveBomb = 0,
        Tap2Bomb = 1,
        Rainbow = 2,
        AddScore = 3,
        SkillCharge = 4
    }
    
    [Tooltip ("特定の事前ブースター使用判定")]
    [SerializeField]
    private BeforeBoosterKind [] mUseBeforeBooster;
    
    [Tooltip ("特定の事前ブースター未使用判定を使用する判定")]
    [SerializeField]
    private bool mIsNoUseBeforeBooster;
    
    [Tooltip ("特定の事前ブースター未使用判定")]
    [SerializeField]
    private BeforeBoosterKind [] mNoUseBeforeBooster;

    /// <summary>
    /// Either bit may be set alone for a one-sided bound; both bits together give a two-sided
    /// range.
    /// </summary>
    [Flags]
    public enum ContinueType : int
    {
        None = 0,
        MinOnly = 1 << 0,
        MaxOnly = 1 << 1,
    }

    [Tooltip ("コンティニュー数を使用する判定")]
    [SerializeField]
    private ContinueType mContinueType;
    
    /// <summary>
    /// x is the lower bound used with MinOnly and y is the upper bound used with MaxOnly. Both are
    /// truncated to int before comparison.
    /// </summary>
    [Tooltip ("コンティニュー数")]
    [SerializeField]
    private Vector2 mContinueRange;
    
    /// <summary>
    /// Each value is used as an index into both mIsPlaySituation and mPlaySituation.
    /// </summary>
    public enum PlaySituation : int
    {
        Result = 0,
        LittleBitMore = 1,
        GetStar = 2
    }
    
    [Tooltip ("プレイ状況を使用する判定")]
    [SerializeField]
    private bool [] mIsPlaySituation;
    
    /// <summary>
    /// Result and LittleBitMore read 0 or 1 here. GetStar reads -1 for "any", or a packed pair of
    /// bounds built with GET_STAR_PARAM_DIGIT.
    /// </summary>
    [Tooltip ("プレイ状況")]
    [SerializeField]
    private int [] mPlaySituation;
    
    /// <summary>
    /// A null field means the caller has no value for that fact at this point. Any enabled check
    /// that needs it then makes IsAchieve return false.
    /// </summary>
    public struct Option
    {
        public int? ContinueCount;
        public bool? IsLose;
        public bool? IsLittleBitMore;
        public int? GetStarCount;
    }
    
    /// <summary>
    /// One bit per location, so a single asset can allow several locations at once.
    /// </summary>
    [Flags]
    public enum EffectPoint : int
    {
        None    = 0,
        First   = 1 << 0,
        R       = 1 << 1,
        S       = 1 << 2,
        SS      = 1 << 3,
        StarS   = 1 << 4,
        GF00    = 1 << 5,
        Reserve1= 1 << 6,
        Reserve2= 1 << 7,
        Reserve3= 1 << 8,
        Reserve4= 1 << 9,
        Rally   = 1 << 10,
        Star    = 1 << 11,
        Rally2                      = 1 << 12,
        /// <summary>ビンゴイベント中 (チャンス発生演出を有効にする場合は発生箇所だけでなく、Common/System/ChanceEffectAnimationsシートでの指定も必要。)</summary>
        Bingo                       = 1 << 13,
        /// <summary>デイリーチャレンジ中 (チャンス発生演出を有効にする場合は発生箇所だけでなく、Common/System/ChanceEffectAnimationsシートでの指定も必要。)</summary>
        DailyChallenge              = 1 << 14,
        Labyrinth                   = 1 << 15,
    }
    
    ///<summary>エクセルから値を読み取る用Dictionary</summary>
    public static readonly Dictionary<CHANCE_MODE, string> STR_CHANCE_NAME = new Dictionary<CHANCE_MODE, string>
    {
        { CHANCE_MODE.SPECIAL, "スペシャルチャンス" },
        { CHANCE_MODE.PLUS, "プラスチャンス" },
        { CHANCE_MODE.SCORE_UP, "スコアアップチャンス" },
        { CHANCE_MODE.CONTINUE, "コンティニューチャンス" },
        { CHANCE_MODE.JEWEL_DOUBLE_UP, "ダブルアップチャンス" },
        { CHANCE_MODE.STAR_GET, "スターゲットチャレンジ" },
    };
    #endregion
    
    #region 関数
    
    /// <summary>
    /// Returns true only if every enabled condition holds for the current GameMain state and opt.
    /// Checks run in a fixed order, and the first failure returns false.
    /// </summary>
    public bool IsAchieve(Option opt)
    {
        var gm = SingletonMonoBehaviour<GameMain>.Instance;
        // Without a GameMain instance no state can be read, so the condition is treated as unmet.
        if (gm == null)
        {
            return false;
        }

        // Event page data, when present, decides the location check by event type; otherwise the
        // current stage's series decides it.
        var eventpagedata = GameMain.GetCurrentEventPageData();
        if (eventpagedata != null)
        {
            if (eventpagedata.EventSetting != null)
            {
                Def.EVENT_TYPE et = eventpagedata.EventSetting.EventType;
                // Event types without a case here skip the location check and pass.
                switch (et)
                {
                    case Def.EVENT_TYPE.SM_RALLY:
                        if ((this.mEffectPoint & EffectPoint.Rally) == 0)
                        {
                            return false;
                        }
                        break;
                    case Def.EVENT_TYPE.SM_STAR:
                        if ((this.mEffectPoint & EffectPoint.Star) == 0)
                        {
                            return false;
                        }
                        break;
                    case Def.EVENT_TYPE.SM_RALLY2:
                        if ((this.mEffectPoint & EffectPoint.Rally2) == 0)
                        {
                            return false;
                        }
                        break;
                    case Def.EVENT_TYPE.SM_BINGO:
                        if ((this.mEffectPoint & EffectPoint.Bingo) == 0)
                        {
                            return false;
                        }
                        break;
                    case Def.EVENT_TYPE.SM_LABYRINTH:
                        if ((this.mEffectPoint & EffectPoint.Labyrinth) == 0)
                        {
                            return false;
                        }
                        break;
                }
            }
        }
        else
        {
            // With no current stage, the series check is skipped and passes.
            if (gm != null && gm.mCurrentStage != null)
            {
                switch (gm.mCurrentStage.Series)
                {
                case Def.SERIES.SM_FIRST:
                    if ((this.mEffectPoint & EffectPoint.First) == 0)
                    {
                        return false;
                    }
                    break;
                case Def.SERIES.SM_R:
                    if ((this.mEffectPoint & EffectPoint.R) == 0)
                    {
                        return false;
                    }
                    break;
                case Def.SERIES.SM_S:
                    if ((this.mEffectPoint & EffectPoint.S) == 0)
                    {
                        return false;
                    }
                    break;
                case Def.SERIES.SM_SS:
                    if ((this.mEffectPoint & EffectPoint.SS) == 0)
                    {
                        return false;
                    }
                    break;
                case Def.SERIES.SM_STARS:
                    if ((this.mEffectPoint & EffectPoint.StarS) == 0)
                    {
                        return false;
                    }
                    break;
                case Def.SERIES.SM_GF00:
                    if ((this.mEffectPoint & EffectPoint.GF00) == 0)
                    {
                        return false;
                    }
                    break;
                // Series without a case here pass the location check.
                default:
                    break;
                }
            }
        }
        
        // Applied on top of the event or series check, so a daily challenge puzzle needs both
        // matching bits.
        if (SingletonMonoBehaviour<GameMain>.Instance.IsDailyChallengePuzzle)
        {
            if ((this.mEffectPoint & EffectPoint.DailyChallenge) == 0)
            {
                return false;
            }
        }
        
        if (this.mIsAcquisitionStarRange == true)
        {
            // Stays 0 when no clear record exists. For example, with a range of (1, 3) an
            // uncleared stage fails.
            var acquisitionStar = 0;
            
            PlayerClearData clearData;
            
            if (gm.mEventMode == true)
            {
                // 期間限定の場合
                
                short eventID;
                int eventStageNo;
                int worldID;
                // The event stage number is split into its parts, and the page number is rebuilt
                // from world and stage so clear data can be looked up by event and page.
                Def.SplitEventStageNo(gm.mCurrentStage.StageNumber, out eventID, out worldID, out eventStageNo);
                var page = Def.GetStageNo(worldID, eventStageNo);
                if (gm.mPlayer.GetStageClearData(gm.mPlayer.Data.CurrentSeries, gm.mCurrentStage.EventID, eventID, page, out clearData) == true)
                {
                    acquisitionStar = clearData.GotStars;
                }
            }
            else
            {
                // 通常の場合
                
                if (gm.mPlayer.GetStageClearData(gm.mPlayer.Data.CurrentSeries, gm.mCurrentStage.StageNumber, out clearData) == true)
                {
                    acquisitionStar = clearData.GotStars;
                }
            }
            
            // Both ends are inclusive. With (1, 3), a stage recorded with 0 stars returns false
            // and one with 3 stars continues.
            if (acquisitionStar < this.mAcquisitionStarRange.x || acquisitionStar > this.mAcquisitionStarRange.y)
            {
                return false;
            }
        }
        
        if (this.mIsPossessBooster == true)
        {
            // Missing player or inventory data fails the check instead of being treated as owning
            // nothing.
            if (    gm.mPlayer          == null ||
                    gm.mPlayer.Data     == null ||
                    gm.mPlayer.Data.Boosters == null ||
                    gm.mPlayer.Data.FreeBoosters == null)
            {
                return false;
            }
            
            foreach (var booster in this.mPossessBooster)
            {
                // A booster counts as owned if either the paid or the free inventory holds a
                // positive amount. Every listed booster must be owned.
                if (gm.mPlayer.Data.Boosters.Any(n => n.Key == booster && n.Value > 0) == false &&
                        gm.mPlayer.Data.FreeBoosters.Any(n => n.Key == booster && n.Value > 0) == false)
                {
                    return false;
                }
            }
        }
        
        if (this.mIsNoPossessBooster == true)
        {
            if (    gm.mPlayer          == null ||
                    gm.mPlayer.Data     == null ||
                    gm.mPlayer.Data.Boosters == null ||
                    gm.mPlayer.Data.FreeBoosters == null)
            {
                return false;
            }
            
            foreach (var booster in this.mNoPossessBooster)
            {
                // A positive amount in either inventory of any listed booster fails the condition.
                if (gm.mPlayer.Data.Boosters.Any(n => n.Key == booster && n.Value > 0) == true ||
                        gm.mPlayer.Data.FreeBoosters.Any(n => n.Key == booster && n.Value > 0) == true)
                {
                    return false;
                }
            }
        }
        
        if (this.mIsUseBeforeBoostersCount == true)
        {
            if (gm.mPlayer == null || gm.mPlayer.Data == null)
            {
                return false;
            }
            
            // Inclusive. With a range of (0, 0), any recorded use fails.
            if (gm.mPlayer.Data.UsePlusChanceBoosterCount < this.mUseBeforeBoostersRange.x ||
                gm.mPlayer.Data.UsePlusChanceBoosterCount > this.mUseBeforeBoostersRange.y)
            {
                return false;
            }
        }
        
        if (this.mIsUseBeforeBooster == true)
        {
            foreach (var beforeBooster in this.mUseBeforeBooster)
            {
                // Values outside the five mapped cases stay NONE and are skipped by the continue
                // below, so they never fail the check.
                var boosterKind = Def.BOOSTER_KIND.NONE;
            
                switch (beforeBooster)
                {
                case BeforeBoosterKind.WaveBomb:
                    boosterKind = Def.BOOSTER_KIND.WAVE_BOMB;
                    break;
                    
                case BeforeBoosterKind.Tap2Bomb:
                    boosterKind = Def.BOOSTER_KIND.TAP_BOMB2;
                    break;
                    
                case BeforeBoosterKind.Rainbow:
                    boosterKind = Def.BOOSTER_KIND.RAINBOW;
                    break;
                    
                case BeforeBoosterKind.AddScore:
                    boosterKind = Def.BOOSTER_KIND.ADD_SCORE;
                    break;
                    
                case BeforeBoosterKind.SkillCharge:
                    boosterKind = Def.BOOSTER_KIND.SKILL_CHARGE;
                    break;
                }
            
                if (boosterKind == Def.BOOSTER_KIND.NONE)
                {
                    continue;
                }
                
                // Every listed booster must appear in the player's UseBeforeBooster collection.
                if (gm.mPlayer.Data.UseBeforeBooster.Any(n => n == boosterKind) == false)
                {
                    return false;
                }
            }
        }
        
        if (this.mIsNoUseBeforeBooster == true)
        {
            foreach (var beforeBooster in this.mNoUseBeforeBooster)
            {
                var boosterKind = Def.BOOSTER_KIND.NONE;
            
                switch (beforeBooster)
                {
                case BeforeBoosterKind.WaveBomb:
                    boosterKind = Def.BOOSTER_KIND.WAVE_BOMB;
                    break;
                    
                case BeforeBoosterKind.Tap2Bomb:
                    boosterKind = Def.BOOSTER_KIND.TAP_BOMB2;
                    break;
                    
                case BeforeBoosterKind.Rainbow:
                    boosterKind = Def.BOOSTER_KIND.RAINBOW;
                    break;
                    
                case BeforeBoosterKind.AddScore:
                    boosterKind = Def.BOOSTER_KIND.ADD_SCORE;
                    break;
                    
                case BeforeBoosterKind.SkillCharge:
                    boosterKind = Def.BOOSTER_KIND.SKILL_CHARGE;
                    break;
                }
            
                if (boosterKind == Def.BOOSTER_KIND.NONE)
                {
                    continue;
                }
                
                // The check fails if any listed booster appears in UseBeforeBooster.
                if (gm.mPlayer.Data.UseBeforeBooster.Any(n => n == boosterKind) == true)
                {
                    return false;
                }
            }
        }
        
        if (this.mContinueType != ContinueType.None)
        {
            // A continue check is configured, but the caller supplied no count, so the condition
            // cannot hold.
            if (opt.ContinueCount == null)
            {
                return false;
            }
            
            // For example, with MinOnly set and x = 2, a count of 1 fails and a count of 2 passes.
            if ((this.mContinueType & ContinueType.MinOnly) != 0 && opt.ContinueCount.Value < (int)this.mContinueRange.x)
            {
                return false;
            }
            if ((this.mContinueType & ContinueType.MaxOnly) != 0 && opt.ContinueCount.Value > (int)this.mContinueRange.y)
            {
                return false;
            }
        }
        
        // A null array disables the whole play-situation block. Otherwise all three situations are
        // walked in enum order.
        if (this.mIsPlaySituation != null)
        {
            foreach (PlaySituation ps in Enum.GetValues (typeof(PlaySituation)))
            {
                switch (ps)
                {
                case PlaySituation.Result:
                    // Each enabled situation needs its matching Option field. This pre-check keeps
                    // the .Value reads further down from running on null.
                    if (this.mIsPlaySituation[(int)ps] == true && opt.IsLose == null)
                    {
                        return false;
                    }
                    break;
                    
                case PlaySituation.LittleBitMore:
                    if (this.mIsPlaySituation[(int)ps] == true && opt.IsLittleBitMore == null)
                    {
                        return false;
                    }
                    break;
                    
                case PlaySituation.GetStar:
                    if (this.mIsPlaySituation[(int)ps] == true && opt.GetStarCount == null)
                    {
                        return false;
                    }
                    break;
                }
                
                // Runs for every situation, enabled or not. A parameter array shorter than the
                // enum therefore fails the condition.
                if ((int)ps >= this.mPlaySituation.Length)
                {
                    return false;
                }
                
                // Disabled situations skip the parameter comparison below.
                if (this.mIsPlaySituation[(int)ps] == false)
                {
                    continue;
                }
                
                var playcondition = this.mPlaySituation[(int)ps];
            
                switch (ps)
                {
                case PlaySituation.Result:
                    // 0 requires a non-losing result and 1 requires a loss. Any other value
                    // accepts both outcomes.
                    if (playcondition == 0 && opt.IsLose.Value == true)
                    {
                        return false;
                    }
                    else if (playcondition == 1 && opt.IsLose.Value == false)
                    {
                        return false;
                    }
                    break;
                case PlaySituation.LittleBitMore:
                    // The sense here differs from Result: 0 requires IsLittleBitMore to be true, 1
                    // requires it to be false, and any other value accepts both.
                    if (playcondition == 0 && opt.IsLittleBitMore.Value == false)
                    {
                        return false;
                    }
                    else if (playcondition == 1 && opt.IsLittleBitMore.Value == true)
                    {
                        return false;
                    }
                    break;
                case PlaySituation.GetStar:
                    switch (playcondition)
                    {
                        // -1 places no limit on the star count.
                        case -1: break;
                        default:
                                // For example, 4002 gives minNum 2 and maxNum 4, so the allowed
                                // count is 1 to 3. A value of 3000 gives no lower bound and a
                                // maximum of 2.
                                var minNum = playcondition % GET_STAR_PARAM_DIGIT;
                                var maxNum = playcondition / GET_STAR_PARAM_DIGIT;
                                
                                if (minNum > 0 && opt.GetStarCount.Value < minNum - 1)
                                {
                                    return false;
                                }
                                else if (maxNum > 0 && opt.GetStarCount.Value > maxNum - 1)
                                {
                                    return false;
                                }
                            break;
                    }
                    break;
                }
            }
        }
        
        // Reached only when every enabled check above has passed.
        return true;
    }
    
    #endregion 関数
}
