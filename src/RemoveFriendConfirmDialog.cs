using UnityEngine;
using System;

/// <summary>
/// 解除フレンド確認ダイアログ
/// </summary>
public class RemoveFriendConfirmDialog : DialogBase
{
	/// <summary>
	/// Callback signature: the first argument is the button that closed the dialog, the second is
	/// the uuid that Init copied from the search data.
	/// </summary>
	public delegate void OnDialogClosed(SELECT_ITEM i, int remove);
	public enum SELECT_ITEM
	{
		CLOSE,
		REMOVE,
	}
	/// <summary>
	/// Only MAIN accepts button input; both button handlers return early in any other state.
	/// </summary>
	public enum STATE
	{
		MAIN,
		WAIT,
	}

	public string mFriendID;


	/// <summary>
	/// Written by the button handlers just before Close and read in OnCloseFinished; if neither
	/// handler ran, it keeps its default, CLOSE, the first enum value.
	/// </summary>
	private SELECT_ITEM mSelectItem;
	private OnDialogClosed mCallback = null;
	private ConfirmDialog mConfirmDialog; // 確認ダイアログ
	private SearchUserData mSearchData;
	/// <summary>
	/// Stays -1 until Init copies the searched user's uuid, and is passed as the second callback
	/// argument.
	/// </summary>
	private int mSelectedUser = -1;

	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Start()
	{
		// 親の初期化呼び出し
		base.Start();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	/// <summary>
	/// 更新
	/// </summary>
	public override void Update()
	{
		base.Update();

		// While GetBusy reports true, the state manager is still advanced each frame but the
		// per-state switch is skipped.
		if(GetBusy())
		{
			// 状態更新
			mState.Update();
			return;
		}

		switch(mState.GetStatus()) {
			case STATE.MAIN:						break;
			case STATE.WAIT:						break;
		}

		// 状態更新
		mState.Update();
	}

	/// <summary>
	/// Reads mSearchData and the player's friend list, so Init must be called before the dialog is
	/// built.
	/// </summary>
	public override void BuildDialog()
	{
		string title = Localization.Get("Reary_Destroy_Title");
		InitDialogFrame(DIALOG_SIZE.MEDIUM);
		InitDialogTitle(title);

		JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;
		JALTAROImage IconAtlas = ResourceManager.LoadImage("ICON").Image;
		UIFont font = GameMain.LoadFont();

		// 説明
		string descWord = "icon_chara00";
		string lv = "lv_1";
		int series = 0;
		string subject = Res.IconMapNumImageString[series];

		string seriesSubtitle;
		string nickname;
		int iconNo = 0;
		// The search data's icon id is used only when it indexes inside the companion list; for
		// example, with 5 companions an iconid of 7 falls back to entry 0.
		if (mGame.mCompanionData.Count > mSearchData.iconid)
		{
			iconNo = mSearchData.iconid;
		}
		CompanionData companion = mGame.mCompanionData[iconNo];
		descWord = companion.iconName;
		lv = "lv_" + mSearchData.iconlvl;
		nickname = mSearchData.nickname;
		// The title variable is reused to hold the description text for the label below.
		title = string.Format(Localization.Get("Reary_Destroy_Desc"));

		UILabel label = Util.CreateLabel("ID_Search_Desk", base.gameObject, font);
		Util.SetLabelInfo(label, title, mBaseDepth + 4, new Vector3(0, 90, 0), 20, 0, 0, UIWidget.Pivot.Center);
		DialogBase.SetDialogLabelEffect(label);
		label.SetDimensions((int)mDialogFrame.width - 30, (int)mDialogFrame.height - 50);
		label.overflowMethod = UILabel.Overflow.ResizeHeight;
		label.spacingY = 6;

		UISprite sprite = Util.CreateSprite("Instruction", base.gameObject, atlas);
		Util.SetSpriteInfo(sprite, "instruction_panel2", mBaseDepth + 2, new Vector3(0f, 19f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		sprite.type = UIBasicSprite.Type.Sliced;
		sprite.SetDimensions(436, 108);
		MyFriend friend;
		// The friend entry is looked up by the searched user's uuid, and both icon branches below
		// read its Data.
		mGame.mPlayer.Friends.TryGetValue(mSearchData.uuid, out friend);
		// When Facebook icons are enabled and the IconID is 10000 or more, the friend's own
		// texture is shown if loaded, or else a placeholder sprite, with a smaller companion icon
		// laid over it.
		if(GameMain.IsFacebookIconEnable() && friend.Data.IconID >= 10000)
		{
			if(friend.Icon != null)
			{
				UITexture texture = Util.CreateGameObject("friendIcon", sprite.gameObject).AddComponent<UITexture>();
				texture.depth = mBaseDepth + 3;
				texture.transform.localPosition = new Vector3(-165f, -9f, 0f);
				texture.mainTexture = friend.Icon;
				texture.SetDimensions(65,65);
			}
			else
			{
				// アイコン設定(FB)
				UISprite iconFB = Util.CreateSprite("FriendIcon", sprite.gameObject, IconAtlas);
				Util.SetSpriteInfo(iconFB, "icon_chara_facebook", mBaseDepth + 3, new Vector3(-165f, -9f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
				iconFB.SetDimensions(65, 65);
			}

			// アイコン設定
			iconNo = friend.Data.IconID - 10000;
			if(iconNo >= mGame.mCompanionData.Count)
			{
				iconNo = 0;
			}
			string iconName = mGame.mCompanionData[iconNo].iconName;
			UISprite icon = Util.CreateSprite("Icon", sprite.gameObject, IconAtlas);
			Util.SetSpriteInfo(icon, iconName, mBaseDepth + 4, new Vector3(-138f, 24f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			icon.SetDimensions(50, 50);
		}
		else
		{
			iconNo = friend.Data.IconID;

			// The same offset is removed here, so an offset ID still maps to a companion when
			// Facebook icons are disabled.
			if(iconNo >= 10000)
			{
				iconNo = iconNo - 10000;
			}
			if(iconNo >= mGame.mCompanionData.Count)
			{
				iconNo = 0;
			}
			string iconName = mGame.mCompanionData[iconNo].iconName;
			UISprite iconSprite = Util.CreateSprite("Icon", sprite.gameObject, IconAtlas);
			Util.SetSpriteInfo(iconSprite, iconName, mBaseDepth + 3, new Vector3(-160f, 3f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			iconSprite.SetDimensions(84, 84);

			// LV設定
			if((int)friend.Data.IconLevel > 0)
			{
				iconName = "lv_" + friend.Data.IconLevel;
			}
			else
			{
				iconName = "lv_1";
			}
			UISprite lvSprite = Util.CreateSprite("Lv", sprite.gameObject, atlas);
			Util.SetSpriteInfo(lvSprite, iconName, mBaseDepth + 4, new Vector3(-160f, -37f, 0f), Vector3.one, false, UIWidget.Pivot.Center);

			// FBアイコン設定
			if(GameMain.IsFacebookMiniIconEnable() && !string.IsNullOrEmpty(friend.Data.Fbid))
			{
				iconName = "icon_sns00_mini";
				// The badge is parented to the icon sprite, so its (25, 25) position is relative
				// to that icon.
				UISprite fbSprite = Util.CreateSprite("FacebookIcon", iconSprite.gameObject, IconAtlas);
				Util.SetSpriteInfo(fbSprite, iconName, mBaseDepth + 4, new Vector3(25f, 25f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			}
		}

		// 白線
		UISprite line = Util.CreateSprite("Linetop", sprite.gameObject, atlas);
		Util.SetSpriteInfo(line, "line00", mBaseDepth + 3, new Vector3(46f, 9f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		line.type = UIBasicSprite.Type.Sliced;
		line.SetDimensions(292, 6);

		series = mSearchData.series;
		int lvl = 1;
		int stage;
		
		// 全シリーズクリアしてる場合、情報が無い可能性があるので
		if(mSearchData.PlayStage != null && mSearchData.PlayStage.Count > 0)
		{
			var list = mSearchData.PlayStage;
			
			for(int i = 0; i < list.Count; ++i)
			{
				if(list[i].Series == series)
				{
					lvl = (int)list[i].Level / 100;
					break;
				}
			}
		}
		else
		{
			// Without PlayStage data, series 0 is shown and the level is split out of
			// mSearchData.lvl; the stage part is discarded.
			series = 0;
			Def.SplitStageNo(mSearchData.lvl, out lvl, out stage);
		}
		SMDTools smdtool = new SMDTools();
		smdtool.SMDSeries(sprite.gameObject, mBaseDepth, series, lvl, -13f, -8f);

		// NICK設定
		label = Util.CreateLabel("userNameDesk", sprite.gameObject, font);
		Util.SetLabelInfo(label, nickname, mBaseDepth + 3, new Vector3(46f, 26f, 0), 26, 0, 0, UIWidget.Pivot.Center);
		label.color = Def.DEFAULT_MESSAGE_COLOR;
		label.overflowMethod = UILabel.Overflow.ShrinkContent;
		label.SetDimensions(290,26);

		// 解除ボタン
		UIButton removeBtn = Util.CreateJellyImageButton("RemoveButton", base.gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(removeBtn, "LC_button_delete", "LC_button_delete", "LC_button_delete", mBaseDepth + 3, new Vector3(0, -90, 0), Vector3.one);
		// The handler is bound by method name, so renaming OnRemovePushed silently unbinds the
		// button.
		Util.AddImageButtonMessage(removeBtn, this, "OnRemovePushed", UIButtonMessage.Trigger.OnClick);

		// キャンセルボタン
		CreateCancelButton("OnCancelPushed");
	}

	public void Init(SearchUserData a_userData)
	{
		mSearchData = a_userData;
		mSelectedUser = mSearchData.uuid;
	}

	public void OnRemovePushed()
	{
		// Presses are ignored while busy or outside MAIN, so repeated taps cannot overwrite the
		// choice or call Close again mid-transition.
		if(GetBusy())
		{
			return;
		}

		// ステートマネージャーがメイン処理でない場合は何もしない。
		if(mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		
		// The choice must be stored before Close, because the callback reads it only after the
		// close finishes.
		mSelectItem = SELECT_ITEM.REMOVE;
		// 選択音再生
		mGame.PlaySe("SE_NEGATIVE", -1);
		
		Close();
	}

	public override void OnOpenFinished()
	{
	}

	public override void OnCloseFinished()
	{
		if(mCallback != null)
		{
			// The callback runs after the close completes, and the dialog object is destroyed
			// afterwards either way.
			mCallback(mSelectItem, mSelectedUser);
		}
		UnityEngine.Object.Destroy(gameObject);
	}

	public override void Close()
	{
		base.Close();
	}

	public override void OnBackKeyPress()
	{
		// The back key behaves exactly like the cancel button, passing no GameObject.
		OnCancelPushed(null);
	}

	public void OnCancelPushed(GameObject go)
	{
		if(GetBusy())
		{
			return;
		}

		// ステートマネージャーがメイン処理でない場合は何もしない。
		if(mState.GetStatus() != STATE.MAIN)
		{
			return;
		}
		
		mSelectItem = SELECT_ITEM.CLOSE;
		// 選択音再生
		mGame.PlaySe("SE_NEGATIVE", -1);
		
		Close();
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		// Optional; if it is never set, closing only destroys the dialog.
		mCallback = callback;
	}
}
