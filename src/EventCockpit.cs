/*
 * Builds the event-map cockpit. It lays out the bottom buttons, each sending a message to mGSM. In
 * old-event mode it also shows a countdown panel for the replayed event. That countdown runs in a
 * per-frame coroutine that stays idle until CanOldEventCountUpRemain is set, then sets
 * IsOldEventFinished when time runs out, which lets TryOpenOldEventExtensionDialog offer an
 * extension. Accepting the offer plays an effect and a count-up animation, then saves the new
 * close time and restarts the countdown. The nested Live2dInfo holds at most one partner
 * character; the jump coroutines wait for it to finish loading before easing its height and
 * shadow.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System;

/// <summary>
/// イベント画面のコックピットの基底
/// </summary>
public abstract class EventCockpit : Cockpit
{
	private const float ANIMATION_CURVE_TANGENT = 1.5708f;

	#region Menber Variable

	/// <summary>
	/// Frame of the countdown panel, pulsed by the extension animation. It is only set in old-event
	/// mode, so it stays null otherwise, and readers test it with Unity's implicit bool.
	/// </summary>
	protected Transform mOldEventRemainFrame = null;
	private UILabel mOldEventRemainLabel = null;
	/// <summary>
	/// Localized format with three slots: total hours, minutes and seconds.
	/// </summary>
	private string mOldEventRemainText = string.Empty;

	protected UIButton mBackToMap;
	protected UIButton mHowToPlay;
	protected UIButton mGiftButton;

	/// <summary>
	/// Set from outside to release the extension animation from its wait before the effect plays.
	/// Only this class reads it.
	/// </summary>
	public bool CanOldEventPlutoEffect { private get; set; }
	/// <summary>
	/// True from the moment the extension animation starts waiting for permission to play its
	/// effect until the confirm dialog closes.
	/// </summary>
	public bool IsOldEventPlutoEffecting { get; private set; }
	/// <summary>
	/// Set when the countdown loop sees no time left. It gates TryOpenOldEventExtensionDialog and
	/// is cleared again once an extension completes.
	/// </summary>
	public bool IsOldEventFinished { get; private set; }
	/// <summary>
	/// Until this is set, the countdown loop yields every frame without touching the label.
	/// </summary>
	public bool CanOldEventCountUpRemain { private get; set; }

	private Live2dInfo mLive2dInfo = null;

	#endregion

	protected EventCockpit() : base() { }

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Dispose destroys the partner and root GameObjects, so this releases the character with
		// the cockpit.
		if (this.mLive2dInfo != null) this.mLive2dInfo.Dispose();
		this.mLive2dInfo = null;
	}

	/// <summary>
	/// 上段 : ステータスパート生成
	/// (テキスト表示や、Pゲージの表示など)
	/// </summary>
	protected override void CreateCockpitStatus(int baseDepth)
	{
		PlayerOldEventData old_ev_data;
		// Read before the mode check so that the branch closures below can capture the record and
		// update it.
		this.mGame.mPlayer.Data.GetOldEventData((short)this.mGame.mPlayer.Data.CurrentEventID, out old_ev_data);
		
		if (this.mGame.mOldEventMode == true)
		{
			var old_event_remain = Util.CreateSprite("Door", this.mAnchorTR.gameObject, this.HudAtlas);
			Util.SetSpriteInfo(old_event_remain, "oldevent_panel_timelimit", baseDepth + 2, new Vector3(-140, -230), Vector3.one, false, UIWidget.Pivot.Center);
			old_event_remain.type = UIBasicSprite.Type.Sliced;
			old_event_remain.SetDimensions(250, 36);
			this.mOldEventRemainFrame = old_event_remain.transform;
			
			this.mOldEventRemainText = Localization.Get("OldEventCount_Open");
			this.mOldEventRemainLabel = Util.CreateLabel("DoorRemain", old_event_remain.gameObject, GameMain.LoadFont());
			// This 24-hour text is overwritten at once by the UpdateOldEventRemain call in
			// whichever branch runs below.
			Util.SetLabelInfo(this.mOldEventRemainLabel, string.Format(this.mOldEventRemainText, 24, 0, 0), baseDepth + 3, new Vector3(0, 0, 0), 20, 0, 0, UIWidget.Pivot.Center);
			Util.SetLabelColor(this.mOldEventRemainLabel, new Color32(255, 240, 113, 255));

			var remain = TimeSpan.Zero;
			// There are three cases: an extension was just granted, the event was just opened, or
			// an already running event is resumed.
			if (this.mGame.mOldEventExtend == true)
			{
				// Moves the close time back by the whole extension length so the animation starts
				// from the pre-extension remain and counts up by that length. This shifted value
				// is not saved here.
				old_ev_data.CloseTime = old_ev_data.CloseTime.Subtract(new TimeSpan(0, Def.OLD_EVENT_UNLOCKMINUTES + Def.OLD_EVENT_CONTINUE_ADDITIONALMINUTES, 0));
				this.UpdateOldEventRemain(old_ev_data.CloseTime, out remain);
				// The callback is null, so nothing runs after the sequence ends.
				this.StartCoroutine(this.Routine_OldEventExtensionAnimation(old_ev_data, null));
			}
			else if (this.mGame.mOldEventOpen == true)
			{
				// The 999 ms keeps the first display at the full minutes; without it, truncation
				// would show one second less.
				old_ev_data.CloseTime = DateTimeUtil.Now().Add(new TimeSpan(0, 0, Def.OLD_EVENT_UNLOCKMINUTES, 0, 999));
				this.UpdateOldEventRemain(old_ev_data.CloseTime, out remain);

				// The real window starts only when counting is allowed. The callback re-anchors
				// the close time to that moment, saves it and clears the open flag.
				this.StartCoroutine(this.Routine_OldEventRemain(old_ev_data, () => {
					old_ev_data.CloseTime = DateTimeUtil.Now().Add(new TimeSpan(0, 0, Def.OLD_EVENT_UNLOCKMINUTES, 0, 999));
					this.mGame.mPlayer.Data.SetOldEventData(old_ev_data.EventID, old_ev_data);
					this.mGame.Save();
					this.mGame.mOldEventOpen = false;
					return old_ev_data;
				}));
			}
			else
			{
				var end_time = old_ev_data.CloseTime;
				// The span is captured now so that time spent before counting is allowed is not
				// deducted; the callback later sets the close time to Now plus this span.
				var remain_span = old_ev_data.CloseTime - DateTimeUtil.Now();
				this.UpdateOldEventRemain(end_time, out remain);
				this.StartCoroutine(this.Routine_OldEventRemain(old_ev_data, () => {
					old_ev_data.CloseTime = DateTimeUtil.Now() + remain_span;
					this.mGame.mPlayer.Data.SetOldEventData(old_ev_data.EventID, old_ev_data);
					this.mGame.Save();
					return old_ev_data;
				}));
			}
		}

		this.CreateCockpitTop(baseDepth);
	}

	/// <summary>
	/// 下段 : ボタン類生成
	/// </summary>
	protected override void CreateCockpitItems(int baseDepth)
	{
		GameObject anchor_bottom = mAnchorB.gameObject;
		GameObject anchor_bottom_left = mAnchorBL.gameObject;
		GameObject anchor_bottom_right = mAnchorBR.gameObject;

		// The help button takes its sprite from a separate event atlas rather than HudAtlas.
		var event_hud_atlas = ResourceManager.LoadImage("EVENTHUD").Image;
		var size = Util.LogScreenSize();

		string key = null;

		key = "button_exit";
		this.mBackToMap = Util.CreateJellyImageButton("Back", anchor_bottom_left, this.HudAtlas, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(this.mBackToMap, key, key, key, baseDepth + 2, Vector3.zero, Vector3.one);
		Util.AddImageButtonMessage(this.mBackToMap, this.mGSM, "OnEventExit", UIButtonMessage.Trigger.OnClick);
		this.mCockpitButtons.Add(this.mBackToMap);
		this.mBackToMap.SetLocalPosition(55.0f, 55.0f);
		
		// イベントメール
		key = "button_mailbox";
		this.mGiftButton = Util.CreateJellyImageButton("Mail", anchor_bottom_left, this.HudAtlas, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(this.mGiftButton, key, key, key, baseDepth + 2, Vector2.zero, Vector2.one);
		Util.AddImageButtonMessage(this.mGiftButton, this.mGSM, "OnGiftPushed", UIButtonMessage.Trigger.OnClick);
		this.mCockpitButtons.Add(this.mGiftButton);
		// Bottom-left buttons step 108 units to the right from 55: exit at 55, mail at 163 and the
		// advertise button at 271.
		this.mGiftButton.SetLocalPosition(55.0f + 108.0f, 55.0f);

		// Exclamation mark on the mail button, created hidden.
		this.mMailAttention = Util.CreateGameObject("MailAttention", this.mGiftButton.gameObject).AddComponent<Attention>();
		this.mMailAttention.Init(1.0f, baseDepth + 3, new Vector3(30.0f, -25.0f), this.HudAtlas, "icon_exclamation");
		this.mMailAttention.SetAttentionEnable(false);

		// Advertise
		SMEventPageData page_data = GameMain.GetEventPageData(this.mGame.mPlayer.Data.CurrentEventID);
		// The advertise button appears only when the event's flag equals 1. EnableAdvEnter chooses
		// between the active look and handler and the coming-soon ones.
		if (page_data.EventSetting.AdvButtonFlg == 1)
		{
			key = "button_comingsoon";
			string callback_str = "OnGameCenterNoEnterPushed";
			string button_name = "GameCenterOFF";

			if (this.mGame.EnableAdvEnter() == true)
			{
				key = "button_gesen";
				callback_str = "OnGameCenterPushed";
				button_name = "GameCenter";
			}

			this.mButtonGameCenter = Util.CreateJellyImageButton(button_name, anchor_bottom_left, this.HudAtlas, Util.BUTTON_TYPE.NORMAL);
			Util.SetImageButtonInfo(this.mButtonGameCenter, key, key, key, baseDepth + 2, Vector3.zero, Vector3.one);
			Util.AddImageButtonMessage(this.mButtonGameCenter, this.mGSM, callback_str, UIButtonMessage.Trigger.OnClick);
			this.mCockpitButtons.Add(this.mButtonGameCenter);
			this.mButtonGameCenter.SetLocalPosition(55.0f + 108.0f * 2, 55.0f);
			this.StartCoroutine(this.UpdateGameCenterButton(this.mButtonGameCenter, baseDepth + 3));
		}

		key = "LC_button_howto";
		this.mHowToPlay = Util.CreateJellyImageButton("Howto", anchor_bottom_right, event_hud_atlas, Util.BUTTON_TYPE.NORMAL);
		Util.SetImageButtonInfo(this.mHowToPlay, key, key, key, baseDepth + 2, Vector3.zero, Vector3.one);
		Util.AddImageButtonMessage(this.mHowToPlay, this.mGSM, "OnEventHelp", UIButtonMessage.Trigger.OnClick);
		this.mCockpitButtons.Add(this.mHowToPlay);
		this.mHowToPlay.SetLocalPosition(-55.0f, 55.0f);
	}

	public virtual void SetLayout(ScreenOrientation o) { }

	/// <summary>
	/// Writes the time left into the countdown label and returns whether any remains. For example,
	/// an end time 90 s away shows 0, 1, 30 and returns true; an end time already passed shows 0,
	/// 0, 0 and returns false. With no label it returns false and a zero result.
	/// </summary>
	private bool UpdateOldEventRemain(DateTime end_time, out TimeSpan result)
	{
		if (!this.mOldEventRemainLabel)
		{
			result = TimeSpan.Zero;
			return false;
		}

		result = end_time - DateTimeUtil.Now();
		
		if (result.TotalSeconds <= 0)
		{
			Util.SetLabelText(this.mOldEventRemainLabel, string.Format(this.mOldEventRemainText, 0, 0, 0));
			return false;
		}
		else
		{
			// Days are folded into hours, so a span of 1 day 6 h shows as 30 hours.
			Util.SetLabelText(this.mOldEventRemainLabel, string.Format(this.mOldEventRemainText, (result.Days * 24 + result.Hours), result.Minutes, result.Seconds));
		}

		return true;
	}

	/// <summary>
	/// Returns false and shows nothing unless the countdown has finished, the extension offer is
	/// not yet done and the event has been opened. Otherwise it locks the cockpit in WAIT, grays
	/// the screen and opens the dialog; on_stay or on_move runs later from the player's answer.
	/// </summary>
	public bool TryOpenOldEventExtensionDialog(Action on_stay, Action on_move)
	{
		if (!this.IsOldEventFinished) return false;
		PlayerOldEventData data;
		this.mGame.mPlayer.Data.GetOldEventData((short)this.mGame.mPlayer.Data.CurrentEventID, out data);
		if (data.ExtendedOfferDone) return false;
		if (!data.HasOpened) return false;
		
		this.mState.Reset(Cockpit.STATE.WAIT, false);
		this.StartCoroutine(this.mGSM.GrayOut());
		data.EventID = (short)this.mGame.mPlayer.Data.CurrentEventID;
		
		var dialog = Util.CreateGameObject("OldEventContinueDialog", this.mAnchorC).AddComponent<OldEventContinueDialog>();
		dialog.Init
		(
			data.EventID,
			OldEventContinueDialog.PLACE.EVENT_MAP,
			true
		);
		
		dialog.SetClosedCallback(i =>
		{
			this.StartCoroutine(this.mGSM.GrayIn());
			// Every answer first puts the state back to MAIN. For POSITIVE this order matters: the
			// animation's first loop waits for MAIN, and because the flag is already set it passes
			// its permission wait in the same call.
			switch (i)
			{
				case OldEventContinueDialog.SELECT_ITEM.POSITIVE:
					this.mState.Change(STATE.MAIN);
					this.CanOldEventPlutoEffect = true;
					// Same roll-back by the extension length as in CreateCockpitStatus, so the
					// count-up starts from the current remain.
					data.CloseTime = data.CloseTime.Subtract(new TimeSpan(0, Def.OLD_EVENT_UNLOCKMINUTES + Def.OLD_EVENT_CONTINUE_ADDITIONALMINUTES, 0));
					this.StartCoroutine(this.Routine_OldEventExtensionAnimation(data, on_stay));
					break;

				case OldEventContinueDialog.SELECT_ITEM.NEGATIVE:
					this.mState.Change(STATE.MAIN);
					if (on_move != null) on_move();
					break;

				case OldEventContinueDialog.SELECT_ITEM.ERROR:
					this.mState.Change(STATE.MAIN);
					if (on_stay != null) on_stay();
					break;
			}

			UnityEngine.Object.Destroy(dialog.gameObject);
			dialog = null;
		});

		return true;
	}

	/// <summary>
	/// The begin callback runs once, on the first frame counting is allowed, and the record it
	/// returns replaces the local copy, including its close time. The loop ends when
	/// UpdateOldEventRemain reports no time left.
	/// </summary>
	private IEnumerator Routine_OldEventRemain(PlayerOldEventData old_ev_data, Func<PlayerOldEventData> on_begine_countup = null)
	{
		bool isBegine = false;
		TimeSpan remain;

		while (true)
		{
			if (this.CanOldEventCountUpRemain)
			{
				if (isBegine == false)
				{
					if (on_begine_countup != null)
					{
						old_ev_data = on_begine_countup();
					}
				}

				isBegine = true;

				if (this.UpdateOldEventRemain(old_ev_data.CloseTime, out remain) == false)
				{
					break;
				}
			}
			
			yield return null;
		}

		this.IsOldEventFinished = true;
	}

	private IEnumerator Routine_OldEventExtensionAnimation(PlayerOldEventData old_ev_data, Action on_finished_callback)
	{
		var TOTAL_OLD_EVENT_UNLOCK_MINUTES = Def.OLD_EVENT_UNLOCKMINUTES + Def.OLD_EVENT_CONTINUE_ADDITIONALMINUTES;
		var remain = old_ev_data.CloseTime - DateTimeUtil.Now();
		// Clamped so that an expired close time makes the count-up start from zero.
		if (remain.Ticks < 0) remain = TimeSpan.Zero;
		while (this.mState.GetStatus() != Cockpit.STATE.MAIN) yield return null;
		// Waits until the cockpit is in MAIN, then holds it in WAIT for the whole sequence.
		this.mState.Reset(Cockpit.STATE.WAIT, false);
		
		// Signals that the sequence is ready, then waits until CanOldEventPlutoEffect is set
		// before graying out and playing the effect.
		this.IsOldEventPlutoEffecting = true;
		while (this.CanOldEventPlutoEffect == false) yield return null;
		this.StartCoroutine(this.mGSM.GrayOut());
		
		yield return new WaitForSeconds(0.5f);

		var isFinishedEffect = false;
		var effect = Util.CreateGameObject("Pluto", this.mAnchorC).AddComponent<OldEventExtendEffect>();
		effect.SetFinishedCallback(() => isFinishedEffect = true);
		while (isFinishedEffect == false) yield return null;
		this.StartCoroutine(this.mGSM.GrayIn());
		
		yield return new WaitForSeconds(0.5f);
			
		// Runs from 0 to the full extension in seconds over 1.5 s. Both keyframes have flat
		// tangents, so the count-up eases in and out.
		var animTime = new AnimationCurve
		(
			new Keyframe(0, 0),
			new Keyframe(1.5f, TOTAL_OLD_EVENT_UNLOCK_MINUTES * 60)
		);
		// Keys at 1.0 for time 0 and 1.125 for time 0.25; with ping-pong wrap the frame pulses
		// between these two scales every 0.25 s.
		var animScale = new AnimationCurve();
		for (var i = 0; i < 2; i++)
		{
			animScale.AddKey(i * 0.25f, 1 + (i % 2) * 0.125f);
		}

		animScale.preWrapMode = animScale.postWrapMode = WrapMode.PingPong;
		this.mGame.PlaySe("SE_OLD_EVENT_EXTENSION_01");	// パルートしてる音
		// An overshoot of 1.5 is clamped so that one last frame shows exactly the full extension.
		// For example, 1.45 + 0.1 becomes 1.5; on the next pass prev is 1.5, remain takes the
		// final span (for a 600 s remain and T extension minutes, 600 + 60·T s), and the loop
		// exits.
		for (var time = 0.0f; time <= 1.5f; )
		{
			// Curve values are truncated to whole seconds before being added to the starting
			// remain.
			var span = TimeSpan.Zero.Add(new TimeSpan(0, 0, (int)animTime.Evaluate(time))) + remain;
			if (this.mOldEventRemainFrame) this.mOldEventRemainFrame.SetLocalScale(animScale.Evaluate(time));
			if (this.mOldEventRemainLabel) Util.SetLabelText(this.mOldEventRemainLabel, string.Format(this.mOldEventRemainText, (span.Days * 24 + span.Hours), span.Minutes, span.Seconds));
			yield return null;

			var prev = time;
			time += Time.deltaTime;
			if (prev == 1.5f)
			{
				remain = span;
			}
			else if (prev < 1.5f && time > 1.5f)
			{
				time = 1.5f;
			}
		}

		yield return new WaitForSeconds(0.5f);

		var dialog = Util.CreateGameObject("ExtensionConfirmDialog", this.mAnchorC).AddComponent<ConfirmDialog>();
		// Integer division turns minutes into hours for the text, so 120 becomes 2 and 90 becomes
		// 1.
		dialog.Init(Localization.Get("OldEventExtensionOffer_B_Title"), string.Format(Localization.Get("OldEventExtensionOffer_B_Desc"), TOTAL_OLD_EVENT_UNLOCK_MINUTES / 60), ConfirmDialog.CONFIRM_DIALOG_STYLE.OK_ONLY, true, true);
		dialog.SetCallback(DialogBase.CALLBACK_STATE.OnCloseFinished, new UnityEngine.Events.UnityAction[] { () =>
		{
			// The saved close time is anchored to the moment the dialog closes, so the time spent
			// animating is not deducted.
			old_ev_data.CloseTime = DateTimeUtil.Now() + remain;
			this.mGame.mPlayer.Data.SetOldEventData(old_ev_data.EventID, old_ev_data);
			this.mGame.mOldEventExtend = false;
			this.mGame.Save();
			
			this.mState.Change(Cockpit.STATE.MAIN);
			this.CanOldEventCountUpRemain = true;
			// Counting is enabled just before this, so the restarted countdown updates from its
			// first frame; it has no begin callback.
			this.StartCoroutine(this.Routine_OldEventRemain(old_ev_data));
			this.IsOldEventPlutoEffecting = false;
			this.IsOldEventFinished = false;

			if (on_finished_callback != null) on_finished_callback();
		}});
	}

	#region Partner Control

	/// <summary>
	/// Owns one partner character under its own root object. IsDone stays false until LoadAsync
	/// completes, and Dispose destroys both objects once.
	/// </summary>
	protected sealed class Live2dInfo : IDisposable
	{
		private bool mDisposed;
		private Partner mPartner;
		private GameObject mRoot;
		private UISprite mShadow;
		private string[] mModelKey;
		private float localPositionY;

		public Live2dInfo()
		{
			this.IsDone = false;
		}

		public bool IsDone { get; private set; }

		public float TextureLocalPositionY
		{
			get { return this.localPositionY; }
			set
			{
				this.localPositionY = value;
				// Each set is passed straight to the partner as a vertical screen offset.
				if(this.mPartner != null) this.mPartner.SetPartnerScreenOffset(new Vector3(0, value, 0));
			}
		}

		public Vector3 ShadowScale
		{
			get { return (this.mShadow == null) ? Vector3.zero : this.mShadow.transform.localScale; }
			set { if (this.mShadow != null) this.mShadow.SetLocalScale(value); }
		}

		public float ShadowAlpha
		{
			get { return (this.mShadow == null) ? 0.0f : this.mShadow.color.a; }
			set { if (this.mShadow != null) this.mShadow.color = new Color(this.mShadow.color.r, this.mShadow.color.g, this.mShadow.color.b, value); }
		}

		public float DefaultTextureLocalPositionY { get; private set; }

		~Live2dInfo()
		{
			this.Dispose(false);
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			// This guard makes repeated Dispose calls, and the finalizer after an explicit
			// Dispose, do nothing.
			if (this.mDisposed == true) return;

			if (this.mPartner != null) UnityEngine.Object.Destroy(this.mPartner.gameObject);
			if (this.mRoot != null) UnityEngine.Object.Destroy(this.mRoot.gameObject);
			this.mRoot = null;
			this.mPartner = null;
			this.mDisposed = true;
		}

		/// <summary>
		/// Returns at once if already loaded. It records the model keys used by IsCompareModel,
		/// builds the root at a fixed offset, waits for the partner to finish loading, then applies
		/// scale, position and the default offset, adds the foot shadow, starts a looping motion
		/// and sets IsDone.
		/// </summary>
		public IEnumerator LoadAsync(CompanionData data, CompanionData.MOTION motion, IntVector2 texture_size, IntVector2 ui_dimension, GameObject texture_root, GameObject ui_root, Vector3 ui_local_position, int ui_depth, float scale = 0.4f)
		{
			if (this.IsDone == true) yield break;

			this.mModelKey = new string[data.ModelCount];
			for (int i = 0, count = data.ModelCount; i < count; i++)
			{
				this.mModelKey[i] = data.GetModelKey(i);
			}

			this.mRoot = Util.CreateGameObject("CharaRoot", texture_root);
			this.mRoot.transform.SetLocalPosition(136.0f, 369.0f);
			this.mPartner = Util.CreateGameObject("Partner", this.mRoot).AddComponent<Partner>();
			this.mPartner.transform.localPosition = Vector3.zero;

			int level = 5;
			this.mPartner.Init(data.index, Vector3.zero, 1f, level, ui_root, true, ui_depth + 1, false);

			while (mPartner.IsPartnerLoadFinished() == false) yield return 0;

			this.DefaultTextureLocalPositionY = ui_local_position.y;
			this.mPartner.SetPartnerScreenScale(scale);
			this.mPartner.SetPartnerScreenPos(new Vector3(0.0f, -86.0f, 0.0f));
			// Goes through the setter so the offset is also applied to the partner.
			this.TextureLocalPositionY = this.DefaultTextureLocalPositionY;

			var atlas = ResourceManager.LoadImage("HUD").Image;
			this.mPartner.MakeUIShadow(atlas, "character_foot2", ui_depth);
			this.mPartner.StartMotion(motion, true);
			this.mPartner.SetPartnerScreenEnable(true);
			this.IsDone = true;
		}

		public void SetMotion(CompanionData.MOTION motion, bool can_loop)
		{
			if (this.IsDone == false || this.mPartner == null) return;
			this.mPartner.StartMotion(motion, can_loop);
		}

		/// <summary>
		/// Order does not matter: the lengths must match and each given key must be among the
		/// stored ones. For example, stored {a, b} matches keys {b, a}. Both lists being null also
		/// counts as a match.
		/// </summary>
		public bool IsCompareModel(params string[] keys)
		{
			if (keys == null && this.mModelKey == null) return true;
			if (keys == null || this.mModelKey == null) return false;
			if (keys.Length != this.mModelKey.Length) return false;
			foreach (var key in keys)
			{
				if (this.mModelKey.Contains(key) == false) return false;
			}

			return true;
		}
	}

	/// <summary>
	/// Returns true only when partner_id indexes a non-null companion whose model keys match the
	/// character already held in mLive2dInfo.
	/// </summary>
	public bool CanCreateLive2dCharacter(short partner_id)
	{
		if (partner_id < 0 || partner_id >= this.mGame.mCompanionData.Count) return false;
		var data = this.mGame.mCompanionData[partner_id];
		if (data == null) return false;

		var model_key = new string[data.ModelCount];
		for (int i = 0, count = data.ModelCount; i < count; i++)
		{
			model_key[i] = data.GetModelKey(i);
		}

		return (this.mLive2dInfo != null && this.mLive2dInfo.IsCompareModel(model_key)) ? true : false;
	}

	/// <summary>
	/// Disposes any previous character first. The new one reports IsDone false until its loading
	/// coroutine finishes.
	/// </summary>
	protected void CreateLive2d(CompanionData data, CompanionData.MOTION motion, IntVector2 texture_size, IntVector2 ui_dimension, GameObject texture_root, GameObject ui_root, Vector3 ui_local_position, int ui_depth, float scale = 0.4f)
	{
		if (this.mLive2dInfo != null) this.mLive2dInfo.Dispose();
		this.mLive2dInfo = null;

		this.mLive2dInfo = new Live2dInfo();
		this.StartCoroutine(this.mLive2dInfo.LoadAsync(data, motion, texture_size, ui_dimension, texture_root, ui_root, ui_local_position, ui_depth, scale));
	}

	public virtual IEnumerator JumpUpLive2dCharacter(CompanionData.MOTION motion)
	{
		// Rises to a height of 700 while the shadow fades to 0 and grows to 1.75, with a delay and
		// a sound. MAXNUM leaves the jump motion without a follow-up loop.
		yield return this.StartCoroutine(this.JumpLive2dCharacter_Sub(motion, 700.0f, 0.0f, 1.75f, true, true, CompanionData.MOTION.MAXNUM));
	}

	public virtual IEnumerator JumpDownLive2dCharacter(CompanionData.MOTION motion, CompanionData.MOTION after_loop_motion = CompanionData.MOTION.STAY0)
	{
		float target = 0.0f;
		// Lands at the default height recorded at load time, or at 0 if there is no character.
		if (this.mLive2dInfo != null) target = this.mLive2dInfo.DefaultTextureLocalPositionY;

		yield return this.StartCoroutine(this.JumpLive2dCharacter_Sub(motion, target, 1.0f, 0.75f, false, false, after_loop_motion));
	}

	/// <summary>
	/// Ends at once when there is no character. Otherwise it waits for loading, plays the motion
	/// once, optionally waits 0.25/1.5 s and plays a sound, then eases height, shadow alpha and
	/// shadow scale over 0.4/1.5 ≈ 0.27 s.
	/// </summary>
	private IEnumerator JumpLive2dCharacter_Sub(CompanionData.MOTION motion, float target_y, float target_shadow_a, float target_shadow_scale, bool is_animation_delay, bool is_jump_sound_enable, CompanionData.MOTION after_loop_motion)
	{
		if (this.mLive2dInfo != null)
		{
			while (this.mLive2dInfo.IsDone == false) yield return null;

			// モーション再生
			this.mLive2dInfo.SetMotion(motion, false);
			if (is_animation_delay) yield return new WaitForSeconds(0.25f / 1.5f);
			if (is_jump_sound_enable) this.mGame.PlaySe("SE_PRESENTBOX");

			float fromY = this.mLive2dInfo.TextureLocalPositionY;
			float toY = target_y;

			Vector3 fromS = this.mLive2dInfo.ShadowScale;
			Vector3 toS = new Vector3(target_shadow_scale, target_shadow_scale, 1.0f);

			float fromA = this.mLive2dInfo.ShadowAlpha;
			float toA = target_shadow_a;

			// 0.4f / 1.5f
			float time = 0.4f / 1.5f;
			float distanceY = toY - fromY;
			Vector3 distanceS = toS - fromS;
			float distanceA = toA - fromA;
			float angle = 0.0f;

			while (angle < 90.0f)
			{
				// The angle advances 90 degrees per `time` seconds and is clamped at 90. Taking
				// the sine gives an ease-out: halfway through, the angle is 45 and the ratio is
				// about 0.707.
				angle += Time.deltaTime * 90.0f / time;
				if (angle > 90.0f) angle = 90.0f;
				float ratio = Mathf.Sin(angle * Mathf.Deg2Rad);

				this.mLive2dInfo.TextureLocalPositionY = fromY + distanceY * ratio;
				this.mLive2dInfo.ShadowAlpha = fromA + distanceA * ratio;
				this.mLive2dInfo.ShadowScale = fromS + distanceS * ratio;

				yield return null;
			}

			// MAXNUM or above means no looping motion follows the jump.
			if (after_loop_motion < CompanionData.MOTION.MAXNUM)
			{
				this.mLive2dInfo.SetMotion(after_loop_motion, true);
			}
		}
	}

	#endregion
}
