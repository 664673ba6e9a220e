/// <summary>
/// Holds one reward entry that is read from and written to a binary stream, and derives from its
/// Category, Kind and num the icon sprite key, box sprite key and localized quantity text used to
/// show it. serialize and deserialize share one field order and must change together. IconKey,
/// IconDesc and BoxIdx each switch on Category and then hand off to a per-category getter that
/// switches on Kind; IconKeyKindAdvConsume in turn reads IconIdx, which reaches
/// IconIdxKindAdvConsume only when Category is ADV_CONSUME. Any category or kind that no case
/// matches gives an empty string or index 0.
/// </summary>
public class AdvRewardListData
{
	public int ID;
	public string UsePlace;
	public short Type;
	public int Category;
	public int Kind;
	public int ItemID;
	/// <summary>
	/// Reward quantity; Value returns it, and the POWER_P icon and box choices compare it against
	/// 5000 and 10000.
	/// </summary>
	public long num;
	public long AccessoryID;
	public string IsUpdate;
	public string ItemName;
	/// <summary>
	/// Starts true and is neither written nor read by the stream methods, so it stays true after
	/// deserialize unless code assigns it.
	/// </summary>
	public bool CanReceive = true;

	public AdvRewardListData()
	{
	}

	/// <summary>
	/// クラス情報をストリームにシリアライズする.
	/// </summary>
	public void serialize(JALTAROBinaryWriter stream)
	{
		// Writes seven fields in the order ID, UsePlace, Type, Category, Kind, ItemID, num;
		// AccessoryID, IsUpdate, ItemName and CanReceive are not part of the stream.
		stream.WriteInt(ID);
		stream.WriteUTF(UsePlace, false);
		stream.WriteShort(Type);
		stream.WriteInt(Category);
		stream.WriteInt(Kind);
		stream.WriteInt(ItemID);
		stream.WriteLong(num);
	}

	
	/// <summary>
	/// ストリームからシリアライズしたクラス情報を取得する.
	/// </summary>
	public void deserialize(JALTAROBinaryReader stream)
	{
		// Reads in exactly the order and widths serialize writes; moving or resizing one field on
		// either side shifts every field read after it.
		ID = stream.ReadInt();
		UsePlace = stream.ReadUTF(false);
		Type = stream.ReadShort();
		Category = stream.ReadInt();
		Kind = stream.ReadInt();
		ItemID = stream.ReadInt();
		num = stream.ReadLong();
	}

	/// <summary>
	/// Only ADV_CONSUME has a variant index; every other category, listed or not, gives 0.
	/// </summary>
	public int IconIdx
    {
		get
        {
			int index = 0;
			Def.ITEM_CATEGORY category = (Def.ITEM_CATEGORY)Category;
			switch (category)
			{
				case Def.ITEM_CATEGORY.CONSUME:
					break;
				case Def.ITEM_CATEGORY.ADV_FIGURE:
					break;

				case Def.ITEM_CATEGORY.ADV_CONSUME:
					index = IconIdxKindAdvConsume;
					break;
			}
			return index;
		}
    }

	public int IconIdxKindAdvConsume
    {
        get
        {
			int index = 0;
			Def.ADV_CONSUME_ID advConsumeKind = (Def.ADV_CONSUME_ID)Kind;
			switch (advConsumeKind)
            {
				case Def.ADV_CONSUME_ID.POWER_P:
					// Picks one of three sizes by quantity: num 12000 gives 2, num 6000 gives 1,
					// num 4999 gives 0.
					if (this.num >= 10000)
						index = 2;
					else if (this.num >= 5000)
						index = 1;
					else
						index = 0;
					break;

				// Ticket kinds map to fixed indexes 0, 1 and 2 regardless of quantity; any other
				// kind stays 0.
				case Def.ADV_CONSUME_ID.GASYA_TICKET_NORMAL:
					index = 0;
					break;

				case Def.ADV_CONSUME_ID.GASYA_TICKET_PREMIUM:
					index = 1;
					break;

				case Def.ADV_CONSUME_ID.GASYA_TICKET_PREMIUM_SUB:
					index = 2;
					break;
			}

			return index;
		}
    }	

	public string IconKey
	{
		get
		{
			// Categories with no case below leave the key empty.
			string key = string.Empty;
			Def.ITEM_CATEGORY category = (Def.ITEM_CATEGORY)Category;
			switch (category)
			{
				case Def.ITEM_CATEGORY.CONSUME:
					key = IconKeyKindConsume;
					break;


				case Def.ITEM_CATEGORY.FREE_BOOSTER:
					key = IconKeyKindFreeBooster;
					break;

				case Def.ITEM_CATEGORY.ADV_FIGURE:
					key = IconKeyKindAdvFigure;
					break;

				case Def.ITEM_CATEGORY.ADV_CONSUME:
					key = IconKeyKindAdvConsume;
					break;

				case Def.ITEM_CATEGORY.ADV_COIN:
					// Coin rewards use one fixed sprite whatever their Kind.
					key = "adv_item_coin";
					break;
			}
			
			return key;
		}
	}

	public string IconKeyKindConsume
    {
		get
        {
			string key = string.Empty;
			// Kind is read as a CONSUME_ID here; kinds not listed give an empty key.
			Def.CONSUME_ID consumeKind = (Def.CONSUME_ID)Kind;
			switch (consumeKind)
			{
				case Def.CONSUME_ID.MAIN_CURRENCY_EX:
					key = "icon_84jem";
					break;

				case Def.CONSUME_ID.GROWUP_PIECE:
					key = "icon_dailyEvent_stamp02";
					break;

				case Def.CONSUME_ID.HEART_PIECE:
					key = "icon_dailyEvent_stamp01";
					break;

				case Def.CONSUME_ID.HEART_EX:
					key = "icon_heart";
					break;

				case Def.CONSUME_ID.GROWUP:
					key = "icon_level";
					break;

				case Def.CONSUME_ID.TROPHY:
					key = "icon_ranking_trophy";
					break;
			}
			return key;
		}
    }

	public string IconKeyKindFreeBooster
    {
		get
        {
			string key = string.Empty;
			// Kind is read as a BOOSTER_KIND; each of the ten listed boosters has its own sprite,
			// others give an empty key.
			Def.BOOSTER_KIND boosterKind = (Def.BOOSTER_KIND)Kind;
			switch (boosterKind)
			{
				case Def.BOOSTER_KIND.ADD_SCORE:
					key = "button_boosterdialog03";
					break;

				case Def.BOOSTER_KIND.BLOCK_CRUSH:
					key = "button_boosterdialog09";
					break;

				case Def.BOOSTER_KIND.COLOR_CRUSH:
					key = "button_boosterdialog08";
					break;

				case Def.BOOSTER_KIND.PAIR_MAKER:
					key = "button_boosterdialog10";
					break;

				case Def.BOOSTER_KIND.RAINBOW:
					key = "button_boosterdialog02_adv";
					break;

				case Def.BOOSTER_KIND.SELECT_COLLECT:
					key = "button_boosterdialog07";
					break;

				case Def.BOOSTER_KIND.SELECT_ONE:
					key = "button_boosterdialog06";
					break;

				case Def.BOOSTER_KIND.SKILL_CHARGE:
					key = "button_boosterdialog04";
					break;

				case Def.BOOSTER_KIND.TAP_BOMB2:
					key = "button_boosterdialog01_adv";
					break;

				case Def.BOOSTER_KIND.WAVE_BOMB:
					key = "button_boosterdialog00";
                    break;
			}
			return key;
		}
    }

	/// <summary>
	/// Kind = キャラクターIDなので、そこからレアリティを取得してアイコンを選ぶ.
	/// </summary>
	public string IconKeyKindAdvFigure
    {
		get
        {
			string key = string.Empty;
			// Needs the GameMain singleton and its character table; a Kind missing from the table
			// leaves the key empty. Example: a character with Rarity 6 gives "adv_item_figure_sr",
			// Rarity 3 gives "adv_item_figure".
			if (SingletonMonoBehaviour<GameMain>.Instance.mAdvCharactersDataDict.ContainsKey(this.Kind))
            {
				AdvCharacterData data = SingletonMonoBehaviour<GameMain>.Instance.mAdvCharactersDataDict[this.Kind];
				switch (data.Rarity)
                {
					case 5:
						key = "adv_item_figure_r+";
						break;
					
					case 6:
						key = "adv_item_figure_sr";
						break;

					default:
						key = "adv_item_figure";
						break;
				}
			}
			
			return key;
		}
    }

	public string IconKeyKindAdvConsume
	{
        get
        {
			string key = string.Empty;
			Def.ADV_CONSUME_ID advConsumeKind = (Def.ADV_CONSUME_ID)Kind;
			switch (advConsumeKind)
			{
				// Unlisted kinds share the POWER_P branch, so they always get an "LC_item_xp" key.
				default:
				case Def.ADV_CONSUME_ID.POWER_P:
					// Example: POWER_P with num 6000 gives IconIdx 1 and the key "LC_item_xp01";
					// IconIdx delegates here only through the ADV_CONSUME category.
					key = string.Format("LC_item_xp{0:D2}", this.IconIdx);
					break;

				case Def.ADV_CONSUME_ID.SKILL_LEVELUP:
					key = string.Format("adv_item_skillup", this.IconIdx);
					break;

				case Def.ADV_CONSUME_ID.GASYA_TICKET_NORMAL:
					// Example: GASYA_TICKET_PREMIUM gives IconIdx 1, so the key is
					// "adv_item_tiket01".
					key = string.Format("adv_item_tiket{0:D2}", this.IconIdx);
					break;

				case Def.ADV_CONSUME_ID.GASYA_TICKET_PREMIUM:
					key = string.Format("adv_item_tiket{0:D2}", this.IconIdx);
					break;

				case Def.ADV_CONSUME_ID.GASYA_TICKET_PREMIUM_SUB:
					key = string.Format("adv_item_tiket{0:D2}", this.IconIdx);
					break;
			}
			return key;
		}
	}

	/// <summary>
	/// Only ADV_CONSUME can pick a box other than 0; it feeds PresentBoxSpriteKey.
	/// </summary>
	public short BoxIdx
    {
		get
        {
			short index = 0;
			Def.ITEM_CATEGORY category = (Def.ITEM_CATEGORY)Category;
			switch (category)
			{
				case Def.ITEM_CATEGORY.CONSUME:
					break;

				case Def.ITEM_CATEGORY.ADV_FIGURE:
					break;

				case Def.ITEM_CATEGORY.ADV_CONSUME:
					index = BoxIdxKindAdvConsume;
					break;
            }
			
			return index;
        }
    }

	public short BoxIdxKindAdvConsume
    {
		get
        {
			short index = 0;
			Def.ADV_CONSUME_ID advConsumeKind = (Def.ADV_CONSUME_ID)Kind;
			switch (advConsumeKind)
            {
				case Def.ADV_CONSUME_ID.POWER_P:
					// Only quantities of 10000 or more switch to box 1; num 7000 and num 100 both
					// give 0.
					if (this.num >= 10000)
						index = 1;
					else if (this.num >= 5000)
						index = 0;
					else
						index = 0;
					break;
			}

			return index;
        }
    }

	public long Value
    {
		get
        {
			return num;
        }
    }

	public string PresentBoxSpriteKey
    {
		get
        {
			// Example: POWER_P with num 12000 gives "adv_itembox01"; every other reward gives
			// "adv_itembox00".
			return string.Format("adv_itembox{0:D2}", this.BoxIdx);
		}
    }

	public string IconDesc
    {
		get
        {
			// The localized text fetched in each branch is used as a format string with Value as
			// argument {0}; categories not listed give an empty string.
			string desc = string.Empty;
			Def.ITEM_CATEGORY category = (Def.ITEM_CATEGORY)Category;
			switch (category)
			{
				case  Def.ITEM_CATEGORY.CONSUME:
					desc = IconDescKindConsume;
					break;

				case Def.ITEM_CATEGORY.FREE_BOOSTER:
					desc = IconDescKindFreeBooster;
					break;

				case  Def.ITEM_CATEGORY.ADV_FIGURE:
					desc = string.Format(Localization.Get("Adv_Unit_SKILLUPITEM00"), this.Value);
					break;

				case  Def.ITEM_CATEGORY.ADV_CONSUME:
					desc = IconDescKindAdvConsume;
					break;

				case  Def.ITEM_CATEGORY.ADV_COIN:
					desc = string.Format(Localization.Get("Adv_Unit_Medal00"), this.Value);
					break;
			}
			return desc;
		}
    }

	public string IconDescKindConsume
    {
		get
        {
			string desc = string.Empty;
			Def.CONSUME_ID consumeKind = (Def.CONSUME_ID)Kind;
			switch (consumeKind)
			{
				// Each listed consume kind formats with the same "Adv_Unit_GEM" text; unlisted
				// kinds give an empty string.
				case Def.CONSUME_ID.MAIN_CURRENCY_EX:
					desc = string.Format(Localization.Get("Adv_Unit_GEM"), this.Value);
					break;

				case Def.CONSUME_ID.GROWUP_PIECE:
					desc = string.Format(Localization.Get("Adv_Unit_GEM"), this.Value);
					break;

				case Def.CONSUME_ID.HEART_PIECE:
					desc = string.Format(Localization.Get("Adv_Unit_GEM"), this.Value);
					break;

				case Def.CONSUME_ID.HEART_EX:
					desc = string.Format(Localization.Get("Adv_Unit_GEM"), this.Value);
					break;

				case Def.CONSUME_ID.GROWUP:
					desc = string.Format(Localization.Get("Adv_Unit_GEM"), this.Value);
					break;

				case Def.CONSUME_ID.TROPHY:
					desc = string.Format(Localization.Get("Adv_Unit_GEM"), this.Value);
					break;
			}
			return desc;
		}
    }

	public string IconDescKindFreeBooster
    {
		get
        {
			string desc = string.Empty;
			Def.BOOSTER_KIND boosterKind = (Def.BOOSTER_KIND)Kind;
			// All ten boosters share one text; any other Kind gives an empty string.
			switch (boosterKind)
			{
				case Def.BOOSTER_KIND.WAVE_BOMB:
				case Def.BOOSTER_KIND.TAP_BOMB2:
				case Def.BOOSTER_KIND.RAINBOW:
				case Def.BOOSTER_KIND.ADD_SCORE:
				case Def.BOOSTER_KIND.SKILL_CHARGE:
				case Def.BOOSTER_KIND.SELECT_ONE:
				case Def.BOOSTER_KIND.SELECT_COLLECT:
				case Def.BOOSTER_KIND.COLOR_CRUSH:
				case Def.BOOSTER_KIND.BLOCK_CRUSH:
				case Def.BOOSTER_KIND.PAIR_MAKER:
					desc = string.Format(Localization.Get("Adv_Unit_GEM"), this.Value);
					break;
			}
			return desc;
		}
    }

	public string IconDescKindAdvConsume
    {
		get
        {
			string desc = string.Empty;
			Def.ADV_CONSUME_ID advConsumeKind = (Def.ADV_CONSUME_ID)Kind;
			switch (advConsumeKind)
			{
				// Unlisted kinds fall into the POWER_P text.
				default:
				case Def.ADV_CONSUME_ID.POWER_P:
					desc = string.Format(Localization.Get("Adv_Unit_CXP00"), this.Value);
					break;

				case Def.ADV_CONSUME_ID.SKILL_LEVELUP:
					desc = string.Format(Localization.Get("Adv_Unit_SKILLUPITEM00"), this.Value);
					break;

				case Def.ADV_CONSUME_ID.GASYA_TICKET_NORMAL:
					desc = string.Format(Localization.Get("Adv_Unit_GACHATICKET00"), this.Value);
					break;

				case Def.ADV_CONSUME_ID.GASYA_TICKET_PREMIUM:
					desc = string.Format(Localization.Get("Adv_Unit_GACHATICKET00"), this.Value);
					break;

				case Def.ADV_CONSUME_ID.GASYA_TICKET_PREMIUM_SUB:
					desc = string.Format(Localization.Get("Adv_Unit_GACHATICKET00"), this.Value);
					break;
			}
			return desc;
		}
    }
	
	public string DebugText
	{
		// Value is num, so Quantity shows the raw amount.
		get { return string.Format("ID:{0} Category:{1} Kind:{2} Quantity:{3}", this.ID, this.Category, this.Kind, this.Value); }
	}

	public string DebugDescription
	{
		get { return this.ID.ToString() + ":" + this.ItemName + "(Value:" + this.Value.ToString() + " Type:" + this.Type + ")"; }
	}

}
