/*
 * Plays a partner character's skill cut-in as a small state machine driven by Update. INIT starts
 * the StartSkillEffect coroutine, which loads the skill's animations and sound, plays them with
 * per-asset delays, slides blind strips in and runs one CoSkillMotion coroutine per partner model.
 * When every model reports finished, the blinds slide out, music volume is restored and the state
 * moves to END, where Update fires the finish callback. Init must be called before the first
 * Update, because the coroutines read the partner, rank, parent and mode it stores. Per-mode
 * behaviour comes from the EffectSettings table indexed by MODE.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillEffectPlayer : MonoBehaviour
{
	public delegate void OnFinished();

	/// <summary>
	/// INIT starts playback, PLAY waits while the coroutines run, END fires the callback, and WAIT
	/// idles because no case in Update handles it.
	/// </summary>
	public enum STATE
	{
		INIT,
		PLAY,
		END,
		WAIT
	}

	public enum MODE
	{
		PUZZLE,
		COLLECTION,
		APPEAL,
		REWARD
	}

	/// <summary>
	/// Per-mode switches: whether to unload the skill assets on destroy, whether to play the start
	/// sounds, the partner's base screen positions for portrait, landscape and foreground, and
	/// whether the enter jump, exit landing and skill text are used.
	/// </summary>
	private struct EFFECT_SETTING
	{
		public bool releaseAnime;
		public bool playStartSe;
		public Vector3 backBasePosP;
		public Vector3 backBasePosL;
		public Vector3 foreBasePos;
		public bool enableEnterJump;
		public bool enableExitLanding;
		public bool enableText;
		
		public EFFECT_SETTING(bool _releaseAnime, bool _playStartSe, Vector3 _backBasePosP, Vector3 _backBasePosL, Vector3 _foreBasePos, bool _enableEnterJump, bool _enableExitLanding, bool _enableText)
		{
			releaseAnime = _releaseAnime;
			playStartSe = _playStartSe;
			backBasePosP = _backBasePosP;
			backBasePosL = _backBasePosL;
			foreBasePos = _foreBasePos;
			enableEnterJump = _enableEnterJump;
			enableExitLanding = _enableExitLanding;
			enableText = _enableText;
		}
	}

	private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.INIT);
	private GameMain mGame;
	private MODE mMode;
	private Partner mPartner;
	private int mRank;
	private GameObject mParentObject;
	/// <summary>
	/// True while a model is in its skill pose. GetPartnerScreenBasePos then returns foreBasePos
	/// instead of an orientation-based position.
	/// </summary>
	private bool mPartnerForeground;
	/// <summary>
	/// One flag per partner model, set by that model's CoSkillMotion when it is done.
	/// StartSkillEffect waits until all of them are true.
	/// </summary>
	private bool[] mSkillMotionFinished;
	/// <summary>
	/// Records that the callback already ran from the END state, so OnDestroy does not invoke it a
	/// second time.
	/// </summary>
	private bool mCallbackCalled;

	/// <summary>
	/// Entries follow MODE order (PUZZLE, COLLECTION, APPEAL, REWARD) and are read with (int)mMode,
	/// so a new MODE value needs a matching entry here. Only the PUZZLE entry keeps assets loaded
	/// and plays the start sounds. APPEAL and REWARD skip the enter jump, exit landing and text.
	/// </summary>
	private EFFECT_SETTING[] EffectSettings = new EFFECT_SETTING[]
	{
		new EFFECT_SETTING(false, true, new Vector3(0, 118, Def.PUZZLE_BG_Z + 1), new Vector3(-360, -260, Def.PUZZLE_BG_Z + 1), new Vector3(0, 0, -20), true, true, true),
		new EFFECT_SETTING(true, false, new Vector3(0, 0, -100), new Vector3(-300, -260, -100), new Vector3(0, 0, -20), true, true, true),
		new EFFECT_SETTING(true, false, Vector3.zero, Vector3.zero, new Vector3(0, 0, -20), false, false, false),
		new EFFECT_SETTING(true, false, Vector3.zero, Vector3.zero, new Vector3(0, 0, -20), false, false, false),
	};
	
	private void Start()
	{
		mGame = SingletonMonoBehaviour<GameMain>.Instance;
	}

	private void Update()
	{
		// INIT hands control to StartSkillEffect, whose first step resets the state to PLAY. PLAY
		// does nothing here because the coroutines drive progress.
		switch(mState.GetStatus())
		{
		case STATE.INIT:
			{
				StartCoroutine(StartSkillEffect());
			}
			break;
		case STATE.PLAY:
			{
			}
			break;
		// END is reached only when StartSkillEffect finishes. The callback fires, the flag is set
		// for OnDestroy, and the state parks in WAIT.
		case STATE.END:
			{
				OnFinishCallback.Invoke();
				mCallbackCalled = true;
				mState.Reset(STATE.WAIT);
			}
			break;
		}

		// Repositions the partner every frame, so orientation changes and the foreground flag take
		// effect without further calls.
		if(mPartner != null)
		{
			mPartner.SetPartnerScreenPos(GetPartnerScreenBasePos(Util.ScreenOrientation));
		}
		mState.Update();
	}
	
	private void OnDestroy()
	{
		// Assets are unloaded only for modes whose setting asks for it. If the object is destroyed
		// before END, the callback still runs here, once.
		if(EffectSettings[(int)mMode].releaseAnime)
		{
			UnloadSkillAnimation();
		}

		if(!mCallbackCalled)
		{
			OnFinishCallback.Invoke();
		}
	}

	/// <summary>
	/// For modes without an enter jump, the partner screen is hidden at once. CoSkillMotion later
	/// places it high and shows it again.
	/// </summary>
	public void Init(Partner partner, int rank, GameObject parent, MODE mode, OnFinished callback)
	{
		mPartner = partner;
		mRank = rank;
		mParentObject = parent;
		mMode = mode;
		OnFinishCallback = callback;
		mCallbackCalled = false;

		if(!EffectSettings[(int)mMode].enableEnterJump)
		{
			mPartner.SetPartnerScreenEnable(false);
		}
	}

	/// <summary>
	/// Foreground takes priority over orientation. Portrait uses backBasePosP, shifted by
	/// PUZZLE_PAIRPARTNER_OFS in PUZZLE mode when the partner has more than one model. Landscape
	/// uses backBasePosL, and any other orientation value leaves the zero vector.
	/// </summary>
	private Vector3 GetPartnerScreenBasePos(ScreenOrientation o)
	{
		if(mPartnerForeground)
		{
			return EffectSettings[(int)mMode].foreBasePos;
		}

		var ret = Vector3.zero;
		if(o == ScreenOrientation.Portrait || o == ScreenOrientation.PortraitUpsideDown)
		{
			ret = EffectSettings[(int)mMode].backBasePosP;

			if(mMode == MODE.PUZZLE && mPartner.mData.ModelCount > 1)
			{
				ret += Partner.PUZZLE_PAIRPARTNER_OFS;
			}
		}
		else if(o == ScreenOrientation.LandscapeLeft || o == ScreenOrientation.LandscapeRight)
		{
			ret = EffectSettings[(int)mMode].backBasePosL;
		}
		return ret;
	}

	/// <summary>
	/// Starts an async load for each non-empty animation name and for the sound name. With
	/// waitForFinished it polls once per frame until every started load reports DONE. If nothing
	/// was started, the list is empty and it ends at once.
	/// </summary>
	private IEnumerator CoLoadSkillAnimation(bool waitForFinished)
	{
		var resList = new List<ResourceInstance>();
		var effectData = mPartner.mData.GetSkillEffectData(mRank);
		if(!string.IsNullOrEmpty(effectData.efcText))
		{
			resList.Add(ResourceManager.LoadSsAnimationAsync(effectData.efcText));
		}
		if(!string.IsNullOrEmpty(effectData.efcA))
		{
			resList.Add(ResourceManager.LoadSsAnimationAsync(effectData.efcA));
		}
		if(!string.IsNullOrEmpty(effectData.efcB))
		{
			resList.Add(ResourceManager.LoadSsAnimationAsync(effectData.efcB));
		}
		if(!string.IsNullOrEmpty(effectData.efcC))
		{
			resList.Add(ResourceManager.LoadSsAnimationAsync(effectData.efcC));
		}
		if(!string.IsNullOrEmpty(effectData.efcD))
		{
			resList.Add(ResourceManager.LoadSsAnimationAsync(effectData.efcD));
		}
		if(!string.IsNullOrEmpty(effectData.efcBack))
		{
			resList.Add(ResourceManager.LoadSsAnimationAsync(effectData.efcBack));
		}
		if(!string.IsNullOrEmpty(effectData.soundName))
		{
			resList.Add(ResourceManager.LoadSoundAsync(effectData.soundName));
		}

		if(waitForFinished)
		{
			while(true)
			{
				var wait = false;
				foreach(var res in resList)
				{
					if(res.LoadState != ResourceInstance.LOADSTATE.DONE)
					{
						wait = true;
						break;
					}
				}
				if(!wait)
				{
					break;
				}
				yield return 0;
			}
		}
	}

	/// <summary>
	/// Unloads exactly the names CoLoadSkillAnimation loads for the current mRank, so the two
	/// methods must change together.
	/// </summary>
	private void UnloadSkillAnimation()
	{
		var effectData = mPartner.mData.GetSkillEffectData(mRank);
		if(!string.IsNullOrEmpty(effectData.efcText))
		{
			ResourceManager.UnloadSsAnimation(effectData.efcText);
		}
		if(!string.IsNullOrEmpty(effectData.efcA))
		{
			ResourceManager.UnloadSsAnimation(effectData.efcA);
		}
		if(!string.IsNullOrEmpty(effectData.efcB))
		{
			ResourceManager.UnloadSsAnimation(effectData.efcB);
		}
		if(!string.IsNullOrEmpty(effectData.efcC))
		{
			ResourceManager.UnloadSsAnimation(effectData.efcC);
		}
		if(!string.IsNullOrEmpty(effectData.efcD))
		{
			ResourceManager.UnloadSsAnimation(effectData.efcD);
		}
		if(!string.IsNullOrEmpty(effectData.efcBack))
		{
			ResourceManager.UnloadSsAnimation(effectData.efcBack);
		}
		if(!string.IsNullOrEmpty(effectData.soundName))
		{
			ResourceManager.UnloadSound(effectData.soundName);
		}
	}
	
	/// <summary>
	/// Instantiates the demo camera prefab under the main camera's parent, at zero local position
	/// and unit scale.
	/// </summary>
	public static GameObject CreateDemoCamera(bool makeUIPanel = false)
	{
		var originalCamera = GameMain.GetOriginalPrefabGOs(Res.PREFAB.DEMO_CAMERA);
		var obj = (GameObject)GameObject.Instantiate(originalCamera);
		obj.transform.parent = SingletonMonoBehaviour<GameMain>.Instance.mCamera.transform.parent;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale    = Vector3.one;

		// ブリンドの描画にカメラのレイヤー関係が必要なので、必要なときだけパネルをアタッチする
		if(makeUIPanel)
		{
			var camera = obj.AddComponent<UIPanel>();
			camera.depth = 10;
			camera.sortingOrder = 10;
		}

		return obj;
	}

	private IEnumerator StartSkillEffect()
	{
		mState.Reset(STATE.PLAY);

		// Copied before the first yield. The data lookups and model motions below use this copy.
		var rank = mRank;
		// Waits until every asset is loaded, so the one-shot animations below can start
		// immediately.
		yield return StartCoroutine(CoLoadSkillAnimation(true));
		
		if(EffectSettings[(int)mMode].playStartSe)
		{
			mGame.PlaySe("VOICE_011", 2);	// 相棒キャラの特技発動時音声
			mGame.PlaySe("SE_SKILL_START", 0);
		}
		var skillFuncData = mPartner.mData.GetSkillFuncData(rank);
		var effectData = mPartner.mData.GetSkillEffectData(rank);
		// Runs alongside the rest of this coroutine. Blinds only appear when the HUD root is
		// taller than 1136.
		StartCoroutine(CoMakeBrind());

		// When the partner jumps in first, one second is added to the sound and effect delays so
		// they start after the jump. The text gets no delay.
		var addDelay = 0.0f;
		if(EffectSettings[(int)mMode].enableEnterJump)
		{
			addDelay = 1;
		}
		if(effectData != null)
		{
			if(!string.IsNullOrEmpty(effectData.soundName))
			{
				var delay = addDelay;
				mGame.PlaySe(effectData.soundName, 3, 1, delay);
				// Music drops to a quarter volume while the skill sound plays. It is restored to
				// 1.0 after all motions end.
				mGame.SetMusicVolume(0.25f, 0);
			}
			if(EffectSettings[(int)mMode].enableText && !string.IsNullOrEmpty(effectData.efcText))
			{
				var delay = 0.0f;
				Util.CreateOneShotAnime("SkillText", effectData.efcText, mParentObject, new Vector3(0, -150, Def.HUD_Z - 40), Vector3.one, 0, delay);
			}
			if(!string.IsNullOrEmpty(effectData.efcBack))
			{
				var delay = addDelay;
				Util.CreateOneShotAnime("SkillBack", effectData.efcBack, mParentObject, new Vector3(0, 0, Def.HUD_Z - 1), Vector3.one, 0, delay);
			}
			if(!string.IsNullOrEmpty(effectData.efcA))
			{
				// The stored delay is divided by 30. For example, efcDelayA of 15 gives 0.5 s, or
				// 1.5 s with the enter jump.
				var delay = effectData.efcDelayA/30.0f + addDelay;
				Util.CreateOneShotAnime("SkillEffect", effectData.efcA, mParentObject, new Vector3(0, -284, Def.HUD_Z - 50), new Vector3(0.6f, 0.6f, 1.0f), 0, delay);
			}
			if(!string.IsNullOrEmpty(effectData.efcB))
			{
				var delay = effectData.efcDelayB/30.0f + addDelay;
				Util.CreateOneShotAnime("SkillEffect", effectData.efcB, mParentObject, new Vector3(0, -284, Def.HUD_Z - 50), new Vector3(0.6f, 0.6f, 1.0f), 0, delay);
			}
			if(!string.IsNullOrEmpty(effectData.efcC))
			{
				var delay = effectData.efcDelayC/30.0f + addDelay;
				Util.CreateOneShotAnime("SkillEffect", effectData.efcC, mParentObject, new Vector3(0, -284, Def.HUD_Z - 50), new Vector3(0.6f, 0.6f, 1.0f), 0, delay);
			}
			if(!string.IsNullOrEmpty(effectData.efcD))
			{
				var delay = effectData.efcDelayD/30.0f + addDelay;
				Util.CreateOneShotAnime("SkillEffect", effectData.efcD, mParentObject, new Vector3(0, -284, Def.HUD_Z - 50), new Vector3(0.6f, 0.6f, 1.0f), 0, delay);
			}
		}

		// Allocated before the motions start, because each CoSkillMotion writes its own slot in
		// its first step.
		mSkillMotionFinished = new bool[mPartner.mData.ModelCount];
		for(var idx = 0; idx < mPartner.mData.ModelCount; idx++)
		{
			StartCoroutine(CoSkillMotion(rank, idx));
		}
		while(true)
		{
			bool wait = false;
			for(var idx = 0; idx < mPartner.mData.ModelCount; idx++)
			{
				if(!mSkillMotionFinished[idx])
				{
					wait = true;
					break;
				}
			}
			if(!wait)
			{
				break;
			}
			yield return 0;
		}
		// The erase is started but not awaited, so END can be reached while the blinds are still
		// sliding out.
		StartCoroutine(CoEraseBrind());
		mGame.SetMusicVolume(1.0f, 0);

		mState.Reset(STATE.END);

	}

	/// <summary>
	/// The four blind strips. CoMakeBrind sets them only when the HUD has extra height, and
	/// CoEraseBrind destroys and clears them.
	/// </summary>
	FixedSprite mBrindTop;
	FixedSprite mBrindDown;
	FixedSprite mBrindLeft;
	FixedSprite mBrindRight;

	/// <summary>
	/// Slides four strips in from beyond the edges over 0.25 s, since angle grows 360 degrees per
	/// second and stops at 90. With manualHeight 1336, gap is 200: the strips are 1136 by 200,
	/// start centred at 768 and ease along sin(angle) to 668, so each ends spanning 568 to 768.
	/// </summary>
	private IEnumerator CoMakeBrind()
	{
		float gap = mGame.mRoot.manualHeight - 1136.0f;	// HUDの基準サイズからのはみ出し
		if(gap > 0)
		{
			JALTAROImage atlas = ResourceManager.LoadImage("HUD").Image;

			var startPos = 568.0f + gap;
			var endPos = 568 + gap / 2;
			var distance = endPos - startPos;
			Vector2 scale = new Vector2(1136, gap);

			// 上
			Vector3 pos = new Vector3(0f, startPos, -101f);
			mBrindTop = Util.CreateGameObject("BrindUp", mParentObject).AddComponent<FixedSprite>();
			mBrindTop.Init("HUD_FIXED_SPRITE", "skill_blind", pos, atlas);
			mBrindTop.ChangeSpriteSize(scale, Vector2.one);
			
			// 下
			pos = new Vector3(0f, -startPos, -101f);
			mBrindDown = Util.CreateGameObject("BrindDown", mParentObject).AddComponent<FixedSprite>();
			mBrindDown.Init("HUD_FIXED_SPRITE", "skill_blind", pos, atlas);
			mBrindDown.ChangeSpriteSize(scale, Vector2.one);
			
			// 右
			scale = new Vector3(gap, 1136);
			pos = new Vector3(startPos, 0f, -101f);
			// Side strips reuse the same offsets along x, with the scale swapped above to gap by
			// 1136.
			mBrindRight = Util.CreateGameObject("BrindRight", mParentObject).AddComponent<FixedSprite>();
			mBrindRight.Init("HUD_FIXED_SPRITE", "skill_blind", pos, atlas);
			mBrindRight.ChangeSpriteSize(scale, Vector2.one);
			
			// 左
			pos = new Vector3(-startPos, 0f, -101f);
			mBrindLeft = Util.CreateGameObject("BrindLeft", mParentObject).AddComponent<FixedSprite>();
			mBrindLeft.Init("HUD_FIXED_SPRITE", "skill_blind", pos, atlas);
			mBrindLeft.ChangeSpriteSize(scale, Vector2.one);

			var angle = 0.0f;
			while(angle < 90.0f)
			{
				angle += Time.deltaTime*360;
				if(angle > 90.0f)
				{
					angle = 90.0f;
				}
				float ratio = Mathf.Sin(angle * Mathf.Deg2Rad);

				mBrindTop.transform.localPosition = new Vector3(0, startPos + distance * ratio, -101f);
				mBrindDown.transform.localPosition = new Vector3(0, -startPos - distance * ratio, -101f);
				mBrindRight.transform.localPosition = new Vector3(startPos + distance * ratio, 0, -101f);
				mBrindLeft.transform.localPosition = new Vector3(-startPos - distance * ratio ,0, -101f);

				yield return 0;
			}

		}

	}

	/// <summary>
	/// Reverses CoMakeBrind: with gap 200 the strips ease from 668 back out to 768 over 0.25 s,
	/// then are destroyed and the fields cleared. It recomputes gap instead of checking the fields,
	/// so it depends on manualHeight matching the value used when the strips were made.
	/// </summary>
	private IEnumerator CoEraseBrind()
	{
		float gap = mGame.mRoot.manualHeight - 1136.0f;	// HUDの基準サイズからのはみ出し
		if(gap > 0)
		{
			var endPos = 568.0f + gap;
			var startPos = 568 + gap / 2;
			var distance = endPos - startPos;

			var angle = 0.0f;
			while(angle < 90.0f)
			{
				angle += Time.deltaTime*360;
				if(angle > 90.0f)
				{
					angle = 90.0f;
				}
				float ratio = Mathf.Sin(angle * Mathf.Deg2Rad);
				
				mBrindTop.transform.localPosition = new Vector3(0, startPos + distance * ratio, -101f);
				mBrindDown.transform.localPosition = new Vector3(0, -startPos - distance * ratio, -101f);
				mBrindRight.transform.localPosition = new Vector3(startPos + distance * ratio, 0, -101f);
				mBrindLeft.transform.localPosition = new Vector3(-startPos - distance * ratio ,0, -101f);
				
				yield return 0;
			}
			Destroy(mBrindTop.gameObject);
			Destroy(mBrindDown.gameObject);
			Destroy(mBrindRight.gameObject);
			Destroy(mBrindLeft.gameObject);
			mBrindTop = null;
			mBrindDown = null;
			mBrindRight = null;
			mBrindLeft = null;
		}
	}

	/// <summary>
	/// Runs one model's full sequence: enter, foreground skill pose with descent, hold, rise,
	/// return to the original parent, then land or hide. Fade types for the four phases are read
	/// with phase index 0 to 3. Type 1 fades in place, type 2 moves half the distance while fading,
	/// and any other value is a plain jump.
	/// </summary>
	private IEnumerator CoSkillMotion(int rank, int characterIndex)
	{
		mSkillMotionFinished[characterIndex] = false;

		// The original parent is saved here so the screen can be returned to it after the skill
		// pose.
		var partnerScreen = mPartner.GetPartnerScreen(characterIndex);
		var parentBuf = partnerScreen.transform.parent.gameObject;
		var posLow = new Vector3(0, -284, 0);
		var posHigh = new Vector3(0, 700, 0);
		var posHighHigh = new Vector3(0, 956, 0);

		CompanionData data = mPartner.mData;
		if(EffectSettings[(int)mMode].enableEnterJump)
		{
			mPartner.Jump(characterIndex);
			var fadeType = data.GetSkillFadeType(0, rank, characterIndex);
			if(fadeType == 1)
			{
				yield return StartCoroutine(CoFadeOutPartnerScreen(Vector3.zero, 0.4f/1.5f, characterIndex));
			}
			else if(fadeType == 2)
			{
				yield return StartCoroutine(CoJumpUpFadeOutPartnerScreen(Vector3.zero, posHigh/2, 0.4f/1.5f, characterIndex));
			}
			else
			{
				yield return StartCoroutine(CoJumpUpPartnerScreen(Vector3.zero, posHigh, 0.4f/1.5f, characterIndex));
			}
			// After the 0.4/1.5 s animation time, waits for the rest of one second before the
			// skill pose begins.
			yield return new WaitForSeconds(1.0f - 0.4f/1.5f);
		}
		else
		{
			// Without an enter jump, the hidden screen is placed at posHigh and shown after
			// 0.25/1.5 s, so it can drop in from above.
			mPartner.SetPartnerScreenOffset(posHigh, characterIndex);
			yield return new WaitForSeconds(0.25f/1.5f);
			mPartner.SetPartnerScreenEnable(true, characterIndex);
		}

		mPartnerForeground = true;
		mPartner.EnableUIShadow(false);
		mPartner.Skill(rank, characterIndex);

		// Scale is saved here and restored after the pose. While in the foreground, the screen is
		// moved under the effect parent at 1.2 scale and on its layer, so it draws with the
		// effect.
		var scaleBuf = mPartner.GetPartnerScreenScale(characterIndex);
		mPartner.SetPartnerScreenParent(mParentObject, characterIndex);
		mPartner.SetPartnerScreenScale(1.2f, characterIndex);
		mPartner.SetPartnerScreenLayer(mParentObject.gameObject.layer, characterIndex);

		{
			var fadeType = data.GetSkillFadeType(1, rank, characterIndex);
			if(fadeType == 1)
			{
				yield return StartCoroutine(CoFadeInPartnerScreen(posLow, data.GetSkillJumpDownTime(rank, characterIndex), characterIndex));
			}
			else if(fadeType == 2)
			{
				yield return StartCoroutine(CoJumpDownFadeInPartnerScreen(posHighHigh/2, posLow, data.GetSkillJumpDownTime(rank, characterIndex), characterIndex));
			}
			else
			{
				yield return StartCoroutine(CoJumpDownPartnerScreen(posHighHigh, posLow, data.GetSkillJumpDownTime(rank, characterIndex), characterIndex));
			}
		}

		yield return new WaitForSeconds(data.GetSkillActionTime(rank, characterIndex));

		{
			var fadeType = data.GetSkillFadeType(2, rank, characterIndex);
			if(fadeType == 1)
			{
				yield return StartCoroutine(CoFadeOutPartnerScreen(posLow, data.GetSkillJumpUpTime(rank, characterIndex), characterIndex));
			}
			else if(fadeType == 2)
			{
				yield return StartCoroutine(CoJumpUpFadeOutPartnerScreen(posLow, posHighHigh/2, data.GetSkillJumpUpTime(rank, characterIndex), characterIndex));
			}
			else
			{
				yield return StartCoroutine(CoJumpUpPartnerScreen(posLow, posHighHigh, data.GetSkillJumpUpTime(rank, characterIndex), characterIndex));
			}
		}
		// Waits for the skill motion itself to end, even if the rise finished earlier.
		while(!mPartner.IsMotionFinished(characterIndex))
		{
			yield return 0;
		}

		mPartnerForeground = false;
		mPartner.EnableUIShadow(true);

		mPartner.SetPartnerScreenParent(parentBuf, characterIndex);
		mPartner.SetPartnerScreenLayer(parentBuf.layer, characterIndex);
		mPartner.SetPartnerScreenScale(scaleBuf, characterIndex);

		// Modes without an exit landing hide the screen again, matching the way Init hid it.
		if(EffectSettings[(int)mMode].enableExitLanding)
		{
			mPartner.Landing(characterIndex);
			var fadeType = data.GetSkillFadeType(3, rank, characterIndex);
			if(fadeType == 1)
			{
				yield return StartCoroutine(CoFadeInPartnerScreen(Vector3.zero, 0.40f/1.5f, characterIndex));
			}
			else if(fadeType == 2)
			{
				yield return StartCoroutine(CoJumpDownFadeInPartnerScreen(posHigh/2, Vector3.zero, 0.40f/1.5f, characterIndex));
			}
			else
			{
				yield return StartCoroutine(CoJumpDownPartnerScreen(posHigh, Vector3.zero, 0.40f/1.5f, characterIndex));
			}
		}
		else
		{
			mPartner.SetPartnerScreenEnable(false, characterIndex);
		}

		// Set last, so StartSkillEffect proceeds only after the landing or hide has completed.
		mSkillMotionFinished[characterIndex] = true;
	}

	/// <summary>
	/// Eases from fromPos to toPos in time seconds. The ratio is 1 - cos(angle), so motion starts
	/// slow and speeds up like a fall. Colour is set to opaque white first, so a screen left faded
	/// out by an earlier phase reappears.
	/// </summary>
	private IEnumerator CoJumpDownPartnerScreen(Vector3 fromPos, Vector3 toPos, float time, int characterIndex)
	{
		mPartner.SetPartnerScreenColor(Color.white, characterIndex);
		var distance = toPos - fromPos;
		var angle = 0.0f;
		while(angle < 90.0f)
		{
			angle += Time.deltaTime * 90.0f/time;
			if(angle > 90.0f)
			{
				angle = 90.0f;
			}
			float ratio = 1.0f - Mathf.Sin((angle + 90) * Mathf.Deg2Rad);
			mPartner.SetPartnerScreenOffset(fromPos + distance * ratio, characterIndex);
			yield return 0;
		}
	}

	/// <summary>
	/// Waits 0.25/1.5 s, then eases with sin(angle): a fast start and slow finish. With time
	/// 0.4/1.5, the move itself lasts about 0.27 s.
	/// </summary>
	private IEnumerator CoJumpUpPartnerScreen(Vector3 fromPos, Vector3 toPos, float time, int characterIndex)
	{
		yield return new WaitForSeconds(0.25f/1.5f);

		var distance = toPos - fromPos;
		var angle = 0.0f;
		while(angle < 90.0f)
		{
			angle += Time.deltaTime * 90.0f/time;
			if(angle > 90.0f)
			{
				angle = 90.0f;
			}
			float ratio = Mathf.Sin(angle * Mathf.Deg2Rad);
			mPartner.SetPartnerScreenOffset(fromPos + distance * ratio, characterIndex);
			yield return 0;
		}
	}

	/// <summary>
	/// Places the screen at pos with no initial wait. Alpha then follows cos(angle) from 1 to 0
	/// over time seconds.
	/// </summary>
	private IEnumerator CoFadeOutPartnerScreen(Vector3 pos, float time, int characterIndex)
	{
		mPartner.SetPartnerScreenOffset(pos, characterIndex);
		var angle = 0.0f;
		while(angle < 90.0f)
		{
			angle += Time.deltaTime * 90.0f/time;
			if(angle > 90.0f)
			{
				angle = 90.0f;
			}
			float alpha = Mathf.Cos(angle * Mathf.Deg2Rad);
			mPartner.SetPartnerScreenColor(new Color(1, 1, 1, alpha), characterIndex);
			yield return 0;
		}
	}

	/// <summary>
	/// Mirrors the fade-out after a 0.25/1.5 s wait. Alpha follows sin(angle) from 0 to 1.
	/// </summary>
	private IEnumerator CoFadeInPartnerScreen(Vector3 pos, float time, int characterIndex)
	{
		yield return new WaitForSeconds(0.25f/1.5f);

		mPartner.SetPartnerScreenOffset(pos, characterIndex);
		var angle = 0.0f;
		while(angle < 90.0f)
		{
			angle += Time.deltaTime * 90.0f/time;
			if(angle > 90.0f)
			{
				angle = 90.0f;
			}
			float alpha = Mathf.Sin(angle * Mathf.Deg2Rad);
			mPartner.SetPartnerScreenColor(new Color(1, 1, 1, alpha), characterIndex);
			yield return 0;
		}
	}

	/// <summary>
	/// Combines the rising ease with a fade-out driven by the same angle, so both end together.
	/// </summary>
	private IEnumerator CoJumpUpFadeOutPartnerScreen(Vector3 fromPos, Vector3 toPos, float time, int characterIndex)
	{
		var distance = toPos - fromPos;
		var angle = 0.0f;
		while(angle < 90.0f)
		{
			angle += Time.deltaTime * 90.0f/time;
			if(angle > 90.0f)
			{
				angle = 90.0f;
			}
			float alpha = Mathf.Cos(angle * Mathf.Deg2Rad);
			mPartner.SetPartnerScreenColor(new Color(1, 1, 1, alpha), characterIndex);			
			float ratio = Mathf.Sin(angle * Mathf.Deg2Rad);
			mPartner.SetPartnerScreenOffset(fromPos + distance * ratio, characterIndex);
			yield return 0;
		}
	}

	/// <summary>
	/// Combines the falling ease with a fade-in after the same short wait. At angle 90 the screen
	/// sits at toPos, fully opaque.
	/// </summary>
	private IEnumerator CoJumpDownFadeInPartnerScreen(Vector3 fromPos, Vector3 toPos, float time, int characterIndex)
	{
		yield return new WaitForSeconds(0.25f/1.5f);

		var distance = toPos - fromPos;
		var angle = 0.0f;
		while(angle < 90.0f)
		{
			angle += Time.deltaTime * 90.0f/time;
			if(angle > 90.0f)
			{
				angle = 90.0f;
			}
			float alpha = Mathf.Sin(angle * Mathf.Deg2Rad);
			mPartner.SetPartnerScreenColor(new Color(1, 1, 1, alpha), characterIndex);			
			float ratio = 1.0f - Mathf.Sin((angle + 90) * Mathf.Deg2Rad);
			mPartner.SetPartnerScreenOffset(fromPos + distance * ratio, characterIndex);
			yield return 0;
		}
	}

	/// <summary>
	/// Starts as an empty delegate, so Update and OnDestroy have something to invoke before Init
	/// assigns the callback.
	/// </summary>
	private OnFinished OnFinishCallback = delegate() {};
}
