/*
 * Shows a confirmation dialog that lists the rewards obtained and closes through its single
 * positive button or the back key. Init takes the reward rows and ReserveSortingOrder an optional
 * panel order, and both must run before BuildDialog reads them. BuildResource first loads
 * character icon atlases for the rows that need them and waits until every load is done.
 * BuildDialog picks a medium or large frame by row count and fills a vertical list, and each row
 * is drawn by ScrollItem.Set. When closing finishes, the dialog passes the selection to any close
 * listeners, asks the icon atlas manager to unload what is no longer referenced, and destroys
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// [追加機能]獲得報酬誘導ダイアログ
/// </summary>
public class AdvRewardGetDialog : DialogBase
{
	#region DEFINITION
	public enum SELECT_ITEM
	{
		POSITIVE,
		NEGATIVE,
	}


	/// <summary>
	/// UnityEvent that carries which item was selected to close listeners.
	/// </summary>
	class ClosedCallback : UnityEngine.Events.UnityEvent<SELECT_ITEM>
	{ }
	#endregion

	#region MEMBER
	private int mReservedSortingOrder;
	private AdvRewardListData[] mListData;
	private ClosedCallback mCallback;
	#endregion

	#region ACCESSOR
	public SELECT_ITEM SelectItem { get; private set; }
	#endregion

	public enum CONFIRM_DIALOG_STYLE
	{
		OK_ONLY,
		YES_NO,
		CLOSEBUTTON,
		OK_CANCEL,
		CLOSE_ONLY,
		RETRY_CLOSE,
		RETRY_ONLY,
		CONFIRM_CLOSE,
		CONFIRM_ONLY,
		TIMER,
		IMAGE_CHOICE
	}


	#region Method
	public override void BuildDialog()
	{
		// A reserved order replaces the panel's sorting order and depth only when it is positive;
		// zero keeps the defaults.
		if (0 < mReservedSortingOrder)
		{
			mPanel.sortingOrder = mReservedSortingOrder;
			mPanel.depth = mReservedSortingOrder;
		}

		JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
		UIFont font = GameMain.LoadFont();

		GameObject parent = gameObject;
		DIALOG_SIZE d_size = DIALOG_SIZE.LARGE;
		// Zero or one row uses the MEDIUM frame with 440 added to the title height; two or more
		// rows use LARGE with no addition.
		if (mListData == null ||
			mListData.Length <= 1)
		{
			d_size = DIALOG_SIZE.MEDIUM;
		}
		int added_title_height = 0;
		switch (d_size)
		{
			case DIALOG_SIZE.MEDIUM: added_title_height = 440; break;
		}
		InitDialogFrame(d_size, null, null, 0, added_title_height);

		InitDialogTitle(Localization.Get("AdvEvPointTitle02"));

		var inner = Util.CreateSprite("Inner", parent, atlas);
		Util.SetSpriteInfo(inner, "instruction_panel2", mBaseDepth + 1, new Vector3(0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		inner.type = UIBasicSprite.Type.Sliced;
		switch (d_size)
		{
		case DIALOG_SIZE.MEDIUM:	inner.SetDimensions(500, 150);	break;
		case DIALOG_SIZE.LARGE:		inner.SetDimensions(500, 300);	break;
		}

		float y = 200f;
		switch (d_size)
		{
		case DIALOG_SIZE.MEDIUM:	y = 125f;	break;
		case DIALOG_SIZE.LARGE:		y = 200f;	break;
		}

		{
			var label = Util.CreateLabel("Body", parent, font);
			Util.SetLabelInfo(label, Localization.Get("AdvEvPointItemGet00"), mBaseDepth + 2, new Vector3(0f, y), 24, 0, 0, UIWidget.Pivot.Center);
			label.color = Def.DEFAULT_ADV_MESSAGE_COLOR;
		}

		List<SMVerticalListItem> sc_items = new List<SMVerticalListItem>();
		Vector2 item_size = new Vector2(450f, 80f);
		float y_offset = 0f;

		//Set: list data
		if (mListData != null)
		{
			foreach (var item in mListData)
			{
				var data = ScrollItem.Make(item, font, 24, mBaseDepth + 2, (int kind)=> { return mGame.mAdvCharactersDataDict.ContainsKey(kind) ? mGame.mAdvCharactersDataDict[kind] : null; });

				if (data == null)
				{
					continue;
				}
				sc_items.Add(data);
			}
		}

		bool is_inner_scroll = true;
		// Rows are 80 high, so the list scrolls from three rows up: 2 rows give a fixed 160-high
		// list, while 5 rows give a 240-high window that shows three rows at a time.
		if (sc_items.Count * item_size.y < item_size.y * 3 + y_offset) { is_inner_scroll = false; }

		float list_height = is_inner_scroll ? 240 + y_offset : item_size.y * sc_items.Count + y_offset;
		var info = new SMVerticalListInfo(1, item_size.x, list_height, 1, item_size.x, list_height, 1, (int)item_size.y, 0);
		var list = SMVerticalList.Make(parent, this, info, sc_items, 0f, 0f, mBaseDepth + 1, true, UIScrollView.Movement.Vertical, false, !is_inner_scroll, UIWidget.Pivot.Top);
		// Rows are drawn only when the list supplies a game object; item names come from
		// mGame.GetItemName.
		list.OnCreateItem = (GameObject fn_item_go, int fn_index, SMVerticalListItem fn_item, SMVerticalListItem fn_last_item) =>
		{
			var item = fn_item as ScrollItem;
			if (fn_item_go != null)
			{
				item.Set(fn_item_go, item_size, (Def.ITEM_CATEGORY category, int kind) => { return mGame.GetItemName(category, kind); });
			}
		};


		{
			string key = "LC_button_yes";
			float button_y = -280f;
			// d_size is only MEDIUM or LARGE here, so the button sits at -140 or -210.
			switch (d_size)
			{
			case DIALOG_SIZE.SMALL: button_y = -40f; break;
			case DIALOG_SIZE.MEDIUM: button_y = -140f; break;
			case DIALOG_SIZE.LARGE: button_y = -210f; break;
			case DIALOG_SIZE.XLARGE: button_y = -370f; break;
			}

			string type = "Positive";
			var button = Util.CreateJellyImageButton("Button" + type, parent, atlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button, key, key, key, mBaseDepth + 4, new Vector3(0f, button_y, 0f), Vector3.one);
			// The button name and its message target are built from the same word, so the message
			// resolves to OnPositivePushed.
			Util.AddImageButtonMessage(button, this, "On" + type + "Pushed", UIButtonMessage.Trigger.OnClick);
		}
	}

	public void ClearClosedCallback()
	{
		if (mCallback != null)
		{
			mCallback.RemoveAllListeners();
		}
	}

	public void Init(AdvRewardListData[] list_data)
	{
		mListData = list_data;
		SetOpenSeEnable(true);
	}
	public void ReserveSortingOrder(int sorting_order)
	{
		mReservedSortingOrder = sorting_order;
	}
	/// <summary>
	/// Only rows with Category 24 whose Kind is in the character dictionary request an icon atlas;
	/// the coroutine then waits frame by frame until each request reports DONE.
	/// </summary>
	public override IEnumerator BuildResource()
	{
		// リソースロード
		// --------------------------------------------
		if (mListData == null)
		{
			yield break;
		}
		List<ResourceInstance> list = new List<ResourceInstance>();
		foreach (var item in mListData)
		{
			if (item == null)
			{
				continue;
			}

			if (item.Category != 24 ||
				mGame == null ||
				mGame.mAdvCharactersDataDict == null ||
				!mGame.mAdvCharactersDataDict.ContainsKey(item.Kind))
			{
				continue;
			}

			//キャラクター取得
			AdvCharacterData chara = mGame.mAdvCharactersDataDict[item.Kind];
			if (chara == null)
			{
				continue;
			}

			//アトラス ロードリクエスト
			list.Add(mGame.AtlasManager_CharaIcon.LoadRequest(chara.AtlasIdx));
		}

		//　リソースのロード終了待ち)
		// --------------------------------------------
		foreach (var res in list)
		{
			if(res == null)
			{
				continue;
			}

			while (res.LoadState != ResourceInstance.LOADSTATE.DONE)
			{
				yield return null;
			}
		}
	}
	#endregion

	#region Callback
	public override void OnCloseFinished()
	{

		InvokeCallback(SelectItem);

		// Asks the icon atlas manager to check references and unload, after the atlases requested
		// in BuildResource are no longer needed.
		mGame.AtlasManager_CharaIcon.CheckRefAndUnload();

		Destroy(gameObject);
	}

	// かえる
	public override void OnBackKeyPress()
	{
		// The back key acts exactly like the positive button; the null argument is never read.
		OnPositivePushed(null);
	}

	// ボタンつつかれた
	private void OnPositivePushed(GameObject go)
	{
		if (GetBusy())
		{
			return;
		}

		mGame.PlaySe("SE_POSITIVE", -1);
		SelectItem = SELECT_ITEM.POSITIVE;
		Close();
	}
	#endregion

	#region Method - Interface
	/// <summary>
	/// Passes each non-null listener to the given UnityEvent method, such as AddListener or
	/// RemoveListener.
	/// </summary>
	private void ExecCallbackMethod(
		UnityEngine.Events.UnityAction<UnityEngine.Events.UnityAction<SELECT_ITEM>> method,
		params UnityEngine.Events.UnityAction<SELECT_ITEM>[] calls)
	{
		if (method == null ||
			calls == null)
		{
			return;
		}

		foreach (var call in calls)
		{
			if (call != null)
			{
				method(call);
			}
		}
	}

	private void InvokeCallback(SELECT_ITEM i)
	{
		// Does nothing while the event is null; listeners receive the value stored in SelectItem.
		if (mCallback != null)
		{
			mCallback.Invoke(i);
		}
	}
	#region CallbackInterface for Closed
	private void AddCloseCallback(params UnityEngine.Events.UnityAction<SELECT_ITEM>[] calls)
	{
		if (mCallback != null)
		{
			ExecCallbackMethod(mCallback.AddListener, calls);
		}
	}
	private void RemoveCloseCallback(params UnityEngine.Events.UnityAction<SELECT_ITEM>[] calls)
	{
		if (mCallback != null)
		{
			ExecCallbackMethod(mCallback.RemoveListener, calls);
		}
	}
	private void ClearCloseCallback()
	{
		if (mCallback != null)
		{
			mCallback.RemoveAllListeners();
		}
	}
	private void SetCloseCallback(params UnityEngine.Events.UnityAction<SELECT_ITEM>[] calls)
	{
		ClearCloseCallback();
		AddCloseCallback(calls);
	}
	#endregion
	#endregion
	
	private sealed class ScrollItem : SMVerticalListItem
	{
		private UIFont mFont;
		private AdvRewardListData mInfo;
		private int mFontSize;
		private int mDepth;
		private System.Func<int, AdvCharacterData> mFncGetCharacter;

		public static ScrollItem Make(AdvRewardListData info, UIFont font, int font_size, int depth,
			System.Func<int, AdvCharacterData> call_get_character)
		{
			return new ScrollItem
			{
				mFont = font,
				mInfo = info,
				mFontSize = font_size,
				mDepth = depth,
				mFncGetCharacter = call_get_character,
			};
		}

		/// <summary>
		/// Lays out one 450 by 80 row: a full-row sprite first, then an icon and a label when the
		/// row has data.
		/// </summary>
		public void Set(GameObject parent, Vector2 item_size, System.Func<Def.ITEM_CATEGORY, int, string> fnc_item_name)
		{
			var atlas = ResourceManager.LoadImage("HUD").Image;

			{
				var sprite = Util.CreateSprite("RaycastTarget", parent, atlas);
				Util.SetSpriteInfo(sprite, "null", mDepth + 1, Vector3.zero, Vector3.one);
				sprite.width = Mathf.CeilToInt(item_size.x);
				sprite.height = Mathf.CeilToInt(item_size.y);
			}

			if (mInfo != null)
			{
				if (mInfo.Category != 24)
				{
					// Left-pivoted icon moved to x -225, the row's left edge, and sized 80 by 80
					// to match the row height.
					var sprite = Util.CreateSprite("Icon", parent, atlas);
					Util.SetSpriteInfo(sprite, mInfo.IconKey, mDepth + 2, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Left);
					Vector2 v = sprite.transform.localPosition;
					v.x += -item_size.x * 0.5f;
					sprite.transform.localPosition = v;
					sprite.SetDimensions((int)item_size.y, (int)item_size.y);
				}
				else if(mFncGetCharacter != null)
				{
					// Category 24 rows show a character icon, scaled by this ratio and shifted to
					// x -168.75 (0.375 of 450).
					float ratio = 0.5203252f;

					var chara = mFncGetCharacter.Invoke(mInfo.Kind);
					if (chara != null)
					{
						var icon_instance = AdvIconInstance.Make(parent, "Icon",
							chara, Vector3.zero, mDepth + 2,
							true, false, AdvIconInstance.DISPLAY_UNDER.NONE, false);
						icon_instance.transform.localScale = new Vector3(ratio, ratio);
						Vector2 v = icon_instance.transform.localPosition;
						v.x += -item_size.x * 0.375f;
						icon_instance.transform.localPosition = v;
					}
				}

				float margin = 20;

				{
					var label = Util.CreateLabel("Label", parent, mFont);
					// The text is the item name followed by IconDesc; without a name function only
					// IconDesc is shown.
					Util.SetLabelInfo(label, (fnc_item_name != null ? fnc_item_name((Def.ITEM_CATEGORY)mInfo.Category, mInfo.Kind) : string.Empty) + mInfo.IconDesc,
						mDepth + 2, Vector3.zero, mFontSize, 0, 0, UIWidget.Pivot.Left);
					label.overflowMethod = UILabel.Overflow.ShrinkContent;
					// The label is 350 wide (450 - 80 - 20) and starts at x -125, just past the
					// 80-wide icon plus the 20 margin; ShrinkContent scales text that would not
					// fit.
					label.SetDimensions((int)(item_size.x - item_size.y - margin), (int)item_size.y);
					label.color = Def.DEFAULT_ADV_MESSAGE_COLOR;
					Vector2 v = label.transform.localPosition;
					v.x += -item_size.x * 0.5f + item_size.y + margin;
					label.transform.localPosition = v;
				}
			}
		}
	}
}
