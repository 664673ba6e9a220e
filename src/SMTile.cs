//---------------------------------------------------------------------------
/**
 *	@file	SMTile.cs
 *	@brief	盤面の1マスのタイル(種類と形)
 */
//---------------------------------------------------------------------------

public class SMTile
{
	/// <summary>
	/// Kind and Form are set here but stay publicly settable, so a tile can be changed in place.
	/// </summary>
	public SMTile(Def.TILE_KIND a_kind, Def.TILE_FORM a_form)
	{
		Kind = a_kind;
		Form = a_form;
	}

	public Def.TILE_KIND Kind { get; set; }
	public Def.TILE_FORM Form { get; set; }
}
