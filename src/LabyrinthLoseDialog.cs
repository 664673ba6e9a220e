/*
 * Shows the continue offer after a labyrinth event stage is lost, then reports the player's choice
 * to the server when the dialog closes. Init must run first, because it stores the jewel count and
 * the jewel-up flag that both building and closing read. BuildResource loads one atlas for each
 * LOAD_ATLAS value and waits for all of them. BuildDialog then draws from those atlases: a
 * character, a panel showing mAcquireJewel as digit sprites, and a balloon for any bonus item held
 * in mData. CloseProcess releases the atlases, calls ServerCram.LabyrinthEventBuyContinue and then
 * hands over to the base close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LabyrinthLoseDialog : LoseDialog
{
	public LabyrinthLoseDialog()
	{
	}

	/// <summary>
	/// The two jewel fields are set before base.Init so that BuildDialog and CloseProcess can read
	/// them; base.Init receives fixed values for its third to fifth arguments.
	/// </summary>
	public void Init(int acquire_jewel, bool has_jewel_up_chance, int continueCount, Def.STAGE_LOSE_REASON reason, bool tuxedoSkipMode, bool _stageskipmode = false, int _stageskipPriceIndex = 0, bool _chance_announced = false)
	{
		this.mAcquireJewel = acquire_jewel;
		this.mHasJewelUpChance = has_jewel_up_chance;
		base.Init(continueCount, reason, false, false, 0, _chance_announced);
	}

	/// <summary>
	/// Indexes mAtlas directly, so BuildResource must have finished first; a key missing from the
	/// dictionary would throw.
	/// </summary>
	public override void BuildDialog()
	{
		Vector2 screenSize = Util.LogScreenSize();
		// Only a JellySecondDialog is expected here, and it starts one and a half logical screen
		// heights away from its place.
		if (this.mJelly != null)
		{
			JellySecondDialog jellySecondDialog = this.mJelly as JellySecondDialog;
			jellySecondDialog.SetInitialPosition(screenSize.y * 1.5f, DialogBase.BUILD_DIALOG_POSITION_OFFSET.y, 0.3f, 0.2f);
		}
		UIFont font = GameMain.LoadFont();
		GameObject gameObject = base.gameObject;
		Vector3 gemFrameOffset = (Util.ScreenOrientation != ScreenOrientation.LandscapeLeft && Util.ScreenOrientation != ScreenOrientation.LandscapeRight) ? this.mGemFramePositionOffsetP : this.mGemFramePositionOffsetL;
		PlayerEventData playerEventData;
		this.mGame.mPlayer.Data.GetMapData(Def.SERIES.SM_EV, this.mGame.mPlayer.Data.CurrentEventID, out playerEventData);
		this.JudgeContinueChance();
		string title = Localization.Get("Labyrinth_Lose_Continue");
		this.InitDialogFrame(DialogBase.DIALOG_SIZE.LARGE, null, null, 0, 0);
		this.InitDialogTitle(title, null, null, 0, 0);
		// The character's transform is kept so it can be moved to X 0 when there is no bonus item
		// and no balloon beside it.
		UISprite uisprite = Util.CreateSprite("Character", gameObject, this.mAtlas[LabyrinthLoseDialog.LOAD_ATLAS.PUZZLE_CONTINUE_HUD_LABYRINTH].Image);
		Util.SetSpriteInfo(uisprite, "continue_chara00", this.mBaseDepth + 4, new Vector3(-125f, -22f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		Transform transform = uisprite.transform;
		// The jewel panel is a child of the character sprite, so it moves when the character is
		// re-centred.
		uisprite = Util.CreateSprite("JewelFrame", uisprite.gameObject, this.mAtlas[LabyrinthLoseDialog.LOAD_ATLAS.PUZZLE_CONTINUE_HUD_LABYRINTH].Image);
		Util.SetSpriteInfo(uisprite, "get_panel", this.mBaseDepth + 1, new Vector3(0f, 89f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
		uisprite.type = UIBasicSprite.Type.Sliced;
		uisprite.SetDimensions(190, 91);
		UILabel uilabel = Util.CreateLabel("Caption", uisprite.gameObject, font);
		Util.SetLabelInfo(uilabel, Localization.Get("Labyrinth_Lose_Continue_Desc_00"), this.mBaseDepth + 2, new Vector3(-1f, 28f), 20, 180, 0, UIWidget.Pivot.Center);
		Util.SetLabelColor(uilabel, Def.DEFAULT_MESSAGE_COLOR);
		Util.SetLabeShrinkContent(uilabel, 180, 20);
		uilabel = Util.CreateLabel("Footer", uisprite.gameObject, font);
		Util.SetLabelInfo(uilabel, Localization.Get("Num_ko"), this.mBaseDepth + 2, new Vector3(82f, -15f), 24, 25, 0, UIWidget.Pivot.Right);
		Util.SetLabelColor(uilabel, Def.DEFAULT_MESSAGE_COLOR);
		Util.SetLabeShrinkContent(uilabel, 25, 24);
		// Digit count is floor(log10(n)) + 1; for example 250 gives log10 ≈ 2.39, so 3 digits, and
		// zero is handled separately because Log10(0) is negative infinity.
		int digit = (this.mAcquireJewel != 0) ? ((int)Mathf.Log10((float)this.mAcquireJewel) + 1) : 1;
		NumberImageString numberImageString = Util.CreateGameObject("Num", uisprite.gameObject).AddComponent<NumberImageString>();
		numberImageString.Init(digit, this.mAcquireJewel, this.mBaseDepth + 3, 0.7f, UIWidget.Pivot.Center, false, this.mAtlas[LabyrinthLoseDialog.LOAD_ATLAS.EVENTLABYRINTH_POINT].Image, false, new string[]
		{
			"result_total_num0",
			"result_total_num1",
			"result_total_num2",
			"result_total_num3",
			"result_total_num4",
			"result_total_num5",
			"result_total_num6",
			"result_total_num7",
			"result_total_num8",
			"result_total_num9"
		});
		numberImageString.SetPitch(38f);
		numberImageString.transform.SetLocalPosition(4f, -7f);
		uisprite = Util.CreateSprite("Image", gameObject, this.mAtlas[LabyrinthLoseDialog.LOAD_ATLAS.PUZZLE_CONTINUE_HUD_LABYRINTH].Image);
		Util.SetSpriteInfo(uisprite, "LC_continue_caution", this.mBaseDepth + 1, new Vector3(0f, 184f), Vector3.one, false, UIWidget.Pivot.Center);
		string iconName = string.Empty;
		string itemText = string.Empty;
		// These defaults depend on the lose type; the switch below replaces them for known bonus
		// items, and NONE or any other item keeps them.
		iconName = "continue_item00";
		if (this.mGame.mCurrentStage.LoseType == Def.STAGE_LOSE_CONDITION.NUM_MOVES)
		{
			itemText = "continue_itemText10";
		}
		else
		{
			itemText = "continue_itemText09";
		}
		switch (this.mData.item)
		{
		case Def.CONTINUE_ADDITIONALITEM.SKILL_CHARGE:
			iconName = "icon_continueItem00";
			itemText = "continue_itemText00";
			break;
		case Def.CONTINUE_ADDITIONALITEM.SELECT_ONE:
			iconName = "icon_continueItem01";
			itemText = "continue_itemText01";
			break;
		case Def.CONTINUE_ADDITIONALITEM.WAVE_BOMB:
			iconName = "icon_continueItem02";
			itemText = "continue_itemText02";
			break;
		case Def.CONTINUE_ADDITIONALITEM.RAINBOW:
			// A rainbow bonus with a count of exactly 2 gets its own icon and text; any other
			// count uses the single-rainbow pair.
			if (this.mData.num == 2)
			{
				iconName = "icon_continueItem06";
				itemText = "continue_itemText11";
			}
			else
			{
				iconName = "icon_continueItem03";
				itemText = "continue_itemText03";
			}
			break;
		case Def.CONTINUE_ADDITIONALITEM.TAP_BOMB:
			iconName = "icon_continueItem04";
			itemText = "continue_itemText04";
			break;
		case Def.CONTINUE_ADDITIONALITEM.COLOR_CRUSH:
			iconName = "icon_continueItem05";
			itemText = "continue_itemText05";
			break;
		}
		string addText = string.Empty;
		// addText is set only for listed amounts: moves 5, 15 and 30 map to move00, move01 and
		// move02, and time 15, 30 and 60 map to time00, time01 and time02. Any other amount leaves
		// it empty.
		if (this.mData.item != Def.CONTINUE_ADDITIONALITEM.NONE)
		{
			if (this.mGame.mCurrentStage.LoseType == Def.STAGE_LOSE_CONDITION.NUM_MOVES)
			{
				int addMove = this.mData.addMove;
				if (addMove != 5)
				{
					if (addMove != 15)
					{
						if (addMove == 30)
						{
							addText = "continue_itemText_move02";
						}
					}
					else
					{
						addText = "continue_itemText_move01";
					}
				}
				else
				{
					addText = "continue_itemText_move00";
				}
			}
			else if (this.mGame.mCurrentStage.LoseType == Def.STAGE_LOSE_CONDITION.TIME)
			{
				// The int cast truncates, so an addTime of 30.9 is matched as 30.
				int addTime = (int)this.mData.addTime;
				if (addTime != 15)
				{
					if (addTime != 30)
					{
						if (addTime == 60)
						{
							addText = "continue_itemText_time02";
						}
					}
					else
					{
						addText = "continue_itemText_time01";
					}
				}
				else
				{
					addText = "continue_itemText_time00";
				}
			}
		}
		float balloonScale = 1f;
		if (this.mData.item != Def.CONTINUE_ADDITIONALITEM.NONE)
		{
			GameObject balloon = Util.CreateGameObject("Ballon", gameObject);
			balloon.transform.SetLocalScale(0.8f);
			balloon.transform.SetLocalPosition(15f, -1f);
			// Outside skip mode the balloon is drawn at scale 0.725. In skip mode a NO_MORE_MOVES
			// loss shows the miss character instead, and other reasons show the same balloon.
			if (!this.mStageSkipMode)
			{
				if (this.mData.item != Def.CONTINUE_ADDITIONALITEM.NONE)
				{
					balloonScale = 0.725f;
				}
				base.MakeContinueAdditionalBalloon(balloon, new Vector3(100f, 20f, 0f), new Vector3(balloonScale, balloonScale, 1f), addText, iconName, itemText);
			}
			else if (this.mLoseReason == Def.STAGE_LOSE_REASON.NO_MORE_MOVES)
			{
				uisprite = Util.CreateSprite("item", balloon, this.mAtlas[LabyrinthLoseDialog.LOAD_ATLAS.PUZZLE_CONTINUE_HUD].Image);
				Util.SetSpriteInfo(uisprite, "chara_miss", this.mBaseDepth + 2, new Vector3(0f, 60f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			}
			else
			{
				if (this.mData.item != Def.CONTINUE_ADDITIONALITEM.NONE)
				{
					balloonScale = 0.725f;
				}
				base.MakeContinueAdditionalBalloon(balloon, new Vector3(100f, 20f, 0f), new Vector3(balloonScale, balloonScale, 1f), addText, iconName, itemText);
			}
		}
		else
		{
			// With no bonus balloon, the character and its child jewel panel are centred.
			transform.SetLocalPositionX(0f);
		}
		// Buttons are created after all the content.
		this.CreateButtons();
	}

	/// <summary>
	/// Runs the base resources first, unloads and clears any earlier atlases, starts one load per
	/// enum value, then yields a frame at a time until every AtlasInfo reports IsDone.
	/// </summary>
	public override IEnumerator BuildResource()
	{
		yield return base.StartCoroutine(base.BuildResource());
		if (this.mAtlas == null)
		{
			this.mAtlas = new Dictionary<LabyrinthLoseDialog.LOAD_ATLAS, LabyrinthLoseDialog.AtlasInfo>();
		}
		IEnumerator enumerator = this.mAtlas.Values.GetEnumerator();
		{
			while (enumerator.MoveNext())
			{
				LabyrinthLoseDialog.AtlasInfo atlasInfo = (LabyrinthLoseDialog.AtlasInfo)enumerator.Current;
				atlasInfo.UnLoad();
			}
		}
		this.mAtlas.Clear();
		foreach (object obj in Enum.GetValues(typeof(LabyrinthLoseDialog.LOAD_ATLAS)))
		{
			LabyrinthLoseDialog.LOAD_ATLAS atlasType = (LabyrinthLoseDialog.LOAD_ATLAS)((int)obj);
			// The enum name itself is the resource key, for example "PUZZLE_CONTINUE_HUD".
			LabyrinthLoseDialog.AtlasInfo atlasInfo2 = new LabyrinthLoseDialog.AtlasInfo(atlasType.ToString());
			this.mAtlas.Add(atlasType, atlasInfo2);
			// Loads are started without waiting on each one, so they run side by side; the loop
			// below does the waiting.
			base.StartCoroutine(atlasInfo2.Load(false));
		}
		IEnumerator enumerator2 = this.mAtlas.Values.GetEnumerator();
		{
			while (enumerator2.MoveNext())
			{
				LabyrinthLoseDialog.AtlasInfo info = (LabyrinthLoseDialog.AtlasInfo)enumerator2.Current;
				// IsDone is also true when no async load was started, so an atlas taken from the
				// cache does not hold up the dialog.
				while (!info.IsDone())
				{
					yield return null;
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Unloads the atlases before reporting; mAtlas is left null, so BuildResource must run again
	/// before another build.
	/// </summary>
	public override IEnumerator CloseProcess()
	{
		if (this.mAtlas != null)
		{
			IEnumerator enumerator = this.mAtlas.Values.GetEnumerator();
			{
				while (enumerator.MoveNext())
				{
					LabyrinthLoseDialog.AtlasInfo atlasInfo = (LabyrinthLoseDialog.AtlasInfo)enumerator.Current;
					if (atlasInfo != null)
					{
						atlasInfo.UnLoad();
					}
				}
			}
			this.mAtlas.Clear();
		}
		this.mAtlas = null;
		PlayerEventData ped;
		this.mGame.mPlayer.Data.GetMapData(Def.SERIES.SM_EV, this.mGame.mPlayer.Data.CurrentEventID, out ped);
		if (ped != null)
		{
			PlayerStageData stageData = null;
			int eventID = this.mGame.mCurrentStage.EventID;
			short courseID;
			int main;
			int sub;
			// Splits the combined stage number into course, main and sub, then rebuilds it with
			// the course included to get the server stage id.
			Def.SplitEventStageNo(this.mGame.mCurrentStage.StageNumber, out courseID, out main, out sub);
			this.mGame.mPlayer.GetStageChallengeData(this.mGame.mCurrentStage.Series, eventID, courseID, Def.GetStageNo(main, sub), out stageData);
			int eventStage = Def.GetStageNo((int)courseID, main, sub);
			// The jewel-up chance is sent as 0 or 1.
			int _jewelget_chance = (!this.mHasJewelUpChance) ? 0 : 1;
			int _result;
			// _result is 1 when nothing was bought (NONE) or a stage skip was chosen, and 0 for
			// any other selection.
			if (this.mSelectItem == LoseDialog.SELECT_ITEM.NONE || this.mSelectItem == LoseDialog.SELECT_ITEM.STAGESKIP)
			{
				_result = 1;
			}
			else
			{
				_result = 0;
			}
			// The play count grows only when the last play was this same series and server stage;
			// for example a LastPlayLevelCount of 2 is sent as 3, otherwise 0 is sent.
			int beforeCount = this.mGame.mPlayer.Data.LastPlayLevelCount;
			int stage = Def.GetStageNoForServer(this.mGame.mPlayer.Data.CurrentEventID, eventStage);
			if (this.mGame.mPlayer.Data.LastPlaySeries == this.mGame.mCurrentStage.Series && this.mGame.mPlayer.Data.LastPlayLevel == stage)
			{
				beforeCount++;
			}
			else
			{
				beforeCount = 0;
			}
			// Sent only when event map data exists for the current event, along with the player's
			// current labyrinth jewel total.
			ServerCram.LabyrinthEventBuyContinue(stage, this.mGame.mCurrentStage.EventID, this.mAcquireJewel, beforeCount, _jewelget_chance, _result, ped.LabyrinthData.JewelAmount);
		}
		yield return base.StartCoroutine(base.CloseProcess());
		yield break;
	}

	/// <summary>
	/// Places the jewel frame from the dialog frame size. Portrait gives X = 6 + offset.x and Y =
	/// -height/2 - 30 + offset.y, so a height of 600 gives -330 + offset.y; landscape puts it at X
	/// = width/2 + 95 + offset.x and Y = -height/2 + 125 + offset.y.
	/// </summary>
	public override void OnScreenChanged(ScreenOrientation o)
	{
		base.OnScreenChanged(o);
		switch (o)
		{
		case ScreenOrientation.Portrait:
		case ScreenOrientation.PortraitUpsideDown:
			if (this.mJewelFrame)
			{
				this.mJewelFrame.SetLocalPosition(-194f + this.mGemFramePositionOffsetP.x + 200f, -this.mDialogFrame.localSize.y / 2f - 30f + this.mGemFramePositionOffsetP.y);
			}
			break;
		case ScreenOrientation.LandscapeLeft:
		case ScreenOrientation.LandscapeRight:
			if (this.mJewelFrame)
			{
				this.mJewelFrame.SetLocalPosition(this.mDialogFrame.localSize.x / 2f + 95f + this.mGemFramePositionOffsetL.x, -this.mDialogFrame.localSize.y / 2f + 50f + this.mGemFramePositionOffsetL.y + 75f);
			}
			break;
		}
	}

	private Transform mJewelFrame;

	private int mAcquireJewel;

	private bool mHasJewelUpChance;

	/// <summary>
	/// Starts empty; BuildResource fills it and CloseProcess sets it to null.
	/// </summary>
	private Dictionary<LabyrinthLoseDialog.LOAD_ATLAS, LabyrinthLoseDialog.AtlasInfo> mAtlas = new Dictionary<LabyrinthLoseDialog.LOAD_ATLAS, LabyrinthLoseDialog.AtlasInfo>();

	/// <summary>
	/// Each name is also the resource key loaded for it.
	/// </summary>
	private enum LOAD_ATLAS
	{
		HUD,
		PUZZLE_CONTINUE_HUD_LABYRINTH,
		PUZZLE_CONTINUE_HUD,
		EVENTLABYRINTH_POINT
	}

	/// <summary>
	/// Wraps one image resource; mInit marks that this instance started an async load, and only
	/// then does UnLoad release the image.
	/// </summary>
	public sealed class AtlasInfo : IDisposable
	{
		public AtlasInfo(string key)
		{
			this.mKey = key;
		}

		public ResImage Resource { get; private set; }

		public JALTAROImage Image
		{
			get
			{
				// Stays null until Load has assigned a resource.
				return (this.Resource == null) ? null : this.Resource.Image;
			}
		}

		/// <summary>
		/// The finalizer only unloads; it touches no other managed objects.
		/// </summary>
		~AtlasInfo()
		{
			this.Dispose(false);
		}

		/// <summary>
		/// When the image is already registered and loaded, it is taken synchronously and mInit
		/// stays false, so UnLoad will not release it. Otherwise an async load starts, and mInit is
		/// set only if that load reports state NONE.
		/// </summary>
		public IEnumerator Load(bool not_unload = false)
		{
			if (this.Resource != null)
			{
				this.UnLoad();
			}
			if (this.Resource != null)
			{
				yield break;
			}
			if (Res.ResImageDict.ContainsKey(this.mKey) && ResourceManager.IsLoaded(this.mKey))
			{
				this.Resource = ResourceManager.LoadImage(this.mKey);
				if (this.Resource != null)
				{
					yield break;
				}
			}
			this.Resource = ResourceManager.LoadImageAsync(this.mKey, false);
			if (this.Resource.LoadState == ResourceInstance.LOADSTATE.NONE)
			{
				this.mInit = true;
				this.mForceNotUnload = not_unload;
			}
			yield break;
		}

		/// <summary>
		/// Clears mInit after releasing, so a second call does nothing.
		/// </summary>
		public void UnLoad()
		{
			if (this.mInit)
			{
				ResourceManager.UnloadImage(this.mKey, false);
			}
			this.mInit = false;
		}

		public bool IsDone()
		{
			// True when no async load is being tracked, or when the tracked resource has reached
			// DONE.
			return !this.mInit || (this.mInit && this.Resource != null && this.Resource.LoadState == ResourceInstance.LOADSTATE.DONE);
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// mDisposed ensures the explicit dispose path and the finalizer path unload at most once.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (this.mDisposed)
			{
				return;
			}
			this.UnLoad();
			this.mDisposed = true;
		}

		private string mKey;

		private bool mInit;

		private bool mForceNotUnload;

		private bool mDisposed;
	}
}
