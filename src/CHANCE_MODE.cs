//---------------------------------------------------------------------------
/**
 *	@file	CHANCE_MODE.cs
 *	@brief	チャンス(特別な申し出)の種類。条件の項目(SpecialChanceConditionItem)が持つ
 */
//---------------------------------------------------------------------------
namespace SpecialChanceConditionSet
{
	/// <summary>
	/// BoosterChanceDialog uses the member names as localization key suffixes, so renaming one
	/// changes its texts.
	/// </summary>
	public enum CHANCE_MODE
	{
		/// <summary>
		/// SPECIAL is set to 0 and the rest follow in order, so STAR_GET is 5.
		/// </summary>
		SPECIAL = 0,
		PLUS,
		SCORE_UP,
		CONTINUE,
		JEWEL_DOUBLE_UP,
		STAR_GET,
	}
}
