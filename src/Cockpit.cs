/*
 * Base class for the map screen's cockpit, the buttons and displays laid over the edges of the
 * screen. Init builds a root object with a UIPanel under the game's UI root, adds seven UIAnchor
 * children (one per edge or corner plus the center), and resets the state machine to INIT. Update
 * does nothing until Init has stored the map state. On the first INIT frame it calls the Create
 * hooks and moves to MAIN. In MAIN it rescans the shop data each frame for a sale item and a mugen
 * heart item, then shows or hides the matching buttons. The coroutines below keep buttons that
 * subclasses create in step with shared fields such as mSaleItemID, and each ends once its button
 * or sprite is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	Cockpit.cs
	@brief	マップ画面のコックピット(画面の上下に重ねるボタン・表示)の基底。
			UI ルートの下に画面の端ごとのアンカーを作り、INIT で各部を作って MAIN へ進む。
			ショップの袋(セール)と無限ハートのボタンは作る派生(CreateSaleItem / CreateMugenHeart)が
			持ち、MAIN の間セール中の商品があるときだけ出す
*/
//------------------------------------------------------------------------------
public abstract class Cockpit : MonoBehaviour
{
	/// <summary>
	/// Update acts on INIT and MAIN. UpdateDrawFlag treats WAIT as the state in which every
	/// registered button is disabled.
	/// </summary>
	public enum STATE
	{
		INIT = 0,
		OPEN,
		MAIN,
		CLOSE,
		MOVE,
		WAIT,
	}

	// セールのアイコンが弾む周期(秒)と高さ
	protected const float SALE_BOUND_TIME = 1.0f;
	/// <summary>
	/// With |sin(t·π/SALE_BOUND_TIME)| the icon rises and lands once per SALE_BOUND_TIME seconds.
	/// At t = 0.5 s it is 8 units up, and at t = 1.0 s it is back on its base.
	/// </summary>
	protected const float SALE_BOUND_HEIGHT = 8.0f;

	protected GameMain mGame;
	protected GameStateSMMapBase mGSM;
	/// <summary>
	/// Starts in INIT, and Init resets it to INIT again, so the next Update builds the cockpit
	/// parts.
	/// </summary>
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);

	/// <summary>
	/// Every anchor, and everything created under the anchors, is a child of this root, so
	/// destroying it in OnDestroy removes the whole cockpit.
	/// </summary>
	protected GameObject mCockpitRoot;
	protected UIPanel mPanel;
	protected GameObject mAnchorT;
	protected GameObject mAnchorTL;
	protected GameObject mAnchorTR;
	protected GameObject mAnchorB;
	protected GameObject mAnchorBL;
	protected GameObject mAnchorBR;
	protected GameObject mAnchorC;

	/**	押せるボタン全部(SetEnableButtonAction でまとめて止める)	*/
	protected List<UIButton> mCockpitButtons = new List<UIButton>();
	protected Attention mMailAttention;
	protected UIButton mButtonGameCenter;
	protected UIButton mButtonDebug;
	protected bool mButtonEnableFlg = false;

	/**	開き終えた / 閉じ終えたときに呼ぶ(引数は動かして開閉したか)	*/
	protected Action<bool> mOpenCallback;
	protected Action<bool> mCloseCallback;

	// セール中の商品(ショップの袋) / セール中の無限ハート
	protected bool mShopflg = false;
	protected bool mMugenflg = false;
	protected bool mAllCrushFlg = false;
	/// <summary>
	/// 0 means no sale item was found. UpdateSaleFlg rewrites it each MAIN frame, and
	/// UpdateShopBagbutton reads it to pick the bag icon.
	/// </summary>
	protected int mSaleItemID = 0;
	protected int mMugenHeartItemID = 0;
	protected UIButton shopBagbutton;
	protected UISprite shopBagSalesprite;
	protected UIButton mugenHeartbutton;
	protected UISprite mugenHeartSalesprite;

	// 表示しているか
	protected bool mDrawFlg = true;

	/// <summary>
	/// Goes through ResourceManager on every get rather than holding the image in a field.
	/// </summary>
	protected JALTAROImage HudAtlas
	{
		get { return ResourceManager.LoadImage("HUD").Image; }
	}

	/**	ショップの袋のボタンを出すか	*/
	protected bool ShopBagEnable
	{
		// False while no bag button exists, which is the case for the base class because its
		// CreateSaleItem builds nothing.
		get { return shopBagbutton != null && shopBagbutton.gameObject.activeSelf; }
		set
		{
			// Changes the active state only when it differs, so the assignment made every MAIN
			// frame costs nothing while the value is unchanged. It is ignored while the button is
			// null.
			if (shopBagbutton != null && shopBagbutton.gameObject.activeSelf != value)
			{
				NGUITools.SetActive(shopBagbutton.gameObject, value);
			}
		}
	}

	/**	無限ハートのボタンを出すか	*/
	protected bool ShopMugenHeartEnable
	{
		get { return mugenHeartbutton != null && mugenHeartbutton.gameObject.activeSelf; }
		set
		{
			if (mugenHeartbutton != null && mugenHeartbutton.gameObject.activeSelf != value)
			{
				NGUITools.SetActive(mugenHeartbutton.gameObject, value);
			}
		}
	}

	//------------------------------------------------------------------------------
	/**
		@brief	マップの状態を受け取り、UI ルートの下にコックピットの親とアンカーを作る
	*/
	//------------------------------------------------------------------------------
	public virtual void Init(GameStateSMMapBase a_gsm)
	{
		mGame = GameMain.Instance;
		mGSM = a_gsm;
		// Parented to the game's UI root so the cockpit is drawn with the rest of the UI.
		mCockpitRoot = Util.CreateGameObject("CockpitRoot", mGame.mRoot.gameObject);
		mPanel = mCockpitRoot.AddComponent<UIPanel>();
		mAnchorT = CreateAnchor("CockpitAnchorT", UIAnchor.Side.Top);
		mAnchorTL = CreateAnchor("CockpitAnchorTL", UIAnchor.Side.TopLeft);
		mAnchorTR = CreateAnchor("CockpitAnchorTR", UIAnchor.Side.TopRight);
		mAnchorB = CreateAnchor("CockpitAnchorB", UIAnchor.Side.Bottom);
		mAnchorBL = CreateAnchor("CockpitAnchorBL", UIAnchor.Side.BottomLeft);
		mAnchorBR = CreateAnchor("CockpitAnchorBR", UIAnchor.Side.BottomRight);
		mAnchorC = CreateAnchor("CockpitAnchorC", UIAnchor.Side.Center);
		mState.Reset(STATE.INIT, true);
	}

	private GameObject CreateAnchor(string a_name, UIAnchor.Side a_side)
	{
		GameObject go = Util.CreateGameObject(a_name, mCockpitRoot);
		UIAnchor anchor = go.AddComponent<UIAnchor>();
		anchor.side = a_side;
		// Each anchor places itself against the screen edges as seen by the game camera.
		anchor.uiCamera = mGame.mCamera;
		return go;
	}

	/**	開閉が終わった時に呼ぶもの	*/
	public void SetCallback(Action<bool> a_open, Action<bool> a_close)
	{
		mOpenCallback = a_open;
		mCloseCallback = a_close;
	}

	public bool IsMain()
	{
		return mState.GetStatus() == STATE.MAIN;
	}

	protected virtual void Update()
	{
		// Until Init has run, the whole Update is skipped, including the one-time creation in
		// INIT.
		if (mGSM == null)
		{
			return;
		}
		switch (mState.GetStatus())
		{
		// INIT lasts exactly one frame. The parts are created in this order with base depth 40,
		// and the debug button is placed at y = -90, before the state changes to MAIN.
		case STATE.INIT:
			CreateCockpitStatus(40);
			CreateCockpitItems(40);
			CreateCockpitDebug(40, -90);
			CreateSaleItem(40);
			CreateMugenHeart(40);
			mState.Change(STATE.MAIN);
			break;
		case STATE.MAIN:
			// Each flag is recomputed before it is applied. Sale items that are mugen hearts are
			// excluded here, so a mugen heart sale shows only the heart button and not the bag.
			UpdateSaleFlg();
			ShopBagEnable = mShopflg;
			UpdateMugenHeartIconFlg();
			ShopMugenHeartEnable = mMugenflg;
			break;
		}
		// These run in every state after the switch, including the INIT frame that has just
		// created the parts.
		mState.Update();
		UpdateUIPanel();
		UpdateDrawFlag();
		UpdateDrawOptionFlag();
		UpdateStatus();
	}

	protected virtual void OnDestroy()
	{
		if (mCockpitRoot != null)
		{
			Destroy(mCockpitRoot);
		}
		mCockpitRoot = null;
	}

	/**	上段(ステータス)を作る	*/
	protected virtual void CreateCockpitStatus(int baseDepth)
	{
		CreateCockpitTop(baseDepth);
	}

	/**	上段の帯を作る	*/
	protected virtual void CreateCockpitTop(int baseDepth)
	{
		UISprite top = Util.CreateSprite("Top", mAnchorT, HudAtlas);
		Util.SetSpriteInfo(top, "panel_top", baseDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Top);
	}

	/**	下段(ボタン類)を作る	*/
	protected virtual void CreateCockpitItems(int baseDepth)
	{
	}

	/**	デバッグのボタンを作る(デバッグ画面から始める時だけ)	*/
	protected virtual void CreateCockpitDebug(int baseDepth, int a_posY)
	{
		// Without the debug state, mButtonDebug stays null and nothing is added to
		// mCockpitButtons.
		if (!GameMain.USE_DEBUG_STATE)
		{
			return;
		}
		string key = "button_debug";
		mButtonDebug = Util.CreateJellyImageButton("Debug", mAnchorTL, HudAtlas, Util.BUTTON_TYPE.NORMAL);
		// Placed at (60, a_posY) under the top-left anchor, two depth steps above the base.
		Util.SetImageButtonInfo(mButtonDebug, key, key, key, baseDepth + 2, new Vector3(60, a_posY, 0), Vector3.one);
		// Clicks are sent to the map state's OnDebugPushed, not handled by the cockpit.
		Util.AddImageButtonMessage(mButtonDebug, mGSM, "OnDebugPushed", UIButtonMessage.Trigger.OnClick);
		// Registering the button here lets SetEnableButtonAction and UpdateDrawFlag disable it
		// along with the others.
		mCockpitButtons.Add(mButtonDebug);
	}

	/**	ショップの袋(セール)のボタンを作る(基底は作らない)	*/
	protected virtual void CreateSaleItem(int baseDepth)
	{
	}

	/**	無限ハートのボタンを作る(基底は作らない)	*/
	protected virtual void CreateMugenHeart(int baseDepth)
	{
	}

	/// <summary>
	/// These location hooks return the origin unless a subclass overrides them. MugenHeartLocation
	/// is read every frame by UpdateShopMugenHeartbutton.
	/// </summary>
	protected virtual Vector3 ShopBugLocation()
	{
		return Vector3.zero;
	}

	protected virtual Vector3 MugenHeartLocation()
	{
		return Vector3.zero;
	}

	protected virtual Vector3 AllCrushIconLocation()
	{
		return Vector3.zero;
	}

	/**	ボタンを押せるか(全部まとめて)	*/
	public void SetEnableButtonAction(bool a_enable)
	{
		// Null entries, including destroyed buttons, are skipped rather than removed.
		foreach (UIButton button in mCockpitButtons)
		{
			if (button != null)
			{
				button.isEnabled = a_enable;
			}
		}
	}

	/**	セール中の商品(無限ハートを除く)を探す	*/
	protected void UpdateSaleFlg()
	{
		// Both fields are cleared first, so a frame with no sale item leaves the flag false and
		// the ID 0.
		mShopflg = false;
		mSaleItemID = 0;
		// Stops at the first match, so with several sale items the one shown depends on the
		// dictionary's enumeration order.
		foreach (ShopItemData item in mGame.mShopItemData.Values)
		{
			if (!IsMugenHeartItem(item) && item.SaleNum > 0)
			{
				mShopflg = true;
				mSaleItemID = item.Index;
				break;
			}
		}
	}

	/**	無限ハートの商品を探す	*/
	protected void UpdateMugenHeartIconFlg()
	{
		mMugenflg = false;
		mMugenHeartItemID = 0;
		foreach (ShopItemData item in mGame.mShopItemData.Values)
		{
			if (IsMugenHeartItem(item))
			{
				mMugenflg = true;
				mMugenHeartItemID = item.Index;
				break;
			}
		}
	}

	/// <summary>
	/// An item counts as a mugen heart if its detail matches any booster kind listed in
	/// Def.MugenHeartLimitTimeData. An item with no detail never counts.
	/// </summary>
	private static bool IsMugenHeartItem(ShopItemData a_item)
	{
		if (a_item.ItemDetail == null)
		{
			return false;
		}
		foreach (Def.BOOSTER_KIND kind in Def.MugenHeartLimitTimeData.Keys)
		{
			if (a_item.ItemDetail.IsMugenHeart(kind))
			{
				return true;
			}
		}
		return false;
	}

	/**	ショップの袋のアイコンを、セールの商品のアイコンにする	*/
	protected IEnumerator UpdateShopBagbutton(UIButton a_button, int a_depth)
	{
		// Starting at -1 makes the first pass differ from any real ID. For example, if mSaleItemID
		// becomes 12, the icon is set once and is set again only when the ID changes.
		int shown = -1;
		while (a_button != null)
		{
			if (mSaleItemID != shown)
			{
				shown = mSaleItemID;
				ShopItemData item;
				// If the ID is missing from the shop data or has no sale icon, the current sprite
				// stays. Because shown was already updated, the lookup is not retried until the ID
				// changes again.
				if (mGame.mShopItemData.TryGetValue(mSaleItemID, out item) && !string.IsNullOrEmpty(item.SaleIconName))
				{
					Util.SetImageButtonInfo(a_button, item.SaleIconName, item.SaleIconName, item.SaleIconName, a_depth, a_button.transform.localPosition, Vector3.one);
				}
			}
			yield return null;
		}
	}

	/**	無限ハートのボタンの位置を向きに合わせる	*/
	protected IEnumerator UpdateShopMugenHeartbutton(UIButton a_button)
	{
		while (a_button != null)
		{
			// Reapplied every frame, so a subclass's MugenHeartLocation can move the button (for
			// example with screen orientation) without restarting the coroutine.
			a_button.transform.localPosition = MugenHeartLocation();
			yield return null;
		}
	}

	/**	セールのアイコンを弾ませる(a_scale なら大きさも揺らす)	*/
	protected IEnumerator UpdateSaleBound(UISprite a_sprite, Vector3 a_offset, bool a_scale)
	{
		if (a_sprite == null)
		{
			yield break;
		}
		// The base position is taken once, at start, so moving the sprite from elsewhere afterward
		// is overwritten by the bounce.
		Vector3 basePos = a_sprite.transform.localPosition + a_offset;
		float t = 0.0f;
		while (a_sprite != null)
		{
			t += Time.deltaTime;
			float s = Mathf.Abs(Mathf.Sin(t * Mathf.PI / SALE_BOUND_TIME));
			a_sprite.transform.localPosition = basePos + new Vector3(0, SALE_BOUND_HEIGHT * s, 0);
			if (a_scale)
			{
				// The scale follows the same curve as the height, from 1.0 on the base to 1.1 at
				// the top of the bounce.
				a_sprite.transform.localScale = Vector3.one * (1.0f + 0.1f * s);
			}
			yield return null;
		}
	}

	/**	ゲームセンターのボタンを、入れるようになったら入れる絵と処理に替える	*/
	protected IEnumerator UpdateGameCenterButton(UIButton a_button, int a_depth)
	{
		// The starting state is read once, and the button is changed only when EnableAdvEnter
		// flips. Until then it keeps whatever sprite and handler it was created with.
		bool enter = mGame.EnableAdvEnter();
		while (a_button != null)
		{
			bool now = mGame.EnableAdvEnter();
			if (now != enter)
			{
				enter = now;
				string key = enter ? "button_gesen" : "button_comingsoon";
				Util.SetImageButtonInfo(a_button, key, key, key, a_depth - 1, a_button.transform.localPosition, Vector3.one);
				// Every UIButtonMessage on the button is redirected, so the click reaches the
				// handler that matches the new sprite.
				foreach (UIButtonMessage msg in a_button.GetComponents<UIButtonMessage>())
				{
					msg.functionName = enter ? "OnGameCenterPushed" : "OnGameCenterNoEnterPushed";
				}
			}
			yield return null;
		}
	}

	/**	アンカーの下のパネルの深さを親に合わせる	*/
	protected virtual void UpdateUIPanel()
	{
	}

	/**	WAIT の間は押せなくする	*/
	protected virtual void UpdateDrawFlag()
	{
		// mDrawFlg starts true, so the first change happens on entering WAIT, which disables all
		// registered buttons. Leaving WAIT enables all of them again.
		bool draw = mState.GetStatus() != STATE.WAIT;
		if (draw != mDrawFlg)
		{
			mDrawFlg = draw;
			SetEnableButtonAction(draw);
		}
	}

	protected virtual void UpdateDrawOptionFlag()
	{
	}

	protected virtual void UpdateStatus()
	{
	}
}
