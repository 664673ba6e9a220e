/*
 * Builds a scrolling list from a list of item data, and creates no objects until Unity's Start
 * runs, so callers can attach callbacks after Make returns. Make stores the sizes and flags, then
 * resolves the window for the current orientation through ApplyInfo. Start runs OnBeforeCreate,
 * builds the contents through the base class, fills them through CreateItem, and finishes with
 * OnCreateFinish. mSourceItems is the one store of item data: removals edit it and rebuild the
 * list, and lookups index into it. OnScreenChanged reapplies the sizes for the new orientation and
 * lays out an existing list again in place.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	SMVerticalList.cs
	@brief	項目データのリストからスクロールリストを作る。
			作成は Start で行い、項目ごとに OnCreateItem、最後に OnCreateFinish を呼ぶ
*/
//------------------------------------------------------------------------------
public class SMVerticalList : ListBase<SMVerticalListItem>
{
	public delegate void OnCreateItemDelegate(GameObject itemGO, int index, SMVerticalListItem item, SMVerticalListItem lastItem);
	public delegate void OnCreateFinishDelegate();

	// 項目を1つ作る時
	public OnCreateItemDelegate OnCreateItem;
	// 全項目を作り終えた時
	public OnCreateFinishDelegate OnCreateFinish;
	// 項目を作る前
	public System.Action OnBeforeCreate;

	// スクロールバー位置に足す値
	public Vector3 ScrollBarPositionOffsetPortrait = Vector3.zero;
	public Vector3 ScrollBarPositionOffsetLandscape = Vector3.zero;

	private SMVerticalListInfo			mInfo;
	private List<SMVerticalListItem>	mSourceItems = new List<SMVerticalListItem>();
	private bool						mPortrait = true;
	private bool						mScrollBarDisplay = true;
	private bool						mOnlyTap;
	/// <summary>
	/// Vector3.zero means no override, so UpdateScrollBarPosition then uses the window edge; for
	/// the same reason SetScrollBarPosition cannot pin the bar exactly at the origin.
	/// </summary>
	private Vector3						mScrollBarPosition = Vector3.zero;

	/// <summary>
	/// リストを作る(中身は次の Start で作られる)
	/// </summary>
	/// <param name="a_parent">親</param>
	/// <param name="a_owner">持ち主</param>
	/// <param name="a_info">表示領域と項目の大きさ</param>
	/// <param name="a_items">項目データ</param>
	/// <param name="a_x">ローカル位置X</param>
	/// <param name="a_y">ローカル位置Y</param>
	/// <param name="a_depth">深さ</param>
	/// <param name="a_useArrow">スクロール矢印を使うか</param>
	/// <param name="a_movement">スクロール方向</param>
	/// <param name="a_onlyTap">タップのみ(ドラッグでスクロールしない)</param>
	/// <param name="a_scrollBar">スクロールバーを表示するか</param>
	/// <param name="a_pivot">グリッドの基準</param>
	public static SMVerticalList Make(GameObject a_parent, MonoBehaviour a_owner, SMVerticalListInfo a_info, List<SMVerticalListItem> a_items,
		float a_x, float a_y, int a_depth, bool a_useArrow, UIScrollView.Movement a_movement, bool a_onlyTap, bool a_scrollBar, UIWidget.Pivot a_pivot)
	{
		GameObject go = Util.CreateGameObject("SMVerticalList", a_parent);
		go.transform.localPosition = new Vector3(a_x, a_y, 0f);
		SMVerticalList list = go.AddComponent<SMVerticalList>();
		list.mInfo = a_info;
		if (a_items != null)
		{
			// The caller's list is kept by reference, not copied, so later RemoveListItem calls
			// shrink that same list; a null argument keeps the empty list from the field
			// initializer.
			list.mSourceItems = a_items;
		}
		list.mBaseDepth = a_depth;
		list.movement = a_movement;
		list.mOnlyTap = a_onlyTap;
		list.mScrollBarDisplay = a_scrollBar;
		list.mGridPivot = a_pivot;
		// Only the two portrait orientations count as portrait; any other value, auto-rotation
		// included, selects the landscape sizes.
		list.mPortrait = (Util.ScreenOrientation == ScreenOrientation.Portrait || Util.ScreenOrientation == ScreenOrientation.PortraitUpsideDown);
		// Fills mWindowRect, mMaxPerLine and mMaxDisplayCount now, before Start builds anything.
		list.ApplyInfo();
		return list;
	}

	public override void Start()
	{
		base.Start();
		// This fires before any list object exists, so it is the place to adjust the item data or
		// callbacks before creation.
		if (OnBeforeCreate != null)
		{
			OnBeforeCreate();
		}
		CreateContents(gameObject, "List");
		if (mOnlyTap)
		{
			// When only taps are allowed, the scroll view component is switched off, so drags no
			// longer move the list while the item objects stay.
			mListScrollView.enabled = false;
		}
		UpdateList();
		// Applies the stored flag now that the bar object can exist; a SetScrollBarDisplay call
		// made before Start only recorded it.
		SetScrollBarDisplay(mScrollBarDisplay);
		if (OnCreateFinish != null)
		{
			OnCreateFinish();
		}
	}

	protected override void CreateContents(GameObject parent, string name)
	{
		CreateList(parent, name);
		// Must follow CreateList, because UpdateScrollBarPosition does nothing while mScroll is
		// still null.
		UpdateScrollBarPosition();
	}

	protected override List<SMVerticalListItem> GetListItem()
	{
		// Returns a copy, so the list the base class holds is separate from mSourceItems.
		return new List<SMVerticalListItem>(mSourceItems);
	}

	protected override void CreateItem(GameObject go, int index, SMVerticalListItem item, SMVerticalListItem lastItem)
	{
		if (OnCreateItem != null)
		{
			OnCreateItem(go, index, item, lastItem);
		}
	}

	protected override int GetCellHeight()
	{
		// Without an info object the base class defaults apply; the scroll step below uses the
		// same fallback.
		return (mInfo != null) ? mInfo.cellHeight : base.GetCellHeight();
	}

	protected override int GetScrollingDeltaY()
	{
		return (mInfo != null) ? mInfo.scrollingDeltaY : base.GetScrollingDeltaY();
	}

	/// <summary>
	/// 項目オブジェクト(またはその子)から項目データを返す。無ければnull
	/// </summary>
	public SMVerticalListItem FindListItem(GameObject go)
	{
		// A negative or too-large index returns null instead of throwing, which also covers an
		// index left stale after the list was shortened.
		int index = FindListIndexOf(go);
		if (index < 0 || index >= mSourceItems.Count)
		{
			return null;
		}
		return mSourceItems[index];
	}

	/// <summary>
	/// 項目を消してリストを作り直す
	/// </summary>
	public void RemoveListItem(int index)
	{
		if (index < 0 || index >= mSourceItems.Count)
		{
			return;
		}
		mSourceItems.RemoveAt(index);
		// Before Start has built the contents, only the data changes, and Start then builds from
		// the shortened list.
		if (mIsContentsCreated)
		{
			UpdateList();
		}
	}

	public void RemoveListItem(SMVerticalListItem item)
	{
		// IndexOf gives -1 for an item not in the list, which the range check turns into a no-op;
		// with duplicates only the first match is removed.
		RemoveListItem(mSourceItems.IndexOf(item));
	}

	/// <summary>
	/// 画面の向きに合わせて表示領域と項目の並びを変える
	/// </summary>
	public void OnScreenChanged(bool portrait)
	{
		mPortrait = portrait;
		ApplyInfo();
		// Before the contents exist, ApplyInfo alone is enough, because Start reads the updated
		// fields.
		if (!mIsContentsCreated)
		{
			return;
		}
		mListPanel.baseClipRegion = new Vector4(0, 0, mWindowRect.width, mWindowRect.height);
		mList.maxPerLine = mMaxPerLine;
		if (IsHorizontal())
		{
			mScrollPage = mWindowRect.width;
			mList.cellWidth = GetCellHeight();
			mList.cellHeight = mListPanel.finalClipRegion.w / mMaxPerLine;
		}
		else
		{
			mScrollPage = mWindowRect.height;
			// The cross-axis cell size splits the clip region evenly: a 600 wide clip with 3 per
			// line gives cells 200 wide, and ApplyInfo keeps the divisor at least 1.
			mList.cellWidth = mListPanel.finalClipRegion.z / mMaxPerLine;
			mList.cellHeight = GetCellHeight();
		}
		// The scroll view is reset before the grid is laid out again with the new cell sizes, and
		// updated afterwards, so bounds and bar match the new layout before the bar moves to the
		// new edge.
		mListScrollView.ResetPosition();
		mList.Reposition();
		mListScrollView.UpdatePosition();
		UpdateScrollBarPosition();
		OnScrollAdjust();
	}

	/// <summary>
	/// 今のスクロール位置(0から1)
	/// </summary>
	public float Scroll()
	{
		// Reads the scroll bar's value, so without a scroll bar this reports 0 even if the list
		// has been scrolled.
		return (mScroll != null) ? mScroll.value : 0f;
	}

	public void SetScrollBarPosition(Vector3 a_pos)
	{
		mScrollBarPosition = a_pos;
		UpdateScrollBarPosition();
	}

	public void SetScrollBarDisplay(bool a_display)
	{
		mScrollBarDisplay = a_display;
		if (mScroll != null)
		{
			// Hiding deactivates the bar's object without destroying it, so a later call with true
			// brings it back.
			mScroll.gameObject.SetActive(a_display);
		}
	}

	public void HideScrollBar()
	{
		SetScrollBarDisplay(false);
	}

	/// <summary>
	/// スクロールを止め、はみ出していれば端へすぐ収める
	/// </summary>
	public void ScrollCustomStop()
	{
		if (mListScrollView != null)
		{
			// Passing true makes NGUI snap back at once instead of springing back.
			mListScrollView.RestrictWithinBounds(true);
		}
	}

	/// <summary>
	/// スクロール位置を割合で合わせる(0 で先頭、1 で末尾)
	/// </summary>
	public void ScrollSet(float a_ratio)
	{
		if (mListScrollView == null)
		{
			return;
		}
		// Only Horizontal moves along x; any other movement value, Vertical included, sets the y
		// amount.
		if (movement == UIScrollView.Movement.Horizontal)
		{
			mListScrollView.SetDragAmount(a_ratio, 0f, false);
		}
		else
		{
			mListScrollView.SetDragAmount(0f, a_ratio, false);
		}
	}

	/// <summary>
	/// 指定した項目が中心に来るようにスクロールする
	/// </summary>
	public void CenterOn(GameObject a_target)
	{
		if (mCenterOnChild == null || a_target == null)
		{
			return;
		}
		// Re-enables the centring component on each call, since CenterOffEnabled may have turned
		// it off.
		mCenterOnChild.enabled = true;
		mCenterOnChild.CenterOn(a_target.transform);
	}

	/// <summary>
	/// 中心へのスナップをやめる
	/// </summary>
	public void CenterOffEnabled()
	{
		if (mCenterOnChild != null)
		{
			mCenterOnChild.enabled = false;
		}
	}

	// 向きに合った表示領域と1行の項目数
	private void ApplyInfo()
	{
		if (mInfo == null)
		{
			return;
		}
		float w = mPortrait ? mInfo.portrait_width : mInfo.landscape_width;
		float h = mPortrait ? mInfo.portrait_height : mInfo.landscape_height;
		// Centres the window on the list's origin: a 600 by 800 portrait area gives a rectangle
		// from (-300, -400) to (300, 400).
		mWindowRect = new Rect(-w / 2, -h / 2, w, h);
		// A zero or negative per-line count from the info is raised to 1, which keeps the
		// divisions in OnScreenChanged valid.
		mMaxPerLine = Mathf.Max(1, mPortrait ? mInfo.portrait_maxPerLine : mInfo.landscape_maxPerLine);
		mMaxDisplayCount = mInfo.maxDisplayCount;
	}

	// スクロールバーを表示領域の端(縦なら右端、横なら下端)に置く
	private void UpdateScrollBarPosition()
	{
		if (mScroll == null)
		{
			return;
		}
		// The default is the middle of the bottom edge for horizontal lists and the middle of the
		// right edge otherwise.
		Vector3 pos = IsHorizontal()
			? new Vector3(0f, -mWindowRect.height / 2, 0f)
			: new Vector3(mWindowRect.width / 2, 0f, 0f);
		if (mScrollBarPosition != Vector3.zero)
		{
			pos = mScrollBarPosition;
		}
		// The orientation offset is added even to an explicit position; for example, the default
		// (300, 0, 0) plus a portrait offset of (-20, 0, 0) gives (280, 0, 0).
		pos += mPortrait ? ScrollBarPositionOffsetPortrait : ScrollBarPositionOffsetLandscape;
		mScroll.transform.localPosition = pos;
	}
}
