/*
 * Base for screens. Start fetches the GameMain singleton, builds mRoot under the shared UI anchor
 * and runs LoadGameState as a coroutine. Unload runs UnloadGameState the same way. Completion is
 * reported only through flags that callers poll with isLoadFinished and isUnloadFinished. The
 * dimming overlay is built lazily by GrayOut. Each fade runs in GrayFade, which tags itself with a
 * run number so that a newer fade or GrayOutForce stops the older one. A fade that ends at zero
 * alpha destroys the overlay.
 */
using System.Collections;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameState.cs
	@brief	画面(ゲームステート)の基底。GameStateManager が作り、
			Start で LoadGameState を、Unload で UnloadGameState をコルーチンで走らせる。
			派生クラスはそれぞれの終わりで LoadGameStateFinished / UnloadGameStateFinished を呼ぶ。
			画面の物は UI のアンカーの下の mRoot に置き、画面を暗くするグレースクリーンを持つ。
*/
//------------------------------------------------------------------------------
public class GameState : MonoBehaviour
{
	protected GameMain mGame;

	// この画面と次の画面の名前(GameStateManager.GAME_STATE の名前)
	public string mGameStateKey = string.Empty;
	public string mNextGameStateKey = string.Empty;

	// この画面の UI を置く所(UI のアンカーの下)
	public GameObject mRoot;

	/// <summary>
	/// These flags are set only by the *Finished helpers and never cleared, so each flag turns true
	/// once.
	/// </summary>
	private bool mLoadFinished = false;
	private bool mUnloadFinished = false;

	// 画面を暗くするグレースクリーン(GrayOut で作り、GrayIn で透明になったら消す)
	public int GrayScreenSortOrder = 90;
	private UIPanel mGrayScreenPanel = null;
	private UISprite mGrayScreen = null;
	/// <summary>
	/// The alpha is kept here as well as on the sprite, so a new fade starts from wherever the last
	/// one stopped, even if that fade was cut off.
	/// </summary>
	private float mGrayScreenAlpha = 0.0f;
	// 新しい GrayIn / GrayOut が始まると前のものは止まる
	private int mGrayRunNo = 0;

	public virtual void Start()
	{
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
		mRoot = Util.CreateGameObject(gameObject.name + "Root", mGame.mAnchor.gameObject);
		StartCoroutine(LoadGameState());
	}

	/// <summary>
	/// mRoot hangs under the anchor, not under this object, so destroying the state alone would
	/// leave its UI behind.
	/// </summary>
	protected virtual void OnDestroy()
	{
		if (mRoot != null)
		{
			Destroy(mRoot);
			mRoot = null;
		}
	}

	public virtual void Update()
	{
	}

	// 画面を抜ける時に GameStateManager が呼ぶ
	public virtual void Unload()
	{
		StartCoroutine(UnloadGameState());
	}

	/// <summary>
	/// The base finishes at once. An override must call LoadGameStateFinished itself, or
	/// isLoadFinished stays false.
	/// </summary>
	public virtual IEnumerator LoadGameState()
	{
		LoadGameStateFinished();
		yield break;
	}

	// どの画面も使う資源(HUD のアトラスとフォント)を読む
	public IEnumerator LoadCommonResources()
	{
		ResourceManager.LoadImage("HUD");
		// Yielding between the atlas and the font spreads the two loads over separate frames.
		yield return null;
		GameMain.LoadFont();
		yield return null;
	}

	public virtual IEnumerator UnloadGameState()
	{
		UnloadGameStateFinished();
		yield break;
	}

	protected void LoadGameStateFinished()
	{
		mLoadFinished = true;
	}

	protected void UnloadGameStateFinished()
	{
		mUnloadFinished = true;
	}

	public bool isLoadFinished()
	{
		return mLoadFinished;
	}

	public bool isUnloadFinished()
	{
		return mUnloadFinished;
	}

	//--------------------------------------------------------------
	/**
		@brief	グレースクリーンを濃くする(a_sec 秒で a_alpha まで)
	*/
	//--------------------------------------------------------------
	public IEnumerator GrayOut(float a_alpha = 0.5f, Color a_col = default(Color), float a_sec = 0.2f)
	{
		if (mGrayScreen == null)
		{
			mGrayScreenPanel = Util.CreateGameObject("GrayScreenPanel", mRoot).AddComponent<UIPanel>();
			mGrayScreenPanel.sortingOrder = GrayScreenSortOrder;
			mGrayScreen = Util.CreateSprite("GrayScreen", mGrayScreenPanel.gameObject, ResourceManager.LoadImage("FADE").Image);
			Util.SetSpriteInfo(mGrayScreen, "bg_white", 90, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
			mGrayScreen.type = UIBasicSprite.Type.Sliced;
			mGrayScreen.SetDimensions(1704, 1704);
			// A new overlay starts transparent, so the first fade rises from zero.
			mGrayScreenAlpha = 0.0f;
		}
		// Only the tint comes from a_col and the current alpha is kept. default(Color) is all
		// zeros, so a call without a colour tints black.
		mGrayScreen.color = new Color(a_col.r, a_col.g, a_col.b, mGrayScreenAlpha);
		yield return StartCoroutine(GrayFade(a_alpha, a_sec, false));
	}

	//--------------------------------------------------------------
	/**
		@brief	グレースクリーンを薄くする(a_sec 秒で a_alpha まで。0 なら消す)
	*/
	//--------------------------------------------------------------
	public IEnumerator GrayIn(float a_sec = 0.2f, float a_alpha = 0.0f)
	{
		if (mGrayScreen == null)
		{
			yield break;
		}
		// The overlay is destroyed only when the target is zero or below. For example,
		// GrayIn(0.3f) removes it at the end, while GrayIn(0.2f, 0.3f) leaves it at 0.3.
		yield return StartCoroutine(GrayFade(a_alpha, a_sec, a_alpha <= 0.0f));
	}

	// グレースクリーンをすぐにその濃さにする
	public void GrayOutForce(float a_alpha)
	{
		// Bumping the run number stops any running GrayFade at its next check. Without an overlay
		// only the counter changes and mGrayScreenAlpha is left as it was.
		mGrayRunNo++;
		if (mGrayScreen != null)
		{
			mGrayScreenAlpha = a_alpha;
			Color col = mGrayScreen.color;
			mGrayScreen.color = new Color(col.r, col.g, col.b, a_alpha);
		}
	}

	// グレースクリーンを a_parent の下へ移して並び順を a_sortOrder にする(別のカメラの物の後ろに置く時)。
	// a_create なら無い時に半分の濃さで作る。RestoreGrayScreenParent で元の所と並び順に戻す
	public void SetParentGrayScreen(Transform a_parent, int a_sortOrder, bool a_create)
	{
		if (mGrayScreen == null && a_create)
		{
			// StartCoroutine runs GrayOut up to its first yield at once. The panel is therefore
			// built, and with zero seconds already at 0.5 alpha, before the null check below.
			StartCoroutine(GrayOut(0.5f, Color.black, 0.0f));
		}
		if (mGrayScreenPanel == null)
		{
			return;
		}
		mGrayScreenPanel.transform.parent = a_parent;
		mGrayScreenPanel.sortingOrder = a_sortOrder;
	}

	public void RestoreGrayScreenParent()
	{
		if (mGrayScreenPanel == null)
		{
			return;
		}
		mGrayScreenPanel.transform.parent = mRoot.transform;
		mGrayScreenPanel.sortingOrder = GrayScreenSortOrder;
	}

	private IEnumerator GrayFade(float a_target, float a_sec, bool a_destroy)
	{
		int runNo = ++mGrayRunNo;
		float start = mGrayScreenAlpha;
		float t = 0.0f;
		while (t < 1.0f)
		{
			// Progress per frame is deltaTime / a_sec. For example, with a_sec 0.2 and 0.05 s
			// frames it advances 0.25 per frame and ends after four frames. Zero seconds jumps
			// straight to 1.
			t = (a_sec > 0.0f) ? Mathf.Min(1.0f, t + Time.deltaTime / a_sec) : 1.0f;
			// Sine easing is fast at first and slow at the end. Halfway (t = 0.5) a fade from 0 to
			// 0.5 is already at 0.5 × sin 45° ≈ 0.354.
			mGrayScreenAlpha = start + (a_target - start) * Mathf.Sin(t * 90.0f * Mathf.Deg2Rad);
			Color col = mGrayScreen.color;
			mGrayScreen.color = new Color(col.r, col.g, col.b, mGrayScreenAlpha);
			yield return null;
			// The check comes after the yield, so the first step is always applied. A superseded
			// fade leaves the overlay to the newer one.
			if (runNo != mGrayRunNo || mGrayScreen == null)
			{
				yield break;
			}
		}
		// This is reached only if the loop ran to its end without being superseded.
		if (a_destroy)
		{
			Destroy(mGrayScreenPanel.gameObject);
			mGrayScreenPanel = null;
			mGrayScreen = null;
		}
	}

	// カメラのシャッターの白いフラッシュ(すぐに白くして薄くする)
	public IEnumerator CameraFlash()
	{
		// GrayOut jumps to full white; GrayIn then fades to zero over 0.3 s and destroys the
		// overlay. Any existing overlay is retinted white first.
		yield return StartCoroutine(GrayOut(1.0f, Color.white, 0.0f));
		yield return StartCoroutine(GrayIn(0.3f));
	}

	// 画面の向きが変わった時に呼ばれる
	public virtual void OnScreenChanged(ScreenOrientation o)
	{
	}
}
