/*
 * Marker component kept on a list item's object, pairing that object with its item data and the
 * position it was created at.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	SMVerticalComponent.cs
	@brief	リスト項目のオブジェクトに付けて、元の項目データと番号を覚えておく
*/
//------------------------------------------------------------------------------
public class SMVerticalComponent : MonoBehaviour
{
	public SMVerticalListItem ListItem;
	public int Index;
}
