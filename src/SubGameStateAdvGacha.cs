using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	SubGameStateAdvGacha.cs
	@brief	ADVメニューのガシャ画面(サブステート)。親(GameStateAdvMenuParent)が
			GACHA_INIT で作り、選ばれたガシャ(親の mGashaIndex)を出す。終了要求で終わる。
*/
//------------------------------------------------------------------------------
public class SubGameStateAdvGacha : AdvSubGameState
{
	// state に入る値。MAIN(ガシャを選べる時)の間だけ親はログインボーナスを出せる
	private static class SUB_STATE
	{
		public const int LOAD_INIT = 0;
		public const int LOAD_WAIT = 256;
		public const int END = 16711680;
		public const int WAIT = 16777215;
		public const int MAIN = 16777216;
	}

	// ガシャで出たキャラクター一人の結果(新しく入手した、合成に回った)
	public class ResultInfo
	{
		public bool newflag;
		public bool mixflag;
	}

	// 持っているジェムの数
	private UILabel mGemNumLabel;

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
			IsLoadComplete = false;
			StartCoroutine(LoadInitResources());
			state = SUB_STATE.LOAD_WAIT;
			break;
		case SUB_STATE.LOAD_WAIT:
			if (IsLoadComplete)
			{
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
		if (mGemNumLabel == null)
		{
			mGemNumLabel = Util.CreateLabel("GemNum", mRoot, GameMain.LoadFont());
			Util.SetLabelInfo(mGemNumLabel, string.Empty, mBaseDepth + 2, new Vector3(0f, 0f, 0f), 24, 0, 0, UIWidget.Pivot.Center);
		}
		Util.SetLabelText(mGemNumLabel, string.Format("{0}", mGame.mPlayer.Dollar));
	}

	public override void OnDestroy()
	{
		if (mRoot != null)
		{
			GameMain.SafeDestroy(mRoot);
			mRoot = null;
		}
	}
}
