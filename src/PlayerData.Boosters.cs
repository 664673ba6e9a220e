/*
 * Holds PlayerData's booster state. Boosters hands back the BoosterNum dictionary itself, not a
 * copy, so both names refer to one store of purchased counts. Free boosters, boosters used before
 * the current play and chance counts are kept beside it.
 */
using System.Collections.Generic;

//---------------------------------------------------------------------------
/**
 *	@file	PlayerData.Boosters.cs
 *	@brief	保存データのうちステージの分: 無料のブースター、プレイ前に使ったブースター
 */
//---------------------------------------------------------------------------
public partial class PlayerData
{
	/**	買ったブースターの所持数(BoosterNum そのもの)	*/
	public Dictionary<Def.BOOSTER_KIND, int> Boosters
	{
		// Edits made through Boosters change BoosterNum. If BoosterNum is assigned a new
		// dictionary, Boosters returns the new one.
		get { return BoosterNum; }
	}
	/**	無料でもらったブースターの所持数	*/
	public Dictionary<Def.BOOSTER_KIND, int> FreeBoosters { get; set; } = new Dictionary<Def.BOOSTER_KIND, int>();
	/**	今のプレイの前に使ったブースターの数 / 種類	*/
	public int UsePlusChanceBoosterCount { get; set; }
	/// <summary>
	/// This list starts empty. ChanceCount below has no initializer, so it stays null until
	/// something assigns it.
	/// </summary>
	public List<Def.BOOSTER_KIND> UseBeforeBooster { get; set; } = new List<Def.BOOSTER_KIND>();
	/**	チャンスを出した回数(種類 → 回数、まだ無ければ null)	*/
	public Dictionary<SpecialChanceConditionSet.CHANCE_MODE, short> ChanceCount { get; set; }
}
