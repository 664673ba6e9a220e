/*
 * Covers the screen with an opaque black background on its own panel while something loads. Init
 * builds the panel and a sliced full-screen sprite and then sets mFirstPanelLoaded.
 * SetDeleteRequest only raises a flag; the next Update calls Delete and then sets IsDeleted, so
 * the cover is removed on a frame tick rather than at the call. SetLayout resizes the background
 * to the logical screen size, and does nothing once Delete has cleared the sprite.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	TipsScreen.cs
	@brief	読み込み中に画面を覆う Tips 画面。GameStateManager が作り、
			Init で最初のパネルを作る。消す時は SetDeleteRequest で消え始め、
			IsDeleted になったら Delete を呼んでから破棄する
*/
//------------------------------------------------------------------------------
public class TipsScreen : MonoBehaviour
{
	// GameStateManager のフェード(depth 100)より上に出す
	const int PANEL_DEPTH = 102;
	const int PANEL_SORTING_ORDER = 502;

	UIPanel mPanel = null;
	UISprite mBgSprite = null;
	bool mFirstPanelLoaded = false;
	bool mDeleteRequest = false;

	// 消し終わったか
	public bool IsDeleted { get; private set; }

	//--------------------------------------------------------------
	/**
		@brief	最初のパネル(画面を覆う背景)を作る
		@param	a_downloadMode	ダウンロード中の表示か(Tips の中身がまだないので表示は同じ)
		@param	a_isADV			アドベンチャーモードの読み込みか(同上)
	*/
	//--------------------------------------------------------------
	public void Init(bool a_downloadMode, bool a_isADV)
	{
		IsDeleted = false;

		// The panel is a child of this object, and the background is a child of the panel, so
		// destroying the panel's GameObject in Delete removes both.
		mPanel = Util.CreatePanel("TipsPanel", gameObject, PANEL_DEPTH, PANEL_SORTING_ORDER);
		mBgSprite = Util.CreateSprite("TipsBg", mPanel.gameObject, ResourceManager.LoadImage("FADE").Image);
		Util.SetSpriteInfo(mBgSprite, "bg_white", PANEL_DEPTH, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		// Sliced lets SetDimensions stretch the small white image to any size, and the black tint
		// turns it into a full cover.
		mBgSprite.type = UIBasicSprite.Type.Sliced;
		mBgSprite.color = Color.black;
		// Sized at once from the current orientation; SetLayout does not read the orientation
		// argument.
		SetLayout(Util.ScreenOrientation);
		mFirstPanelLoaded = true;
	}

	public bool IsFirstPanelLoaded()
	{
		return mFirstPanelLoaded;
	}

	// 消し始める。パネルを消したら IsDeleted になる
	public void SetDeleteRequest()
	{
		mDeleteRequest = true;
	}

	void Update()
	{
		// The !IsDeleted check lets Delete run from Update only once, even though the request flag
		// stays set.
		if (mDeleteRequest && !IsDeleted)
		{
			Delete();
			IsDeleted = true;
		}
	}

	// 残っているパネルを消す
	public void Delete()
	{
		if (mPanel != null)
		{
			Destroy(mPanel.gameObject);
			mPanel = null;
			mBgSprite = null;
		}
	}

	// 背景を画面の大きさに合わせる
	public void SetLayout(ScreenOrientation o)
	{
		if (mBgSprite != null)
		{
			Vector2 scr = Util.LogScreenSize();
			// The int cast truncates and then 2 is added: a logical size of 1137.8 x 640 becomes
			// 1139 x 642, slightly larger than the screen.
			mBgSprite.SetDimensions((int)scr.x + 2, (int)scr.y + 2);
		}
	}
}
