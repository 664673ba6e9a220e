/*
 * Shows a character as a full-body figure in the adventure UI. A static factory attaches the
 * component to a new child object and fills the inherited fields. Start loads the ADVCHARAIMAGE
 * atlas when none is set, then builds the frame, the loading animation and the image request.
 * Update applies display switches only once the inherited state reports 16, and SwitchDisplayKind
 * just records a request for it to consume. The filter coroutine and EraseFilter share mFilter and
 * mCRSetFliter, so either can undo the other's tint and overlay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdvFigureInstance : AdvIconInstance
{
	public delegate void OnPushDetailHandler();

	/// <summary>
	/// Set by SwitchDisplayKind and cleared by Update once the switch has been applied or dropped;
	/// mDoSwitchMain records which label that request should show.
	/// </summary>
	private bool mDoSwitch;

	private bool mDoSwitchMain;

	private UISprite mLeaderSprite;

	private OnPushDetailHandler mDetailHandler;

	/// <summary>
	/// Fields are written right after AddComponent, so Start, which Unity runs later, already sees
	/// them; the position is taken in parent-local space.
	/// </summary>
	public static AdvFigureInstance Make(GameObject _parent, string _objname, AdvCharacter _character, Vector3 _pos, int _depth, bool _isparty, bool _drare = false, bool _dskilllv = false, DISPLAY_UNDER _dumode = DISPLAY_UNDER.NONE, bool _draggable = false, bool _specialfigure = false)
	{
		GameObject gameObject = Util.CreateGameObject(_objname, _parent);
		AdvFigureInstance advFigureInstance = gameObject.AddComponent<AdvFigureInstance>();
		advFigureInstance.mCharacter = _character;
		advFigureInstance.mDepth = _depth;
		advFigureInstance.transform.localPosition = _pos;
		advFigureInstance.displayRare = _drare;
		advFigureInstance.displaySkillLv = _dskilllv;
		advFigureInstance.mDisplayUnder = _dumode;
		advFigureInstance.draggable = _draggable;
		advFigureInstance.mUseLeaderSprite = _isparty;
		advFigureInstance.mSpecialFigure = _specialfigure;
		return advFigureInstance;
	}

	public void SetDetailCallback(OnPushDetailHandler a_handler)
	{
		mDetailHandler = a_handler;
	}

	/// <summary>
	/// Places the figure at a world position, then keeps the resulting local x and y, zeroes local
	/// z and adds _offsetpos; unlike Make, it leaves mSpecialFigure at its default.
	/// </summary>
	public static AdvFigureInstance MakeWorld(GameObject _parent, string _objname, AdvCharacter _character, Vector3 _wpos, Vector3 _offsetpos, int _depth, bool _isparty, bool _drare = false, bool _dskilllv = false, DISPLAY_UNDER _dumode = DISPLAY_UNDER.NONE, bool _draggable = false)
	{
		GameObject gameObject = Util.CreateGameObject(_objname, _parent);
		AdvFigureInstance advFigureInstance = gameObject.AddComponent<AdvFigureInstance>();
		advFigureInstance.mCharacter = _character;
		advFigureInstance.mDepth = _depth;
		advFigureInstance.transform.position = _wpos;
		advFigureInstance.transform.localPosition = new Vector3(advFigureInstance.transform.localPosition.x, advFigureInstance.transform.localPosition.y, 0f) + _offsetpos;
		advFigureInstance.displayRare = _drare;
		advFigureInstance.displaySkillLv = _dskilllv;
		advFigureInstance.mDisplayUnder = _dumode;
		advFigureInstance.draggable = _draggable;
		advFigureInstance.mUseLeaderSprite = _isparty;
		return advFigureInstance;
	}

	protected override void Start()
	{
		// An atlas that is already assigned is kept; otherwise the shared image atlas is loaded
		// here, because BuildIcon needs it.
		if (mAtlas == null)
		{
			ResImage resImage = ResourceManager.LoadImage("ADVCHARAIMAGE");
			mAtlas = resImage.Image;
		}
		BuildIcon();
	}

	public override void Update()
	{
		base.Update();
		int status = mState.GetStatus();
		// Until the state reaches 16 this returns early, so a pending switch request stays queued
		// and is not lost.
		if (status != 16)
		{
			return;
		}
		if (mIsSwitchDisplay)
		{
			if (!mDoSwitch)
			{
				return;
			}
			mDoSwitch = false;
			// The first non-null of the under-display label, rarity number and skill-level number
			// is toggled against the level number: both are hidden, then exactly one is shown, and
			// a_main true shows the alternate label.
			if (mUnderDiplayLabel != null)
			{
				NGUITools.SetActive(mLvNum.gameObject, false);
				NGUITools.SetActive(mUnderDiplayLabel.gameObject, false);
				if (mDoSwitchMain)
				{
					NGUITools.SetActive(mLvNum.gameObject, false);
					NGUITools.SetActive(mUnderDiplayLabel.gameObject, true);
				}
				else
				{
					NGUITools.SetActive(mLvNum.gameObject, true);
					NGUITools.SetActive(mUnderDiplayLabel.gameObject, false);
				}
			}
			else if (mRareNum != null)
			{
				NGUITools.SetActive(mLvNum.gameObject, false);
				NGUITools.SetActive(mRareNum.gameObject, false);
				if (mDoSwitchMain)
				{
					NGUITools.SetActive(mLvNum.gameObject, false);
					NGUITools.SetActive(mRareNum.gameObject, true);
				}
				else
				{
					NGUITools.SetActive(mLvNum.gameObject, true);
					NGUITools.SetActive(mRareNum.gameObject, false);
				}
			}
			else if (mSkillLvNum != null)
			{
				NGUITools.SetActive(mLvNum.gameObject, false);
				NGUITools.SetActive(mSkillLvNum.gameObject, false);
				if (mDoSwitchMain)
				{
					NGUITools.SetActive(mLvNum.gameObject, false);
					NGUITools.SetActive(mSkillLvNum.gameObject, true);
				}
				else
				{
					NGUITools.SetActive(mLvNum.gameObject, true);
					NGUITools.SetActive(mSkillLvNum.gameObject, false);
				}
			}
		}
		else
		{
			// Figures without switch display drop any request, so it cannot fire later.
			mDoSwitch = false;
		}
	}

	public override void SwitchDisplayKind(bool a_main)
	{
		mDoSwitch = true;
		mDoSwitchMain = a_main;
	}

	protected override void BuildIcon()
	{
		int id = mCharacter.Data.ID;
		// The ID is padded to four digits, so ID 12 gives chara_full_0012.
		mImageName = "chara_full_" + $"{id:D4}";
		mUseOffset = true;
		// The frame is bottom-pivoted 45 units below the origin at mDepth, and the loading
		// animation sits one depth layer above it at y 30.
		UISprite spr = Util.CreateSprite("FigureFrame", base.gameObject, mAtlas);
		Util.SetSpriteInfo(spr, AdvRarityData.GetCharaFigureBaseKey(mCharacter.Data.Rarity, mCharacter.Data.Element), mDepth, new Vector3(0f, -45f, 0f), Vector3.one, false, UIWidget.Pivot.Bottom);
		mFrame = spr;
		// mIconSprite stays null here, which holds CRSetFliter in its wait loop until it is
		// assigned.
		mIconSprite = null;
		mLoadingAnime = Util.CreateUISsSprite("LoadingAnime", base.gameObject, "ADV_FIGURE_LOADING", new Vector3(0f, 30f, 0f), Vector3.one, mDepth + 1);
		mAtlasManager = SingletonMonoBehaviour<GameMain>.Instance.AtlasManager_CharaMini;
		// The figure texture is requested by the character's atlas index, and state 1 is entered
		// once the request is made.
		mFigureResourceInstance = mAtlasManager.LoadRequest(mCharacter.Data.AtlasIdx) as ResImage;
		UpdateAttribute(true);
		mState.Change(1);
	}

	protected override IEnumerator CRSetFliter(FilterKIND _filterkind)
	{
		// Waits one frame at a time until both the frame and the icon sprite exist, because each
		// filter kind tints both.
		while (true)
		{
			if (mFrame != null && mIconSprite != null)
			{
				break;
			}
			yield return null;
		}
		// Any previous overlay is destroyed first, so a filter kind without a case only clears it.
		if (mFilter != null)
		{
			GameMain.SafeDestroy(mFilter.gameObject);
			mFilter = null;
		}
		switch (_filterkind)
		{
		case FilterKIND.GRAY:
			mIconSprite.color = new Color(0.6f, 0.6f, 0.6f, 1f);
			mFrame.color = new Color(0.6f, 0.6f, 0.6f, 1f);
			EraseAttribute();
			break;
		case FilterKIND.USEPARTY:
		{
			mIconSprite.color = new Color(0.6f, 0.6f, 0.6f, 1f);
			mFrame.color = new Color(0.6f, 0.6f, 0.6f, 1f);
			// The assigned marker is parented to the frame two depth layers above it and stored in
			// mFilter, so EraseFilter or a later filter call removes it.
			UISprite descSprite = Util.CreateSprite("Desc", mFrame.gameObject, mAtlas);
			Util.SetSpriteInfo(descSprite, "adv_icon_assigned", mFrame.depth + 2, new Vector3(0f, 60f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			mFilter = descSprite;
			EraseAttribute();
			break;
		}
		}
		// Clearing the handle tells EraseFilter there is no coroutine left to stop.
		mCRSetFliter = null;
	}

	public override void EraseFilter()
	{
		// Stopping a coroutine that is still waiting keeps it from tinting the figure after this
		// reset.
		if (mCRSetFliter != null)
		{
			StopCoroutine(mCRSetFliter);
			mCRSetFliter = null;
		}
		if (mFilter != null)
		{
			GameMain.SafeDestroy(mFilter.gameObject);
			mFilter = null;
		}
		if (mIconSprite != null)
		{
			mIconSprite.color = Color.white;
		}
		if (mFrame != null)
		{
			mFrame.color = Color.white;
		}
		UpdateAttribute(true);
	}

	/// <summary>
	/// Does nothing when no handler was registered through SetDetailCallback.
	/// </summary>
	private void OnInfoPushed(GameObject a_go)
	{
		if (mDetailHandler != null)
		{
			mDetailHandler();
		}
	}
}
