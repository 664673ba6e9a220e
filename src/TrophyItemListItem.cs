//------------------------------------------------------------------------------
/**
	@file	TrophyItemListItem.cs
	@brief	トロフィー交換の一覧の1行。品と残りの交換回数(0以下は売り切れ)
*/
//------------------------------------------------------------------------------
public class TrophyItemListItem : SMVerticalListItem
{
	/// <summary>
	/// How many more times this row's item can be exchanged.
	/// </summary>
	public int limit;
	/// <summary>
	/// The exchangeable item that this row shows.
	/// </summary>
	public TrophyItemData data;
}
