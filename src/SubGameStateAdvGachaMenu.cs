/*
 * Runs the gacha-selection screen inside an ADV menu parent state and reports whether the player
 * picked a draw or left. Update moves an integer state through loading, scene building, an
 * optional tutorial, the main phase and an end phase. Assets load in a coroutine and are recorded
 * in mLoadResources, so OnDestroy can unload them. Picking a banner stores its index in the
 * parent's mGashaIndex and requests the end, and the end phase turns that index into mResult.
 * Layout is rebuilt when the screen orientation changes after loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SubGameStateAdvGachaMenu : AdvSubGameState
{
	/// <summary>
	/// Set in the end phase: GOTO_GASHA when a draw index is set and the parent's CheckHoldAdvMode
	/// passes, GOTO_ANOTHERMODE when no draw was chosen.
	/// </summary>
	public enum RESULT
	{
		NONE,
		GOTO_ANOTHERMODE,
		GOTO_GASHA
	}

	public delegate void OnDialogClosed();

	/// <summary>
	/// These values match the integer literals that Update and IsBusy compare state against: 513 is
	/// tutorial running, 4096 main, 16711680 end, 16777215 idle after finishing.
	/// </summary>
	private static class SUB_STATE
	{
		public const int LOAD_INIT = 0;

		public const int LOAD_COMPLETE = 256;

		public const int TUTORIAL_CHECK = 512;

		public const int TUTORIAL_WAIT = 513;

		public const int MAIN = 4096;

		public const int END = 16711680;

		public const int WAIT = 16777215;
	}

	private const int STATE_NETWORK_02 = 33554432;

	private const int STATE_NETWORK_02_01 = 33558528;

	private const int STATE_NETWORK_02_02 = 33562624;

	private const int STATE_WAIT = 268435456;

	public RESULT mResult;

	protected GameObject mAnchorTop;

	protected GameObject mAnchorCenter;

	protected GameObject mAnchorBottom;

	private ScrollWindow mScrollWindow;

	/// <summary>
	/// Caches the last enable flag sent to the scroll window, so SetEnableButtonAction calls it
	/// only when the parent's status crosses into or out of GACHA_MENU_MAIN.
	/// </summary>
	private bool nowButtonAction = true;

	private SimpleSprite mBGSimpleSprite;

	public SubGameStateAdvGachaMenu()
	{
	}

	/// <summary>
	/// Must run before Start, because Start hangs its three anchors under the mRoot created here.
	/// </summary>
	public void Init(GameStateAdvMenuParent _ps, GameObject _uiparentroot, int _depth)
	{
		mParentState = _ps;
		mBaseDepth = _depth;
		mRoot = Util.CreateGameObject(GetType().Name + "Root", _uiparentroot);
		if ((bool)PlaySessionManager.Instance)
		{
			PlaySessionManager.Instance.UpdatePlayTimePlace(PlaySessionManager.PlayPlace.ADV_GACHA);
		}
	}

	/// <summary>
	/// Button handlers use this to ignore taps during loading or once an end is requested. It
	/// returns false only in the main or tutorial states after loading has finished.
	/// </summary>
	public override bool IsBusy()
	{
		if (mLoadFinished && !mEndRequest && (state == 4096 || state == 513))
		{
			return false;
		}
		return true;
	}

	public override void Start()
	{
		Camera camera = GameObject.Find("Camera").GetComponent<Camera>();
		mAnchorTop = Util.CreateAnchorWithChild("AnchorTop", mRoot, UIAnchor.Side.Top, camera).gameObject;
		mAnchorCenter = Util.CreateAnchorWithChild("AnchorCenter", mRoot, UIAnchor.Side.Center, camera).gameObject;
		mAnchorBottom = Util.CreateAnchorWithChild("AnchorBottom", mRoot, UIAnchor.Side.Bottom, camera).gameObject;
		base.Start();
	}

	public override void Update()
	{
		base.Update();
		// The phases are separate ifs rather than else-ifs. A single frame can therefore finish
		// loading, check the tutorial and enter the main phase.
		if (state == 0)
		{
			IsLoadComplete = false;
			// The coroutine starts once, and state 256 then polls IsLoadComplete every frame until
			// it turns true.
			StartCoroutine(LoadInitResources());
			state = 256;
		}
		if (state == 256)
		{
			if (!IsLoadComplete)
			{
				return;
			}
			// The scene is built only after loading because InitialScene draws from the
			// ADVGASYAHUD atlas loaded in LoadInitResources.
			InitialScene();
			mLoadFinished = true;
			state = 512;
		}
		if (state == 512)
		{
			if (TutorialCheck())
			{
				TutorialStart(Def.TUTORIAL_INDEX.ADV_GASHA_1_0);
				state = 513;
			}
			else
			{
				state = 4096;
			}
		}
		// An end request while the tutorial runs goes straight to the end phase, skipping main.
		if (state == 513 && mEndRequest)
		{
			state = 16711680;
		}
		if (state == 4096)
		{
			SetEnableButtonAction();
			if (mEndRequest)
			{
				state = 16711680;
			}
		}
		if (state == 16711680)
		{
			// A nonzero mGashaIndex means a banner was chosen. If CheckHoldAdvMode fails, the
			// parent shows an end confirmation. The index and request are then cleared and the
			// screen returns to main so the player can pick again.
			if (mParentState.mGashaIndex != 0)
			{
				if (mParentState.CheckHoldAdvMode())
				{
					mResult = RESULT.GOTO_GASHA;
				}
				else
				{
					mParentState.CreateEndConfirm();
					mEndRequest = false;
					mParentState.mGashaIndex = 0;
					state = 4096;
					SetEnableButtonAction();
					return;
				}
			}
			else
			{
				mResult = RESULT.GOTO_ANOTHERMODE;
			}
			// mStateFinish tells the parent this screen is done. The WAIT value matches no branch,
			// so later Updates do nothing.
			mStateFinish = true;
			state = 16777215;
		}
	}

	/// <summary>
	/// True only when there are banners, the ADV gacha tutorial is not yet completed, and at least
	/// one listed draw has category "tutorial".
	/// </summary>
	private bool TutorialCheck()
	{
		if (mParentState.mGashaImageInfoDir == null || mParentState.mGashaImageInfoDir.Count == 0)
		{
			return false;
		}
		if (mGame.mTutorialManager.IsGashaAdvTutorialCompleted())
		{
			return false;
		}
		if (GetTutorialGashaOpen())
		{
			return true;
		}
		return false;
	}

	private void TutorialStart(Def.TUTORIAL_INDEX a_index)
	{
		mGame.mTutorialManager.TutorialStart(a_index, mGame.mAnchor.gameObject, OnTutorialMessageClosed, OnTutorialMessageFinished, false);
		// Reopens the tutorial message if the manager reports it as fake-closed.
		if (mGame.mTutorialManager.IsMessageFakeClosed())
		{
			mGame.mTutorialManager.MessageFakeOpen();
		}
		// Only step ADV_GASHA_1_1 points a finger at the first banner and adds it to the manager's
		// allowed buttons.
		switch (a_index)
		{
		case Def.TUTORIAL_INDEX.ADV_GASHA_1_1:
			mGame.mTutorialManager.SetTutorialFinger(mGame.mAnchor.gameObject, mScrollWindow.firstButtonGo, Def.DIR.NONE, 80);
			mGame.mTutorialManager.AddAllowedButton(mScrollWindow.firstButtonGo);
			break;
		}
	}

	public void OnTutorialMessageClosed(Def.TUTORIAL_INDEX index, TutorialMessageDialog.SELECT_ITEM selectItem)
	{
		mGame.mTutorialManager.DeleteTutorialFinger();
	}

	/// <summary>
	/// Completes the current step and starts whatever step TutorialComplete returns, chaining until
	/// it returns NONE.
	/// </summary>
	public void OnTutorialMessageFinished(Def.TUTORIAL_INDEX index, TutorialMessageDialog.SELECT_ITEM selectItem)
	{
		Def.TUTORIAL_INDEX nextIndex = mGame.mTutorialManager.TutorialComplete(index);
		mGame.mTutorialManager.DeleteTutorialFinger();
		if (nextIndex != Def.TUTORIAL_INDEX.NONE)
		{
			TutorialStart(nextIndex);
		}
	}

	private bool GetTutorialGashaOpen()
	{
		foreach (GameStateAdvMenuParent.GashaImageInfo imageInfo in mParentState.mGashaImageInfoDir.Values)
		{
			if (mGame.mAdvGashaInfoDict.ContainsKey(imageInfo.mIndex) && mGame.mAdvGashaInfoDict[imageInfo.mIndex].category == "tutorial")
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// For example, when the parent leaves GACHA_MENU_MAIN to open a dialog, the buttons are
	/// disabled once; when it returns, they are re-enabled once.
	/// </summary>
	private void SetEnableButtonAction()
	{
		if (mParentState.mState.GetStatus() == GameStateAdvMenuParent.STATE.GACHA_MENU_MAIN)
		{
			if (!nowButtonAction)
			{
				if (mScrollWindow != null)
				{
					mScrollWindow.SetEnableButtonAction(true);
				}
				nowButtonAction = true;
			}
		}
		else if (nowButtonAction)
		{
			if (mScrollWindow != null)
			{
				mScrollWindow.SetEnableButtonAction(false);
			}
			nowButtonAction = false;
		}
	}

	public void InitialScene()
	{
		UIFont font = GameMain.LoadFont();
		// If there are no banner images, no scroll window is made, and later layout calls skip it
		// through their null checks.
		CreateGashaMenuButton(mAnchorCenter.gameObject, mBaseDepth + 1);
		CreateBG(mAnchorCenter.gameObject, "gsy_back00", "ADVGASYAHUD");
		SetLayout(Util.ScreenOrientation);
		SetModeTitleText(Localization.Get("AdvMode_Gacha00"));
	}

	/// <summary>
	/// Clears the parent's effect objects, unloads every asset this screen loaded, then destroys
	/// its UI root.
	/// </summary>
	public override void OnDestroy()
	{
		mParentState.mOP_PSEffect.ClearObject();
		foreach (string key in mLoadResources.Keys)
		{
			ResourceManager.UnloadResource(mLoadResources[key], key);
		}
		if (mRoot != null)
		{
			GameMain.SafeDestroy(mRoot.gameObject);
			mRoot = null;
		}
		// Link banners are kept when the parent moves to GACHA_INIT or GACHA_MENU_INIT and cleared
		// for any other next state.
		if (mParentState.NextState != GameStateAdvMenuParent.STATE.GACHA_INIT && mParentState.NextState != GameStateAdvMenuParent.STATE.GACHA_MENU_INIT)
		{
			mParentState.ClearGashaLinkBanner();
			LinkBannerManager.Instance.ClearLinkBanner(mParentState.mGashaLBRequest);
			LinkBannerManager.Instance.ClearLinkBanner(mParentState.mGashaSWRequest);
		}
		Resources.UnloadUnusedAssets();
	}

	public override void OnScreenChanged(ScreenOrientation o)
	{
		if (isLoadFinished())
		{
			SetLayout(o);
		}
	}

	/// <summary>
	/// Portrait uses a fixed 770-unit window, and landscape a height derived from the screen. The
	/// clip offset and root shift are larger when mFirstButtonCP is set: 34.5 in portrait, 44.5 in
	/// landscape, 10 otherwise.
	/// </summary>
	private void SetLayout(ScreenOrientation o)
	{
		if (o == ScreenOrientation.Portrait || o == ScreenOrientation.PortraitUpsideDown)
		{
			if (mScrollWindow != null)
			{
				if (mScrollWindow.scrollbarEnable)
				{
					mScrollWindow.sbGo.transform.localPosition = new Vector3(264f, 0f, 0f);
					UIScrollBar scrollBar = mScrollWindow.sbGo.GetComponent<UIScrollBar>();
					scrollBar.foregroundWidget.height = 770;
					scrollBar.backgroundWidget.height = 770;
					scrollBar.value = 0f;
				}
				mScrollWindow.RootGo.transform.localPosition = new Vector3(0f, 0f, 0f);
				UIPanel clipPanel = mScrollWindow.ScrollWindowRoot.GetComponent<UIPanel>();
				clipPanel.baseClipRegion = new Vector4(0f, 0f, 640f, 770f);
				if (mScrollWindow.mFirstButtonCP)
				{
					clipPanel.clipOffset = new Vector2(0f, 34.5f);
					mScrollWindow.ScrollWindowRoot.transform.localPosition = new Vector3(0f, -34.5f, 0f);
				}
				else
				{
					clipPanel.clipOffset = new Vector2(0f, 10f);
					mScrollWindow.ScrollWindowRoot.transform.localPosition = new Vector3(0f, -10f, 0f);
				}
				if (mScrollWindow.ScrollWindowRoot != null)
				{
					UIScrollView scrollView = mScrollWindow.ScrollWindowRoot.GetComponent<UIScrollView>();
					if (scrollView != null && scrollView.verticalScrollBar != null)
					{
						scrollView.verticalScrollBar.foregroundWidget.height = 770;
						scrollView.verticalScrollBar.backgroundWidget.height = 770;
						// Writing 1 before 0 makes the final assignment always a change of value,
						// leaving the bar at 0 even if it already read 0.
						scrollView.verticalScrollBar.value = 1f;
						scrollView.verticalScrollBar.value = 0f;
					}
				}
			}
		}
		else if (o == ScreenOrientation.LandscapeLeft || o == ScreenOrientation.LandscapeRight)
		{
			// 55% of the logical height, clamped to 350–550. A height of 720 gives 396, and 1200
			// gives 660, which is clamped to 550.
			int windowHeight = (int)(Util.LogScreenSize().y * 0.55f);
			if (windowHeight > 550)
			{
				windowHeight = 550;
			}
			else if (windowHeight < 350)
			{
				windowHeight = 350;
			}
			if (mScrollWindow != null)
			{
				if (mScrollWindow.scrollbarEnable)
				{
					mScrollWindow.sbGo.transform.localPosition = new Vector3(264f, 0f, 0f);
					UIScrollBar scrollBar = mScrollWindow.sbGo.GetComponent<UIScrollBar>();
					scrollBar.foregroundWidget.height = windowHeight;
					scrollBar.backgroundWidget.height = windowHeight;
					scrollBar.value = 0f;
				}
				mScrollWindow.RootGo.transform.localPosition = new Vector3(0f, 0f, 0f);
				UIPanel clipPanel = mScrollWindow.ScrollWindowRoot.GetComponent<UIPanel>();
				clipPanel.baseClipRegion = new Vector4(0f, 0f, 640f, windowHeight);
				if (mScrollWindow.mFirstButtonCP)
				{
					clipPanel.clipOffset = new Vector2(0f, 44.5f);
					mScrollWindow.ScrollWindowRoot.transform.localPosition = new Vector3(0f, -44.5f, 0f);
				}
				else
				{
					clipPanel.clipOffset = new Vector2(0f, 10f);
					mScrollWindow.ScrollWindowRoot.transform.localPosition = new Vector3(0f, -10f, 0f);
				}
				if (mScrollWindow.ScrollWindowRoot != null)
				{
					UIScrollView scrollView = mScrollWindow.ScrollWindowRoot.GetComponent<UIScrollView>();
					if (scrollView != null && scrollView.verticalScrollBar != null)
					{
						scrollView.verticalScrollBar.foregroundWidget.height = windowHeight;
						scrollView.verticalScrollBar.backgroundWidget.height = windowHeight;
						scrollView.verticalScrollBar.value = 1f;
						scrollView.verticalScrollBar.value = 0f;
					}
				}
			}
		}
	}

	public void OnExitPushed()
	{
	}

	private void OnBackPushed()
	{
		OnCancelPushed(null);
	}

	/// <summary>
	/// Plays the negative sound and calls OnExitPushed only when the screen is not busy.
	/// </summary>
	public void OnCancelPushed(GameObject go)
	{
		if (!IsBusy())
		{
			mGame.PlaySe("SE_NEGATIVE");
			OnExitPushed();
		}
	}

	public void CreateGashaMenuButton(GameObject _parent, int _baseDepth)
	{
		if (mParentState.mGashaImageInfoDir == null || mParentState.mGashaImageInfoDir.Count <= 0)
		{
			return;
		}
		mScrollWindow = ScrollWindow.make(_parent, _baseDepth, new Vector3(0f, 0f, 0f), 640f, 770f, 30);
		mScrollWindow.CreateScrollBar(ResourceManager.LoadImage("HUD").Image, "scrollbar01", "scrollbar00");
		mScrollWindow.setCallBack(OnMenuButtonPushed);
		// In tutorial mode, only the first draw with category "tutorial" gets a button, with no
		// campaign id, image or schedule text.
		if (GetTutorialGashaOpen())
		{
			foreach (GameStateAdvMenuParent.GashaImageInfo imageInfo in mParentState.mGashaImageInfoDir.Values)
			{
				if (mGame.mAdvGashaInfoDict.ContainsKey(imageInfo.mIndex) && mGame.mAdvGashaInfoDict[imageInfo.mIndex].category == "tutorial")
				{
					mScrollWindow.AddMenuButton(imageInfo.mIndex, imageInfo.mBanner, 0, null, null);
					break;
				}
			}
			return;
		}
		List<int> sortKeys = new List<int>();
		foreach (GameStateAdvMenuParent.GashaImageInfo imageInfo in mParentState.mGashaImageInfoDir.Values)
		{
			// Indexes the dictionary directly, so every banner's mIndex must exist in
			// mAdvGashaInfoDict, or this throws.
			sortKeys.Add(mGame.mAdvGashaInfoDict[imageInfo.mIndex].manifest.sort);
		}
		sortKeys.Sort();
		// Gives descending order; keys [5, 20, 12] become [20, 12, 5].
		sortKeys.Reverse();
		JALTAROImage gashaHudImage = ResourceManager.LoadImage("ADVGASYAHUD").Image;
		JALTAROImage hudImage = ResourceManager.LoadImage("HUD").Image;
		List<int> addedIds = new List<int>();
		// Walks the sort keys from highest to lowest and takes one not-yet-added draw per key.
		// When several draws share a key, each pass adds the next unused one. A draw whose id is
		// missing from the image directory is passed over.
		for (int i = 0; i < sortKeys.Count; i++)
		{
			foreach (AdvGashaInfo gashaInfo in mGame.mAdvGashaInfoDict.Values)
			{
				if (gashaInfo.manifest.sort != sortKeys[i])
				{
					continue;
				}
				bool alreadyAdded = false;
				for (int j = 0; j < addedIds.Count; j++)
				{
					if (gashaInfo.id == addedIds[j])
					{
						alreadyAdded = true;
						break;
					}
				}
				if (alreadyAdded)
				{
					continue;
				}
				if (mParentState.mGashaImageInfoDir.ContainsKey(gashaInfo.id))
				{
					GameStateAdvMenuParent.GashaImageInfo gashaImageInfo = mParentState.mGashaImageInfoDir[gashaInfo.id];
					// Draws with sort 10 or lower use the ADVGASYAHUD atlas and no text. Higher
					// ones use HUD and a schedule line built from the start month and day and the
					// end month, day, hour and minute.
					if (gashaInfo.manifest.sort <= 10)
					{
						mScrollWindow.AddMenuButton(gashaImageInfo.mIndex, gashaImageInfo.mBanner, gashaInfo.manifest.cpid, gashaHudImage, null);
					}
					else
					{
						DateTime startDate = DateTimeUtil.UnixTimeStampToDateTime(gashaInfo.starttime, true);
						DateTime endDate = DateTimeUtil.UnixTimeStampToDateTime(gashaInfo.endtime, true);
						string mes = new StringBuilder().AppendFormat(Localization.Get("Banner_Schedule"), startDate.Month, startDate.Day, endDate.Month, endDate.Day, endDate.Hour, endDate.Minute).ToString();
						mScrollWindow.AddMenuButton(gashaImageInfo.mIndex, gashaImageInfo.mBanner, gashaInfo.manifest.cpid, hudImage, mes);
					}
					// Recording the id keeps a draw from being added twice when several draws
					// share one sort value.
					addedIds.Add(gashaInfo.id);
					break;
				}
			}
		}
	}

	/// <summary>
	/// During the tutorial, step ADV_GASHA_1_1 is marked complete before the selection ends the
	/// screen.
	/// </summary>
	private void OnMenuButtonPushed(int index)
	{
		if (IsBusy())
		{
			return;
		}
		if (state == 513)
		{
			mGame.mTutorialManager.TutorialComplete(Def.TUTORIAL_INDEX.ADV_GASHA_1_1);
		}
		mParentState.mGashaIndex = index;
		EndRequest();
		mGame.PlaySe("SE_POSITIVE");
	}

	public override void CreateBG(GameObject _parent, string _bgsprite, string _atlasName)
	{
		JALTAROImage atlas = ResourceManager.LoadImage(_atlasName).Image;
		UIFont font = GameMain.LoadFont();
		mBGParentGo = Util.CreateGameObject("BGParentGo", _parent);
		mBGParentGo.transform.localPosition = new Vector3(0f, -0f, 0f);
		// Scales the background up on wide screens. A 9:16 ratio gives 1.0, and the widest ratio,
		// 0.4617, gives 1.25. For example, 1080×2160 has ratio 0.5, giving (0.0625/0.1008)·0.25+1
		// ≈ 1.155.
		if (Util.IsWideScreen())
		{
			float shortToLongRatio = ((Screen.width > Screen.height) ? ((float)Screen.height / (float)Screen.width) : ((float)Screen.width / (float)Screen.height));
			float normalRatio = 9f / 16f;
			float widestRatio = 0.4617052f;
			float maxBoost = 1f / 4f;
			float bgScale = (normalRatio - shortToLongRatio) / (normalRatio - widestRatio) * maxBoost + 1f;
			mBGParentGo.transform.SetLocalScale(bgScale, bgScale, 1f);
		}
		PSEffect.Make(null, mBGParentGo, PSEffect.KIND.GACHABACK00, new Vector3(0f, 0f, -4f), Vector3.zero, Vector3.one);
		mBGSimpleSprite = Util.CreateSimpleSprite("bg", mBGParentGo, atlas, _bgsprite, UIWidget.Pivot.Center, Vector3.forward, new Vector3(1.34f, 1.34f, 1f));
	}

	/// <summary>
	/// Each asset is stored in mLoadResources under its name, which OnDestroy uses to unload it.
	/// The base class's loading coroutine then runs to completion.
	/// </summary>
	public override IEnumerator LoadInitResources()
	{
		mLoadResources["ADVGASYAHUD"] = ResourceManager.LoadImageAsync("ADVGASYAHUD");
		mLoadResources["ADV_GASYA_CAMPAIGN_ANIM"] = ResourceManager.LoadSsAnimationAsync("ADV_GASYA_CAMPAIGN_ANIM");
		mLoadResources["ADV_GASYA_CAMPAIGN_SHINE"] = ResourceManager.LoadSsAnimationAsync("ADV_GASYA_CAMPAIGN_SHINE");
		yield return StartCoroutine(base.LoadInitResources());
	}
}
