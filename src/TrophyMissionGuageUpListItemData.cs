/*
 * Pairs one mission gauge row's data with the GameObjects built for it, so the row and its objects
 * are kept together.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	TrophyMissionGuageUpListItemData.cs
	@brief	ミッションのゲージ演出の一覧の1行と、その行に作った物
*/
//------------------------------------------------------------------------------
public class TrophyMissionGuageUpListItemData
{
	public TrophyMissionGuageUpListItem data;
	public GameObject itemGo;
	public GameObject boardImage;
}
