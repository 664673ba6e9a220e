/*
 * Runs the team sub-screen as a state machine driven by Update. Once its image set loads,
 * CreateTeam builds the five party slots, the owned-character grid and the sort button under one
 * team root. Pressing a grid figure creates a shadow that follows the drag, and dropping it on a
 * slot writes the character into the party in use. The sort dialog's close comes back through the
 * parent and stores the chosen kind in the static AdvCharacter.sortKind. Every change destroys and
 * rebuilds the whole team root.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	SubGameStateAdvTeam.cs
	@brief	ADVメニューのチーム画面(サブステート)。親(GameStateAdvMenuParent)が
			TEAM_INIT で作り、終了要求(EndRequest)で終わる。
			上に編成の5枠、下に持っているキャラクターの一覧を並べる。一覧のキャラクターを
			枠へドラッグすると編成に入り(保存する)、並べ替えのボタンで AdvSortRuleDialog を出す。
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
		/// <summary>
		/// The base state field holds an int, so Update and IsBusy cast between it and this enum.
		/// </summary>
		INIT = 0,
		LOAD_WAIT,
		MAIN,
		SORT_WAIT,
		END,
		WAIT,
	}

	// 並べ替えのダイアログの選択(SELECT_ITEM の順)ごとの並べ方
	private static readonly SortUtil.SORTKIND[] SORT_KINDS = new SortUtil.SORTKIND[]
	{
		SortUtil.SORTKIND.LEVEL, SortUtil.SORTKIND.SKILLLEVEL, SortUtil.SORTKIND.HP, SortUtil.SORTKIND.ATK, SortUtil.SORTKIND.DEF,
		SortUtil.SORTKIND.RARE, SortUtil.SORTKIND.NEWER, SortUtil.SORTKIND.ELEMENT, SortUtil.SORTKIND.SERIES, SortUtil.SORTKIND.CHARACTER,
	};

	// 編成の枠と一覧を置く所(変わる度に作り直す)
	private GameObject mTeamRoot;
	// 編成の5枠(キャラクターのいる枠は AdvFigureInstance、空きは AdvFigureInstanceTeamIconSlot)
	private AdvIconInstance[] mSlots = new AdvIconInstance[5];
	// ドラッグ中に指についてくるキャラクター
	private AdvFigureInstanceDragShadow mDragShadow;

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
			// The flag is cleared first, and LOAD_WAIT waits until it is true again.
			mLoadResources["ADVMENUTEAM"] = ResourceManager.LoadImageAsync("ADVMENUTEAM");
			StartCoroutine(LoadInitResources());
			state = (int)STATE.LOAD_WAIT;
			break;
		case STATE.LOAD_WAIT:
			if (IsLoadComplete)
			{
				SetModeTitleText(Localization.Get("AdvMode_Team00"));
				// 持っていないキャラクターのいる編成は最初の編成に戻し、今の編成を覚える
				AdvPartySaveData party = mGame.mPlayer.AdvSaveData.mPartySaveData;
				// Both calls run before CreateTeam, so the slots and filters are built from the
				// checked party.
				party.CheckPartyCharacter();
				party.SetBeforeParty();
				CreateTeam();
				mLoadFinished = true;
				state = (int)STATE.MAIN;
			}
			break;
		case STATE.MAIN:
			// 同じボタンをもう一度押された(mOwnReturn)時はチームの先頭に戻るだけ
			if (mParentState.mOwnReturn)
			{
				// The flag is consumed here so it is not seen again on the next frame.
				mParentState.mOwnReturn = false;
			}
			if (mEndRequest)
			{
				state = (int)STATE.END;
			}
			break;
		case STATE.END:
			// WAIT has no case, so Update does nothing further.
			mStateFinish = true;
			state = (int)STATE.WAIT;
			break;
		}
	}

	//------------------------------------------------------------------------------
	/**
		@brief	編成の枠、持っているキャラクターの一覧(AdvCharacter の今の並べ方で)、並べ替えのボタンを作り直す
	*/
	//------------------------------------------------------------------------------
	private void CreateTeam()
	{
		// Destroying the old team root removes the old slots and figures, and their references in
		// mSlots are replaced below.
		if (mTeamRoot != null)
		{
			GameMain.SafeDestroy(mTeamRoot);
		}
		mTeamRoot = Util.CreateGameObject("Team", mRoot);
		AdvSaveData adv = mGame.mPlayer.AdvSaveData;
		AdvCharacter[] members = adv.GetUsePartyArray();
		for (int i = 0; i < members.Length; i++)
		{
			// Slots sit 120 apart around x 0: i 0 is at -240, i 2 at 0 and i 4 at 240, all at y
			// 250.
			Vector3 pos = new Vector3((i - 2) * 120f, 250f, 0f);
			if (members[i] == null)
			{
				// Empty slots get the same drop callback, so a character can be dropped onto them.
				mSlots[i] = AdvFigureInstanceTeamIconSlot.Make(mTeamRoot, "Slot" + i, (short)i, pos, mBaseDepth + 2);
			}
			else
			{
				mSlots[i] = AdvFigureInstance.Make(mTeamRoot, "Slot" + i, members[i], pos, mBaseDepth + 2, true, false, false, AdvIconInstance.DISPLAY_UNDER.NONE, true);
				mSlots[i].mKind = AdvIconInstance.KIND.IN_TEAM_WINDOW;
			}
			mSlots[i].SetCallbacks(null, null, null, OnSlotDrop);
		}
		List<AdvCharacter> list = new List<AdvCharacter>(adv.CharacterDictionary.Values);
		// List.Sort without a comparer uses AdvCharacter's own comparison.
		list.Sort();
		for (int i = 0; i < list.Count; i++)
		{
			// The grid has four columns 150 apart from x -225 and rows 200 apart going down from y
			// -50; for example, i 5 is column 1, row 1, at (-75, -250).
			Vector3 pos = new Vector3(-225f + (i % 4) * 150f, -50f - (i / 4) * 200f, 0f);
			AdvFigureInstance figure = AdvFigureInstance.Make(mTeamRoot, "Figure" + list[i].Data.ID, list[i], pos, mBaseDepth + 2, false, true, true, AdvIconInstance.DISPLAY_UNDER.LEVEL, true);
			figure.mKind = AdvIconInstance.KIND.IN_CHARS_WINDOW;
			// Grid figures get press and drag callbacks but no drop, and are marked
			// IN_CHARS_WINDOW, the only kind OnSlotDrop accepts.
			figure.SetCallbacks(OnFigurePress, null, OnFigureDrag, null);
			if (adv.mPartySaveData.IsSetParty(adv.mPartySaveData.mUsePartyIndex, list[i].Data.ID))
			{
				figure.SetFilterStart(AdvIconInstance.FilterKIND.USEPARTY);
			}
		}
		// The button image follows AdvCharacter.sortKind, so it changes when a new sort is chosen
		// and CreateTeam runs again.
		string key = SortUtil.GetBtnKey(AdvCharacter.sortKind);
		UIButton button = Util.CreateJellyImageButton("SortButton", mTeamRoot, ResourceManager.LoadImage("ADVMENUTEAM").Image, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(button, key, key, key, mBaseDepth + 2, new Vector3(220f, 100f, 0f), Vector3.one);
		Util.AddImageButtonMessage(button, this, "OnSortPushed", UIButtonMessage.Trigger.OnClick);
	}

	// 一覧のキャラクターを押すと指に影がつき、離すと消える
	private void OnFigurePress(AdvIconInstance a_icon, bool a_down)
	{
		// Any old shadow is removed on both press and release, so at most one exists.
		if (mDragShadow != null)
		{
			GameMain.SafeDestroy(mDragShadow.gameObject);
			mDragShadow = null;
		}
		if (a_down && !mParentState.IsBusy())
		{
			// The shadow is made under mRoot, not mTeamRoot, so a CreateTeam rebuild does not
			// destroy it.
			mDragShadow = AdvFigureInstanceDragShadow.Make(mRoot, "DragShadow", a_icon.mCharacter, a_icon.transform.localPosition, mBaseDepth + 10);
		}
	}

	private void OnFigureDrag(AdvIconInstance a_icon, Vector2 a_delta)
	{
		if (mDragShadow != null)
		{
			// When there is no shadow, the drag is ignored.
			mDragShadow.transform.localPosition += new Vector3(a_delta.x, a_delta.y, 0f);
		}
	}

	//------------------------------------------------------------------------------
	/**
		@brief	一覧のキャラクターが枠 a_slot に落とされた: その枠に入れる。編成にいたキャラクターなら
				元の枠とこの枠を入れ替える。編成が変わったら保存する
	*/
	//------------------------------------------------------------------------------
	private void OnSlotDrop(AdvIconInstance a_slot, GameObject a_drag)
	{
		AdvIconInstance drag = a_drag.GetComponent<AdvIconInstance>();
		// Only grid figures are accepted; a dragged slot icon or an object without AdvIconInstance
		// is ignored.
		if (mParentState.IsBusy() || drag == null || drag.mKind != AdvIconInstance.KIND.IN_CHARS_WINDOW)
		{
			return;
		}
		AdvPartySaveData party = mGame.mPlayer.AdvSaveData.mPartySaveData;
		int[] ids = party.GetPartyInfo(party.mUsePartyIndex);
		// The slot number is the icon's index in mSlots, which CreateTeam refills on each rebuild.
		int slot = System.Array.IndexOf(mSlots, a_slot);
		int id = drag.mCharacter.Data.ID;
		int from = party.GetCharacterSetWhere(id);
		// For a swap, take the party [3, 5, 8, 9, 4] with 5 dropped on slot 0: from is 1, ids[1]
		// takes 3 and ids[0] becomes 5, giving [5, 3, 8, 9, 4]. When from is -1, the slot's old
		// entry is simply overwritten.
		if (from != -1)
		{
			ids[from] = ids[slot];
		}
		ids[slot] = id;
		party.SetPartyInfo(party.mUsePartyIndex, ids);
		party.CheckPartyChange();
		mGame.PlaySe("SE_POSITIVE");
		CreateTeam();
	}

	//------------------------------------------------------------------------------
	/**
		@brief	並べ替えのボタン: 親を待たせて AdvSortRuleDialog を出す(閉じると親の SortRulegCloseCallBack)
	*/
	//------------------------------------------------------------------------------
	public void OnSortPushed(GameObject go)
	{
		if (mParentState.IsBusy())
		{
			return;
		}
		mGame.PlaySe("SE_POSITIVE");
		mParentState.SetStartGrayOut();
		AdvSortRuleDialog dialog = AdvSortRuleDialog.Make(mParentState.mRoot, "AdvSortRuleDialog", mBaseDepth + 20);
		dialog.SetClosedCallback(mParentState.SortRulegCloseCallBack);
		// SORT_WAIT makes IsBusy true, so presses and drops are refused until the dialog closes.
		state = (int)STATE.SORT_WAIT;
	}

	//------------------------------------------------------------------------------
	/**
		@brief	並べ替えのダイアログが閉じた(親の SortRulegCloseCallBack から)。選ばれた並べ方で一覧を並べ直す
	*/
	//------------------------------------------------------------------------------
	public void OnSortRuleDialogClosed(AdvSortRuleDialog.SELECT_ITEM i)
	{
		if (i != AdvSortRuleDialog.SELECT_ITEM.CANCEL)
		{
			// Every choice other than CANCEL is used as an index into SORT_KINDS, so the dialog's
			// item order must match that array; for example, the first item selects LEVEL.
			AdvCharacter.sortKind = SORT_KINDS[(int)i];
			CreateTeam();
		}
		// Only SORT_WAIT is turned back into MAIN; any other state is left as it is.
		if (state == (int)STATE.SORT_WAIT)
		{
			state = (int)STATE.MAIN;
		}
	}

	public override void OnDestroy()
	{
		if (mRoot != null)
		{
			// The team root, slots, figures and drag shadow all sit under mRoot, so one destroy
			// removes them.
			GameMain.SafeDestroy(mRoot);
			mRoot = null;
		}
	}
}
