/*
 * Builds an NGUI scrolling list from a clipped UIPanel, a UIScrollView, a UIScrollBar, a UIGrid
 * and a UICenterOnChild. CreateList reads the window rect to set the panel's clip size, the scroll
 * bounds and the page size. UpdateList then rebuilds the grid's children from GetListItem, passing
 * each new GameObject to CreateItem and recording its index in mItems and mMapItems. CreateList
 * has to run before UpdateList, ClearList or the scroll handlers, because they use mList, mScroll
 * and mListScrollView, which it assigns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/**
 * スクロールするリストの抽象クラス
 */
public abstract class ListBase<T> : LtBs where T : ListItem,new(){
	// スクロール移動方向
	protected UIScrollView.Movement movement = UIScrollView.Movement.Vertical;
	// 描画最下層の深さ
	protected int mBaseDepth = 60;
	// 1行(or1列あたり)の項目数
	protected int mMaxPerLine = 1;
	// スクロール領域
	protected Rect mWindowRect = new Rect();
	// クリッピング範囲境界幅(ソフト)
	protected Vector2 mClipSoftness = new Vector2(1f,10f);
	// キーが、オブジェクト、値が、配列内のオブジェクトのインデックス（初期値）の辞書
	protected Dictionary<GameObject,int> mMapItems = new Dictionary<GameObject, int>();
	// 配列内のオブジェクト
	protected List<GameObject> mItems = new List<GameObject>();
	// クリッピング方法
	public UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.SoftClip;
	// Grid軸
	protected UIWidget.Pivot mGridPivot = UIWidget.Pivot.Top;
	// スクロールビュー
	public UIScrollView mListScrollView;
	// リストのグリッド
	public UIGrid mList;
	// スクロールバー
	protected UIScrollBar mScroll;
	// 上向き矢印
	protected ScSpriteObject mArrowT;
	// 下向き矢印
	protected ScSpriteObject mArrowB;
	// スクロール位置(上限)
	protected float mScrollT;
	// スクロール位置(下限)
	protected float mScrollB;
	// スクロールページ
	protected float mScrollPage;
	// スクロールガードタッチ範囲
	protected GameObject mScrollGuardTL = null;
	protected GameObject mScrollGuardBR = null;
	// 中心にスナップさせるやつ
	protected UICenterOnChild mCenterOnChild = null;
	// リスト本体
	protected UIPanel mListPanel;

	// 作成済みか
	protected bool mIsContentsCreated = false;
	// 最大表示項目数
	protected int mMaxDisplayCount;
	//外部参照
	public int ListBaseDepth{
		get{
			return this.mBaseDepth;
		}
	}
	public List<GameObject> ListItems{
		get{
			// Returns the live list, not a copy, so ClearList and UpdateList change what callers
			// hold.
			return this.mItems;
		}
	}
	//リストアイテムの表示領域を設定する
	public Rect WindowRect{
		set{
			// Only CreateList reads this rect, so set it before CreateList; setting it later does
			// not resize the panel.
			this.mWindowRect = value;
		}
	}
	public UIPanel ListPanel{
		get{
			return this.mListPanel;
		}
	}
	/**
	 * 作成済みフラグを確認
	 */
	public bool IsContentsCreated{
		get{
			return this.mIsContentsCreated;
		}
	}
	//起動時1度目の実行
	public  virtual void Awake(){
	}
	//起動時2度目の実行
	public virtual void Start(){
	}
	//コンテンツを作る
	protected abstract void CreateContents(GameObject parent, string name);
	/**
	 * スクロールバーを作る
	 */
	protected virtual void CreateScrollBar(GameObject parent, string name){
		GameObject scroll = Util.CreateGameObject("Scroll",parent);
		// The bar is added bare, with no sprites assigned here.
		this.mScroll = scroll.AddComponent<UIScrollBar>();
	}
	protected bool IsHorizontal(){
		return this.movement == UIScrollView.Movement.Horizontal;
	}
	protected bool IsVertical(){
		return !this.IsHorizontal();
	}
	/**
	 * リストを作る
	 */
	protected virtual void CreateList(GameObject parent,string name){
		// Runs first so that mScroll exists when it is attached to the scroll view below.
		this.CreateScrollBar(parent,name);
		// Panel(ウィンドウ) +  ScrollView(スクロールすための部品)
		GameObject scrollView = Util.CreateGameObject("List",parent);
		scrollView.transform.localPosition = new Vector3(0,0,0);
		this.mListPanel = scrollView.AddComponent<UIPanel>();
		// Both values come from mBaseDepth, so a subclass must change mBaseDepth before calling
		// CreateList.
		this.mListPanel.sortingOrder = this.mBaseDepth;
		this.mListPanel.depth = this.mBaseDepth;

		// スクロールウィンドウ生成
		float w = this.mWindowRect.width;
		float h = this.mWindowRect.height;
		this.mListPanel.clipping = this.mClipping;
		// The clip region is centered on the panel origin and takes only the rect's width and
		// height, not its position.
		this.mListPanel.baseClipRegion = new Vector4(0,0,w,h);
		this.mListPanel.clipSoftness = this.mClipSoftness;
		//表示領域
		if(this.IsHorizontal()){
			this.mScrollPage = w;//設計上1ページの大きさが固定なので、同じだけ移動する
			// T and B bound the window along the scroll axis, e.g. vertical with center.y 0, clip
			// y 0 and h 600 gives T 300 and B -300, so T minus B equals the window size used in
			// OnScrollBarChange.
			this.mScrollT = this.mWindowRect.center.x + this.mListPanel.finalClipRegion.x + w / 2;
			this.mScrollB = this.mWindowRect.center.x + this.mListPanel.finalClipRegion.x - w / 2;
		}else{
			this.mScrollPage = h;//設計上１ページの大きさが固定なので、同じだけ移動する
			this.mScrollT = this.mWindowRect.center.y + this.mListPanel.finalClipRegion.y + h / 2;
			this.mScrollB = this.mWindowRect.center.y + this.mListPanel.finalClipRegion.y - h / 2;
		}
		//リストの動作制御コンポーネント
		this.mListScrollView = scrollView.AddComponent<UIScrollView>();
		this.mListScrollView.movement = movement;
		this.mListScrollView.dragEffect = UIScrollView.DragEffect.None;
		this.mListScrollView.restrictWithinPanel = false;
		// With restrictWithinPanel off, disableDragIfFits still stops dragging when all content
		// fits inside the window.
		this.mListScrollView.disableDragIfFits = true;
		this.mListScrollView.momentumAmount = 35;
		this.mListScrollView.scrollWheelFactor = 1;
		this.mListScrollView.showScrollBars = UIScrollView.ShowCondition.Always;
		//スクロールバー
		if(this.IsHorizontal()){
			this.mListScrollView.horizontalScrollBar = this.mScroll;
		}else{
			this.mListScrollView.verticalScrollBar = this.mScroll;
		}
		// リスト本体となるコンポーネントを生成
		GameObject itemList = Util.CreateGameObject( "ItemList",scrollView);
		this.mList = itemList.AddComponent<UIGrid>();
		this.mList.maxPerLine = this.mMaxPerLine;
		this.mList.pivot = this.mGridPivot;
		if(this.IsHorizontal()){
			// Horizontal lists fill column by column; GetCellHeight sets the column width along
			// the scroll axis, and the clip height is split among mMaxPerLine, e.g. 600 / 3 gives
			// cells 200 tall.
			this.mList.arrangement = UIGrid.Arrangement.Vertical;
			this.mList.cellWidth = this.GetCellHeight();
			this.mList.cellHeight = this.mListPanel.finalClipRegion.w / this.mMaxPerLine;
		}else{
			this.mList.arrangement = UIGrid.Arrangement.Horizontal;
			// Vertical lists split the clip width across a row, e.g. 900 / 3 gives cells 300 wide,
			// each GetCellHeight tall.
			this.mList.cellWidth = this.mListPanel.finalClipRegion.z / this.mMaxPerLine;
			this.mList.cellHeight = this.GetCellHeight();
		}
		//項目の中央に来るように調整する
		this.mCenterOnChild = itemList.AddComponent<UICenterOnChild>();
		//作成済フラグをONにする
		this.mIsContentsCreated = true;
	}
	protected virtual int GetScrollingDeltaY(){
		return 1;
	}
	protected virtual int GetCellHeight(){
		return 150;
	}
	/**
	 * スクロールバーが変化した時の挙動
	 */
	protected virtual void OnScrollBarChange(){
		// The top arrow shows above 0.05 and the bottom arrow below 0.95.
		bool t = this.mScroll.value > 0.05f;
		bool b = this.mScroll.value < 0.95f;
		//最上限
		if(this.mScroll.value == 0 && this.mMapItems != null){
			float height = this.mScrollT - this.mScrollB;
			int disCount;
			if(this.IsHorizontal()){
				disCount = (int)(height / this.mList.cellWidth);
			}else{
				disCount = (int)(height / this.mList.cellHeight);
			}
			int count = this.mMapItems.Count / this.mMaxPerLine;
			if(this.mMapItems.Count % this.mMaxPerLine> 0){
				count++;
			}
			if(count <= disCount ){
				b = false;
			}
		}
		// The base CreateScrollArrow is empty, so nothing is drawn unless a subclass overrides it.
		this.CreateScrollArrow(t,b);
	}
	protected virtual int GetArrowOffsetY(){
		return 40;
	}
	/**
	 * スクロールアローを表示する
	 */
	protected virtual void CreateScrollArrow(bool t, bool b){
	}
	/**
	 * 調整する
	 */
	protected virtual void OnScrollAdjust() {
		this.mListScrollView.UpdateScrollbars();
	}
	/**
	 * 上に移動
	 */
	protected virtual void OnScrollTop(GameObject go){
		// Moves one whole page, then RestrictWithinBounds pulls the content back if the move
		// overshot an end.
		float delta = this.mScrollPage;
		if(this.IsHorizontal()){
			//移動量の計算
			this.mListScrollView.MoveRelative(new Vector3(delta,0f,0f));
		}else{
			//移動量の計算
			this.mListScrollView.MoveRelative(new Vector3(0f,-delta,0f));
		}
		//端にくっつく
		this.mListScrollView.RestrictWithinBounds(true);
	}
	/**
	 * 下に移動
	 */
	protected virtual void OnScrollBottom(GameObject go){
		float delta = this.mScrollPage;
		if(this.IsHorizontal()){
			//移動量の計算
			this.mListScrollView.MoveRelative(new Vector3(-delta,0f,0f));
		}else{
			//移動量の計算
			this.mListScrollView.MoveRelative(new Vector3(0f,delta,0f));
		}
		//端にくっつく
		this.mListScrollView.RestrictWithinBounds(true);
	}
	/**
	 * リストをクリアする
	 */
	public virtual void ClearList(){
		// Only grid children carrying UIDragScrollView are destroyed, which are the objects
		// UpdateList creates.
		this.mMapItems.Clear();
		this.mItems.Clear();
		UIDragScrollView[] list = this.mList.GetComponentsInChildren<UIDragScrollView>();
		foreach(UIDragScrollView item in list){
			GameMain.SafeDestroy(item.gameObject);
		}
	}
	/**
	 * リストを更新する
	 */
	public virtual void UpdateList() {
		this.ClearList();
		// The list is copied to an array before the loop runs.
		T[] list = this.GetListItem().ToArray();
		int index = 0;
		T lastItem = null;
		foreach(T item in list){
			GameObject go = Util.CreateGameObject("Item" + index, this.mList.gameObject);
			UIDragScrollView st = go.AddComponent<UIDragScrollView>();
			st.scrollView = this.mListScrollView;
			this.mItems.Add(go);
			// Each key is a freshly created object, so Add never meets a duplicate; the value is
			// the item's position in the source list.
			this.mMapItems.Add(go,index);
			// lastItem is the previous source item and is null for the first.
			this.CreateItem(go,index,item,lastItem);
			lastItem = item;
			// The collider is added after CreateItem so it can size itself to the widgets just
			// built; its z size and center are then set to 1 and -1.
			NGUITools.AddWidgetCollider(go);
			var col = go.GetComponent<BoxCollider>();
			col.size = new Vector3(col.size.x, col.size.y, 1);
			col.center = new Vector3(col.center.x, col.center.y, -1);
			index++;
			// A value of zero or less means no limit; with 5 the loop stops after five items.
			if(this.mMaxDisplayCount > 0 && index >= mMaxDisplayCount){
				break;
			}
		}
		// Resets the scroll, lays out the grid, then refreshes the bar and the position so they
		// match the new content.
		this.mListScrollView.ResetPosition();
		this.mList.Reposition();
		this.mScroll.ForceUpdate();
		this.mListScrollView.UpdatePosition();
		this.OnScrollAdjust();
	}
	/**
	 * 要素を作る
	 */
	protected virtual List<T> GetListItem(){
		List<T> list = new List<T>();
		return list;
	}
	protected virtual void CreateItem(GameObject go,int index, T item, T lastItem){
	}
	public virtual void OnDestroy(){

	}
	//毎フレームの実行
	public virtual void Update (){
	}
	/**
	 * スクロールのカリング範囲を調整する
	 */
	protected void SetClipSoftness(Vector2 vec) {
		mClipSoftness = vec;
	}
	/**
	 * クリックしたアイテムのの何番目かを調べる
	 */
	public virtual int ListIndexOf(GameObject go){
		// Returns -1 when the list is empty or the object was not created by the last UpdateList.
		if(this.mMapItems == null || this.mMapItems.Count < 1){
			return -1;
		}
		int index = -1;
		if(!mMapItems.TryGetValue(go,out index)){
			return -1;
		}
		return index;
	}
	public virtual int FindListIndexOf(GameObject go){
		// Walks up from a clicked child to the item root that holds UIDragScrollView, so clicks on
		// nested widgets resolve to their item.
		var scrollView = NGUITools.FindInParents<UIDragScrollView>(go);
		if(scrollView == null){
			return -1;
		}
		return ListIndexOf(scrollView.gameObject);
	}
}
