/*
 * Wraps an SMVerticalList on the same game object. Make builds the list, attaches this component
 * and keeps the reference that every forwarding property uses. The callbacks and list parts are
 * read and written straight through to the wrapped list. ScrollSet moves the vertical scroll bar,
 * and SetBehavior stores a slide behavior together with its finish callback.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	SMCustomList.cs
	@brief	SMVerticalList に、項目を滑らせる動き(SMListMoveSlide)とスクロール位置の指定を足したリスト。
			同じオブジェクトに SMVerticalList を持ち、作成の呼び出しと部品はそれを通す
*/
//------------------------------------------------------------------------------
public class SMCustomList : MonoBehaviour
{
	private SMVerticalList mVerticalList;
	private SMListMoveSlide mBehavior;

	//------------------------------------------------------------------------------
	/**
		@brief	リストを作る(中身は次の Start で作られる)。a_portrait は縦画面の配置にするか
	*/
	//------------------------------------------------------------------------------
	public static SMCustomList Make(GameObject a_parent, MonoBehaviour a_owner, SMVerticalListInfo a_info, List<SMVerticalListItem> a_items,
		float a_x, float a_y, int a_depth, bool a_portrait, UIScrollView.Movement a_movement, bool a_onlyTap, bool a_scrollBar, UIWidget.Pivot a_pivot)
	{
		// 縦横の配置は SMVerticalList が画面の向き(a_portrait と同じ)から選ぶ。矢印は使わない
		SMVerticalList list = SMVerticalList.Make(a_parent, a_owner, a_info, a_items, a_x, a_y, a_depth, false, a_movement, a_onlyTap, a_scrollBar, a_pivot);
		// Create instances only through Make; a component added any other way has no wrapped list,
		// and its forwarding properties throw a NullReferenceException.
		SMCustomList custom = list.gameObject.AddComponent<SMCustomList>();
		custom.mVerticalList = list;
		return custom;
	}

	public SMVerticalList.OnCreateItemDelegate OnCreateItem
	{
		// Both accessors go straight to the wrapped list, so the two components never hold
		// separate callbacks.
		get { return mVerticalList.OnCreateItem; }
		set { mVerticalList.OnCreateItem = value; }
	}

	public SMVerticalList.OnCreateFinishDelegate OnCreateFinish
	{
		get { return mVerticalList.OnCreateFinish; }
		set { mVerticalList.OnCreateFinish = value; }
	}

	public UIGrid mList
	{
		get { return mVerticalList.mList; }
	}

	public UIScrollView mListScrollView
	{
		get { return mVerticalList.mListScrollView; }
	}

	public int ListBaseDepth
	{
		get { return mVerticalList.ListBaseDepth; }
	}

	public List<GameObject> ListItems
	{
		get { return mVerticalList.ListItems; }
	}

	//------------------------------------------------------------------------------
	/**
		@brief	項目の動きを付ける。動きが終わると a_finished を呼ぶ
	*/
	//------------------------------------------------------------------------------
	public void SetBehavior(SMListMoveSlide a_behavior, System.Action a_finished)
	{
		mBehavior = a_behavior;
		// Replaces any OnFinished callback already set on the behavior.
		mBehavior.OnFinished = a_finished;
	}

	// スクロール位置(0 が先頭、1 が最後)
	public void ScrollSet(float a_pos)
	{
		// Lists without a vertical scroll bar ignore the call.
		if (mListScrollView != null && mListScrollView.verticalScrollBar != null)
		{
			mListScrollView.verticalScrollBar.value = a_pos;
		}
	}
}
