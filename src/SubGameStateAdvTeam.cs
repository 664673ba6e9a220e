using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	SubGameStateAdvTeam.cs
	@brief	ADVメニューのチーム画面(サブステート)。親(GameStateAdvMenuParent)が
			TEAM_INIT で作り、終了要求(EndRequest)で終わる。
*/
//------------------------------------------------------------------------------
public class SubGameStateAdvTeam : AdvSubGameState
{
	//--------------------------------------------------------------
	/*!
		@brief		画面の状態(state に入る値)
	*/
	//--------------------------------------------------------------
	public enum STATE
	{
		INIT = 0,
		LOAD_WAIT,
		MAIN,
		SORT_WAIT,
		END,
		WAIT,
	}

	// 最後に選ばれた並べ替え
	public AdvSortRuleDialog.SELECT_ITEM mSortRule = AdvSortRuleDialog.SELECT_ITEM.LV;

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
		// 読み込み後のメインの時だけ入力を受ける
		return !(mLoadFinished && !mEndRequest && state == (int)STATE.MAIN);
	}

	public override void Update()
	{
		base.Update();
		switch ((STATE)state)
		{
		case STATE.INIT:
			IsLoadComplete = false;
			StartCoroutine(LoadInitResources());
			state = (int)STATE.LOAD_WAIT;
			break;
		case STATE.LOAD_WAIT:
			if (IsLoadComplete)
			{
				SetModeTitleText(Localization.Get("AdvMode_Team00"));
				mLoadFinished = true;
				state = (int)STATE.MAIN;
			}
			break;
		case STATE.MAIN:
			// 同じボタンをもう一度押された(mOwnReturn)時はチームの先頭に戻るだけ
			if (mParentState.mOwnReturn)
			{
				mParentState.mOwnReturn = false;
			}
			if (mEndRequest)
			{
				state = (int)STATE.END;
			}
			break;
		case STATE.END:
			mStateFinish = true;
			state = (int)STATE.WAIT;
			break;
		}
	}

	//------------------------------------------------------------------------------
	/**
		@brief	並べ替えのダイアログが閉じた(親の SortRulegCloseCallBack から)
	*/
	//------------------------------------------------------------------------------
	public void OnSortRuleDialogClosed(AdvSortRuleDialog.SELECT_ITEM i)
	{
		mSortRule = i;
		if (state == (int)STATE.SORT_WAIT)
		{
			state = (int)STATE.MAIN;
		}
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
