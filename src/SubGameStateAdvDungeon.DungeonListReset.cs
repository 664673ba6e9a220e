/*
 * Rebuilds the floor-selection screen shown inside a dungeon. ResetList_Dungeon first destroys the
 * header widgets of any earlier build and nulls their fields. It then creates new header widgets
 * for the selected mode (normal difficulty, point-get event or tower event) and orientation, and
 * collects the matching AdvDungeonData into list items. The SMCustomList is built off-screen with
 * slide-in offsets, and every header widget starts inactive. CreateDungeonFinished deactivates
 * mNewEffectSprite, which ResetList_Dungeon resets to null, so it acts only on a sprite assigned
 * after that reset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class SubGameStateAdvDungeon : AdvSubGameState
{
	// 各バンジョン内部にあるフロア選択用のリストアイテム.
	private void ResetList_Dungeon(bool _ortchange, bool _right, bool _portrait)
	{
		// 2019-09-03 ダンジョン選択UIが横画面か縦画面かによって表示位置など共有できる情報を共有するための初期化
		JALTAROImage image_gacha = ResourceManager.LoadImage("ADVHUD").Image;
		// Every button and sprite created below takes its images from this atlas.
		JALTAROImage atlas = ResourceManager.LoadImage("ADVMENUPLAY").Image;
		// 2019-09-02 ダンジョン（アドベンチャー）やボスへの挑戦時のエントリー画面に持ち越す残存オブジェクトの削除
		TweenDestroyList(_ortchange, _right);
		// Each widget field is nulled after its object is destroyed. The null checks near the end
		// of the method then only see widgets built by this call, since a mode that skips a widget
		// leaves its field null rather than pointing at a destroyed object.
		if (mReturnButton != null)
		{
			GameMain.SafeDestroy(mReturnButton.gameObject);
			mReturnButton = null;
		}
		if (mDifficultySprite != null)
		{
			GameMain.SafeDestroy(mDifficultySprite.gameObject);
			mDifficultySprite = null;
		}
		if (mHowToPlayButton != null)
		{
			GameMain.SafeDestroy(mHowToPlayButton.gameObject);
			mHowToPlayButton = null;
		}
		if (mRewardListButton != null)
		{
			GameMain.SafeDestroy(mRewardListButton.gameObject);
			mRewardListButton = null;
		}
		// 個々のダンジョン（各種アドベンチャー）内部のイベント：PointGetの進行率ゲージ
		if (mPointGauge != null)
		{
			GameMain.SafeDestroy(mPointGauge.gameObject);
			mPointGauge = null;
		}
		if (mSpListPanel != null)
		{
			GameMain.SafeDestroy(mSpListPanel.gameObject);
			mSpListPanel = null;
		}
		if (mSpListButton != null)
		{
			GameMain.SafeDestroy(mSpListButton.gameObject);
			mSpListButton = null;
		}
		if (mSpListLabel != null)
		{
			GameMain.SafeDestroy(mSpListLabel.gameObject);
			mSpListLabel = null;
		}
		// タワー背景もここで破棄.
		if (mTWEventBgGo != null)
		{
			GameMain.SafeDestroy(mTWEventBgGo);
			mTWEventBgGo = null;
			// When the tower background is removed, the regular background parent is reactivated
			// so the screen keeps a backdrop.
			mBGParentGo.SetActive(true);
		}
		// Emptied before the new list is built.
		mCreatedDungeonData.Clear();
		// 2019-09-02 ここからダンジョン（アドベンチャー）やボスの各バンジョンの各フロアのエントリーUI表示に必要なオブジェクト表示
		List<SMVerticalListItem> linfo = new List<SMVerticalListItem>();
		mListDispY = 0f;

		// 戻るボタン.
		Vector3 pos = new Vector3(-190.0f, -180.0f, 0.0f);
		// Landscape places each header widget 20 units higher than portrait (-160 instead of
		// -180). The same pattern repeats for every header widget below.
		if (!_portrait)
		{
			// 横画面
			pos = new Vector3(-190.0f, -160.0f, 0.0f);
		}
		UIButton button = Util.CreateJellyImageButton("ReturnButton", mAnchorTop.gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(button, "LC_button_back", "LC_button_back", "LC_button_back", mBaseDepth + 9, pos, new Vector3(1f, 1f, 1f));
		Util.AddImageButtonMessage(button, this, "OnPushedReturn", UIButtonMessage.Trigger.OnClick);
		mReturnButton = button;

		if (mSelectDGMode == SubGameStateAdvDungeon.DGMODE.NORMAL)
		{
			// 簡単・普通・難しい/かんたん・ふつー・むずかしー
			pos = new Vector3(140.0f, -180.0f, 0.0f);
			if (!_portrait)
			{
				// 横画面
				pos = new Vector3(140.0f, -160.0f, 0.0f);
			}
			UISprite sprite = Util.CreateSprite("Difficulty", mAnchorTop.gameObject, atlas);
			Util.SetSpriteInfo(sprite, "adv_play_class_panel", mBaseDepth + 9, pos, new Vector3(1f, 1f, 1f), false, UIWidget.Pivot.Center);
			mDifficultySprite = sprite;
			UILabel label = Util.CreateLabel("DifficultyName", mDifficultySprite.gameObject, GameMain.LoadFont());
			// The localization key is the prefix plus the difficulty ID, so ID 2 reads
			// "AdvDungeonDifficulty_2".
			Util.SetLabelInfo(label, Localization.Get("AdvDungeonDifficulty_" + mSelectedDifficultyID), mBaseDepth + 10, Vector3.zero, 22, 0, 0, UIWidget.Pivot.Center);
		} else if (mSelectDGMode == SubGameStateAdvDungeon.DGMODE.POINTGET_EVENT) {
			// 遊び方ボタンの追加.
			// 横方向の最大幅にあわせると（現時点では640）UI全体が狭く見えてしまう
			// したがって、UIの横幅に合わせる。
			pos = new Vector3(190.0f, -180.0f, 0.0f);
			if (!_portrait)
			{
				// 横画面
				pos = new Vector3(190.0f, -160.0f, 0.0f);
			}
			button = Util.CreateJellyImageButton("HowToPlayButton", mAnchorTop.gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button, "LC_button_toHTP", "LC_button_toHTP", "LC_button_toHTP", mBaseDepth + 9, pos, new Vector3(1f, 1f, 1f));
			Util.AddImageButtonMessage(button, this, "OnPushedHowToPlay", UIButtonMessage.Trigger.OnClick);
			mHowToPlayButton = button;
			// webビューのタイトル文字列の設置.
			mParentState.mHowToPlayWebViewTitle = Localization.Get ("AdvDungeonHowto00");
			// The how-to-play web view title and URL are stored on the parent state, with the URL
			// taken from the selected point-get event's entry.
			mParentState.mHowToPlayWebViewUrl = mPGEventDict[mSelectedEventID].HelpURL;

			// 報酬一覧ボタンの追加
			// 横方向の最大幅にあわせると（現時点では640）UI全体が狭く見えてしまう
			// したがって、UIの横幅に合わせる。
			pos = new Vector3(0.0f, -180.0f, 0.0f);
			if (!_portrait)
			{
				// 横画面
				pos = new Vector3(0.0f, -160.0f, 0.0f);
			}
			button = Util.CreateJellyImageButton("RewardListButton", mAnchorTop.gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button, "LC_button_rewardlist", "LC_button_rewardlist", "LC_button_rewardlist", mBaseDepth + 9, pos, new Vector3(1f, 1f, 1f));
			Util.AddImageButtonMessage(button, this, "OnPushedRewardList", UIButtonMessage.Trigger.OnClick);
			mRewardListButton = button;

			// ポイント獲得ゲージ
			pos = new Vector3(-25.0f, -250.0f, 0.0f);
			if (!_portrait)
			{
				// 横画面
				pos = new Vector3(-25.0f, -230.0f, 0.0f);
			}

			// For a completed event the gauge is drawn as 1 of 1, that is full. Otherwise it uses
			// the event's current and maximum points.
			int curALPoint = 1;
			int maxALPoint = 1;
			if (mGame.CheckPGEventIsCompleted(mSelectedEventID) == false)
			{
				curALPoint = mGame.GetGaugeNowPoint (mSelectedEventID);
				maxALPoint = mGame.GetGaugeMaxPoint (mSelectedEventID);
			}
			mPointGauge = AdvExpGauge.Make(mAnchorTop.gameObject, "pointGauge", AdvExpGauge.MODE.POINT_GET, mBaseDepth + 10, curALPoint, maxALPoint, pos);

			// Picks the reward icon. If a next reward exists, its box ID is appended to
			// "adv_itembox0", so ID 2 gives "adv_itembox02". If not, the last reward is used: ID 0
			// shows "adv_itembox_get01" and any other ID shows "adv_itembox_get03". With neither,
			// the gauge's sprite is left as made.
			AdvRewardListData data = mGame.NextGetItemReward(mSelectedEventID);
			if (data != null)
			{
				mPointGauge.SetRewardSprite("adv_itembox0" + GetItemBoxSpriteId(data).ToString());
			}
			else
			{
				data = mGame.LastGetItemReward(mSelectedEventID);
				if (data != null)
				{
					if (GetItemBoxSpriteId(data) == 0)
					{
						mPointGauge.SetRewardSprite("adv_itembox_get01");
					}
					else
					{
						mPointGauge.SetRewardSprite("adv_itembox_get03");
					}
				}
			}
			// A completed event also switches the gauge to its max-point label.
			if (mGame.CheckPGEventIsCompleted(mSelectedEventID) == true)
			{
				mPointGauge.SetPointMaxLabel ();
			}

			// Portrait lays the special-bonus panel out as a 524x80 strip below the gauge, with
			// the label at the left edge and the button at x 155. Landscape uses a 200x150 box
			// beside the list, with the label above (y 30) and the button below (y -30).
			if (_portrait)
			{
				// 縦画面

				// 特効一覧のパネルの表示.
				UISprite sprite = Util.CreateSprite("splistPanel", mAnchorTop.gameObject, atlas);
				Util.SetSpriteInfo(sprite, "instruction_panel12", mBaseDepth + 11, new Vector3(0, -330.0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
				// 2019-09-02 ボタンに合わせてパネルのサイズを変更
				sprite.SetDimensions (524, 80);
				// Sliced sprites stretch to the new size while keeping their borders unscaled.
				sprite.type = UIBasicSprite.Type.Sliced;
				mSpListPanel = sprite;

				// 特効一覧の項目数のラベル
				UILabel label = Util.CreateLabel("splitDesc", mSpListPanel.gameObject, GameMain.LoadFont());
				Util.SetLabelInfo(label, Localization.Get("AdvEvPointBonusEffectDesc00"), mBaseDepth + 12, new Vector3(-240f, 0f, 0f), 22, 0, 0, UIWidget.Pivot.Left);
				// 説明文の文字色 #9F8A63
				label.color = new Color(159.0f/255.0f, 138.0f/255.0f, 99.0f/255.0f);
				// 行間隔の微調整
				label.spacingY = 3;
				mSpListLabel = label;

				// webビューのタイトル文字列の設置.
				mParentState.mSpBonusWebViewTitle = Localization.Get ("AdvEvPointBonusEffectList01");
				mParentState.mSpBonusWebViewUrl = mPGEventDict[mSelectedEventID].SpBonusListURL;

				// 特効一覧ボタンの追加
				button = Util.CreateJellyImageButton("SpListButton", mSpListPanel.gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
				Util.SetImageButtonInfo(button, "LC_button_splist", "LC_button_splist", "LC_button_splist", mBaseDepth + 12, new Vector3(155f, 0f, 0f), Vector3.one);
				Util.AddImageButtonMessage(button, this, "OnPushedSpBonusList", UIButtonMessage.Trigger.OnClick);
				mSpListButton = button;
			} else {
				// 横画面

				// 特効一覧のパネルの表示.
				UISprite sprite = Util.CreateSprite("splistPanel", mAnchorTop.gameObject, atlas);
				Util.SetSpriteInfo(sprite, "instruction_panel12", mBaseDepth + 11, new Vector3(DUNGEON_BUTTON_NOEVENT_HEIGHT + 235.0f, -165f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
				// 2019-09-02 ボタンに合わせてパネルのサイズを変更
				sprite.SetDimensions (200, 150);
				sprite.type = UIBasicSprite.Type.Sliced;
				mSpListPanel = sprite;

				// 特効一覧の項目数のラベル
				UILabel label = Util.CreateLabel("splitDesc", mSpListPanel.gameObject, GameMain.LoadFont());
				Util.SetLabelInfo(label, Localization.Get("AdvEvPointBonusEffectDesc00"), mBaseDepth + 12, new Vector3(0f, 30f, 0f), 15, 0, 0, UIWidget.Pivot.Center);
				// 説明文の文字色 #9F8A63
				label.color = new Color(159.0f/255.0f, 138.0f/255.0f, 99.0f/255.0f);
				// 行間隔の微調整
				label.spacingY = 3;
				mSpListLabel = label;
				
				// webビューのタイトル文字列の設置.
				mParentState.mSpBonusWebViewTitle = Localization.Get ("AdvEvPointBonusEffectList01");
				mParentState.mSpBonusWebViewUrl = mPGEventDict[mSelectedEventID].SpBonusListURL;

				// 特効一覧ボタンの追加
				button = Util.CreateJellyImageButton("SpListButton", mSpListPanel.gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
				Util.SetImageButtonInfo(button, "LC_button_splist", "LC_button_splist", "LC_button_splist", mBaseDepth + 12, new Vector3(0, -30f, 0f), Vector3.one);
				Util.AddImageButtonMessage(button, this, "OnPushedSpBonusList", UIButtonMessage.Trigger.OnClick);
				mSpListButton = button;
			}
		} else {
			// タワーイベント
			// 遊び方ボタンの追加.
			// 横方向の最大幅にあわせると（現時点では640）UI全体が狭く見えてしまうので
			// UIの横幅に合わせておく。
			pos = new Vector3(190.0f, -180.0f, 0.0f);
			if (!_portrait)
			{
				// 横画面
				pos = new Vector3(190.0f, -160.0f, 0.0f);
			}
			button = Util.CreateJellyImageButton("HowToPlayButton", mAnchorTop.gameObject, atlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button, "LC_button_toHTP", "LC_button_toHTP", "LC_button_toHTP", mBaseDepth + 9, pos, new Vector3(1f, 1f, 1f));
			Util.AddImageButtonMessage(button, this, "OnPushedHowToPlay", UIButtonMessage.Trigger.OnClick);
			mHowToPlayButton = button;
			// webビューのタイトル文字列の設置.
			mParentState.mHowToPlayWebViewTitle = Localization.Get ("AdvDungeonHowto00");
			// Same button as in the point-get branch, but the help URL comes from the tower event
			// dictionary.
			mParentState.mHowToPlayWebViewUrl = mTWEventDict[mSelectedEventID].HelpURL;
		}

		// ダンジョン選択肢のリスト.
		AdvListItem_Dungeon item;
		// On wide screens the logical height is replaced by the combined distance of the top and
		// bottom anchors from the root's centre.
		Vector2 logScreenSize = Util.LogScreenSize();

		// ワイドスクリーンかどうか
		if (Util.IsWideScreen())
		{
			// ルートの基準サイズから上下のアンカー位置を計算する
			Vector2 topPos = UIChildAnchor.CalculateLocalPos(mGame.mRoot.manualHeight, mGame.mRoot.manualWidth, UIAnchor.Side.Top, Util.ScreenOrientation);
			Vector2 botPos = UIChildAnchor.CalculateLocalPos(mGame.mRoot.manualHeight, mGame.mRoot.manualWidth, UIAnchor.Side.Bottom, Util.ScreenOrientation);
			logScreenSize.y = Mathf.Abs(topPos.y) + Mathf.Abs(botPos.y);
		}

		float listWidth;	// リストの幅.

		// The list runs along the screen's long axis, so portrait subtracts the top and bottom
		// stage widths from the width and landscape subtracts them from the height.
		if (_portrait) {
			// 縦画面.
			listWidth = logScreenSize.x - LISTMODE_STAGE_TOP_WIDTH - LISTMODE_STAGE_BOT_WIDTH;
		} else {
			// 横画面.
			listWidth = logScreenSize.y - LISTMODE_STAGE_TOP_WIDTH - LISTMODE_STAGE_BOT_WIDTH;
			// AD比が変わった時のCameraポジション.
			if (Util.IsWideScreen()) {
				// rw is the short side over the long side. The correction adds 0 at rw 0.5625 and
				// 40 at rw 0.4617052, linearly in between. For example, rw 0.512 gives (0.0505 /
				// 0.1008) * 40, about 20.
				float rw = (Screen.width > Screen.height)? (float)Screen.height / (float)Screen.width : (float)Screen.width / (float)Screen.height;
				float cmH = 0.5625f;
				float cmW = 0.4617052f;
				listWidth += ((cmH - rw) / (cmH - cmW)) * 40f;
			}
		}

		// Cleared so CreateDungeonFinished cannot act on a sprite left over from an earlier list.
		mNewEffectSprite = null;

		if (mSelectDGMode == SubGameStateAdvDungeon.DGMODE.POINTGET_EVENT)
		{
			// ポイント取得イベントのときだけ、ボタン群の高さだけ縮める
			mListInfo = new SMVerticalListInfo(1, 504.0f, listWidth - 70f, 1, 504f, 536f, 1, 124, 0);
		}
		else
		{
			mListInfo = new SMVerticalListInfo(1, 504.0f, listWidth, 1, 504f, 684f, 1, 124, 0);
		}


		switch (mSelectDGMode)
		{
			// 選択されたモード

		case SubGameStateAdvDungeon.DGMODE.NORMAL:
			{
				// 通常に挑戦するとき
				int limitMaxLVL = 0;
				int limitFirstLVL = 0;
				// Takes the first MaxLvl entry whose difficulty matches. If none matches, both
				// limits stay 0, so the filter below drops every dungeon except index 0 and the
				// village index 60000.
				for (int i = 0; i < mGame.GameProfile.AdvSettings.MaxLvl.Count; i++)
				{
					if (mGame.GameProfile.AdvSettings.MaxLvl[i].difficulty == mSelectedDifficultyID)
					{
						limitFirstLVL = mGame.GameProfile.AdvSettings.MaxLvl[i].first;
						limitMaxLVL = mGame.GameProfile.AdvSettings.MaxLvl[i].maxlvl;
						break;
					}
				}
				List<AdvDungeonData> list = new List<AdvDungeonData>();
				foreach (var data in mGame.GetDungeonListForDifficulty(mSelectedDifficultyID))
				{
					// Index 60000 bypasses the range check. Otherwise the range is inclusive: with
					// first 10 and max 20, indexes 10 through 20 are kept.
					if (data.index != 60000  // 村以外でかつ
						&& (data.index < limitFirstLVL || data.index > limitMaxLVL)
						)
					{
						continue;
					}

					// Locked dungeons are left out of the list entirely.
					if (false == data.IsUnlock())	// ダンジョンが解放されていない場合 ( ロックマークが表示され、選択不可 )
						continue;

					list.Add(data);
				}

				// The order comes from AdvDungeonData's own comparison. After sorting, if the
				// village is first it is moved to the end: it is appended, then the first slot is
				// removed. A one-item list is left as is.
				list.Sort();

				if (list.Count > 1)
				{
					// 先頭が村だった場合に対処. 一番後ろへ.
					AdvDungeonData data = list[0];
					if (data.index == 60000)
					{
						list.Insert(list.Count, data);
						list.RemoveAt(0);
					}
				}

				for (int i = 0, max = list.Count; i < max; ++i)
				{
					// 情報設定
					item = new AdvListItem_Dungeon();
					item.data = list[i];
					linfo.Add(item);
				}

				break;
			}
		case SubGameStateAdvDungeon.DGMODE.TOWER_EVENT:
		case SubGameStateAdvDungeon.DGMODE.POINTGET_EVENT:
			{
				// イベント

				List<AdvDungeonData> advDungeonDatas = mGame.GetEventDungeonList(mSelectedEventID);

				// A null event list leaves linfo empty, so the list is built with no items.
				if (advDungeonDatas != null)
				{
					advDungeonDatas.Sort();

					for (int i = 0, max = advDungeonDatas.Count; i < max; ++i)
					{
						item = new AdvListItem_Dungeon();
						item.data = advDungeonDatas[i];

						linfo.Add(item);
					}
				}

				break;
			}


		// Any other mode also leaves linfo empty.
		default:
			{
				break;
			}
		}



		// The list root sits under the clipping panel, so items outside the panel's area are
		// clipped.
		mItemListPGO = Util.CreateGameObject("ListParentGO", mClippingPanelGO);
		mIsOrtChange = _ortchange;

		// 先に回転中かどうかのフラグを指定してから、AdvListItem_DungeonのInit()が呼ばれるように先にパラメータを設定する.
		mItemList = SMCustomList.Make(mItemListPGO, this, mListInfo, linfo, 0.0f, 0.0f, mBaseDepth + 10, _portrait, UIScrollView.Movement.Vertical, false, true, UIWidget.Pivot.Top);
		mItemList.OnCreateItem = OnCreateItem_Dungeon;
		mItemList.OnCreateFinish = OnCreateFinish_Dungeon;

		mIsDungeonListItemMoveFinished = false;
		mIsDungeonListItemMoving = false;
		// リスト表示を画面外へ表示するように初期化する.
		mItemListPGO.transform.localPosition = new Vector3(10000.0f, 10000.0f, 0.0f);

		// With _right true the list starts offset by +TWEEN_MOVE_AMOUNT and targets
		// -TWEEN_MOVE_AMOUNT. With _right false both signs are reversed.
		mSlideInInitPosOffset = new Vector2(_right ? TWEEN_MOVE_AMOUNT : -1 * TWEEN_MOVE_AMOUNT, 0.0f);
		mSlideInTargetPosOffset = new Vector2(_right ? -1 * TWEEN_MOVE_AMOUNT : TWEEN_MOVE_AMOUNT, 0.0f);
		moving = true;
		mIsDungeonListItemMoving = true;

		// 押下できないように最初は非表示にしておく.
		NGUITools.SetActiveSelf(mReturnButton.gameObject, false);
		if (mDifficultySprite != null) {
			NGUITools.SetActiveSelf(mDifficultySprite.gameObject, false);
		}
		if (mHowToPlayButton != null) {
			NGUITools.SetActiveSelf(mHowToPlayButton.gameObject, false);
		}
		if (mRewardListButton != null) {
			NGUITools.SetActiveSelf(mRewardListButton.gameObject, false);
		}
		if (mPointGauge != null) {
			NGUITools.SetActiveSelf(mPointGauge.gameObject, false);
		}
		if (mSpListPanel != null) {
			NGUITools.SetActiveSelf(mSpListPanel.gameObject, false);
		}
		if (mSpListButton != null) {
			NGUITools.SetActiveSelf(mSpListButton.gameObject, false);
		}
		if (mSpListLabel != null) {
			NGUITools.SetActiveSelf(mSpListLabel.gameObject, false);
		}

		// エリア情報表示用のラベルの辞書表示をクリア.
		mAreaLabelDict.Clear();
	}

	/*
	 * ダンジョンメニュー画面構築終了時の処理.
	 */
	private void CreateDungeonFinished()
	{
		// Does nothing unless a sprite has been assigned since ResetList_Dungeon set the field to
		// null.
		if (mNewEffectSprite != null)
			NGUITools.SetActive(mNewEffectSprite.gameObject, false);
	}
}
