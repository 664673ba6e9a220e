/*
 * Builds and runs the labyrinth event HUD on top of EventCockpit. From the INIT state, Update
 * calls CreateCockpitStatus and then CreateCockpitItems, which create the frames, course and bonus
 * labels, restart and reward-list buttons, jewel gauge, Live2D reward character and next-character
 * popup, and register each movable piece in mLayoutTarget. SetLayout reparents and repositions
 * those registered transforms for portrait or landscape. SetCourseSelectMode and
 * SetStageSelectMode switch which pieces are visible. Each frame UpdateHUD compares the player's
 * jewel amount with a cached copy and, on the first pass or after TriggerUpdateJewel, refreshes
 * the counter, gauge, countdown digits and Live2D character.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// イベントラビリンスコックピット.
/// </summary>
public class EventLabyrinthCockpit : EventCockpit
{
	#region Private Members

	/// <summary>
	/// Layout コンポーネントのアタッチ対象.
	/// </summary>
	private enum LayoutTarget
	{
		/// <summary>
		/// Keys of mLayoutTarget. SetLayout walks every value in declaration order and skips any
		/// value with no registered transform.
		/// </summary>
		Possess,
		Course,
		HowToPlay,
		Title,
		Restart,

		/// <summary>
		/// The two halves of the caption frame: the same sliced sprite twice, with Frame_1 mirrored
		/// by an x scale of -1.
		/// </summary>
		Frame_1,
		Frame_2,
		
		Line,

		Reward,
		RewardList,
		Gauge,
		
		/// <summary>
		/// Portrait and landscape variants of the next-character popup. Both stay active, and
		/// SetLayout shows one and hides the other through alpha.
		/// </summary>
		PopupP,
		PopupL,
	}

	/// <summary>
	/// Layout を適応するコンポーネントの辞書.
	/// </summary>
	private Dictionary<LayoutTarget, Transform> mLayoutTarget = new Dictionary<LayoutTarget, Transform>();

	/// <summary>
	/// Settings for the current event, read in CreateCockpitStatus. They supply the four character
	/// thresholds, the reward list and the course bonus rates.
	/// </summary>
	private SMEventPageData mEventPageData;
	/// <summary>
	/// The player's saved state for the current event. Its LabyrinthData.JewelAmount drives the
	/// counter, gauge, countdown and character choice.
	/// </summary>
	private PlayerEventData mPlayerEventData;
	private GameObject mGoAnchorT;
	private GameObject mGoAnchorTL;
	private GameObject mGoAnchorTR;
	private GameObject mGoAnchorL;
	/// <summary>
	/// Clipping panel that holds the Live2D reward character. UpdateHUD keeps its depth one above
	/// the lowered mPanel.
	/// </summary>
	private UIPanel mPanelL2D;
	/// <summary>
	/// Panel holding both popup variants. It sits one depth above mPanelL2D and is hidden whenever
	/// no further character remains.
	/// </summary>
	private UIPanel mPanelPopup;
	private UILabel mLabelPossessJewel;
	private UILabel mLabelBonusText;
	private UILabel mLabelBonusMul;
	private UILabel mLabelBonusRatio;
	/// <summary>
	/// Course number image. SetStageSelectMode picks its sprite from the selected course.
	/// </summary>
	private UISprite mSpriteCourseNo;
	private UIButton mButtonReward;
	private UIButton mButtonBackToCourse;
	/// <summary>
	/// Next-stage-open animation. UpdateHUD creates it when a new course is unlocked outside course
	/// select and destroys it otherwise. It is null while absent.
	/// </summary>
	private UISsSprite mAnimNextStage;
	/// <summary>
	/// Jewel progress gauge built over the event reward list. OnDestroy disposes it.
	/// </summary>
	private GaugeSprite mGauge;
	/// <summary>
	/// Portrait y shift, at most 20, computed from the screen aspect in CreateCockpitStatus and
	/// subtracted from every portrait position in SetLayout.
	/// </summary>
	private float mPortraitOffset;
	/// <summary>
	/// Set by TriggerUpdateJewel and cleared at the end of every UpdateHUD, so a changed amount is
	/// picked up only on the next UpdateHUD pass after a trigger.
	/// </summary>
	private bool mCanUpdateJewel;
	private JALTAROImage mAtlasEventLabyrinth;
	/// <summary>
	/// Depth for mAnimNextStage, set in CreateCockpitItems to three above its base depth.
	/// </summary>
	private int mAnimNextStageDepth;
	/// <summary>
	/// Parent of the two footer menubar halves, so SetLayout can move them together.
	/// </summary>
	protected GameObject mFooterRoot;

	// ★キャラクターレベルに応じて変化するアニメ一覧.
	private Dictionary<string, UISsSprite> mAnimFeatureJewel = new Dictionary<string, UISsSprite>();

	/// <summary>
	/// Stays -1 until CreateCockpitStatus sets it to base_depth + 3. UpdateHUD reuses it when it
	/// swaps the Live2D character.
	/// </summary>
	private int mLive2dDepth = -1;

	// ★キャッシュデータ.
	private int mCachePanelDepth = -1;
	/// <summary>
	/// Jewel amount last displayed, with -1 meaning nothing shown yet. UpdateHUD subtracts it from
	/// the new amount to size the gauge animation.
	/// </summary>
	private int mCacheJewelAmount = -1;
	/// <summary>
	/// Starts true so the first UpdateHUD refreshes without a trigger. It is cleared after that
	/// pass.
	/// </summary>
	private bool mForceUpdateJewel = true;

	/// <summary>
	/// True while another reward character remains to be earned. JumpDownLive2dCharacter uses it to
	/// decide whether the popup comes back.
	/// </summary>
	private bool mIsNextCharacter = true;

	#endregion// Private Members

	#region Public Methods

	/// <summary>
	/// ショップバッグの位置を調整.
	/// </summary>
	/// <returns>ショップバッグの座標.</returns>
	protected override Vector3 ShopBugLocation()
	{
		// In landscape the bag has one fixed position. Otherwise it sits at y 172, or at y 282
		// when mMugenflg is set, because MugenHeartLocation also places the heart button at (-70,
		// 172) in that case.
		switch (Util.ScreenOrientation)
		{
			case ScreenOrientation.LandscapeLeft:
				return new Vector3(-65f, 65f);
			default:
				return new Vector3(-70f, mMugenflg ? 282 : 172);
		}
	}

	/// <summary>
	/// 無限ボタンの位置を調整.
	/// </summary>
	/// <returns>無限ボタンの座標.</returns>
	protected override Vector3 MugenHeartLocation()
	{
		switch (Util.ScreenOrientation)
		{
			case ScreenOrientation.LandscapeLeft:
				// The shop flag pushes the button 113 units further left: x is -55 without the
				// shop bag and -(55 + 108 + 5) = -168 with it.
				float x_pos = 55 + 108 * (mShopflg ? 1 : 0) + (mShopflg ? 5 : 0);
				return new Vector3(-x_pos, 60f);
			default:
				return new Vector3(-70f, 172f);
		}
	}

	#endregion// Public Methods

	#region Protected Methods

	/// <summary>
	/// 毎フレーム毎の更新.
	/// </summary>
	protected override void Update()
	{
		// Until mGSM is assigned nothing runs, including the state machine and HUD updates.
		if (mGSM == null)
		{
			return;
		}

		switch (mState.GetStatus())
		{
		// Builds the whole HUD at depth 40 in one frame and moves straight to MAIN.
		// CreateCockpitItems ends by calling SetLayout, so it must run after CreateCockpitStatus
		// has registered its pieces, or those pieces keep their creation positions.
		case Cockpit.STATE.INIT:
			CreateCockpitStatus(40);
			CreateCockpitItems(40);
			CreateCockpitDebug(40, -90);
			CreateSaleItem(40);
			// 無限ボタンの生成.
			CreateMugenHeart(40);
			// Buttons are disabled only the first time through. Setting mButtonEnableFlg keeps a
			// later INIT from disabling them again.
			if(mButtonEnableFlg == false)
			{
				SetEnableButtonAction(false);
				mButtonEnableFlg = true;
			}
				
			mState.Change(Cockpit.STATE.MAIN);
			break;

		case Cockpit.STATE.OPEN:
			// The open callback fires with false only on the frame the state became OPEN.
			if (mState.IsChanged())
			{
				if (mOpenCallback != null) { mOpenCallback(false); }
			}
			break;

		case Cockpit.STATE.MAIN:
			// Sale and heart flags are polled every frame and copied into the visibility of the
			// shop bag and the heart button.
			UpdateSaleFlg();

			if(mShopflg == true)
			{
				ShopBagEnable = true;
			}
			else
			{
				ShopBagEnable = false;
			}

			UpdateMugenHeartIconFlg();
			if(mMugenflg == true)
			{
				ShopMugenHeartEnable = true;
			}
			else
			{
				ShopMugenHeartEnable = false;
			}
			break;

		case Cockpit.STATE.CLOSE:
			break;

		case Cockpit.STATE.MOVE:
			// On the first MOVE frame the previous state picks the callback: from OPEN the close
			// callback runs, from CLOSE the open callback runs, each with true.
			if (mState.IsChanged())
			{
				switch (mState.GetPreStatus())
				{
				case STATE.OPEN:
					if (mCloseCallback != null) { mCloseCallback(true); }
					break;
				case STATE.CLOSE:
					if (mOpenCallback != null) { mOpenCallback (true); }
					break;
				}
			}
			break;

		default:
			break;
		}

		mState.Update();
		UpdateUIPanel();

		// UpdateHUD runs on every frame, including the INIT frame, after the gauge and labels have
		// just been created.
		UpdateHUD();

		UpdateDrawFlag();
		UpdateDrawOptionFlag();
		UpdateStatus();
	}

	/// <summary>
	/// HUD表示更新.
	/// </summary>
	private void UpdateHUD()
	{
		// Refreshes when the amount changed after TriggerUpdateJewel, or once on the first frame
		// via mForceUpdateJewel. Both cases require mPlayerEventData and its labyrinth data to
		// be loaded.
		if (mPlayerEventData != null &&
				mPlayerEventData.LabyrinthData != null &&
				((mPlayerEventData.LabyrinthData.JewelAmount != mCacheJewelAmount &&
				mCanUpdateJewel) ||
			mForceUpdateJewel))
		{
			// The gain since the last display. On the forced first pass it is normally 0, because
			// CreateCockpitStatus seeded the cache with the same amount, so the gauge is set
			// rather than animated.
			int addValue = mPlayerEventData.LabyrinthData.JewelAmount - mCacheJewelAmount;
			mCacheJewelAmount = mPlayerEventData.LabyrinthData.JewelAmount;

			if (mEventPageData != null)
			{
				// A key of -1 means no next character has been found yet.
				KeyValuePair<int, int> targetCharacter = new KeyValuePair<int, int>(-1, -1);

				// Pairs of (jewels needed, character ID) for the four reward characters in slot
				// order. The first slot whose threshold exceeds the amount wins, so slot order
				// matters.
				List<KeyValuePair<int, int>> srcData = new List<KeyValuePair<int, int>>()
				{
					new KeyValuePair<int, int>(mEventPageData.CharacterMapSetting.CharacterGetNum_1, mEventPageData.CharacterMapSetting.EventCockpitCharaID_1),
					new KeyValuePair<int, int>(mEventPageData.CharacterMapSetting.CharacterGetNum_2, mEventPageData.CharacterMapSetting.EventCockpitCharaID_2),
					new KeyValuePair<int, int>(mEventPageData.CharacterMapSetting.CharacterGetNum_3, mEventPageData.CharacterMapSetting.EventCockpitCharaID_3),
					new KeyValuePair<int, int>(mEventPageData.CharacterMapSetting.CharacterGetNum_4, mEventPageData.CharacterMapSetting.EventCockpitCharaID_4),
				};

				// Highest threshold seen before the loop stops. Example with thresholds 10, 30,
				// 60, 100: at 45 jewels the loop stops at slot 3 (60) with max 60. At 120 jewels
				// no slot exceeds the amount, so max ends as 100.
				int max = -1;
				foreach (var character_data in srcData)
				{
					if (max < character_data.Key)
					{
						max = character_data.Key;
					}

					if (mCacheJewelAmount < character_data.Key)
					{
						targetCharacter = character_data;
						break;
					}
				}

				// Nothing exceeds the amount, so the slot with the highest threshold is taken. Its
				// key is then at most the amount, which sends it into the completion branch below.
				if (targetCharacter.Key == -1 && max >= 0)
				{
					targetCharacter = srcData.FirstOrDefault(n => n.Key == max);
				}

				// Every character is earned, or no threshold is valid. The popup is hidden,
				// mIsNextCharacter is cleared, and the completion character is used with a key one
				// past the fourth threshold.
				if (targetCharacter.Key < 0 || targetCharacter.Key <= mCacheJewelAmount)
				{
					if (mPanelPopup && mPanelPopup.gameObject.activeSelf)
					{
						mPanelPopup.gameObject.SetActive(false);
					}
					mIsNextCharacter = false;

					targetCharacter = new KeyValuePair<int, int>(mEventPageData.CharacterMapSetting.CharacterGetNum_4 + 1, mEventPageData.CharacterMapSetting.EventCockpitCharaID_Comp);
				}
				else
				{
					// A character remains: the popup is shown and its countdown digits are
					// rewritten.
					if (mPanelPopup && !mPanelPopup.gameObject.activeSelf)
					{
						NGUITools.SetActive(mPanelPopup.gameObject, true);
					}

					if (mAnimFeatureJewel != null)
					{
						// displayValue is the number of jewels still needed, and keta is its digit
						// count. Example: 60 - 45 = 15 gives floor(log10 15) + 1 = 2. Zero counts
						// as one digit.
						int displayValue = targetCharacter.Key - mPlayerEventData.LabyrinthData.JewelAmount;
						int keta = displayValue == 0 ? 1 : (int)Mathf.Log10(displayValue) + 1;
						List<CHANGE_PART_INFO> change_parts_list = new List<CHANGE_PART_INFO>();
		
						// Part-name prefixes for layouts of one to five digits. The suffix k + 1
						// added below selects the digit position within a layout.
						string[] ketaString = new string[]
						{
							"one_", "ten_", "hundred_", "thousand_", "ten_thousand_",
						};

						// Pass k takes the k-th lowest digit, or -1 once the number runs out, and
						// writes the parts prefix[i] + (k + 1) for i ≥ k, 15 parts in all. Only
						// the layout with i + 1 == keta gets digit sprites, and every other part
						// gets "null". For 15, ten_1 shows 5 and ten_2 shows 1, while the other
						// layouts stay empty.
						for (int k = 0; k < ketaString.Length; ++k)
						{
							int value = 0;
							if (displayValue > 0)
							{
								value = displayValue % 10;
							}
							else
							{
								value = -1;
							}

							displayValue /= 10;

							for (int i = k; i < ketaString.Length; ++i)
							{
								change_parts_list.Add(new CHANGE_PART_INFO()
								{
									partName = new StringBuilder(ketaString[i]).Append(k+1).ToString(),
									spriteName = keta == (i + 1) && value >= 0 ?
										new StringBuilder("event_panel_num").Append(value).ToString() :
										"null",
								});
							}
						}

						// The same part list goes to both the portrait and landscape popup
						// animations, so whichever one is visible shows the count.
						if (change_parts_list.Count > 0)
						{
							foreach (var feats in mAnimFeatureJewel)
							{
								if (feats.Value != null)
								{
									ChangeAnime(feats.Value, mAtlasEventLabyrinth, feats.Key, change_parts_list.ToArray());
								}
							}
						}

						change_parts_list.Clear();
						change_parts_list = null;
					}

					mIsNextCharacter = true;
				}

				// The target's Live2D model is created only when CanCreateLive2dCharacter returns
				// false for its ID. A character ID of -1 skips this step.
				if (targetCharacter.Value != -1 && !CanCreateLive2dCharacter((short)targetCharacter.Value))
				{
					CreateLive2d(mGame.mCompanionData[targetCharacter.Value],
										CompanionData.MOTION.STAY0, new IntVector2(200, 200), new IntVector2(200, 200),
										mGSM.MapPageRoot,
										mPanelL2D.gameObject,
										Vector3.zero,
										mLive2dDepth, 0.35f);
				}
			}

			if (mLabelPossessJewel)
			{
				Util.SetLabelText(mLabelPossessJewel, mCacheJewelAmount.ToString());
			}

			if (mGauge != null)
			{
				// 差分値が発生した場合はゲージ加算アニメーションを実行.
				if (addValue != 0)
				{
					// A change in the amount, positive or negative, animates the gauge by that
					// difference over 1 second. With no change the gauge value is simply set.
					mGauge.Animation(addValue, 1.0f);
				}
				else
				{
					mGauge.SetValue(mCacheJewelAmount);
				}
			}
		}

		// Both flags drop on every frame. An amount change that arrives without a new
		// TriggerUpdateJewel is not shown until the next trigger.
		mCanUpdateJewel = false;
		mForceUpdateJewel = false;

		// When mPanel's depth differs from the cache, on the first frame or after an outside
		// change, mPanel moves down one step. The Live2D panel takes its old depth and the popup
		// goes one above that, for example mPanel 50 becomes 49, Live2D 50 and popup 51. Caching
		// the lowered depth stops this from repeating every frame.
		if (mPanel != null &&
			mPanel.depth != mCachePanelDepth)
		{
			mPanel.depth -= 1;
			mPanel.sortingOrder -= 1;

			int depth = mPanel.depth+1;
			int sortingOrder = mPanel.sortingOrder+1;
			if (mPanelL2D)
			{
				mPanelL2D.depth = depth;
				mPanelL2D.sortingOrder = sortingOrder;
			}
			if (mPanelPopup)
			{
				mPanelPopup.depth = depth + 1;
				mPanelPopup.sortingOrder = sortingOrder + 1;
			}
			mCachePanelDepth = (int)mPanel.depth;
		}

		// Next-stage animation: destroyed while course select is open, created once when a new
		// course is unlocked outside course select, and destroyed again when the unlock flag
		// clears.
		if (mGSM is GameStateEventLabyrinth)
		{
			GameStateEventLabyrinth data = mGSM as GameStateEventLabyrinth;

			if (data.IsInCourseSelect && mAnimNextStage != null)
			{
				UnityEngine.Object.Destroy(mAnimNextStage.gameObject);
				mAnimNextStage = null;
			}
			else if (!data.IsInCourseSelect && data.IsNewCourseUnlocked && mAnimNextStage == null)
			{
				// Landscape shrinks the animation to 0.7 and, on wide screens, lowers it to y 90.
				// SetLayout applies the same values when the orientation changes.
				float posY = 100.0f;
				float scale = 1.0f;
				switch (Util.ScreenOrientation)
				{
					case ScreenOrientation.LandscapeLeft:
						scale = 0.7f;
						if (Util.IsWideScreen()) { posY = 90; }
						break;
				}

				mAnimNextStage = Util.CreateUISsSprite("Animation", mAnchorBL.gameObject,
								"LABYRINTH_NEXT_STAGE_OPEN", new Vector3(83f, posY), Vector3.one, mAnimNextStageDepth);

				// With DestroyAtEnd off the object survives playback, so only the branches above
				// remove it.
				mAnimNextStage.DestroyAtEnd = false;
				mAnimNextStage.PlayCount = 0;

				mAnimNextStage.transform.SetLocalScale(scale, scale, 1.0f);
			}
			else if (!data.IsNewCourseUnlocked && mAnimNextStage != null)
			{
				UnityEngine.Object.Destroy(mAnimNextStage.gameObject);
				mAnimNextStage = null;
			}
		}
	}

	/// <summary>
	/// ステータス表示を生成.
	/// </summary>
	/// <param name="base_depth">Base_depth.</param>
	protected override void CreateCockpitStatus(int base_depth)
	{
		// The base class builds the shared status widgets first. The rest adds labyrinth pieces,
		// mostly under the top anchor.
		base.CreateCockpitStatus(base_depth);

		Camera camera = GameObject.Find("Camera").GetComponent<Camera>();
		Vector2 screenSize = Util.LogScreenSize();

		// HUD atlas used only for the reward-list button near the end of this method.
		JALTAROImage atlasHud = ResourceManager.LoadImage("EVENTHUD").Image;

		// イベントラビリンス HUD.
		mAtlasEventLabyrinth = ResourceManager.LoadImage("EVENTLABYRINTH").Image;

		Vector2 screenSizeLog = Util.LogScreenSize();

		mGoAnchorT = mAnchorT.gameObject;
		mGoAnchorTL = mAnchorTL.gameObject;
		mGoAnchorTR = mAnchorTR.gameObject;

		UIFont labelFont = GameMain.LoadFont();
		UISprite sprite = null;
		UIGrid grid = null;
		GameObject go = null;
		UIButton btn = null;
		UILabel label = null;
		string btn_img = "null";
		// Logical screen size with the longer side as x, so the short/long ratio below is the same
		// in either orientation.
		Vector2 resolution = screenSizeLog.x > screenSizeLog.y ? screenSizeLog :
			new Vector2(screenSizeLog.y, screenSizeLog.x);

		float stdAspect = 1136 / 1384f;
		float maxAspect = 0.75f;

		// スマホが横に長いほどポジションをずらす.
		float aspect = resolution.y / resolution.x - stdAspect;
		// The offset scales linearly from 0 at a ratio of 1136/1384 (about 0.821) to 20 at 0.75.
		// Example: a ratio of 0.78 gives 20 × (0.78 − 0.821) / (0.75 − 0.821) ≈ 11.5, and 9/16
		// gives about 73, which is clamped to 20 below.
		mPortraitOffset = aspect == 9 ? 0 : 20.0f * ((resolution.y / resolution.x - stdAspect) / (maxAspect - stdAspect));

		// 場所移動？.
		if (mPortraitOffset > 20.0f)
		{
			// Only the top is clamped. Screens squarer than 1136/1384 keep a negative offset.
			mPortraitOffset = 20.0f;
		}

		// 左スライドアンカー生成.
		mGoAnchorL = Util.CreateAnchor("CockpitAnchorL", mCockpitRoot, UIAnchor.Side.Left, camera).gameObject;

		// Event settings and player data are loaded here, before the gauge, character and
		// thresholds that need them. UpdateHUD and SetStageSelectMode read the same fields later.
		mEventPageData = GameMain.GetEventPageData(mGame.mPlayer.Data.CurrentEventID);
		mGame.mPlayer.Data.GetMapData(Def.SERIES.SM_EV, mGame.mPlayer.Data.CurrentEventID, out mPlayerEventData);

		// ステージクリア状況.
		sprite = Util.CreateImageButton("CaptionFrameL", mGoAnchorT, mAtlasEventLabyrinth).GetComponent<UISprite>();
		Util.SetSpriteInfo(sprite, "event_frame", base_depth - 1, new Vector3(2f, 0f), Vector3.one, false, UIWidget.Pivot.TopLeft);
		sprite.type = UIBasicSprite.Type.Sliced;
		sprite.SetDimensions(570, 267);
		sprite.transform.SetLocalScale(-1f, 1f, 1f);
		sprite.ResizeCollider();

		// All button tints are forced to white, so hovering over or pressing the frame leaves its
		// colour unchanged.
		btn = sprite.GetComponent<UIButton>();
		if (btn != null)
		{
			sprite.color = Color.white;
			btn.hover = Color.white;
			btn.pressed = Color.white;
			btn.disabledColor = Color.white;
		}

		// Add-or-replace keeps exactly one transform per LayoutTarget, even if this method runs
		// again. Each registration below follows the same pattern.
		if (!mLayoutTarget.ContainsKey(LayoutTarget.Frame_1))
		{
			mLayoutTarget.Add(LayoutTarget.Frame_1, sprite.transform);
		}
		else
		{
			mLayoutTarget[LayoutTarget.Frame_1] = sprite.transform;	
		}

		sprite = Util.CreateImageButton("CaptionFrameR", mGoAnchorT, mAtlasEventLabyrinth).GetComponent<UISprite>();
		Util.SetSpriteInfo(sprite, "event_frame", base_depth - 1, new Vector3(-2f, 0f), Vector3.one, false, UIWidget.Pivot.TopLeft);
		sprite.type = UIBasicSprite.Type.Sliced;
		sprite.SetDimensions(570, 267);
		sprite.transform.SetLocalScale(1f, 1f, 1f);
		sprite.ResizeCollider();

		btn = sprite.GetComponent<UIButton>();
		if (btn != null)
		{
			sprite.color = Color.white;
			btn.hover = Color.white;
			btn.pressed = Color.white;
			btn.disabledColor = Color.white;
		}

		if (!mLayoutTarget.ContainsKey(LayoutTarget.Frame_2))
		{
			mLayoutTarget.Add(LayoutTarget.Frame_2, sprite.transform);
		}
		else
		{
			mLayoutTarget[LayoutTarget.Frame_2] = sprite.transform;
		}

		int eventId = mGame.mPlayer.Data.CurrentEventID;
		SMSeasonEventSetting seasonEvent = mGame.mEventData.InSessionEventList[eventId];
		JALTAROImage atlasBanner = ResourceManager.LoadImage(seasonEvent.BannerAtlas).Image;

		sprite = Util.CreateSprite("EventTitle", mGoAnchorT, atlasBanner);
		Util.SetSpriteInfo(sprite, mEventPageData.EventSetting.MapEventTitle,
			base_depth + 2, new Vector3(-136f, -113f), Vector3.one, false, UIWidget.Pivot.Center);

		if (!mLayoutTarget.ContainsKey(LayoutTarget.Title))
		{
			mLayoutTarget.Add(LayoutTarget.Title, sprite.transform);
		}
		else
		{
			mLayoutTarget[LayoutTarget.Title] = sprite.transform;
		}

		sprite = Util.CreateSprite("Line", mGoAnchorT, mAtlasEventLabyrinth);
		Util.SetSpriteInfo(sprite, "line02", base_depth + 2, new Vector3(-136f, -138f), Vector3.one, false, UIWidget.Pivot.Center);
		sprite.type = UIBasicSprite.Type.Sliced;
		sprite.SetDimensions(360, 20);

		if (!mLayoutTarget.ContainsKey(LayoutTarget.Line))
		{
			mLayoutTarget.Add(LayoutTarget.Line, sprite.transform);
		}
		else
		{
			mLayoutTarget[LayoutTarget.Line] = sprite.transform;
		}

		// コースと報酬ラベル.
		grid = Util.CreateGameObject("Course", mGoAnchorT).AddComponent<UIGrid>();
		grid.arrangement = UIGrid.Arrangement.Horizontal;
		grid.cellWidth = 158f;
		grid.pivot = UIWidget.Pivot.Center;
		grid.transform.SetLocalPosition(-130, -111);

		go = grid.gameObject;

		if (!mLayoutTarget.ContainsKey(LayoutTarget.Course))
		{
			mLayoutTarget.Add(LayoutTarget.Course, grid.transform);
		}
		else
		{
			mLayoutTarget[LayoutTarget.Course] = grid.transform;
		}

		// Starts on the course 1 image. SetStageSelectMode replaces it with the selected course.
		mSpriteCourseNo = Util.CreateSprite("Image", go, mAtlasEventLabyrinth);
		Util.SetSpriteInfo(mSpriteCourseNo, "LC_course" + (1),
			base_depth + 2, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);

		go = Util.CreateGameObject("Bonus", go);

		mLabelBonusText = Util.CreateLabel("Header", go, labelFont);
		Util.SetLabelInfo(mLabelBonusText, Localization.Get("Bonus"), base_depth + 2, new Vector3(-49f, -2f), 21, 76, 0, UIWidget.Pivot.Center);
		Util.SetLabelColor(mLabelBonusText, new Color32((byte)(0x55), (byte)(0x37), (byte)(0x29), (byte)(0xFF)));
		Util.SetLabeShrinkContent(mLabelBonusText, 76, 21);
		mLabelBonusText.spacingX = -2;
		mLabelBonusText.effectColor = Color.white;
		mLabelBonusText.effectDistance = new Vector2(2f, 2f);

		mLabelBonusMul = Util.CreateLabel("Cross", go, labelFont);
		Util.SetLabelInfo(mLabelBonusMul, Localization.Get("Xtext"), base_depth + 2, new Vector3(0f, -3f), 26, 26, 0, UIWidget.Pivot.Center);
		Util.SetLabelColor(mLabelBonusMul, new Color32((byte)(0x55), (byte)(0x37), (byte)(0x29), (byte)(0xFF)));
		Util.SetLabeShrinkContent(mLabelBonusMul, 26, 26);
		mLabelBonusMul.effectColor = Color.white;
		mLabelBonusMul.effectDistance = new Vector2(2f, 2f);

		mLabelBonusRatio = Util.CreateLabel("Value", go, labelFont);
		// Starts at "1.0". SetStageSelectMode writes the actual course rate.
		Util.SetLabelInfo(mLabelBonusRatio, "1.0", base_depth + 2, new Vector3(10f, -3f), 26, 70, 0, UIWidget.Pivot.Left);
		Util.SetLabelColor(mLabelBonusRatio, new Color32((byte)(0x55), (byte)(0x37), (byte)(0x29), (byte)(0xFF)));
		Util.SetLabeShrinkContent(mLabelBonusRatio, 70, 26);
		mLabelBonusRatio.spacingX = -3;
		mLabelBonusRatio.effectColor = Color.white;
		mLabelBonusRatio.effectDistance = new Vector2(2f, 2f);

		// リスタートボタン.
		btn_img = "LC_button_restart";
		// Sends OnRestartCourse to mGSM. SetStageSelectMode shows the button and enables it only
		// while a course is being played.
		btn = Util.CreateJellyImageButton("Restart", mGoAnchorT, mAtlasEventLabyrinth, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(btn, btn_img, btn_img, btn_img, base_depth + 1, new Vector3(-229f, -237f), Vector3.one);
		Util.AddImageButtonMessage(btn, mGSM, "OnRestartCourse", UIButtonMessage.Trigger.OnClick);

		if (!mLayoutTarget.ContainsKey(LayoutTarget.Restart))
		{
			mLayoutTarget.Add(LayoutTarget.Restart, btn.transform);
		}
		else
		{
			mLayoutTarget[LayoutTarget.Restart] = btn.transform;	
		}

		// ゲージ.
		GaugeSprite.Config gaugeCof = new GaugeSprite.Config();

		sprite = Util.CreateSprite("Progress", mGoAnchorT, mAtlasEventLabyrinth);
		Util.SetSpriteInfo(sprite, "event_instruction_panel00", base_depth + 1, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Left);
		sprite.type = UIBasicSprite.Type.Sliced;
		sprite.SetDimensions(245, 48);

		go = sprite.gameObject;

		gaugeCof.Frame = sprite;

		if (!mLayoutTarget.ContainsKey(LayoutTarget.Gauge))
		{
			mLayoutTarget.Add(LayoutTarget.Gauge, go.transform);
		}
		else
		{
			mLayoutTarget[LayoutTarget.Gauge] = go.transform;	
		}

		sprite = Util.CreateSprite("Image", go, mAtlasEventLabyrinth);
		Util.SetSpriteInfo(sprite, "event_gauge01", base_depth + 2, new Vector3(6f, 0f), Vector3.one, false, UIWidget.Pivot.Left);
		// A horizontal fill, sized between the minimum and maximum widths of 16 and 190 set below,
		// shows progress toward the next reward.
		sprite.type = UIBasicSprite.Type.Filled;
		sprite.fillDirection = UIBasicSprite.FillDirection.Horizontal;
		sprite.SetDimensions(191, 23);
		gaugeCof.Body = sprite;

		gaugeCof.Icon = Util.CreateGameObject("Item", go);
		gaugeCof.Icon.transform.SetLocalPosition(220f, 0f);
		gaugeCof.IconSize = new IntVector2(42, 42);
		gaugeCof.IconDepth = base_depth + 3;

		label = Util.CreateLabel("Label", go, labelFont);
		Util.SetLabelInfo(label, string.Empty, base_depth + 4, new Vector3(15f, -13f), 17, 180, 0, UIWidget.Pivot.Left);
		Util.SetLabelColor(label, (Color32)Color.white);
		Util.SetLabeShrinkContent(label, 180, 17);
		label.effectStyle = UILabel.Effect.Outline8;
		label.effectColor = new Color32((byte)(0x55), (byte)(0x37), (byte)(0x29), (byte)(0xFF));
		label.effectDistance = new Vector2(2f, 2f);
		gaugeCof.Label = label;

		sprite = Util.CreateSprite("Complete", go, mAtlasEventLabyrinth);
		Util.SetSpriteInfo(sprite, "oldevent_Complete", base_depth + 5, new Vector3(105f, 3f), new Vector3(0.75f, 0.75f, 1.0f), false, UIWidget.Pivot.Center);
		gaugeCof.Complete = sprite;
		
		gaugeCof.MaxHorizontalDimension = 190;
		gaugeCof.MinHorizontalDimension = 16;
		gaugeCof.LocalizeKey = "Labyrinth_CharacterIncentive_02";
		gaugeCof.IsShowNonNextReward = true;
		gaugeCof.AchieveSeKey = "SE_MAP_GET_RBKEY";
		gaugeCof.CompleteIconAtlas = mAtlasEventLabyrinth;
		gaugeCof.CompleteIconKey = "event_instruction_ALLGET";
		mGauge = new GaugeSprite(gaugeCof, mEventPageData.EventRewardList.ToArray());

		// Seeds the gauge and cache with the current amount so the first UpdateHUD pass shows it
		// without animating. Without labyrinth data the gauge starts at 0 and the cache stays at
		// -1.
		if (mPlayerEventData != null && mPlayerEventData.LabyrinthData != null)
		{
			mGauge.SetValue(mPlayerEventData.LabyrinthData.JewelAmount);
			mCacheJewelAmount = mPlayerEventData.LabyrinthData.JewelAmount;
		}
		else
		{
			mGauge.SetValue(0);
		}

		// 報酬枠.
		go = Util.CreateGameObject("Reward", mGoAnchorT);
		go.transform.SetLocalPosition(229f, -177f);

		if (!mLayoutTarget.ContainsKey(LayoutTarget.Reward))
		{
			mLayoutTarget.Add(LayoutTarget.Reward, go.transform);
		}
		else
		{
			mLayoutTarget[LayoutTarget.Reward] = go.transform;
		}

		sprite = Util.CreateSprite("BackGround", go, mAtlasEventLabyrinth);
		Util.SetSpriteInfo(sprite, "event_panel04", base_depth + 2, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
		sprite.type = UIBasicSprite.Type.Sliced;
		sprite.SetDimensions(165, 200);

		sprite = Util.CreateSprite("Character", sprite.gameObject, mAtlasEventLabyrinth);
		Util.SetSpriteInfo(sprite, "event_panel03", base_depth + 3, new Vector3(0f, -2f), Vector3.one, false, UIWidget.Pivot.Center);

		// A soft clip with zero softness crops the Live2D character to a 138×175 window, 2 units
		// above the centre of the reward picture.
		mPanelL2D = Util.CreatePanel("Panel", sprite.gameObject, base_depth + 2, base_depth + 2);
		mPanelL2D.clipping = UIDrawCall.Clipping.SoftClip;
		mPanelL2D.clipSoftness = Vector2.zero;
		mPanelL2D.clipOffset = Vector2.zero;
		mPanelL2D.baseClipRegion = new Vector4(0f, 2f, 138f, 175f);

		// Starts with the first reward character. UpdateHUD swaps it once it has compared the
		// amount with the thresholds.
		mLive2dDepth = base_depth + 3;
		CreateLive2d(mGame.mCompanionData[mEventPageData.CharacterMapSetting.EventCockpitCharaID_1],
			CompanionData.MOTION.STAY0, new IntVector2(275, 275), new IntVector2(200, 200),
			mGSM.MapPageRoot,
			mPanelL2D.gameObject,
			Vector3.zero, mLive2dDepth, 0.35f);

		// 報酬次キャラ演出.
		{
			// One panel holds both popup orientations, so hiding it in UpdateHUD or in the jump
			// coroutines hides both.
			mPanelPopup = Util.CreatePanel("NextPopup", go, base_depth + 2, base_depth + 2);
			mPanelPopup.transform.SetLocalPosition(0, 0);

			{
				var feats = "LABYRINTH_POPUP_PORTRAIT";
				var anim = Util.CreateUISsSprite("AnimationP", mPanelPopup.gameObject,
					feats, new Vector3(-170f, 10f), Vector3.one, base_depth + 3);

				anim.DestroyAtEnd = false;
				anim.PlayCount = 0;

				// Keyed by animation name. ChangeAnime reloads the animation resource by this same
				// key.
				if (mAnimFeatureJewel.ContainsKey(feats))
				{
					mAnimFeatureJewel[feats] = anim;
				}
				else
				{
					mAnimFeatureJewel.Add(feats, anim);
				}

				if (!mLayoutTarget.ContainsKey(LayoutTarget.PopupP))
				{
					mLayoutTarget.Add(LayoutTarget.PopupP, anim.transform);
				}
				else
				{
					mLayoutTarget[LayoutTarget.PopupP] = anim.transform;
				}
			}

			{
				var feats = "LABYRINTH_POPUP_LANDSCAPE";
				var anim = Util.CreateUISsSprite("AnimationL", mPanelPopup.gameObject,
					feats, new Vector3(0f, 115f), Vector3.one, base_depth + 3);

				anim.DestroyAtEnd = false;
				anim.PlayCount = 0;

				if (mAnimFeatureJewel.ContainsKey(feats))
				{
					mAnimFeatureJewel[feats] = anim;
				}
				else
				{
					mAnimFeatureJewel.Add(feats, anim);
				}

				if (!mLayoutTarget.ContainsKey(LayoutTarget.PopupL))
				{
					mLayoutTarget.Add(LayoutTarget.PopupL, anim.transform);
				}
				else
				{
					mLayoutTarget[LayoutTarget.PopupL] = anim.transform;
				}
			}
		}

		// 報酬リスト.
		btn_img = "LC_button_ｌist";
		// Uses the HUD atlas rather than the labyrinth atlas and sends OnRewardList to mGSM.
		btn = Util.CreateJellyImageButton("RewardImage", mGoAnchorT, atlasHud, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(btn, btn_img, btn_img, btn_img, base_depth + 2, new Vector3(91f, -116f), Vector3.one);
		Util.AddImageButtonMessage(btn, mGSM, "OnRewardList", UIButtonMessage.Trigger.OnClick);

		if (!mLayoutTarget.ContainsKey(LayoutTarget.RewardList))
		{
			mLayoutTarget.Add(LayoutTarget.RewardList, btn.transform);
		}
		else
		{
			mLayoutTarget[LayoutTarget.RewardList] = btn.transform;
		}
	}

	/// <summary>
	/// ステータスボタンの生成.
	/// </summary>
	/// <param name="baseDepth">Base depth.</param>
	protected override void CreateCockpitItems(int baseDepth)
	{
		// The base class creates the shared footer items first, including mHowToPlay, whose
		// transform is registered below.
		base.CreateCockpitItems(baseDepth);

		GameObject goParent = mAnchorB.gameObject;
		UISprite sprite;

		// Grouping both menubar halves under one root lets SetLayout drop them by 200 in landscape
		// with a single move.
		mFooterRoot = Util.CreateGameObject("FooterParent", goParent);

		// BGUbreak右.
		float panel_offset_x = 0f;
		float panel_width = 170f;
		// Mirrored pair again: the right half has x scale 1 and the left half -1, each offset 2
		// units from centre.
		sprite = Util.CreateSprite("StatusR", mFooterRoot, HudAtlas);
		Util.SetSpriteInfo(sprite,
			"menubar_frame", baseDepth, new Vector3(-2f + panel_offset_x, 0f - panel_width, 0.0f),
			new Vector3(1f, 1f, 1f), false, UIWidget.Pivot.BottomLeft);

		// BGUbreak左.
		sprite = Util.CreateSprite("StatusL", mFooterRoot, HudAtlas);
		Util.SetSpriteInfo(sprite,
			"menubar_frame", baseDepth, new Vector3(2f + panel_offset_x, 0f - panel_width, 0.0f),
			new Vector3(-1f, 1f, 1f), false, UIWidget.Pivot.BottomLeft);

		if (!mLayoutTarget.ContainsKey(LayoutTarget.HowToPlay))
		{
			mLayoutTarget.Add(LayoutTarget.HowToPlay, mHowToPlay.transform);
		}
		else
		{
			mLayoutTarget[LayoutTarget.HowToPlay] = mHowToPlay.transform;
		}

		JALTAROImage atlasHud = ResourceManager.LoadImage("EVENTHUD").Image;
		GameObject anchorBR = mAnchorBR.gameObject;
		GameObject anchorBL = mAnchorBL.gameObject;
		Vector2 screenSize = Util.LogScreenSize();

		// コースに戻る.
		mButtonBackToCourse = Util.CreateJellyImageButton("Back2", anchorBL, HudAtlas, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(mButtonBackToCourse, "button_back", "button_back", "button_back",
			baseDepth + 2, Vector3.zero, Vector3.one);
		Util.AddImageButtonMessage(mButtonBackToCourse, mGSM, "OnExitStageSelect", UIButtonMessage.Trigger.OnClick);
		mCockpitButtons.Add(mButtonBackToCourse);
		mButtonBackToCourse.transform.SetLocalPosition(55f, 55f);

		// The next-stage animation draws above the footer button at base + 2.
		mAnimNextStageDepth = baseDepth + 3;

		// Lays out everything registered so far for the current orientation, then starts in course
		// select mode with restart and the course grid hidden.
		SetLayout(Util.ScreenOrientation);
		SetCourseSelectMode();
	}

	/// <summary>
	/// 表示レイアウトを設定する.
	/// </summary>
	/// <param name="o">オリエンテーション.</param>
	public override void SetLayout(ScreenOrientation o)
	{
		// The base layout runs first, so the values set here override it for the registered
		// pieces.
		base.SetLayout(o);

		// Each target collects optional changes. Only values set by the current orientation's case
		// are applied, and anything left unset keeps its current value.
		foreach (LayoutTarget target_enum in Enum.GetValues(typeof(LayoutTarget)))
		{
			// The bool test on a Transform is Unity's destroyed-object check, so destroyed pieces
			// are skipped as well as missing keys.
			if (!mLayoutTarget.ContainsKey(target_enum) || !mLayoutTarget[target_enum])
			{
				continue;
			}

			Transform layout_target = mLayoutTarget[target_enum];

			// 変更する場合は Vector3 型.
			Vector3? lt_local_position = null;
			Vector3? lt_local_scale = null;
			float? lt_angle_z = null;

			Vector3? lt_pivot_offset = null;
			Vector2? lt_dimension = null;

			Transform parent_transform = null;

			switch (o)
			{
			case ScreenOrientation.Portrait:
			case ScreenOrientation.PortraitUpsideDown:
				switch (target_enum)
				{
				case LayoutTarget.HowToPlay:
					// The portrait offset is added here and subtracted after the switch, so
					// HowToPlay always ends at y 55. Every other portrait position moves down by
					// mPortraitOffset.
					lt_local_position = new Vector3(-65, 55 + mPortraitOffset);
					break;

				case LayoutTarget.Course:
					parent_transform = mGoAnchorT.transform;
					lt_local_position = new Vector3(-130, -111f);
					break;

				case LayoutTarget.Restart:
					parent_transform = mGoAnchorT.transform;
					lt_local_position = new Vector3(-229f, -237f);
					break;

				case LayoutTarget.RewardList:
					parent_transform = mGoAnchorT.transform;
					lt_local_position = new Vector3(91f, -116f);
					break;

				case LayoutTarget.Possess:
					parent_transform = mGoAnchorT.transform;
					lt_local_position = new Vector3(36, -158f);
					lt_local_scale = Vector3.one;
					break;

				// Portrait resets the landscape rotation and size of both frame halves.
				case LayoutTarget.Frame_1:
					parent_transform = mGoAnchorT.transform;
					lt_angle_z = 0;
					lt_local_position = new Vector3(2, 67);

					lt_dimension = new Vector2(570, 267);
					break;

				case LayoutTarget.Frame_2:
					parent_transform = mGoAnchorT.transform;
					lt_angle_z = 0;
					lt_local_position = new Vector3(-2, 67);

					lt_dimension = new Vector2(570, 267);
					break;

				case LayoutTarget.Title:
					parent_transform = mGoAnchorT.transform;
					lt_local_position = new Vector3(-136, -113f);
					lt_local_scale = Vector3.one;
					break;

				case LayoutTarget.Line:
					parent_transform = mGoAnchorT.transform;
					lt_local_position = new Vector3(-136, -138f);
					lt_dimension = new Vector2(360, 20);
					break;

				case LayoutTarget.Reward:
					parent_transform = mGoAnchorT.transform;
					lt_local_position = new Vector3(229f, -177f);
					lt_local_scale = Vector3.one;
					break;
				case LayoutTarget.Gauge:
					parent_transform = mGoAnchorT.transform;
					lt_local_position = new Vector3(-299, -168f);
					break;
                    
				// Portrait shows the portrait popup at full alpha and hides the landscape one at
				// alpha 0. Landscape does the reverse.
				case LayoutTarget.PopupP: {
						var sprite = layout_target.GetComponent<UISsSprite>();
						if (sprite)
						{
							var color = sprite.color;
							color.a = 1.0f;
							sprite.color = color;
						}
					} break;
                    
				case LayoutTarget.PopupL: {
						var sprite = layout_target.GetComponent<UISsSprite>();
						if (sprite)
						{
							var color = sprite.color;
							color.a = 0;
							sprite.color = color;
						}
					} break;
				}

				if (lt_local_position.HasValue)
				{
					lt_local_position = new Vector3(lt_local_position.Value.x, lt_local_position.Value.y - mPortraitOffset);
				}
                break;

			case ScreenOrientation.LandscapeLeft:
				// offsetRatio grows as the screen gets squarer (see GetOffsetRatio). The landscape
				// entries below move further down by a per-piece factor times this value.
				float offsetRatio = GetOffsetRatio();
                switch (target_enum)
				{
				case LayoutTarget.Course:
					parent_transform = mGoAnchorTL.transform;
					lt_local_position = new Vector3(165, -113f);
					break;

				case LayoutTarget.Restart:
					parent_transform = mGoAnchorTL.transform;
					lt_local_position = new Vector3(366f, -110f);
					break;

				case LayoutTarget.HowToPlay:
					// x moves 108 units left for each shown button (shop, heart, all-crush) and 5
					// more with the shop. With shop and heart shown, x is -(55 + 216 + 5) = -276.
					float x_pos = 55 + 108 * ((mShopflg ? 1 : 0) + (mMugenflg ? 1 : 0) + (mAllCrushFlg ? 1 : 0)) + (mShopflg ? 5 : 0);
					lt_local_position = new Vector3(-x_pos, 55f);
					break;

				case LayoutTarget.Possess:
					lt_local_position = new Vector3(37, -372f);
					lt_local_scale = new Vector3(1.2f, 1.2f, 1);
					break;
				case LayoutTarget.Frame_1:
					// In landscape both halves rotate 90° onto the left anchor and form a vertical
					// sidebar.
					parent_transform = mGoAnchorL.transform;
					lt_angle_z = 90;
					lt_local_position = new Vector3(0, 2f);

					float dHeight_1 = 0;
					if (Util.IsWideScreen())
					{
						float input_screen_ratio = Screen.width > Screen.height ?
							(float)Screen.height / (float)Screen.width :
							(float)Screen.width / (float)Screen.height;

						float std_height_ratio = 9f / 16f;
						float max_height_ratio = 639f / 1384f;

						// Extra height scales from 0 at 9/16 to 110 at 639/1384, using the raw
						// Screen size. Example: a short/long ratio of 0.5 gives (0.5625 − 0.5) /
						// (0.5625 − 0.4617) × 110 ≈ 68.
						dHeight_1 = (std_height_ratio - input_screen_ratio) / (std_height_ratio - max_height_ratio) * 110f;
					}

					lt_dimension = new Vector2(570, 267 + dHeight_1);
					break;

				case LayoutTarget.Frame_2:
					parent_transform = mGoAnchorL.transform;
					lt_angle_z = 90;
					lt_local_position = new Vector3(0, -2f);

					float dHeight_2 = 0;
					if (Util.IsWideScreen())
					{
						float input_screen_ratio = Screen.width > Screen.height ?
							(float)Screen.height / (float)Screen.width :
							(float)Screen.width / (float)Screen.height;

						float std_height_ratio = 9f / 16f;
						float max_height_ratio = 639f / 1384f;

						// Same calculation as Frame_1, so both halves stay the same height.
						dHeight_2 = (std_height_ratio - input_screen_ratio) / (std_height_ratio - max_height_ratio) * 110f;
					}

					lt_dimension = new Vector2(570, 267 + dHeight_2);
					break;

				case LayoutTarget.Title:
					parent_transform = mGoAnchorTL.transform;
					// Example: a 16:9 screen gives offsetRatio ≈ 0.47, putting the title at y -115
					// − 9.3 ≈ -124.3.
					lt_local_position = new Vector3(127, -115f + (-20f * offsetRatio));
					lt_local_scale = new Vector3(0.7f, 0.7f, 1f);
					break;

				case LayoutTarget.Line:
					parent_transform = mGoAnchorTL.transform;
					lt_local_position = new Vector3(130, -135f + (-20 * offsetRatio));
					lt_dimension = new Vector2(243, 20);
					break;

				case LayoutTarget.Reward:
					parent_transform = mGoAnchorTL.transform;
					lt_local_position = new Vector3(130, -280f + (-27f * offsetRatio));
					break;

				case LayoutTarget.RewardList:
					parent_transform = mGoAnchorTL.transform;
					lt_local_position = new Vector3(175, -465f + (-41f * offsetRatio));
					break;

				case LayoutTarget.Gauge:
					parent_transform = mGoAnchorTL.transform;
					lt_local_position = new Vector3(5, -410 + -44f * offsetRatio);
					break;
                    
				case LayoutTarget.PopupP: {
						var sprite = layout_target.GetComponent<UISsSprite>();
						if (sprite)
						{
							var color = sprite.color;
							color.a = 0;
							sprite.color = color;
						}
					} break;
                    
				case LayoutTarget.PopupL: {
						var sprite = layout_target.GetComponent<UISsSprite>();
						if (sprite)
						{
							var color = sprite.color;
							color.a = 1.0f;
							sprite.color = color;
						}
					} break;
				}
				break;
			}

			// 指定したい Transform が存在したら.
			if (parent_transform != null)
			{
				// Reparenting comes before the local values below, so the position is taken
				// relative to the new anchor.
				layout_target.SetParent(parent_transform);
			}

			// 変更したい Vector3 類は一番最後に.
			if (lt_local_position.HasValue)
			{
				layout_target.SetLocalPosition(lt_local_position.Value);
			}
			if (lt_local_scale.HasValue)
			{
				layout_target.transform.localScale = lt_local_scale.Value;
			}
			if (lt_angle_z.HasValue)
			{
				layout_target.transform.SetLocalEulerAnglesZ(lt_angle_z.Value);
			}
			if (lt_dimension.HasValue)
			{
				// Only widgets can be resized. Targets without a UIWidget, such as the grid,
				// ignore lt_dimension.
				UIWidget comp = layout_target.GetComponent<UIWidget>();
				if (comp != null)
				{
					comp.SetDimensions((int)lt_dimension.Value.x, (int)lt_dimension.Value.y);
				}
			}
		}

		// Mirrors the scale and position UpdateHUD gives the animation at creation, so an existing
		// animation follows rotation.
		if (mAnimNextStage)
		{
			// posY starts at 100 each time, so returning to portrait or a non-wide landscape
			// restores the default height.
			float posY = 100.0f;
			if (o == ScreenOrientation.Portrait || o == ScreenOrientation.PortraitUpsideDown)
			{
				mAnimNextStage.transform.SetLocalScale(1f);
			}
			else if (o == ScreenOrientation.Landscape || o == ScreenOrientation.LandscapeLeft)
			{
				if (Util.IsWideScreen())
				{
					posY = 90.0f;
				}
				mAnimNextStage.transform.SetLocalScale(0.7f, 0.7f, 1f);
			}
			mAnimNextStage.transform.SetLocalPositionY(posY);
		}

		// In landscape the bonus labels get an outline, smaller fonts and new offsets. Portrait
		// restores the creation values.
		if (mLabelBonusText)
		{
			if (o == ScreenOrientation.Portrait || o == ScreenOrientation.PortraitUpsideDown)
			{
				mLabelBonusText.transform.SetLocalPosition(-49f, -2f);
				mLabelBonusText.effectStyle = UILabel.Effect.None;
				mLabelBonusText.fontSize = 21;
				mLabelBonusText.spacingX = -2;
			}
			else if (o == ScreenOrientation.Landscape || o == ScreenOrientation.LandscapeLeft)
			{
				mLabelBonusText.transform.SetLocalPosition(-64f, 5);
				mLabelBonusText.effectStyle = UILabel.Effect.Outline8;
				mLabelBonusText.fontSize = 16;
				mLabelBonusText.spacingX = 0;
			}
		}

		if (mLabelBonusMul)
		{
			if (o == ScreenOrientation.Portrait || o == ScreenOrientation.PortraitUpsideDown)
			{
				mLabelBonusMul.transform.SetLocalPosition(0f, -3f);
				mLabelBonusMul.effectStyle = UILabel.Effect.None;
				mLabelBonusMul.fontSize = 26;
			}
			else if (o == ScreenOrientation.Landscape || o == ScreenOrientation.LandscapeLeft)
			{
				mLabelBonusMul.transform.SetLocalPosition(-84f, -13f);
				mLabelBonusMul.effectStyle = UILabel.Effect.Outline8;
				mLabelBonusMul.fontSize = 18;
			}
		}

		if (mLabelBonusRatio)
		{
			if (o == ScreenOrientation.Portrait || o == ScreenOrientation.PortraitUpsideDown)
			{
				mLabelBonusRatio.transform.SetLocalPosition(10f, -3f);
				mLabelBonusRatio.effectStyle = UILabel.Effect.None;
				mLabelBonusRatio.fontSize = 26;
				mLabelBonusRatio.spacingX = -3;
			}
			else if (o == ScreenOrientation.Landscape || o == ScreenOrientation.LandscapeLeft)
			{
				mLabelBonusRatio.transform.SetLocalPosition(-73f, -12f);
				mLabelBonusRatio.effectStyle = UILabel.Effect.Outline8;
				mLabelBonusRatio.fontSize = 20;
				mLabelBonusRatio.spacingX = 0;
			}
		}

		// The footer is lowered by 200 in landscape and returned to the origin in portrait.
		if (o == ScreenOrientation.Portrait || o == ScreenOrientation.PortraitUpsideDown)
		{
			if(mFooterRoot != null)
			{
				mFooterRoot.transform.localPosition = Vector3.zero;
			}
		}
		else if(o == ScreenOrientation.Landscape || o == ScreenOrientation.LandscapeLeft)
		{
			if(mFooterRoot != null)
			{
				mFooterRoot.transform.localPosition = new Vector3(0f, -200f, 0.0f);
			}
		}
	}

	/// <summary>
	/// Course select mode: hides restart, the course grid and back-to-course, and shows the
	/// map-back button and event title. Each toggle checks activeSelf first, so objects already in
	/// the right state are left untouched. SetStageSelectMode does the reverse.
	/// </summary>
	public void SetCourseSelectMode()
	{
		if (mLayoutTarget.ContainsKey(LayoutTarget.Restart) &&
			mLayoutTarget[LayoutTarget.Restart] &&
			mLayoutTarget[LayoutTarget.Restart].gameObject.activeSelf)
		{
			mLayoutTarget[LayoutTarget.Restart].gameObject.SetActive(false);
		}

		if (mLayoutTarget.ContainsKey(LayoutTarget.Course) &&
			mLayoutTarget[LayoutTarget.Course] &&
			mLayoutTarget[LayoutTarget.Course].gameObject.activeSelf)
		{
			mLayoutTarget[LayoutTarget.Course].gameObject.SetActive(false);
		}

		if (mBackToMap && !mBackToMap.gameObject.activeSelf)
		{
			mBackToMap.gameObject.SetActive(true);
		}

		if (mButtonBackToCourse && mButtonBackToCourse.gameObject.activeSelf)
		{
			mButtonBackToCourse.gameObject.SetActive(false);
		}

		if (mLayoutTarget.ContainsKey(LayoutTarget.Title) &&
			mLayoutTarget[LayoutTarget.Title] &&
			!mLayoutTarget[LayoutTarget.Title].gameObject.activeSelf)
		{
			mLayoutTarget[LayoutTarget.Title].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Stage select mode: shows restart, which is pressable only while is_playing_course is true,
	/// shows the course grid with its number and bonus, and swaps the back buttons and title the
	/// other way.
	/// </summary>
	public void SetStageSelectMode(bool is_playing_course)
	{
		if (mLayoutTarget.ContainsKey(LayoutTarget.Restart) && mLayoutTarget[LayoutTarget.Restart])
		{
			if (!mLayoutTarget[LayoutTarget.Restart].gameObject.activeSelf)
			{
				mLayoutTarget[LayoutTarget.Restart].gameObject.SetActive(true);
			}

			JellyImageButton btn = mLayoutTarget[LayoutTarget.Restart].GetComponent<JellyImageButton>();
			if (btn != null)
			{
				btn.SetButtonEnable(is_playing_course);
			}
		}

		if (mLayoutTarget.ContainsKey(LayoutTarget.Course) &&
			mLayoutTarget[LayoutTarget.Course] &&
			!mLayoutTarget[LayoutTarget.Course].gameObject.activeSelf)
		{
			mLayoutTarget[LayoutTarget.Course].gameObject.SetActive(true);
		}

		if (mSpriteCourseNo)
		{
			GlobalLabyrinthEventData data = GlobalVariables.Instance.GetLabyrinthData(mGSM.CurrentEventID);
			if (data != null)
			{
				// Course IDs are 0-based and sprite names 1-based, so a selected course ID of 1
				// shows "LC_course2".
				Util.SetSpriteImageName(mSpriteCourseNo, "LC_course" + (data.LabyrinthSelectedCourseID+1), Vector3.one, false);
			}
		}

		if (mLabelBonusRatio != null)
		{
			// The rate is stored in tenths: 15 shows as "1.5" and 10 as "1.0". The course index
			// comes from the player's saved CourseID.
			int bonus = mEventPageData.EventCourseList[(int)mPlayerEventData.CourseID].CourseBonusRate;
			Util.SetLabelText(mLabelBonusRatio, (bonus / 10f).ToString("0.0"));
		}

		if (mBackToMap && mBackToMap.gameObject.activeSelf)
		{
			mBackToMap.gameObject.SetActive(false);
		}

		if (mButtonBackToCourse && !mButtonBackToCourse.gameObject.activeSelf)
		{
			mButtonBackToCourse.gameObject.SetActive(true);
		}

		if (mLayoutTarget.ContainsKey(LayoutTarget.Title) &&
			mLayoutTarget[LayoutTarget.Title] &&
			mLayoutTarget[LayoutTarget.Title].gameObject.activeSelf)
		{
			mLayoutTarget[LayoutTarget.Title].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Lets the next UpdateHUD pass show a changed jewel amount. Call it after JewelAmount changes.
	/// </summary>
	public void TriggerUpdateJewel()
	{
		mCanUpdateJewel = true;
	}

	/// <summary>
	/// Rewrites an SS animation so named parts show chosen atlas sprites. Each matching part gets
	/// new UVs and quad vertices from the sprite's atlas data, then the sprite's materials are
	/// reset and the animation is reassigned and played.
	/// </summary>
	private void ChangeAnime(UISsSprite sprite, JALTAROImage atlas, string anim_key, params CHANGE_PART_INFO[] change_parts)
	{
		if (change_parts == null || sprite == null) { return; }

		// 破棄.
		sprite.Animation = null;

		// レベルアップアニメ読み込み.
		ResSsAnimation res_anim = ResourceManager.LoadSsAnimation(anim_key);
		// The animation is loaded by key, and the part list of the loaded animation is edited
		// directly.
		if (res_anim == null) { return; }
		SsAnimation anim = res_anim.SsAnime;
		if (anim == null) { return; }

		// ハッシュ調査用ディクショナリ構築.
		Dictionary<int, CHANGE_PART_INFO> dic = new Dictionary<int, CHANGE_PART_INFO>();
		for (int i = 0; i < change_parts.Length; ++i)
		{
			// Parts are matched by the hash of their name. Two entries with the same part name
			// make Dictionary.Add throw.
			dic.Add(change_parts[i].partName.GetHashCode(), change_parts[i]);
		}

		// アニメデータの取得.
		SsPartRes[] part_res = anim.PartList;

		// 編集開始.
		for (int i = 0; i < part_res.Length; ++i)
		{
			// RootPartは除外.
			if (part_res[i].IsRoot) { continue; }

			CHANGE_PART_INFO part_info;
			// Parts not in the change list keep their existing UVs and vertices.
			if (!dic.TryGetValue(part_res[i].Name.GetHashCode(), out part_info)) { continue; }

			// UV値の取得.
			Vector2 uv_offset = atlas.GetOffset(part_info.spriteName);
			Vector2 uv_size = atlas.GetSize(part_info.spriteName);
			float left = uv_offset.x;
			float bottom = uv_offset.y;
			float right = uv_offset.x + uv_size.x;
			// UV corners are listed top-left, top-right, bottom-right, bottom-left, matching the
			// vertex order below.
			float top = uv_offset.y + uv_size.y;

			// UV値の設定.
			part_res[i].UVs = new Vector2[] { new Vector2(left, top), new Vector2(right, top),
												new Vector2(right, bottom), new Vector2(left, bottom) };

			float pivot_z;
			// ピボットオフセット.
			Vector4 sprite_offset = atlas.GetPixelPadding(part_info.spriteName);
			uv_size = atlas.GetPixelSize(part_info.spriteName);
			// The pivot comes from centerOffset when enableOffset is set. Otherwise it comes from
			// the part's origin, except that a part with a 1×1 picture area is pivoted at the
			// centre of the new sprite.
			if (part_info.enableOffset)
			{
				uv_offset = part_info.centerOffset;
			}
			else
			{
				uv_offset = new Vector2(part_res[i].OriginX, part_res[i].OriginY);

				if (part_res[i].PicArea.Right - part_res[i].PicArea.Left == 1 &&
					part_res[i].PicArea.Bottom - part_res[i].PicArea.Top == 1)
				{
					uv_offset.x =  uv_size.x/2;
					uv_offset.y =  uv_size.y/2;
				}
			}

			// The sprite's pixel padding moves the pivot by its x and y and shrinks the quad by x
			// + z horizontally and y + w vertically.
			uv_offset.x += sprite_offset.x;
			uv_offset.y += sprite_offset.y;

			uv_size.x -= sprite_offset.x + sprite_offset.z;
			uv_size.y -= sprite_offset.y + sprite_offset.w;

			// Quad corners relative to the pivot, with y up. Example: a 40×60 quad pivoted at (20,
			// 30) spans x -20 to 20 and y -30 to 30.
			left =  -uv_offset.x;
			bottom =  -(uv_size.y - uv_offset.y);
			right = uv_size.x - uv_offset.x;
			top = uv_offset.y;
			pivot_z = 0.0f;

			//頂点座標の設定.
			part_res[i].OrgVertices = new Vector3[]
			{
				new Vector3(left, top, pivot_z), new Vector3(right, top, pivot_z),
				new Vector3(right, bottom, pivot_z), new Vector3(left, bottom, pivot_z)
			};
		}

		UISsPart[] parts = sprite.GetParts();
		if (parts != null)
		{
			for(int i = 0; i < parts.Length; ++i)
			{
				// Materials left from the previous playback are reverted and the cached material
				// slots cleared before the edited animation is assigned and played.
				parts[i].RevertChangedMaterial();
			}
		}
		if (sprite._materials != null)
		{
			for (int i = 0; i < sprite._materials.Length; ++i)
			{
				sprite._materials[i] = null;
			}
		}
		sprite.Animation = anim;

		sprite.Play();
	}

	/// <summary>
	/// Returns 0 at the widest ratio of 1384:639 and 1 at 4:3, linear in between and beyond. A 16:9
	/// screen gives (2.166 − 1.778) / (2.166 − 1.333) ≈ 0.47, a screen squarer than 4:3 gives more
	/// than 1, and one wider than 1384:639 gives a negative value.
	/// </summary>
	private float GetOffsetRatio()
	{
		float maxRatio = 1384.0f/639.0f;
		float stdRatio = 1024.0f/768.0f;

		float currentRatio = maxRatio;
		Vector2 screen = Util.LogScreenSize();
		if (screen.x > screen.y)
		{
			currentRatio = screen.x / screen.y;
		}
		else
		{
			currentRatio = screen.y / screen.x;
		}

		return  ((maxRatio - currentRatio) / (maxRatio - stdRatio));
	}

	public override IEnumerator JumpUpLive2dCharacter(CompanionData.MOTION motion)
	{
		// The popup is hidden before the base jump-up animation starts.
		if (mPanelPopup != null)
		{
			NGUITools.SetActive(mPanelPopup.gameObject, false);
		}

		yield return StartCoroutine(base.JumpUpLive2dCharacter(motion));
	}

	public override IEnumerator JumpDownLive2dCharacter(CompanionData.MOTION motion, CompanionData.MOTION after_loop_motion = CompanionData.MOTION.STAY0)
	{
		// After the jump-down finishes, the popup returns only if mIsNextCharacter says a
		// character remains.
		yield return StartCoroutine(base.JumpDownLive2dCharacter(motion, after_loop_motion));

		if (mPanelPopup != null)
		{
			NGUITools.SetActive(mPanelPopup.gameObject, mIsNextCharacter);
		}
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	protected override void OnDestroy()
	{
		// スライドアンカー削除.
		if (GameObject.Find("Anchor") != null && mGoAnchorL != null)
		{
			// The left anchor is destroyed only while an object named "Anchor" can still be found.
			GameMain.SafeDestroy(mGoAnchorL);
		}
		// The gauge is disposed and cleared before the base teardown runs.
		if (mGauge != null)
		{
			mGauge.Dispose();
		}
		mGauge = null;

		base.OnDestroy();
	}

	#endregion// Protected Methods
}
