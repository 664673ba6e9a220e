/*
 * Groups what the dungeon list keeps for one row: its data item, its GameObject, list item
 * references and board image.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	AdvItemDungeonData.cs
	@brief	ダンジョン選択のリストに作った項目一つ(項目データ、項目のオブジェクト、板の絵)
*/
//------------------------------------------------------------------------------
public class AdvItemDungeonData
{
	public AdvListItem_Dungeon listitemdata;
	public GameObject itemGo;
	public SMVerticalListItem item;
	public SMVerticalListItem lastItem;
	public GameObject boardImage;
}
