/*
 * Holds the fixed data of one adventure character, plus a small record that pairs a character ID
 * with a reward ID read from a binary stream. Display names come from Name, with each underscore
 * treated as a line break, and sprite keys are built from entries of the image index table. Stats
 * for a given level interpolate linearly from the base Params to Params plus ParamsDiff. The level
 * cap comes from the rarity table in GameMain, and the status ratings are built on those stats.
 * The skill lookup is cached per instance until DeleteCacheSkillData clears it.
 */
using System;
using System.Collections.Generic;

public class AdvCharaRewardListData
{
	public int CharaID = 0;
	public int RewardID = 0;
	
	/// <summary>
	/// Reads two ints in this order, CharaID then RewardID, so the stream must hold them in that
	/// order.
	/// </summary>
	public void deserialize(JALTAROBinaryReader stream){
		CharaID = stream.ReadInt();
		RewardID = stream.ReadInt();
		
	}

}
///
//アドベンチャーキャラクター用のデータ.
///
public class AdvCharacterData : DataFixedChara
{
    //フル絵用、特殊処理入っているので、気をつけてください

	public const int FULLPIC_X = 852;
    public const int FULLPIC_Y = 852;

    public string FullName
    {
        get
        {
            // Concatenating with an empty string turns a null Name into an empty string instead of
            // null.
            string name = "" + (Name);
            return name;
        }
    }

    /// <summary>
    /// キャラクター名
    /// </summary>
    /// <value>The display name.</value>
	public string DisplayName
    {
        get
        {
            string displayName = Name;
            // Each underscore becomes a line break, so "Ab_Cd_Ef" displays as three lines; a name
            // without underscores is returned unchanged.
            if ( displayName.Contains( "_" ) )
            {
				string[] splited = displayName.Split( new char[] { '_' } );
				displayName = string.Join("\n", splited );
            }

            return displayName;
        }
    }

	public bool HasMultiLineInName
	{
		get
		{
			bool result = false;
			// True when DisplayName holds a break, which happens when Name contains an underscore
			// or already contained a newline.
			if ( DisplayName.Contains( "\n" ) )
			{
				result = true;
			}
			return result;
		}
	}

    public string DisplaySingleName
    {
        get
        {
            string displayName = Name;
            if (displayName.Contains("_"))
            {
                // Underscores are dropped instead of becoming breaks, so "Ab_Cd" becomes "AbCd".
                displayName = displayName.Replace("_", string.Empty);
            }

            return displayName;
        }
    }



	/// <summary>
	/// Zero-pads the index to four digits, so index 12 gives "icon_face_0012". The list icon key
	/// and the atlas icon key both use this format and differ only in which ImageDatas entry they
	/// pass.
	/// </summary>
	private const string SPRNAME_ICON_BASE = "icon_face_{0:D4}";

	//レアリティによる最大値
	public int MaxLevel { get { return SingletonMonoBehaviour<GameMain>.Instance.mAdvRaritysData[Rarity].CharaMaxLevel; } }
	//レアリティ別のスキル最大値
	public int MaxSkillLevel { get { return SingletonMonoBehaviour<GameMain>.Instance.mAdvRaritysData[Rarity].SkillMaxLevel; } }

	/// <summary>
	/// 一覧用のアイコンのインデックス
	/// </summary>
	public short IconIdx_forIconList { get { return ImageDatas[(int)IDX_IMAGEDATA.ICON]; } }

	/// <summary>
	/// 一覧用イメージ画像スプライト名(短縮)
	/// </summary>
	public string IconSprName_forIconList { get { return String.Format(SPRNAME_ICON_BASE, IconIdx_forIconList); } }

	/// <summary>
	/// 全身図のインデックス
	/// </summary>
	public short AtlasIdx { get { return ImageDatas[(int)IDX_IMAGEDATA.ATLASIDX]; } }

	/// <summary>
	/// チャラクター全画像キー
	/// </summary>
	public string FullPicKey { get { return string.Format("chara_full_{0:D4}", AtlasIdx); } }

	//キャラクター単位の画像キー
	//集合アトラスに含まれる画像キー
	public string IconPicKey_forCharAtlas	{ get { return String.Format(SPRNAME_ICON_BASE, AtlasIdx); } }

	/// <summary>
	/// 指定したレベルのパラメータの割合を返す
	/// </summary>
	/// <returns>The level per.</returns>
	/// <param name="_level">Level.</param> [1-(MaxLevel)]
	public float GetLvPer(int _level)
	{
		// Maps level 1 to 0 and MaxLevel to 1 in a straight line; with MaxLevel 50, level 25 gives
		// 24/49, about 0.49. The float casts keep the fraction from truncating to zero, and
		// MaxLevel must be above 1 for a finite result.
		float result = (float)(_level - 1) / (float)(MaxLevel - 1);

		return result;
	}

	/// <summary>
	/// 指定したレベルの最大HPを返す
	/// </summary>
	/// <returns>The max hp.</returns>
	/// <param name="_level">Level.</param> [1-(MaxLevel)]
	public float GetMaxHp(int _level) { return Params[0] + ParamsDiff[0] * (GetLvPer(_level)); }

	/// <summary>
	/// 指定したレベルの攻撃力を返す
	/// </summary>
	/// <returns>The atk.</returns>
	/// <param name="_level">Level.</param> [1-(MaxLevel)]
	public float GetAtk(int _level) { return Params[1] + ParamsDiff[1] * (GetLvPer(_level)); }

	/// <summary>
	/// 指定したレベルのリカバリー力を返す
	/// </summary>
	/// <returns>The recover.</returns>
	/// <param name="_level">Level.</param> [1-(MaxLevel)]
	public float GetRecover(int _level) { return 0; }

	/// <summary>
	/// 指定したレベルの防御力を返す
	/// </summary>
	/// <returns>The atk.</returns>
	/// <param name="_level">Level.</param> [1-(MaxLevel)]
	public float GetDef(int _level) { return Params[2] + ParamsDiff[2] * (GetLvPer(_level)); }


	//----Strage用------------------------
	/// <summary>
	/// アクティブスキルID
	/// </summary>
	public short ActiveSkillID { get { return SkillID; } }

	/// <summary>
	/// アクティブ装備ID
	/// </summary>
	public short ActiveEquipID { get { return EquipID; } }


	/// <summary>
	/// MaxParams配列取得
	/// </summary>
	public short[] GetParamsArr { get { return Params; } }

	/// <summary>
	/// Params配列取得
	/// </summary>
	public short[] GetLvMaxParamsArr { get { return LvMaxParams; } }

	//----------------------------------------

	/// <summary>
	/// スキルのデータ
	/// </summary>
    AdvSkillData mCacheSkillData;			// スキルデータ取得は少々重いのでキャッシュしておく.
    /// <summary>
    /// Returns null for skill ID 0 without touching the cache. Otherwise the dictionary lookup runs
    /// only while the cache is null. A failed lookup leaves the cache null, so it is tried again on
    /// the next read. A cached entry is kept even if SkillID changes, until DeleteCacheSkillData is
    /// called.
    /// </summary>
    public AdvSkillData mSkillData
    {
        get
        {
            if (ActiveSkillID == 0)
            {
                return null;
            }
            if (mCacheSkillData == null)
            {
                SingletonMonoBehaviour<GameMain>.Instance.mAdvSkillsDataDict
                    .TryGetValue(ActiveSkillID, out mCacheSkillData);
            }
            return mCacheSkillData;
        }
    }

	//キャッシュの削除
		public void DeleteCacheSkillData()
    {
        // Makes the next mSkillData read look the skill up again.
        mCacheSkillData = null;
    }

	//レアリティのデータ
    public AdvRarityData mRarityData
    {
        get
        {
            // Rarity is used directly as the index into the rarity table, the same lookup that
            // MaxLevel and MaxSkillLevel use.
            return SingletonMonoBehaviour<GameMain>.Instance.mAdvRaritysData[Rarity];
        }
    }
	


    //メモリコピー用
    public AdvCharacterData Clone()
    {
        // MemberwiseClone is shallow, so reference-type fields, including the cached skill data,
        // are shared with the original and not duplicated.
        AdvCharacterData cd = (AdvCharacterData)base.MemberwiseClone();
        return cd;

    }
	
    /*ここから固有のパラメータ関数---------------------------*/
	public List<string> GetAnimeList()
	{
		// Returns a new empty list on every call.
		List<string> list = new List<string>();
		
		return list;
	}

	public int GetPwXPBase()
    {
        int basePwXP = 0;
            // Scales with rarity: rarity 3 gives 300.
            basePwXP = 100 * Rarity;

        return basePwXP;
    }

	public int GetPwCostBase()
	{
		int base_value = 0;
		
		// Same formula as GetPwXPBase, 100 per rarity step.
		base_value = 100 * Rarity;
		return base_value;
	}

	/// <summary>
	/// カードステータスの最大補正値
	/// </summary>
	private const float STATUS_BASE_HP = 450f;
	/// <summary>
	/// HP, ATK and DEF each have one divisor for level 1 (the plain name) and one for MaxLevel (the
	/// MAX name), used by the ratio methods below.
	/// </summary>
	private const float STATUS_BASE_HPMAX = 550f;
	private const float STATUS_BASE_ATK = 230f;
	private const float STATUS_BASE_ATKMAX = 500f;
	private const float STATUS_BASE_DEF = 230f;
	private const float STATUS_BASE_DEFMAX = 500f;

	/// <summary>
	/// 最低状態のカードステータスの補正値を取得
	/// </summary>
	public float GetStatusRatioHPMin() { return GetMaxHp(1) / STATUS_BASE_HP * 1.0f; }
	public float GetStatusRatioHPMax() { return GetMaxHp(MaxLevel) / STATUS_BASE_HPMAX * 1.0f; }
	public float GetStatusRatioATKMin() { return GetAtk(1) / STATUS_BASE_ATK * 1.0f; }
	public float GetStatusRatioATKMax() { return GetAtk(MaxLevel) / STATUS_BASE_ATKMAX * 1.0f; }
	/// <summary>
	/// DEF counts only 0.3 as much as HP and ATK, which keep a factor of 1.0; a level-1 DEF of 230
	/// gives 230 / 230 × 0.3 = 0.3.
	/// </summary>
	public float GetStatusRatioDEFMin() { return GetDef(1) / STATUS_BASE_DEF * 0.3f; }
	public float GetStatusRatioDEFMax() { return GetDef(MaxLevel) / STATUS_BASE_DEFMAX * 0.3f; }

	/// <summary>
	/// 最低状態のカードステータスの合計値を取得
	/// </summary>
	public float GetStatusRatingMin() { return (GetStatusRatioHPMin() + GetStatusRatioATKMin() + GetStatusRatioDEFMin()) / 3f; }
	/// <summary>
	/// Both ratings are the plain mean of the three ratios, so the DEF weighting applied above
	/// carries into them.
	/// </summary>
	public float GetStatusRatingMax() { return (GetStatusRatioHPMax() + GetStatusRatioATKMax() + GetStatusRatioDEFMax()) / 3f; }

	/// <summary>
	/// カードレベルで現在のステータス補正値を取得
	/// </summary>
	public float GetCurrentStatusRating(int _level)
	{
		// Interpolates linearly from the min rating at level 1 to the max rating at MaxLevel. With
		// min 0.8, max 1.6 and MaxLevel 5, level 3 gives (0.8 / 4) × 2 + 0.8 = 1.2. Each call
		// recomputes both ratings and every stat they depend on.
		return ((GetStatusRatingMax() - GetStatusRatingMin()) / (MaxLevel - 1)) * (_level - 1) + GetStatusRatingMin();
	}

	/// <summary>
	/// Positions in ImageDatas: entry 0 feeds the list icon key, and entry 1 feeds the full picture
	/// key and the atlas icon key.
	/// </summary>
	private enum IDX_IMAGEDATA : int
	{
		ICON = 0,	// 一覧画像用アイコンのインデックス.
		ATLASIDX,	// 全身図のインデックス.
	}

	private enum	IDX_LEADERSKILLID : int
	{
        SKILL0    = 0,			// リーダースキル.
        RESERVE0  = 1,			// 予備0
        RESERVE1  = 2,			// 予備1
        RESERVE2  = 3,			// 予備2
	}
		


    //-------------------------------------------------------
}
