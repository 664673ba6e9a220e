//---------------------------------------------------------------------------
/**
 *	@file	AdvTableData.cs
 *	@brief	マスターテーブルのキャラクター1行(サーバーの表の列名のまま)
 *			DataFixedChara.setTableData が読む
 */
//---------------------------------------------------------------------------
public class AdvTableData
{
	/// <summary>
	/// A plain data row of public fields with no checks on ranges; unset fields stay zero or null.
	/// </summary>
	public int id;
	public string chara_name;
	public string posing_name;
	public string read_chara_name;
	public string read_posing_name;
	public byte series;
	public int chara;
	public short image;
	public short atlas;
	public byte rarity;
	public byte attr;
	public short skill;
	/// <summary>
	/// The default_ and max_ fields come in pairs for hp, atk and def, each held as a short.
	/// </summary>
	public short default_hp;
	public short default_atk;
	public short default_def;
	public short max_hp;
	public short max_atk;
	public short max_def;
	public int live2d;
	public int reward_id;
	public int max_lvl;
	public int max_skill_lvl;
}
