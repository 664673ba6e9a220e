/*
 * Builds a vertically scrolling window of banner buttons. make creates a clipped panel with a
 * scroll view, CreateScrollBar can add a bar on the right, and each AddMenuButton call stacks one
 * more banner below the previous one. Each button object is mapped to the index given when it was
 * added, and a click reports that index to the callback set through setCallBack.
 * SetEnableButtonAction switches every button's collider at once.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	ScrollWindow.cs
	@brief	バナーのボタンを縦に並べてスクロールする窓(ガシャメニュー)。
			ボタンを押すと、追加した時の番号で呼び先(setCallBack)を呼ぶ
*/
//------------------------------------------------------------------------------
public class ScrollWindow : MonoBehaviour
{
	public delegate void OnButtonPushed(int a_index);

	// 窓の根、スクロールする部分(クリップのパネルとスクロール)、スクロールバー
	public GameObject RootGo;
	public GameObject ScrollWindowRoot;
	public GameObject sbGo;
	public bool scrollbarEnable;
	// 最初のボタンと、それがキャンペーンのボタンか(上に案内の余白がいる)
	public GameObject firstButtonGo;
	public bool mFirstButtonCP;

	private int mBaseDepth;
	private float mWidth;
	private float mHeight;
	private int mSpace;
	/// <summary>
	/// Running offset from the top of the window to the next free spot, grown by each button's
	/// height plus mSpace.
	/// </summary>
	private float mNextY;
	private OnButtonPushed mCallback;
	/// <summary>
	/// Keys are the button objects, so two buttons may share an index; the click handler and
	/// SetEnableButtonAction both use this map.
	/// </summary>
	private Dictionary<GameObject, int> mButtonIndex = new Dictionary<GameObject, int>();

	//------------------------------------------------------------------------------
	/**
		@brief	窓を作る。_space はボタンの間の空き
	*/
	//------------------------------------------------------------------------------
	public static ScrollWindow make(GameObject _parent, int _depth, Vector3 _pos, float _width, float _height, int _space)
	{
		GameObject root = Util.CreateGameObject("ScrollWindow", _parent);
		root.transform.localPosition = _pos;
		ScrollWindow window = root.AddComponent<ScrollWindow>();
		window.RootGo = root;
		window.mBaseDepth = _depth;
		window.mWidth = _width;
		window.mHeight = _height;
		window.mSpace = _space;
		window.ScrollWindowRoot = Util.CreateGameObject("ScrollWindowRoot", root);
		UIPanel panel = window.ScrollWindowRoot.AddComponent<UIPanel>();
		panel.depth = _depth;
		// Soft clipping hides banners outside the width-by-height area centred on
		// ScrollWindowRoot.
		panel.clipping = UIDrawCall.Clipping.SoftClip;
		panel.baseClipRegion = new Vector4(0f, 0f, _width, _height);
		UIScrollView scroll = window.ScrollWindowRoot.AddComponent<UIScrollView>();
		scroll.movement = UIScrollView.Movement.Vertical;
		return window;
	}

	// スクロールバーを右端に付ける
	public void CreateScrollBar(JALTAROImage _atlas, string _foreground, string _background)
	{
		sbGo = Util.CreateGameObject("ScrollBar", RootGo);
		// The bar sits 56 units inside the right edge, for example x = 244 in a 600 wide window.
		sbGo.transform.localPosition = new Vector3(mWidth / 2f - 56f, 0f, 0f);
		UIScrollBar bar = sbGo.AddComponent<UIScrollBar>();
		UISprite bg = Util.CreateSprite("Background", sbGo, _atlas);
		// Depths of base +5 and +6 put the bar above the buttons (+2) and their badges and labels
		// (+3, +4).
		Util.SetSpriteInfo(bg, _background, mBaseDepth + 5, Vector3.zero, Vector3.one, false);
		bg.type = UIBasicSprite.Type.Sliced;
		bg.SetDimensions(16, (int)mHeight);
		UISprite fg = Util.CreateSprite("Foreground", sbGo, _atlas);
		Util.SetSpriteInfo(fg, _foreground, mBaseDepth + 6, Vector3.zero, Vector3.one, false);
		fg.type = UIBasicSprite.Type.Sliced;
		fg.SetDimensions(16, (int)mHeight);
		bar.backgroundWidget = bg;
		bar.foregroundWidget = fg;
		ScrollWindowRoot.GetComponent<UIScrollView>().verticalScrollBar = bar;
		scrollbarEnable = true;
	}

	public void setCallBack(OnButtonPushed _callback)
	{
		mCallback = _callback;
	}

	//------------------------------------------------------------------------------
	/**
		@brief	バナーのボタンを下に足す。_cpid が 0 でなければキャンペーンの印、_mes があれば
				_atlas の札に載せた案内の文を付ける
	*/
	//------------------------------------------------------------------------------
	public void AddMenuButton(int _index, Texture2D _banner, int _cpid, JALTAROImage _atlas, string _mes)
	{
		UITexture tex = Util.CreateJellyTextureButton("MenuButton" + _index, ScrollWindowRoot, _banner);
		tex.depth = mBaseDepth + 2;
		// A texture that reports zero height falls back to 200, so the stacking still advances.
		float height = (tex.height > 0) ? tex.height : 200f;
		if (firstButtonGo == null)
		{
			firstButtonGo = tex.gameObject;
			mFirstButtonCP = (_cpid != 0);
		}
		// Places the banner's top edge at the next free spot: with mHeight 800, heights of 200 and
		// mSpace 10, the first centre is at y 300 and the second at y 90.
		tex.transform.localPosition = new Vector3(0f, mHeight / 2f - mNextY - height / 2f, 0f);
		mNextY += height + mSpace;
		Util.SetTextureButtonCallback(tex, this, "OnMenuButtonPushed", UIButtonMessage.Trigger.OnClick);
		// Lets a drag that starts on a banner scroll the window.
		tex.gameObject.AddComponent<UIDragScrollView>().scrollView = ScrollWindowRoot.GetComponent<UIScrollView>();
		mButtonIndex[tex.gameObject] = _index;
		if (_cpid != 0)
		{
			// The campaign animation sits on the banner's top edge, and the schedule plate sits on
			// its bottom edge.
			Util.CreateUISsSprite("Campaign", tex.gameObject, "ADV_GASYA_CAMPAIGN_ANIM", new Vector3(0f, height / 2f, 0f), Vector3.one, mBaseDepth + 3);
		}
		if (_atlas != null && !string.IsNullOrEmpty(_mes))
		{
			UISprite plate = Util.CreateSprite("SchedulePlate", tex.gameObject, _atlas);
			Util.SetSpriteInfo(plate, "instruction_panel12", mBaseDepth + 3, new Vector3(0f, -height / 2f, 0f), Vector3.one, false);
			plate.type = UIBasicSprite.Type.Sliced;
			plate.SetDimensions((int)mWidth - 80, 36);
			UILabel label = Util.CreateLabel("Schedule", plate.gameObject, GameMain.LoadFont());
			Util.SetLabelInfo(label, _mes, mBaseDepth + 4, Vector3.zero, 20, 0, 0, UIWidget.Pivot.Center);
		}
	}

	// ボタンを押せるか(当たり判定を切り替える)
	public void SetEnableButtonAction(bool _enable)
	{
		foreach (GameObject go in mButtonIndex.Keys)
		{
			BoxCollider bc = go.GetComponent<BoxCollider>();
			if (bc != null)
			{
				bc.enabled = _enable;
			}
		}
	}

	private void OnMenuButtonPushed(GameObject _go)
	{
		int index;
		// Called by name through the click message set in AddMenuButton; a click on an object not
		// in the map, or with no callback set, does nothing.
		if (mCallback != null && mButtonIndex.TryGetValue(_go, out index))
		{
			mCallback(index);
		}
	}
}
