/*
 * Holds one accessory row: a map reward, road-block key, partner and the like. deserialize fills
 * every field from one binary table row. The getters then read GotID, a string whose meaning
 * depends on AccessoryType: a plain number such as a partner number or gem count, or a
 * "kind,count" pair for boosters.
 */
using System.Collections.Generic;

//------------------------------------------------------------------------------
/**
	@file	AccessoryData.cs
	@brief	アクセサリ(マップで受け取る報酬・ロードブロックの鍵・パートナーなど)1件の設定。
			GotID は種類ごとの中身(パートナー番号、ジェムの数、"ブースター種類,数" など)
*/
//------------------------------------------------------------------------------
public class AccessoryData
{
	public enum ACCESSORY_TYPE
	{
		NONE = 0,
		PARTNER,
		GEM,
		BOOSTER,
		HEART,
		HEART_PIECE,
		GROWUP,
		GROWUP_F,
		GROWUP_PIECE,
		WALL_PAPER,
		WALL_PAPER_PIECE,
		TROPHY,
		RB_KEY,
		RB_KEY_R,
		RB_KEY_S,
		RB_KEY_SS,
		RB_KEY_STARS,
		RB_KEY_GF00,
		ERB_KEY,
		OLDEVENT_KEY,
		SP_DAILY,
		BINGO_KEY,
		BINGO_TICKET,
		LABYRINTH_KEY,
		ADV_ITEM,
	}

	public int Index;
	public ACCESSORY_TYPE AccessoryType;
	public string GotID = "0";
	public Def.SERIES Series;
	public int EventID;
	public short CourseID;
	public int MainStage;
	public int SubStage;
	public int RelationID;
	// 受け取る場面("MAP" はマップ上、"CLEAR" はクリア時など)
	public string AccessoryUnlockScene = string.Empty;
	// マップ上のアニメのレイヤー名(SMMapSsData の表示の切り替えに使う)
	public string AnimeLayerName = string.Empty;
	// 1 なら受け取るまで先へ進めない
	public int IsStop;

	/**	GotID の数(パートナー番号・ジェムの数)。数でなければ 0	*/
	public int GetGotIDByNum()
	{
		int num;
		// TryParse needs the whole string to be a number, so "12" gives 12 but a pair such as
		// "3,5" gives 0.
		return int.TryParse(GotID, out num) ? num : 0;
	}

	/**	パートナーの番号(パートナーのアクセサリの GotID)	*/
	public int GetCompanionID()
	{
		return GetGotIDByNum();
	}

	/**	受け取る数。"種類,数" の形なら数、数だけ(ジェム・トロフィーなど)ならその数、数でなければ 1	*/
	public int GetNum()
	{
		// Split always returns at least one element, so taking the last part is fine even with no
		// comma: "3,5" gives 5, "20" gives 20, and a non-number such as "abc" gives 1.
		string[] parts = GotID.Split(',');
		int num;
		return int.TryParse(parts[parts.Length - 1], out num) ? num : 1;
	}

	/**	ブースターの種類と数(GotID は "種類,数")	*/
	public void GetBooster(out Def.BOOSTER_KIND a_kind, out int a_num)
	{
		string[] parts = GotID.Split(',');
		int kind;
		// The kind is the part before the first comma; if it is not a number the kind falls back
		// to enum value 0, while the count still comes from GetNum.
		a_kind = int.TryParse(parts[0], out kind) ? (Def.BOOSTER_KIND)kind : (Def.BOOSTER_KIND)0;
		a_num = GetNum();
	}

	/**	ロードブロックの鍵が開けるステージ番号	*/
	public int GetRBKeyStageNo()
	{
		return Def.GetStageNo(MainStage, SubStage);
	}

	/**	表の1行を読む(並びは上の項目の順。種類とシリーズは int)	*/
	public void deserialize(JALTAROBinaryReader stream)
	{
		// The reads must stay in exactly this order and with these widths (CourseID is the only
		// short), because the reader has no field names and a shifted read corrupts every later
		// field.
		Index = stream.ReadInt();
		AccessoryType = (ACCESSORY_TYPE)stream.ReadInt();
		GotID = stream.ReadUTF(false);
		Series = (Def.SERIES)stream.ReadInt();
		EventID = stream.ReadInt();
		CourseID = stream.ReadShort();
		MainStage = stream.ReadInt();
		SubStage = stream.ReadInt();
		RelationID = stream.ReadInt();
		AccessoryUnlockScene = stream.ReadUTF(false);
		AnimeLayerName = stream.ReadUTF(false);
		IsStop = stream.ReadInt();
	}
}
