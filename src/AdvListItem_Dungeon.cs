//------------------------------------------------------------------------------
/**
	@file	AdvListItem_Dungeon.cs
	@brief	ダンジョン選択のリストの項目(ダンジョン一つ)
*/
//------------------------------------------------------------------------------
public class AdvListItem_Dungeon : SMVerticalListItem
{
	// 出すダンジョン
	public AdvDungeonData data;
}
