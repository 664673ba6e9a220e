/*
 * Rarity record that maps rarity bytes 1–8 to display resource keys. The instance properties index
 * two nine-entry tables by the inherited Rarity, with slot 0 standing for none. The static helpers
 * pick an element-indexed key array from Element by rarity band, and any unlisted rarity,
 * including 0, falls back to the first band's array.
 */
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;
using Ionic.Zip;


public class AdvRarityData : DataFixedRarity
{
	public const byte	Rarity_Normal				= 1;
	public const byte	Rarity_NormalR				= 2;
	public const byte	Rarity_NormalRP				= 3;
	public const byte	Rarity_Rare					= 4;
	public const byte	Rarity_RareP				= 5;
	public const byte	Rarity_SuperRare			= 6;
	public const byte	Rarity_SSuperRare			= 7;
	public const byte	Rarity_MemorialRare			= 8;

	public AdvRarityData()
	{
	}

	
	/// <summary>
	/// Indexed directly by Rarity, so entries must stay in the order of the constants above; a
	/// Rarity above 8 throws.
	/// </summary>
	private static readonly string[] FigureBaseTable = 
	{
		"adv_figure_base00"		// none
		, "adv_figure_base00"	// n
		, "adv_figure_base00"	// n+
		, "adv_figure_base00"	// n++
		, "adv_figure_base01"	// r
		, "adv_figure_base02"	// r+
		, "adv_figure_base02"	// s
		, "adv_figure_base03"	// ss
		, "adv_figure_base03"	// memorial 
	};
	/// <summary>
	/// Rarities 0 through Rarity_NormalRP map to string.Empty; the higher ones get an effect key.
	/// </summary>
	private static readonly string[] IconEffectAnimeKeyTable = 
	{
		string.Empty	// none
		, string.Empty	// n
		, string.Empty	// n+
		, string.Empty	// n++
		, "ADV_CHRAICON_SHINE"	// r
		, "ADV_CHRAICON_RAINBOW"	// r+
		, "ADV_CHRAICON_RAINBOW"	// s
		, "ADV_CHRAICON_RAINBOW"	// ss
		, "ADV_CHRAICON_RAINBOW"	// memorial 
	};
	public string IconEffectAnimeKey { get { return IconEffectAnimeKeyTable[Rarity]; } }
	public string FigureBaseKey { get { return FigureBaseTable[Rarity]; } }

	public AdvRarityData Clone()
	{
		return (AdvRarityData)MemberwiseClone();
	}

	/// <summary>
	/// Three bands: ranks 1–3, ranks 4–5 and ranks 6–8. For example, Rarity_RareP with any element
	/// returns CHARAICON_BACK_KEYS01 indexed by that element's byte value.
	/// </summary>
	public static string GetCharaIconBackKey( int _rare, Element.ELEMENT _element )
	{
		switch( _rare )
		{
		case Rarity_Normal:
		case Rarity_NormalR:
		case Rarity_NormalRP:
			return Element.CHARAICON_BACK_KEYS00[ (byte)_element ];
		case Rarity_Rare:
		case Rarity_RareP:
			return Element.CHARAICON_BACK_KEYS01[ (byte)_element ];
		case Rarity_SuperRare:
		case Rarity_SSuperRare:
		case Rarity_MemorialRare:
			return Element.CHARAICON_BACK_KEYS02[ (byte)_element ];
		default:
			return Element.CHARAICON_BACK_KEYS00[ (byte)_element ];
		}
	}

	/// <summary>
	/// Unlike the icon back, the top band is split here, so SuperRare, SSuperRare and MemorialRare
	/// each use their own array.
	/// </summary>
	public static string GetCharaFigureBaseKey( int _rare, Element.ELEMENT _element )
	{
		switch( _rare )
		{
		case Rarity_Normal:
		case Rarity_NormalR:
		case Rarity_NormalRP:
			return Element.CHARAFIGURE_BASE_KEYS00[ (byte)_element ];
		case Rarity_Rare:
		case Rarity_RareP:
			return Element.CHARAFIGURE_BASE_KEYS01[ (byte)_element ];
		case Rarity_SuperRare:
			return Element.CHARAFIGURE_BASE_KEYS02[ (byte)_element ];
		case Rarity_SSuperRare:
			return Element.CHARAFIGURE_BASE_KEYS03[ (byte)_element ];
		case Rarity_MemorialRare:
			return Element.CHARAFIGURE_BASE_KEYS04[ (byte)_element ];
		default:
			return Element.CHARAFIGURE_BASE_KEYS00[ (byte)_element ];
		}
	}
}
