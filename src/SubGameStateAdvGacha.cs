/*
 * Runs the gacha sub-screen as a state machine driven by Update. It loads its image set, builds
 * the gem count and the draw button once, and then waits in MAIN. A draw press sends a network
 * request and moves to DRAW_WAIT, where the shared GameMain flags are polled each frame. On
 * success the drawn characters are stored in the adventure save, one get effect per character
 * plays through a callback chain, and the result dialog follows. On failure a connection error is
 * shown, and closing either dialog returns to MAIN.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	SubGameStateAdvGacha.cs
	@brief	ADVメニューのガシャ画面(サブステート)。親(GameStateAdvMenuParent)が
			GACHA_INIT で作り、選ばれたガシャ(親の mGashaIndex)を出す。終了要求で終わる。
			引くボタンでジェムを払ってサーバーに引いてもらい、出たキャラクターを保存して
			一人ずつ入手の演出(AdvGachaGetEffect)を出し、最後に結果(AdvGachaResultDialog)を出す。
*/
//------------------------------------------------------------------------------
public class SubGameStateAdvGacha : AdvSubGameState
{
	// state に入る値。MAIN(ガシャを選べる時)の間だけ親はログインボーナスを出せる
	private static class SUB_STATE
	{
		/// <summary>
		/// IsBusy reports busy for every one of these values except MAIN, so input stays blocked
		/// while loading, drawing, or showing effects or dialogs.
		/// </summary>
		public const int LOAD_INIT = 0;
		public const int LOAD_WAIT = 256;
		public const int DRAW_WAIT = 4096;
		public const int EFFECT_WAIT = 4097;
		public const int DIALOG_WAIT = 4098;
		public const int END = 16711680;
		public const int WAIT = 16777215;
		public const int MAIN = 16777216;
	}

	// ガシャで出たキャラクター一人の結果(新しく入手した、合成に回った)
	public class ResultInfo
	{
		/// <summary>
		/// AddResult sets exactly one of the two flags for each drawn character: newflag when it
		/// was not owned, mixflag when it was.
		/// </summary>
		public bool newflag;
		public bool mixflag;
	}

	// 持っているジェムの数
	private UILabel mGemNumLabel;
	// 引いたキャラクターとその結果、演出を出している番号
	private List<AdvCharacter> mResultList;
	/// <summary>
	/// AddResult fills both lists in step, so index i in each describes the same draw, and
	/// mEffectIndex walks them for the get effects.
	/// </summary>
	private List<ResultInfo> mInfoList;
	private int mEffectIndex;
	private AdvGachaGetEffect mGetEffect;

	//------------------------------------------------------------------------------
	/**
		@brief	初期化。_uiparentroot の下に画面の根を作る
	*/
	//------------------------------------------------------------------------------
	public void Init(GameStateAdvMenuParent _ps, GameObject _uiparentroot, int _depth)
	{
		mParentState = _ps;
		mBaseDepth = _depth;
		mRoot = Util.CreateGameObject(GetType().Name + "Root", _uiparentroot);
	}

	public override bool IsBusy()
	{
		return !(mLoadFinished && !mEndRequest && state == SUB_STATE.MAIN);
	}

	public override void Update()
	{
		base.Update();
		switch (state)
		{
		case SUB_STATE.LOAD_INIT:
			// The flag is cleared before the load starts, and LOAD_WAIT only moves on once it is
			// true again.
			IsLoadComplete = false;
			mLoadResources["ADVGASYAHUD"] = ResourceManager.LoadImageAsync("ADVGASYAHUD");
			StartCoroutine(LoadInitResources());
			state = SUB_STATE.LOAD_WAIT;
			break;
		case SUB_STATE.LOAD_WAIT:
			if (IsLoadComplete)
			{
				// The window uses the loaded ADVGASYAHUD atlas, so it is built only after loading
				// completes.
				UpdateGashaWindow();
				mLoadFinished = true;
				state = SUB_STATE.MAIN;
			}
			break;
		case SUB_STATE.MAIN:
			if (mEndRequest)
			{
				state = SUB_STATE.END;
			}
			break;
		case SUB_STATE.DRAW_WAIT:
			// Nothing happens until the check is done, so this state can last many frames.
			if (!GameMain.mAdvGashaCheckDone)
			{
				break;
			}
			if (GameMain.mAdvGashaSucceed)
			{
				// The results are saved before any effect starts. Index 0 with an empty result
				// list goes straight to the result dialog inside ShowGetEffect.
				AddResult();
				mEffectIndex = 0;
				ShowGetEffect();
			}
			else
			{
				// 引けなかった: 何も変わらずに戻る
				mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.CLOSE, 0, OnDialogClosed);
				state = SUB_STATE.DIALOG_WAIT;
			}
			break;
		case SUB_STATE.END:
			// ガシャを出し終えたので、選んだガシャを忘れる
			mParentState.mGashaIndex = 0;
			mStateFinish = true;
			state = SUB_STATE.WAIT;
			break;
		}
	}

	//------------------------------------------------------------------------------
	/**
		@brief	ガシャの表示を更新する。ジェムを買った後にも親が呼び、今のジェム数を出し直す
	*/
	//------------------------------------------------------------------------------
	public void UpdateGashaWindow()
	{
		SetModeTitleText(Localization.Get("AdvMode_Gacha00"));
		// The label, button and price are created only on the first call. Later calls only rewrite
		// the gem count below, and the price keeps the value read for the gacha chosen at that
		// time.
		if (mGemNumLabel == null)
		{
			mGemNumLabel = Util.CreateLabel("GemNum", mRoot, GameMain.LoadFont());
			Util.SetLabelInfo(mGemNumLabel, string.Empty, mBaseDepth + 2, new Vector3(0f, 0f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
			JALTAROImage atlas = ResourceManager.LoadImage("ADVGASYAHUD").Image;
			UIButton button = Util.CreateJellyImageButton("DrawButton", mRoot, atlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(button, "LC_button_gasya", "LC_button_gasya", "LC_button_gasya", mBaseDepth + 2, new Vector3(0f, -150f, 0f), Vector3.one);
			// The button calls OnDrawPushed by name, so renaming that method breaks the click.
			Util.AddImageButtonMessage(button, this, "OnDrawPushed", UIButtonMessage.Trigger.OnClick);
			UILabel price = Util.CreateLabel("Price", button.gameObject, GameMain.LoadFont());
			Util.SetLabelInfo(price, string.Format("{0}", mGame.mAdvGashaInfoDict[mParentState.mGashaIndex].price), mBaseDepth + 3, new Vector3(0f, -60f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
		}
		Util.SetLabelText(mGemNumLabel, string.Format("{0}", mGame.mPlayer.Dollar));
	}

	//------------------------------------------------------------------------------
	/**
		@brief	引くボタン。ジェムが足りなければ親のジェム不足の案内を出す
	*/
	//------------------------------------------------------------------------------
	public void OnDrawPushed(GameObject go)
	{
		if (mParentState.IsBusy())
		{
			return;
		}
		AdvGashaInfo info = mGame.mAdvGashaInfoDict[mParentState.mGashaIndex];
		// For example, a price of 300 with 250 gems shows the parent's not-enough dialog and sends
		// nothing.
		if (mGame.mPlayer.Dollar < info.price)
		{
			mParentState.CreateGemNotEnoughDialog();
			return;
		}
		mGame.PlaySe("SE_POSITIVE");
		mGame.Network_AdvGasha(info.id);
		// From here this sub-state reports busy until Update sees the server's answer.
		state = SUB_STATE.DRAW_WAIT;
	}

	//------------------------------------------------------------------------------
	/**
		@brief	出たキャラクターをアドベンチャーの保存データに入れる。
				持っていなかったものは新しく入り、持っているものは合成に回ってスキルレベルが上がる
	*/
	//------------------------------------------------------------------------------
	private void AddResult()
	{
		AdvSaveData adv = mGame.mPlayer.AdvSaveData;
		mResultList = new List<AdvCharacter>();
		mInfoList = new List<ResultInfo>();
		// Duplicates are handled in order. With the result [7, 7] and 7 not owned, the first 7 is
		// added as new, and the second finds it and levels up the same AdvCharacter, so both list
		// entries point to one object.
		foreach (int id in mGame.mAdvGashaResult)
		{
			ResultInfo info = new ResultInfo();
			AdvCharacter chara;
			if (adv.CharacterDictionary.TryGetValue(id, out chara))
			{
				chara.SkillLevelUp();
				info.mixflag = true;
			}
			else
			{
				chara = new AdvCharacter(mGame.mAdvCharactersDataDict[id], AdvBelong.BELONG.ME);
				adv.CharacterDictionary[id] = chara;
				info.newflag = true;
			}
			mResultList.Add(chara);
			mInfoList.Add(info);
		}
		// These run once, after every drawn character is in the dictionary.
		adv.UpdateMyCharaDict();
		mGame.SaveAdvData();
	}

	// mEffectIndex 番目のキャラクターの入手の演出。出し終えたら次へ、最後なら結果のダイアログ
	private void ShowGetEffect()
	{
		// This is entered from DRAW_WAIT with index 0 and from OnGetEffectFinished after each
		// effect. Once the index passes the last character, the result dialog is shown instead.
		if (mEffectIndex >= mResultList.Count)
		{
			AdvGachaResultDialog dialog = AdvGachaResultDialog.Make(mRoot, "AdvGachaResultDialog", mResultList, mInfoList, Vector3.zero, mBaseDepth + 10);
			dialog.SetCallback(OnResultDialogClosed, null);
			state = SUB_STATE.DIALOG_WAIT;
			return;
		}
		// 演出のスプライトを描く物(prefab が持つ物)
		GameObject go = Util.CreateGameObject("GachaGetEffect", mRoot);
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material(GameMain.DefaultShader);
		mGetEffect = go.AddComponent<AdvGachaGetEffect>();
		mGetEffect.SetLoadedCallback(OnGetEffectLoaded);
		mGetEffect.Init(new Vector3(0f, 0f, -10f), mResultList[mEffectIndex], ResourceManager.LoadImage("ADVGASYAHUD").Image, "ADV_GASYA_GET");
		// EFFECT_WAIT has no case in Update, so progress comes only from the effect callbacks.
		state = SUB_STATE.EFFECT_WAIT;
	}

	private void OnGetEffectLoaded(AdvGachaGetEffect a_effect)
	{
		// The effect's "char" part becomes the character's full sprite, named with the ID padded
		// to four digits; for example, ID 12 gives chara_full_0012.
		CHANGE_PART_INFO[] parts = new CHANGE_PART_INFO[] { new CHANGE_PART_INFO { partName = "char", spriteName = string.Format("chara_full_{0:D4}", a_effect.AdvCharacterInstance.Data.ID) } };
		a_effect.ChangeAnime(a_effect.AnimeKey, parts, true, 1, OnGetEffectFinished);
	}

	private void OnGetEffectFinished(SsSprite a_sprite)
	{
		// Each effect is destroyed before the next is built, so at most one exists at a time.
		GameMain.SafeDestroy(mGetEffect.gameObject);
		mGetEffect = null;
		mEffectIndex++;
		ShowGetEffect();
	}

	// 結果のダイアログの Next で閉じた: 減ったジェムを出し直して、また引ける
	private void OnResultDialogClosed(AdvGachaResultDialog.SELECT_ITEM i)
	{
		UpdateGashaWindow();
		state = SUB_STATE.MAIN;
	}

	private void OnDialogClosed(int a_state)
	{
		state = SUB_STATE.MAIN;
	}

	public override void OnDestroy()
	{
		if (mRoot != null)
		{
			// The label, button, get effects and result dialog were all created under mRoot, so
			// this one destroy removes them together.
			GameMain.SafeDestroy(mRoot);
			mRoot = null;
		}
	}
}
