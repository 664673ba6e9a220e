/*
 * Base MonoBehaviour for sub-states of an adventure menu. Derived states fill mLoadResources and
 * run LoadInitResources as a coroutine to wait for them, then expose progress through
 * IsStateFinish and the load and end flags. CreateBG can build a tiled background. Most lifecycle
 * hooks are empty virtuals for subclasses to override.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdvSubGameState : MonoBehaviour
{
	protected const float BG_TILE_X = 30f;

	public int state { get; protected set; }

	public GameMain mGame;

	protected GameStateAdvMenuParent mParentState;

	public GameObject mRoot;

	protected GameObject mBGParentGo;

	protected int mBaseDepth;

	protected ScreenOrientation mScreenOrientation = ScreenOrientation.Portrait;

	/// <summary>
	/// Resources this state waits on, keyed by name; LoadInitResources reads only each value's
	/// LoadState.
	/// </summary>
	protected Dictionary<string, ResourceInstance> mLoadResources = new Dictionary<string, ResourceInstance>();

	protected bool mLoadFinished;

	protected bool mUnloadFinished;

	public bool mEndRequest;

	public bool mStateFinish;

	public bool IsLoadComplete { get; protected set; }

	protected Dictionary<int, bool> mNetworkConnectDone = new Dictionary<int, bool>();

	public virtual void Start()
	{
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
	}

	public virtual bool IsBusy()
	{
		return false;
	}

	public virtual bool IsStateFinish()
	{
		return mStateFinish;
	}

	/// <summary>
	/// Each frame it checks the entries until one is not DONE, then waits a frame and starts over.
	/// When all are DONE, or the dictionary is empty, it sets IsLoadComplete at once. A resource
	/// that never reaches DONE keeps the coroutine running.
	/// </summary>
	public virtual IEnumerator LoadInitResources()
	{
		if (mLoadResources.Count > 0)
		{
			while (true)
			{
				bool isComplete = true;
				foreach (ResourceInstance ri in mLoadResources.Values)
				{
					if (ri.LoadState != ResourceInstance.LOADSTATE.DONE)
					{
						isComplete = false;
						break;
					}
				}
				if (isComplete)
				{
					break;
				}
				yield return null;
			}
		}
		IsLoadComplete = true;
		yield break;
	}

	public virtual void EndRequest()
	{
		mEndRequest = true;
	}

	public virtual void Update()
	{
	}

	public virtual void OnDestroy()
	{
	}

	public virtual void OnScreenChanged(ScreenOrientation o)
	{
	}

	public bool isLoadFinished()
	{
		return mLoadFinished;
	}

	public bool isUnloadFinished()
	{
		return mUnloadFinished;
	}

	public virtual void CreateBG(GameObject _parent, string _bgsprite, string _atlasName)
	{
		JALTAROImage atlas = ResourceManager.LoadImage(_atlasName).Image;
		UIFont font = GameMain.LoadFont();
		this.mBGParentGo = Util.CreateGameObject("BGParentGo", _parent);
		this.mBGParentGo.transform.localPosition = new Vector3(0f, 0f, 0f);
		// Both effects are placed at z -4 and the tiles at z -2, all under the same parent object.
		PSEffect.Make(null, this.mBGParentGo, PSEffect.KIND.MENUBACK00, new Vector3(0f, 0f, -4f), Vector3.zero, Vector3.one);
		PSEffect.Make(null, this.mBGParentGo, PSEffect.KIND.MENUBACK01, new Vector3(0f, 0f, -4f), Vector3.zero, Vector3.one);
		// A 2100 width over the 30 tile width gives 70 tiles. The first sits at x -1050 and each
		// next one 29 units further, so the last is at -1050 + 69 × 29 = 951.
		float BG_X = 2100f;
		int Back_Tile_X_Num = (int)(BG_X / BG_TILE_X);
		float Back_Tile_Left_X = -BG_X / 2f;
		float Back_Tile_Add_X = 29f;
		float X = Back_Tile_Left_X;
		for (int i = 0; i < Back_Tile_X_Num; i++)
		{
			Util.CreateSimpleSprite("bgtile", this.mBGParentGo, atlas, _bgsprite, UIWidget.Pivot.Center, new Vector3(X, 0f, -2f), Vector3.one);
			X += Back_Tile_Add_X;
		}
	}

	public virtual void SetModeTitleText(string _str)
	{
		// Only the title label is null-checked; mParentState itself must already be assigned.
		if (this.mParentState.mModeTitle != null)
		{
			this.mParentState.mModeTitle.text = _str;
		}
	}

	public virtual void TweenReady()
	{
	}

	public virtual void TweenEnd()
	{
	}
}
