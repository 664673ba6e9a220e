//---------------------------------------------------------------------------
/**
 *	@file	SMAttributeTile.cs
 *	@brief	属性タイル. Nextで次の属性に連なる.
 */
//---------------------------------------------------------------------------

public class SMAttributeTile : ISMAttributeTile
{
	/// <summary>
	/// Next stays null, so a new tile ends its own chain.
	/// </summary>
	public SMAttributeTile(Def.TILE_KIND a_kind, Def.TILE_FORM a_form)
	{
		Kind = a_kind;
		Form = a_form;
	}

	public Def.TILE_KIND Kind { get; set; }
	public Def.TILE_FORM Form { get; set; }
	public SMAttributeTile Next { get; set; }

	/// <summary>
	/// Exposes the same link typed as the interface, which gets only a getter, so interface callers
	/// can walk the chain but cannot relink it.
	/// </summary>
	ISMAttributeTile ISMAttributeTile.Next { get { return Next; } }
}
