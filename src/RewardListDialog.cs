/*
 * Shows a full-screen list of the current event's rewards, keyed by integer thresholds that are
 * drawn next to a jewel icon. BuildResource loads one atlas per LOAD_ATLAS member into mAtlas, and
 * BuildDialog then uses those atlases to build the background, header, back button, possession
 * panel and frame, registering the movable parts in mLayoutTarget. When the open animation
 * finishes, CreateListAsync builds a scrolling grid from the event page's reward list, and its
 * finish callback applies the layout and picks the scroll position. SetLayout repositions the
 * registered parts for each orientation, and closing releases every atlas and destroys the dialog
 * object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


// 報酬リスト共通ダイアログ
public class RewardListDialog : DialogBase
{
	/// <summary>
	/// Wraps one image atlas loaded by key through ResourceManager; Dispose (or the finalizer)
	/// releases it only if this instance performed the load.
	/// </summary>
	public sealed class AtlasInfo : System.IDisposable
	{
		public ResImage Resource { get; private set; }
		public JALTAROImage Image { get { return Resource != null ? Resource.Image : null; } }
		public string Key { get; private set; }

		/// <summary>
		/// Set only when LoadImageAsync returned an instance that was already DONE; UnLoad releases
		/// the image only while this is true.
		/// </summary>
		private bool mInit = false;
		/// <summary>
		/// When true, UnLoad skips ResourceManager.UnloadImage so the image stays loaded after
		/// dispose.
		/// </summary>
		private bool mForceNotUnload = false;
		private bool mDisposed;

		public AtlasInfo(string key)
		{
			Key = key;
		}

		~AtlasInfo()
		{
			Dispose(false);
		}

		/// <summary>
		/// Reloading first releases any previous resource. An image already cached under
		/// Res.ResImageDict is reused through LoadImage and stops early with mInit false, so
		/// disposing never unloads an image that another owner loaded.
		/// </summary>
		public IEnumerator Load(bool not_unload = false)
		{
			if (Resource != null)
			{
				UnLoad();
			}

			if (Res.ResImageDict.ContainsKey(Key))
			{
				if (ResourceManager.IsLoaded(Key) == true)
				{
					Resource = ResourceManager.LoadImage(Key);
					if (Resource != null)
					{
						yield break;
					}
				}
			}

			// If the returned instance is not DONE yet, the coroutine ends without setting mInit;
			// IsDone keeps polling the instance's LoadState, which is how BuildResource waits for
			// it.
			Resource = ResourceManager.LoadImageAsync(Key);
			if (Resource == null || Resource.LoadState != ResourceInstance.LOADSTATE.DONE)
			{
				yield break;
			}

			mInit = true;
			mForceNotUnload = not_unload;
		}

		private void UnLoad()
		{
			if (mInit == true && mForceNotUnload == false)
			{
				ResourceManager.UnloadImage(Key);
			}

			mInit = false;
		}

		public bool IsDone()
		{
			return Resource != null && Resource.LoadState == ResourceInstance.LOADSTATE.DONE;
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// mDisposed makes repeated calls harmless. Both the explicit and finalizer paths run
		/// UnLoad, so the image is released even if Dispose was never called.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (mDisposed)
			{
				return;
			}

			// Managed

			if (disposing)
			{
			}

			// Unmanaged

			UnLoad();
			mDisposed = true;
		}

	}

	private const int WIDE_SCREEN_LIST_HEIGHT_OFFSET = 20;

	/// <summary>
	/// Each member's name is passed through ToString as the resource key in BuildResource, so
	/// renaming a member changes which atlas gets loaded.
	/// </summary>
	private enum LOAD_ATLAS
	{
		HUD = 0,
		EVENTLABYRINTH,
		ICON,
		FULL_SCREEN_BG,
	}

	/// <summary>
	/// Parts whose transforms BuildDialog registers and SetLayout moves; any member without a
	/// registered transform is skipped.
	/// </summary>
	private enum LayoutTarget
	{
		TitleBarL,
		TitleBarR,
		Title,
		Back,
		Possess,
		DialogFrame,
		BackGround
	}

	/// <summary>
	/// INIT until the dialog opens, WAIT while the list is being built or the dialog is closing,
	/// MAIN once the dialog accepts input.
	/// </summary>
	private enum STATE
	{
		INIT,
		MAIN,
		WAIT,
	}

	/// <summary>
	/// Computed lazily on wide screens from the short side over the long side. For example, a ratio
	/// of 0.5 gives (0.5625 - 0.5) / (0.5625 - 0.4617052) ≈ 0.62, and 0.62 × 60 truncates to 37. A
	/// ratio of exactly 9/16 yields 0, which matches the unset marker, so that case is recomputed
	/// on every read.
	/// </summary>
	private int DialogListHeightOffset
	{
		get
		{
			if (mDialogListHeightOffset == 0 && Util.IsWideScreen())
			{
				float ratio = UnityEngine.Screen.width > UnityEngine.Screen.height ? (float)UnityEngine.Screen.height / (float)UnityEngine.Screen.width : (float)UnityEngine.Screen.width / (float)UnityEngine.Screen.height;
				float A = 9f / 16f;
				float B = 0.4617052f;

				mDialogListHeightOffset = (int)(((A - ratio) / (A - B)) * 60);
			}
			return mDialogListHeightOffset;
		}
	}

	private UnityEngine.GameObject mGameObject;
	/// <summary>
	/// Caches the component's gameObject. OnCloseFinished clears the cache after destroying the
	/// object.
	/// </summary>
	private UnityEngine.GameObject GameObject
	{
		get
		{
			if (mGameObject == null)
			{
				mGameObject = gameObject;
			}
			return mGameObject;
		}
	}

	private Dictionary<LOAD_ATLAS, AtlasInfo> mAtlas = new Dictionary<LOAD_ATLAS, AtlasInfo>();
	private Dictionary<LayoutTarget, UnityEngine.Transform> mLayoutTarget = new Dictionary<LayoutTarget, UnityEngine.Transform>();
	private float mAspectRatio = 1.0f;

	private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);
	private UISsSprite mLoadingAnime;

	public bool IsBusy
	{
		get
		{
			// Busy whenever the base dialog is busy or the state is anything other than MAIN,
			// which covers list creation and closing.
			return this.GetBusy() || !(mState.GetStatus() == STATE.MAIN);
		}
	}

	public override void Update()
	{
		base.Update();
		// Advances the state machine each frame after the base dialog update.
		mState.Update();
	}

	private SMVerticalList mScrollRect;
	private int mDialogListHeightOffset;

	// 画面サイズのログを取って
	// レイアウトを変更する
	private void SetLayout(ScreenOrientation o)
	{
		// hh is the top edge and hw the left edge (negative half width) in logical units. On wide
		// screens the anchor calculations replace them and the bottom edge so that parts follow
		// the safe layout.
		Vector2 view_size = Util.LogScreenSize();

		float hh = view_size.y * 0.5f;
		float hw = -view_size.x * 0.5f;
		float bottom = -hh;
		if (Util.IsWideScreen())
		{
			Vector2 local_pos = UIChildAnchor.CalculateLocalPos(mGame.mRoot.manualHeight, mGame.mRoot.manualWidth, UIAnchor.Side.Top, o);
			hh = local_pos.y;

			local_pos = UIChildAnchor.CalculateLocalPos(mGame.mRoot.manualHeight, mGame.mRoot.manualWidth, UIAnchor.Side.Left, o);
			hw = local_pos.x;

			local_pos = UIChildAnchor.CalculateLocalPos(mGame.mRoot.manualHeight, mGame.mRoot.manualWidth, UIAnchor.Side.Bottom, o);
			bottom = local_pos.y;
		}
		float btn_offset = 55.0f;

		// Portrait and landscape place every part identically except the dialog frame.
		// Orientations outside the four listed cases leave position, scale and dimensions null, so
		// nothing moves.
		foreach (LayoutTarget target in Enum.GetValues(typeof(LayoutTarget)))
		{
			// The Unity object bool check also skips transforms that have already been destroyed.
			// Possess is absent when the event has no labyrinth data.
			if (!mLayoutTarget.ContainsKey(target) || mLayoutTarget[target] == false)
			{
				continue;
			}

			var target_transform = mLayoutTarget[target];
			Vector3? position = null;
			Vector3? scale = null;
			IntVector2 dimensions = null;

			switch (o)
			{
				case UnityEngine.ScreenOrientation.Portrait:
				case UnityEngine.ScreenOrientation.PortraitUpsideDown:
					switch (target)
					{
						case LayoutTarget.TitleBarL:
							position = new Vector3(2, hh + 50 + 123);
							break;

						case LayoutTarget.TitleBarR:
							position = new Vector3(-2, hh + 50 + 123);
							break;

						case LayoutTarget.Title:
							position = new Vector3(0, hh - 28);
							break;

						case LayoutTarget.Back:
							position = new Vector3(hw + btn_offset, bottom + 80);
							break;

						case LayoutTarget.Possess:
							position = new Vector3(0, hh - 128);
							break;

						case LayoutTarget.DialogFrame:
							position = new Vector3(0f, -15f);
							// The portrait frame height grows by the wide-screen list offset so it
							// matches the list height built in CreateListAsync.
							dimensions = new IntVector2(600, 830 + DialogListHeightOffset);
							break;

						case LayoutTarget.BackGround:
							// 縦にはみ出ている分を拡大することで、
							// 内外の枠の高さのヘッダー部を埋める
							float x = 1.0f;
							Vector2 backGroundView = Util.LogScreenSize();
							// The background is 910 units tall before scaling. For example, a
							// logical height of 1136 gives (1136 + 2) / 910 ≈ 1.25, stretching it
							// just past the screen height.
							float y = (backGroundView.y + 2f) / 910f;
							scale = new Vector3(x, y, 1.0f);
							break;
					}
					break;

				case UnityEngine.ScreenOrientation.LandscapeLeft:
				case UnityEngine.ScreenOrientation.LandscapeRight:
					switch (target)
					{
						case LayoutTarget.TitleBarL:
							position = new Vector3(2, hh + 50 + 123);
							break;

						case LayoutTarget.TitleBarR:
							position = new Vector3(-2, hh + 50 + 123);
							break;

						case LayoutTarget.Title:
							position = new Vector3(0, hh - 28);
							break;

						case LayoutTarget.Back:
							position = new Vector3(hw + btn_offset, bottom + 80);
							break;

						case LayoutTarget.Possess:
							position = new Vector3(0, hh - 128);
							break;

						case LayoutTarget.DialogFrame:
							position = new Vector3(0, Util.IsWideScreen() ? 0 : -15);
							// The landscape height follows the aspect ratio, for example 335 +
							// (335 × 0.8 − 335) × 2 = 201 at ratio 0.8, plus the wide-screen
							// offsets that the list itself uses.
							dimensions = new IntVector2(1090, (int)(335f + (335f * mAspectRatio - 335f) * 2.0f) + DialogListHeightOffset + (Util.IsWideScreen() ? WIDE_SCREEN_LIST_HEIGHT_OFFSET : 0));
							break;

						case LayoutTarget.BackGround:
							// 縦にはみ出ている分を拡大することで、
							// 内外の枠の高さのヘッダー部を埋める
							float x = 1.0f;
							Vector2 backGroundView = Util.LogScreenSize();
							float y = (backGroundView.y + 2f) / 910f;
							scale = new Vector3(x, y, 1.0f);
							break;
					}
					break;
			}

			if (position != null) target_transform.SetLocalPosition(position.Value);
			if (scale != null) target_transform.SetLocalScale(scale.Value);
			if (dimensions != null)
			{
				UIWidget widget = target_transform.GetComponent<UIWidget>();
				// Dimensions apply only if the transform carries a UIWidget.
				if (widget)	widget.SetDimensions(dimensions.x, dimensions.y);
			}
		}

		if (mScrollRect != null)
		{
			// Uses the same Y rule as the frame (0 in wide-screen landscape, otherwise -15) and
			// tells the list which orientation to arrange its columns for.
			mScrollRect.SetLocalPositionY((Util.IsWideScreen() && (o == ScreenOrientation.LandscapeLeft || o == ScreenOrientation.LandscapeRight)) ? 0 : -15);
			mScrollRect.OnScreenChanged((o == ScreenOrientation.Portrait || o == ScreenOrientation.PortraitUpsideDown));
		}
	}

	/// <summary>
	/// Creates a label under the given parent, or under the dialog object when none is given, with
	/// its depth taken relative to mBaseDepth.
	/// </summary>
	private UILabel CreateLabel(string disp_message, UIFont font, int offset_depth, int font_size, Vector3 pos, UIWidget.Pivot pivot, Color color, GameObject parent = null)
	{
		UILabel label_base = Util.CreateLabel("Label", parent != null ? parent : GameObject, font);
		Util.SetLabelInfo(label_base, string.Empty, mBaseDepth + offset_depth, pos, font_size, 0, 0, pivot);
		Util.SetLabelText(label_base, disp_message);
		label_base.color = color;
		return label_base;
	}

	/// <summary>
	/// Requires BuildResource to have filled mAtlas first; the indexer throws KeyNotFoundException
	/// for any atlas that is missing.
	/// </summary>
	public override void BuildDialog()
	{
		///////
		// 初期化
		///////

		UISprite sprite_base = null;
		UILabel label_base = null;
		UIButton btn_base = null;
		GameObject anchor_child = null;
		string base_name;
		float btn_offset_x;

		Camera uiCamera = GameObject.Find ("Camera").GetComponent<Camera> ();
		Vector2 view_size = Util.LogScreenSize();
		float hh = view_size.y * 0.5f;
		float hw = view_size.x * 0.5f;
		UIFont label_font = GameMain.LoadFont();

		// A 16:9 logical screen gives 1.0. For example, 2000×900 gives 900 / (2000 / 16 × 9) = 900
		// / 1125 = 0.8. CreateListAsync and SetLayout read this value.
		if (view_size.x > view_size.y)
		{
			// 横 > 縦 ... 縦のが長い時は縦でアス比計算
			mAspectRatio = view_size.y / ((view_size.x / 16f) * 9f);
		}
		else
		{
			// 縦 > 横 ... 横のが長い時は横でアス比計算
			mAspectRatio = view_size.x / ((view_size.y / 16f) * 9f);
		}

		// 報酬一覧はPlayerEventData.labyrinth
		PlayerEventData eventData = null;
		// eventData stays null when no map data exists, which hides the possession panel and makes
		// the list start scrolled to the top.
		mGame.mPlayer.Data.GetMapData(Def.SERIES.SM_EV, mGame.mPlayer.Data.CurrentEventID, out eventData);

		SetJellyTargetScale(1.0f);

		///////
		// 背景
		///////

		// 真っ白な背景
		sprite_base = Util.CreateSprite("BackGround", GameObject, mAtlas[LOAD_ATLAS.FULL_SCREEN_BG].Image);
		Util.SetSpriteInfo(sprite_base, "characolle_back00", mBaseDepth, new Vector3(0.0f, 0.0f, 200), Vector3.one, false, UIWidget.Pivot.Center);
		sprite_base.type = UIBasicSprite.Type.Tiled;
		sprite_base.SetDimensions(1386, 910);
		// The tiled 1386×910 sprite is scaled vertically by 1386/910, so it covers roughly a
		// 1386-unit square in either orientation.
		sprite_base.SetLocalScale(1f, 1386f / 910f, 1f);

		// 絶対に当たり判定取っちゃうぞ！
		BoxCollider col = sprite_base.gameObject.AddComponent<BoxCollider>();
		// The collider sits on the backmost sprite and blocks touches from reaching whatever lies
		// behind the dialog.
		col.size = new Vector3(1384, 1384);

		mLayoutTarget.Add(LayoutTarget.BackGround, sprite_base.transform);

		// 左下のレース
		anchor_child = Util.CreateAnchor("CollectionAnchorBottomLeft", GameObject, UIAnchor.Side.BottomLeft, uiCamera).gameObject;
		// Each lace coroutine creates its own sprite and rotates it until the dialog object is
		// destroyed.
		StartCoroutine(LaceRotateAsync(anchor_child, mBaseDepth + 1, new Vector3(-20.0f, 60.0f, 0.0f), Vector3.one, 15.0f));
		StartCoroutine(LaceRotateAsync(anchor_child, mBaseDepth + 1, new Vector3(190.0f, -50.0f, 0.0f), new Vector3(0.8f, 0.8f, 1.0f), 15.0f));

		// 右上のレース
		anchor_child = Util.CreateAnchor("CollectionAnchorTopRight", GameObject, UIAnchor.Side.TopRight, uiCamera).gameObject;
		StartCoroutine(LaceRotateAsync(anchor_child, mBaseDepth + 1, new Vector3(-140.0f, -10.0f, 0.0f), new Vector3(0.8f, 0.8f, 1.0f), 15.0f));
		StartCoroutine(LaceRotateAsync(anchor_child, mBaseDepth + 1, new Vector3(30.0f, -110.0f, 0.0f), Vector3.one, 15.0f));

		///////
		// ヘッダー
		///////

		// 枠線(右側)
		sprite_base = Util.CreateSprite("TitleBarR", GameObject, mAtlas[LOAD_ATLAS.HUD].Image);
		// The right and left bars share one sprite and are mirrored with x scales of +1 and -1;
		// the -1 y scale flips both.
		Util.SetSpriteInfo(sprite_base, "menubar_frame", mBaseDepth + 2, new Vector3(-2, hh + 50 + 123), new Vector3(1, -1, 1), false, UIWidget.Pivot.BottomLeft);
		mLayoutTarget.Add(LayoutTarget.TitleBarR, sprite_base.transform);

		// 枠線(左側)
		sprite_base = Util.CreateSprite("TitleBarL", GameObject, mAtlas[LOAD_ATLAS.HUD].Image);
		Util.SetSpriteInfo(sprite_base, "menubar_frame", mBaseDepth + 2, new Vector3(2, hh + 50 + 123), new Vector3(-1, -1, 1), false, UIWidget.Pivot.BottomLeft);
		mLayoutTarget.Add(LayoutTarget.TitleBarL, sprite_base.transform);

		// タイトル
		label_base = CreateLabel(Localization.Get("AdvEvPointRewardList00"), label_font, 3, 38, new Vector3(0, hh - 28), UIWidget.Pivot.Center, Color.white);
		mLayoutTarget.Add(LayoutTarget.Title, label_base.transform);

		// 閉じるボタン
		base_name = "button_back";
		btn_offset_x = 55.0f;
		btn_base = Util.CreateJellyImageButton("BackButton", GameObject, mAtlas[LOAD_ATLAS.HUD].Image, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(btn_base, base_name, base_name, base_name, mBaseDepth + 3, new Vector3(-hw + btn_offset_x, -hh + 80));
		Util.AddImageButtonMessage(btn_base, this, "OnCancelPushed", UIButtonMessage.Trigger.OnClick);
		mLayoutTarget.Add(LayoutTarget.Back, btn_base.transform);

		// 所持数
		if (eventData != null && eventData.LabyrinthData != null)
		{
			int width = 300;
			float num_position_x = -15.0f;
			float icon_position_x = 80.0f;

			sprite_base = Util.CreateSprite("PossessFrame", GameObject, mAtlas[LOAD_ATLAS.EVENTLABYRINTH].Image);
			Util.SetSpriteInfo(sprite_base, "list_instruction_panel00", mBaseDepth + 3, new Vector3(0, 430), Vector3.one, false, UIWidget.Pivot.Center);
			sprite_base.type = UIBasicSprite.Type.Sliced;
			sprite_base.SetDimensions(width, 64);
			anchor_child = sprite_base.gameObject;
			mLayoutTarget.Add(LayoutTarget.Possess, anchor_child.transform);

			CreateLabel(Localization.Get("Labyrinth_Result_02"), label_font, 4, 28, new Vector3(num_position_x, -1), UIWidget.Pivot.Center, Def.DEFAULT_MESSAGE_COLOR, anchor_child);
			CreateLabel(eventData.LabyrinthData.JewelAmount.ToString(), label_font, 4, 28, new Vector3(icon_position_x, -1), UIWidget.Pivot.Center, Def.DEFAULT_MESSAGE_COLOR, anchor_child);
		}

		///////
		// メイン
		///////

		// 枠線(大)
		InitDialogFrame(DIALOG_SIZE.LARGE, null, null, 580, 830);
		// The frame's initial position matches the portrait layout; SetLayout at the end of this
		// method corrects it for the current orientation.
		mDialogFrame.SetLocalPosition(0, -15);
		mLayoutTarget.Add(LayoutTarget.DialogFrame, mDialogFrame.transform);

		// Wait
		mLoadingAnime = Util.CreateUISsSprite("LoadingAnime", mDialogFrame.gameObject, "ADV_FIGURE_LOADING", Vector3.zero, Vector3.one, mBaseDepth + 3);

		SetLayout(Util.ScreenOrientation);
	}

	/// <summary>
	/// Disposes any atlases left from an earlier build, starts every load at once, and then waits
	/// on each in turn. The coroutine ends only when all four report DONE.
	/// </summary>
	public override IEnumerator BuildResource()
	{
		// OnCloseFinished sets mAtlas to null, so the dictionary is recreated here.
		if (mAtlas == null)
		{
			mAtlas = new Dictionary<LOAD_ATLAS, AtlasInfo>();
		}

		foreach (AtlasInfo info in mAtlas.Values)
		{
			info.Dispose();
		}
		mAtlas.Clear();

		foreach (LOAD_ATLAS type in Enum.GetValues(typeof(LOAD_ATLAS)))
		{
			AtlasInfo info = new AtlasInfo(type.ToString());
			mAtlas.Add(type, info);
			StartCoroutine(info.Load());
		}

		foreach (AtlasInfo info in mAtlas.Values)
		{
			while (info.IsDone() == false)
			{
				yield return null;
			}
		}
	}

	private IEnumerator CreateListAsync()
	{
		// Uses the same aspect scaling as the landscape frame; at ratio 0.8 this gives 285 − 57 ×
		// 2 = 171.
		float window_height = 285f + (285f * mAspectRatio - 285f) * 2.0f;

		// 報酬一覧はPlayerEventData.labyrinth
		PlayerEventData eventData = null;
		mGame.mPlayer.Data.GetMapData(Def.SERIES.SM_EV, mGame.mPlayer.Data.CurrentEventID, out eventData);

		SMEventPageData currentEventData = GameMain.GetCurrentEventPageData();
		// With no reward list, the dialog goes straight to MAIN without building a list.
		if (currentEventData == null || currentEventData.EventRewardList == null)
		{
			mState.Change(STATE.MAIN);
			yield break;
		}

		int line_L = 10;
		int line_P = 5;
		int label_height = WIDE_SCREEN_LIST_HEIGHT_OFFSET;
		float item_icon_size = 98.0f;
		Vector2 margin = new Vector2(0.0f, 10.0f);
		// Each cell is 98 wide and 98 + 20 + 10 = 128 tall. This gives 10 landscape columns at 98
		// × 10 + 10 = 990 wide, 5 portrait columns at 500 wide, and a row height of 138.
		Vector2 item_size = new Vector2(item_icon_size, item_icon_size + label_height) + margin;

		// The order of the reward keys fixes the cell order; the list gets one empty item per key.
		List<int> point_list = new List<int>(currentEventData.EventRewardList.Keys);
		UIFont font = GameMain.LoadFont();
		List<SMVerticalListItem> item_list = new List<SMVerticalListItem>();
		for (int i = 0; i < point_list.Count; i++)
		{
			item_list.Add(new SMVerticalListItem());
		}

		// スクロールビューを作る
		SMVerticalListInfo info = new SMVerticalListInfo
		(
			line_L,
			(int)(item_size.x * (float)(line_L)) + 10,
			window_height + DialogListHeightOffset + (Util.IsWideScreen() ? WIDE_SCREEN_LIST_HEIGHT_OFFSET : 0),
			line_P,
			(int)(item_size.x * (float)(line_P)) + 10,
			780 + DialogListHeightOffset,
			1,
			(int)(item_size.y) + 10,
			0
		);
		mScrollRect = SMVerticalList.Make(GameObject, this, info, item_list, 0, 0, mBaseDepth + 3, true, UIScrollView.Movement.Vertical, true, false, UIWidget.Pivot.Top);
		mScrollRect.ScrollBarPositionOffsetPortrait = new Vector3(10, 0f);
		mScrollRect.ScrollBarPositionOffsetLandscape = new Vector3(10, 0f);
		// Parks the list far off-screen until the coroutine's end sets its final position.
		mScrollRect.SetLocalPosition(-15, -100005f);
		// Called once for each cell to fill it. Indexes outside the key list and keys no longer
		// present leave the cell empty.
		mScrollRect.OnCreateItem = delegate(GameObject fn_item_go, int fn_index, SMVerticalListItem fn_item, SMVerticalListItem fn_last_item)
		{
			if (fn_index < 0 || fn_index >= point_list.Count)
			{
				return;
			}
			if (currentEventData.EventRewardList.ContainsKey(point_list[fn_index]) == false)
			{
				return;
			}

			Vector3 pos;

			int itemID = currentEventData.EventRewardList[point_list[fn_index]].RewardID;
			// A nonzero IsGCItem selects the lookup in mAdvRewardListDict; otherwise RewardID is
			// treated as an accessory index.
			bool isAdvItem = currentEventData.EventRewardList[point_list[fn_index]].IsGCItem != 0;

			// ジュエル
			UISprite jewel_base = Util.CreateSprite("Jewel", fn_item_go, mAtlas[LOAD_ATLAS.HUD].Image);
			Util.SetSpriteInfo(jewel_base, "icon_currency_jewel", mBaseDepth + 1, new Vector3(-32, 49), Vector3.one, false, UIWidget.Pivot.Center);
			jewel_base.SetDimensions(32, 32);
			// ジュエル…とテキスト
			UILabel jewel_num = Util.CreateLabel("Label", fn_item_go, font);
			// The threshold is formatted with group separators, for example 12000 becomes
			// "12,000".
			Util.SetLabelInfo(jewel_num, string.Format("{0:#,0}", point_list[fn_index]), mBaseDepth + 1, Vector3.zero, 17, 0, 0, UIWidget.Pivot.Center);
			jewel_num.color = Def.DEFAULT_ADV_MESSAGE_COLOR;
			// Y is (128 − 20 − 10) × 0.5 = 49, matching the jewel icon's row above the board.
			jewel_num.SetLocalPosition(13.0f - margin.x, (item_size.y - label_height - margin.y) * 0.5f);
			// 土台（スタンプ台紙）
			UISprite board_base = Util.CreateSprite("Frame", fn_item_go, mAtlas[LOAD_ATLAS.EVENTLABYRINTH].Image);
			Util.SetSpriteInfo(board_base, "panel_day", mBaseDepth + 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
			pos = board_base.transform.localPosition;
			// (128 − 98 − 10) × −0.5 = −10; the icons and stamps below use the same Y so that they
			// sit centred on the board.
			pos.y = (item_size.y - item_icon_size - margin.y) * -0.5f;
			board_base.transform.localPosition = pos;
			board_base.width = (int)item_icon_size;
			board_base.height = (int)item_icon_size;

			if (isAdvItem)
			{
				AdvRewardListData advReward = null;
				if (mGame.mAdvRewardListDict.ContainsKey(itemID))
				{
					advReward = mGame.mAdvRewardListDict[itemID];
				}
				if (advReward != null)
				{
					// Category 24 is drawn as a character icon from mAdvCharactersDataDict; every
					// other category is drawn as a plain 64×64 HUD sprite. If the character is not
					// found, no icon is drawn.
					if (advReward.Category != 24)
					{
						// 一般アイコン
						UISprite sprite = Util.CreateSprite("Icon", fn_item_go, mAtlas[LOAD_ATLAS.HUD].Image);
						Util.SetSpriteInfo(sprite, advReward.IconKey, mBaseDepth + 2, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
						pos = sprite.transform.localPosition;
						pos.y = (item_size.y - item_icon_size - margin.y) * -0.5f;
						sprite.transform.localPosition = pos;
						sprite.width = 64;
						sprite.height = 64;
					}
					else
					{
						// ADVキャラアイコン
						float icon_scale = 0.5203252f;
						AdvCharacterData advCharacterData;
						if (mGame.mAdvCharactersDataDict.TryGetValue(advReward.Kind, out advCharacterData))
						{
							AdvIconInstance instance = AdvIconInstance.Make(fn_item_go, "Icon", advCharacterData, new Vector3(0, -10), mBaseDepth + 3, true);
							instance.transform.localScale = new Vector3(icon_scale, icon_scale);
						}
					}

					// The received stamp uses depth +7 so that it draws above both icon kinds.
					if (advReward.CanReceive == false)
					{
						// 受け取り済みマーク
						UISprite sprite = Util.CreateSprite("Icon", fn_item_go, mAtlas[LOAD_ATLAS.EVENTLABYRINTH].Image);
						Util.SetSpriteInfo(sprite, "login_clearstamp", mBaseDepth + 7, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
						pos = sprite.transform.localPosition;
						pos.y = (item_size.y - item_icon_size - margin.y) * -0.5f;
						sprite.transform.localPosition = pos;
					}
				}
			}
			else
			{
				AccessoryData accessory_data = mGame.GetAccessoryData(itemID);
				if (accessory_data != null)
				{
					string itemIconStr = "null";
					int num = 0;
					bool isAccessoryUnlocked = false;
					LOAD_ATLAS atlasKey = LOAD_ATLAS.HUD;

					// The switch chooses the icon name, the atlas, and the count shown. Fixed-icon
					// types fall through with goto default, which parses the count from GotID (0
					// if TryParse fails). Unlisted types keep the literal icon name "null".
					switch (accessory_data.AccessoryType)
					{
						case AccessoryData.ACCESSORY_TYPE.BOOSTER:
							Def.BOOSTER_KIND kind;
							accessory_data.GetBooster(out kind, out num);
							itemIconStr = mGame.mBoosterData[(int)kind].iconBuy;
							isAccessoryUnlocked = mGame.mPlayer.IsAccessoryUnlock(accessory_data.Index);
							break;
						case AccessoryData.ACCESSORY_TYPE.ADV_ITEM:
							// When the reward is not in the dictionary, the icon name stays
							// "null", the count is 0, and no received stamp is drawn. int.Parse
							// throws on a non-numeric GotID.
							if (mGame.mAdvRewardListDict.ContainsKey(int.Parse(accessory_data.GotID)))
							{
								AdvRewardListData advReward = mGame.mAdvRewardListDict[int.Parse(accessory_data.GotID)];
								itemIconStr = advReward.IconKey;
								num = (int)advReward.Value;
								isAccessoryUnlocked = mGame.mPlayer.IsAccessoryUnlock(accessory_data.Index);
							}
							break;
						case AccessoryData.ACCESSORY_TYPE.PARTNER:
							CompanionData companionData = mGame.mCompanionData[int.Parse(accessory_data.GotID)];
							itemIconStr = companionData.iconName;
							atlasKey = LOAD_ATLAS.ICON;
							// -1 suppresses the count label for partner rewards.
							num = -1;
							isAccessoryUnlocked = mGame.mPlayer.IsAccessoryUnlock(accessory_data.Index);
							break;
						case AccessoryData.ACCESSORY_TYPE.GEM:
							itemIconStr = "icon_84jem";
							goto default;
						case AccessoryData.ACCESSORY_TYPE.GROWUP:
							itemIconStr = "icon_level";
							goto default;
						case AccessoryData.ACCESSORY_TYPE.GROWUP_PIECE:
							itemIconStr = "icon_dailyEvent_stamp02";
							goto default;
						case AccessoryData.ACCESSORY_TYPE.HEART:
							itemIconStr = "icon_heart";
							goto default;
						case AccessoryData.ACCESSORY_TYPE.HEART_PIECE:
							itemIconStr = "icon_dailyEvent_stamp01";
							goto default;
						case AccessoryData.ACCESSORY_TYPE.BINGO_KEY:
							itemIconStr = "icon_eventroadblock_key01";
							goto default;
						case AccessoryData.ACCESSORY_TYPE.BINGO_TICKET:
							itemIconStr = "icon_event_ticket00";
							goto default;
						case AccessoryData.ACCESSORY_TYPE.OLDEVENT_KEY:
							itemIconStr = "icon_old_event_key";
							goto default;
						case AccessoryData.ACCESSORY_TYPE.LABYRINTH_KEY:
							itemIconStr = "icon_eventroadblock_key02";
							goto default;

						default:
							int.TryParse(accessory_data.GotID, out num);
							isAccessoryUnlocked = mGame.mPlayer.IsAccessoryUnlock(accessory_data.Index);
							break;
					}

					UISprite sprite = Util.CreateSprite("Icon", fn_item_go, mAtlas[atlasKey].Image);
					Util.SetSpriteInfo(sprite, itemIconStr, mBaseDepth + 2, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
					sprite.transform.SetLocalPositionY((item_size.y - item_icon_size - margin.y) * -0.5f);
					sprite.width = 64;
					sprite.height = 64;

					if (num != -1)
					{
						jewel_num = Util.CreateLabel("Num", fn_item_go, font);
						// The label is prefixed with the localized "Xtext" and right-aligned in 75
						// units, shrinking to fit.
						Util.SetLabelInfo(jewel_num, Localization.Get("Xtext") + num, mBaseDepth + 3, new Vector3(35, -42), 17, 75, 0, UIWidget.Pivot.Right);
						Util.SetLabeShrinkContent(jewel_num, 75, 17);
						Util.SetLabelColor(jewel_num, Def.DEFAULT_MESSAGE_COLOR);
						jewel_num.effectStyle = UILabel.Effect.Outline8;
						jewel_num.effectColor = Color.white;
						jewel_num.effectDistance = new Vector2(2, 2);
					}

					if (isAccessoryUnlocked)
					{
						// 受け取り済みマーク
						UISprite mark = Util.CreateSprite("Icon", fn_item_go, mAtlas[LOAD_ATLAS.EVENTLABYRINTH].Image);
						Util.SetSpriteInfo(mark, "login_clearstamp", mBaseDepth + 7, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
						pos = mark.transform.localPosition;
						pos.y = (item_size.y - item_icon_size - margin.y) * -0.5f;
						mark.transform.localPosition = pos;
					}
				}
			}
		};

		bool isCreated = false;
		// Runs after every cell is made. Counts the thresholds the jewel amount has reached and
		// scrolls to the end when that count is at least half the keys, using integer division (7
		// keys need 3). An empty reward list gives 0 >= 0 and scrolls to the end.
		mScrollRect.OnCreateFinish = delegate()
		{
			isCreated = true;
			SetLayout(Util.ScreenOrientation);

			// 画面の真ん中より下の列に行ってる時はリストの一番下にする
			int count = (eventData != null && eventData.LabyrinthData != null) ? currentEventData.EventRewardList.Keys.Count(n => eventData.LabyrinthData.JewelAmount >= n) : 0;
			if (count >= currentEventData.EventRewardList.Keys.Count / 2)
			{
				mScrollRect.ScrollSet(1.0f);
			}
			else
			{
				mScrollRect.ScrollSet(0.0f);
			}

		};

		// WAIT is reasserted every frame until the callback fires. One more frame is then allowed
		// before the list is moved on-screen.
		while (isCreated == false)
		{
			mState.Change(STATE.WAIT);
			yield return null;
		}
		yield return null;

		// 横持ちでWI-DE端末の場合の対応
		float posY = -15;
		// Same Y rule as SetLayout, but read from the base dialog's mOrientation.
		switch (mOrientation)
		{
		case UnityEngine.ScreenOrientation.LandscapeLeft:
		case UnityEngine.ScreenOrientation.LandscapeRight:
			if (Util.IsWideScreen())
			{
				posY = 0;
			}
			break;
		}
		mScrollRect.SetLocalPosition(-15, posY);

		// Wait解除
		GameMain.SafeDestroy(mLoadingAnime.gameObject);
		mLoadingAnime = null;

		// Only now does IsBusy turn false, so back and screen-change handling stay blocked while
		// the list is built.
		mState.Change(STATE.MAIN);
	}

	/// <summary>
	/// angle grows by speed degrees per second; at 15 a full turn takes 24 seconds. The loop never
	/// ends on its own.
	/// </summary>
	private IEnumerator LaceRotateAsync(GameObject parent, int depth, Vector3 pos, Vector3 scale, float speed)
	{
		UISprite sprite = Util.CreateSprite("Lace", parent, mAtlas[LOAD_ATLAS.FULL_SCREEN_BG].Image);
		Util.SetSpriteInfo(sprite, "characolle_back_lace02", depth, pos, scale, false, UIWidget.Pivot.Center);

		float angle = 0;
		Transform trans = sprite.transform;
		while (true)
		{
			angle += Time.deltaTime * speed;
			trans.SetLocalRotation(Quaternion.Euler(0, 0, angle));
			yield return null;
		}
	}

	// 縦横取得コールバック
	public override void OnScreenChanged(ScreenOrientation o)
	{
		// Changes that arrive while the base dialog is busy are dropped; the layout is applied
		// next time it is called.
		if (GetBusy())
		{
			return;
		}

		SetLayout(o);
	}

	// 戻るキーが押された時のコールバック
	public override void OnBackKeyPress()
	{
		// The back key follows the same path as the on-screen back button.
		OnCancelPushed(null);
	}

	private void OnCancelPushed(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}
		// Forcing WAIT makes IsBusy true for the rest of the close.
		mState.Reset(STATE.WAIT, true);

		mGame.PlaySe("SE_NEGATIVE", -1, 1.0f, 0.0f);
		Close();
	}

	/// <summary>
	/// Releases every atlas, nulls mAtlas so that a later BuildResource recreates it, and destroys
	/// the dialog object.
	/// </summary>
	public override void OnCloseFinished()
	{
		base.OnCloseFinished();

		if (mAtlas != null)
		{
			foreach (AtlasInfo info in mAtlas.Values)
			{
				info.Dispose();
			}
			mAtlas.Clear();
		}
		mAtlas = null;

		GameMain.SafeDestroy(GameObject);
		mGameObject = null;
	}

	public override void OnOpenFinished()
	{
		base.OnOpenFinished();
		// The list is built only after the open animation finishes; WAIT keeps IsBusy true in the
		// meantime.
		mState.Change(STATE.WAIT);
		StartCoroutine(CreateListAsync());
	}
}
