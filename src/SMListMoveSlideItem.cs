/*
 * Pairs a list index with the GameObject that SMListMoveSlide moves; the slide skips an item whose
 * GO is null.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	SMListMoveSlideItem.cs
	@brief	SMListMoveSlide で滑らせる項目一つ(並びの番号とオブジェクト)
*/
//------------------------------------------------------------------------------
public class SMListMoveSlideItem
{
	public int Index;
	public GameObject GO;
}
