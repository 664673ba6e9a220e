using UnityEngine;
using System;
using System.Collections;

public class GetPartnerDialog : DialogBase
{
	public delegate void OnDialogClosed(SELECT_ITEM i);
	public enum SELECT_ITEM
	{
		OK = 0
	}
	public enum PLACE
	{
		MAIN = 1,
		ADV = 2,
		TROPHY = 3,
		SUPPORT = 99
	}
	public enum STATE
	{
		MAIN = 0,
		WAIT
	}

	private SELECT_ITEM mSelectItem;
	private PLACE mPlace;
	private OnDialogClosed mCallback;
	
	private Partner mPartner;
	
	private Live2DInstance mL2dInst;
	private Live2DRender mL2DRender;
	private UITexture mTexture;
	protected StatusManager<STATE> mState = new StatusManager<STATE>(STATE.MAIN);
	
	private CompanionData mCompanionData;
	private JALTAROImage atlas;
	private int mChara_index;
	private AccessoryData mData;
	private bool mLvOpenFlg;
	
	// 以下はジャンプ演出のための処理
	private bool mJump;
	private GameObject mJumpRoot;
	private GameObject mJumpMessageRoot;
	private GetCharacterAppeal mCharacterAppeal;

	public AccessoryData Data
	{
		get { return mData; }
	}

	public override void Start()
	{
		base.Start();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	public void Init(AccessoryData a_data, PLACE aPlace, bool a_add = true, bool a_jump = false)
	{
		mData = a_data;
		mPlace = aPlace;
		mCompanionData = null;
		mJump = a_jump;
		
		if(mData != null && mData.AccessoryType == AccessoryData.ACCESSORY_TYPE.PARTNER)
		{
			mChara_index = mData.GetGotIDByNum();
			if (mChara_index != -1 && mChara_index < mGame.mCompanionData.Count)
			{
				mCompanionData = mGame.mCompanionData[mChara_index];
			}
			
			if (mJump)
			{
				mGame.mPlayer.AddAccessory (mData, a_add, true, 15, GiftMailType.GIFT);
			}
			else
			{
				mGame.mPlayer.AddAccessory(mData, a_add, false, 7, GiftMailType.GIFT);
			}
			
			mLvOpenFlg = mGame.HaveBaseCompanion(mChara_index);
			mGame.Save();
			
			if (mJump)
			{
				mCharacterAppeal = Util.CreateGameObject ("CharacterAppeal", ParentGameObject).AddComponent<GetCharacterAppeal> ();
				if (mCompanionData != null)
				{
					mCharacterAppeal.Init (mCompanionData, mBaseDepth, mLvOpenFlg, AppearLive2dChara);
					mCharacterAppeal.SetJumpUp (false, false);
				}
			}

			mGame.AchievementPartnerUnlock();
		
			// 伊達まさむね取得トラッキング
			if (mChara_index == 2)
			{
				int label = 0;
	#if UNITY_IOS
				label = 39437;
	#elif UNITY_ANDROID
				label = 39438;
	#endif
				if (label != 0)
				{
					Marketing.Instance.PartytrackSendEvent(label);
				}
			}

			int charaID = mChara_index;
			int mainSeries = (int)mGame.mPlayer.Data.LastPlaySeries;
			int mainStage = mGame.mPlayer.Data.LastPlayLevel;
			int advSeries = (int)mGame.mPlayer.AdvSaveData.LastPlaySeries;
			int advStage = mGame.mPlayer.AdvSaveData.LastPlayLevel;
			int message = 0;
			int loveLV = mGame.mPlayer.GetCompanionLevel(mChara_index, true);
			int place = (int) mPlace;
			string loveLVList = "";
			{
				string z_36_convert_str = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ ";
				for (int i = 0; i < mGame.mCompanionData.Count; i++)
				{
					byte loveLevel = 0;
					if (mGame.mPlayer.IsCompanionUnlock(i))
					{
						loveLevel = (byte)mGame.mPlayer.GetCompanionLevel(i, true);
					}
					if( 35 < loveLevel )
					{
						loveLevel = 0;
					}
					loveLVList += z_36_convert_str.Substring(loveLevel, 1);
				}
			}
			ServerCram.CharacterLevelUP(charaID, mainSeries, mainStage, advSeries, advStage, message, loveLV, loveLVList, place);
		}
		
		if (mCompanionData == null)
		{
			JALTAROLog.E ("Companion Data is NULL !!!");
		}

		if (mJump)
		{
			mParticleFeather = false;
			mOpenSeEnable = false;
		}
	}

	// Update は毎フレーム呼ばれます
	public override void Update()
	{
		base.Update();

		if(GetBusy())
		{
			mState.Update();
			return;
		}
		if(mBaseState.GetStatus() == BASE_STATE.MAIN && mBaseState.IsChanged())
		{
		}

		switch(mState.GetStatus())
		{
		case STATE.MAIN:
			break;
		case STATE.WAIT:
			break;
		}

		mState.Update();
	}

	public override IEnumerator BuildResource()
	{
		if (mCompanionData != null)
		{
			mPartner = Util.CreateGameObject("Partner", gameObject).AddComponent<Partner>();
			mPartner.transform.localPosition = Vector3.zero;

			int level = mGame.mPlayer.GetCompanionLevel (mCompanionData.index, true);
			mPartner.Init(mCompanionData.index, Vector3.zero, 1.0f, level, gameObject, true, mBaseDepth + 2, false);
			
			while (mPartner.IsPartnerLoadFinished() == false)
			{
				yield return 0;
			}
		}
	}

	public override void BuildDialog()
	{
		//-----------------------------------------
		// ジャンプによる演出での初期化処理
		//-----------------------------------------
		if (mJump)
		{
			mJumpRoot = Util.CreateGameObject("JumpRoot", gameObject);
			if (mOrientation == ScreenOrientation.Landscape || mOrientation == ScreenOrientation.LandscapeRight) 
			{
				mJumpRoot.transform.localScale = new Vector3(1.0f, 1.0f);
			}
			else
			{
				mJumpRoot.transform.localScale = new Vector3(0.9f, 0.9f);
			}
		}
		//-----------------------------------------
		// 通常表示での初期化処理
		//-----------------------------------------
		else
		{
			//--------------------------------------------------------------------
			// フレーム
			//--------------------------------------------------------------------

			gameObject.transform.localPosition = new Vector3(0, 0, mBaseZ);
	        atlas = ResourceManager.LoadImage ("HUD").Image;
			UILabel label;
			UIFont font = GameMain.LoadFont();
			string tmpStr;
			
			if (mLvOpenFlg == false)
			{
				tmpStr = Localization.Get("GetPartner_Title");
			}
			else
			{
				tmpStr = Localization.Get("Event_RewardCompanionDesc02");
			}
			InitDialogFrame(DIALOG_SIZE.LARGE, null, null);
			InitDialogTitle(tmpStr);

			//-----------------------------------------
			if (mCompanionData != null)
			{
				mPartner.SetPartnerUIScreenDepth(mBaseDepth + 5);
				if (mCompanionData.IsTall() == true)
				{
					mPartner.SetPartnerScreenScale(0.5f);
				}
				else
				{
					mPartner.SetPartnerScreenScale(0.58f);
				}
				mPartner.SetPartnerScreenPos(new Vector3(0.0f, -42.0f, 0.0f));
				mPartner.SetPartnerScreenEnable(true);
				mPartner.MakeUIShadow (atlas, "character_foot2", mBaseDepth + 3);
			}

			mGame.PlaySe("SE_PARTNER_GET", 1);
			mGame.PlaySe("VOICE_005", -1);

			//--------------------------------------------------------------------
			// メッセージフレーム
			//--------------------------------------------------------------------
			UISprite msgFrame = Util.CreateSprite("MessageFrame", gameObject, atlas);
			Util.SetSpriteInfo(msgFrame, "instruction_panel15", mBaseDepth + 2, new Vector3(0, -125, 0), Vector3.one, false, UIWidget.Pivot.Center);
			msgFrame.type = UIBasicSprite.Type.Sliced;
			msgFrame.SetDimensions(515, 101);
			GameObject msgFrameObj = msgFrame.gameObject;

			UISprite titleFrame = Util.CreateSprite("MessageFrameTitle", msgFrameObj, atlas);
			Util.SetSpriteInfo(titleFrame, "instruction_accessory10", mBaseDepth + 3, new Vector3(0, 52, 0), Vector3.one, false, UIWidget.Pivot.Center);
			titleFrame.type = UIBasicSprite.Type.Sliced;
			titleFrame.SetDimensions(499, 42);
			
			if (mCompanionData != null && mLvOpenFlg == false)
			{
				label = Util.CreateLabel("SkillName", titleFrame.gameObject, font);
				
				tmpStr = mGame.mCompanionData[mChara_index].GetSkillName(1);
				tmpStr = tmpStr.Replace("\n", "");
				Util.SetLabelInfo(label, tmpStr, mBaseDepth + 6, new Vector3(0, 0, 0), 24);
				label.effectStyle = UILabel.Effect.Shadow;
				label.overflowMethod = UILabel.Overflow.ShrinkContent;
				label.SetDimensions(479, 24);
				
				label = Util.CreateLabel("SkillDesc", msgFrameObj.gameObject, font);
				tmpStr = mGame.mCompanionData[mChara_index].GetSkillDesc(1) +
						 mGame.mCompanionData[mChara_index].GetSkillSubDesc(1);
				Util.SetLabelInfo(label, tmpStr, mBaseDepth + 6, new Vector3(0, -8, 0), 22);
				label.color = new Color((0x40 * 1.0f / 0xFF), (0x35 * 1.0f / 0xFF), (0x12 * 1.0f / 0xFF));
				label.overflowMethod = UILabel.Overflow.ShrinkContent;
				label.SetDimensions(494, 80);
				label.spacingY = 7;
			}
			else if (mCompanionData != null)
			{
				label = Util.CreateLabel("charaName", titleFrame.gameObject, font);
				tmpStr = string.Format(Localization.Get(mCompanionData.name));
				Util.SetLabelInfo(label, tmpStr, mBaseDepth + 6, new Vector3(0, 0, 0), 24);
				label.effectStyle = UILabel.Effect.Shadow;
				label.overflowMethod = UILabel.Overflow.ShrinkContent;
				label.SetDimensions(489, 26);
				UISprite LVresult = Util.CreateSprite("lvlIcon", msgFrameObj.gameObject, atlas);
				Util.SetSpriteInfo(LVresult, "lv_5_2", mBaseDepth + 9, new Vector3(-150.0f, 0, 0), Vector3.one, false);
				LVresult.transform.localScale = new Vector3(0.9f, 0.9f);
				
				label = Util.CreateLabel("CharaDesc", msgFrameObj.gameObject, font);
				tmpStr = string.Format(Localization.Get("EvRemuneration_GlowLimit02"));
				Util.SetLabelInfo(label, tmpStr, mBaseDepth + 6, new Vector3(75, -6, 0), 22);
				label.color = new Color((0x40 * 1.0f / 0xFF), (0x35 * 1.0f / 0xFF), (0x12 * 1.0f / 0xFF));
			}

			UIButton button = Util.CreateJellyImageButton("ButtonClose", gameObject, atlas);
			Util.SetImageButtonInfo(button, "LC_button_ok2", "LC_button_ok2", "LC_button_ok2", mBaseDepth + 3, new Vector3(0, -227, 0), Vector3.one);
			Util.AddImageButtonMessage(button, this, "OnClosePushed", UIButtonMessage.Trigger.OnClick);
		}
	}

	public void OnClosePushed()
	{
		if(GetBusy())
		{
			return;
		}

		if(mState.GetStatus() != STATE.MAIN)
		{
			return;
		}

		mState.Reset(STATE.WAIT, true);
		if (mJump)
		{
			StartCoroutine (JumpUpLive2dChara ());
		}
		else
		{
			Close();
		}
	}

	public override void Close()
	{
		if (mTexture != null)
		{
			Destroy (mTexture.gameObject);
		}
		if (mL2DRender != null)
		{
			Destroy (mL2DRender.gameObject);
		}
		
		if (!mJump)
		{
			mGame.PlaySe("SE_POSITIVE", -1);
		}
		
		base.Close();
	}

	#region ジャンプはじめ演出
	public override void OnOpening()
	{
		base.OnOpening ();
	
		//--------------------------------
		// バンザイアニメーションがある場合
		//--------------------------------
		if (mJump)
		{
			if (mCharacterAppeal != null)
			{
				mCharacterAppeal.SetAppealStart();
				mState.Reset (STATE.WAIT, true);
			}
			else
			{
				StartCoroutine (JumpDownLive2dChara ());
			}
		}
	}

	private IEnumerator AppearLive2dChara()
	{
		mPartner.SetPartnerUIScreenPivot(UIWidget.Pivot.Center);
		mPartner.SetPartnerUIScreenDepth(mBaseDepth + 5);
		if (mCompanionData.IsTall() == true)
		{
			mPartner.SetPartnerScreenScale(0.5f);
		}
		else
		{
			mPartner.SetPartnerScreenScale(0.58f);
		}
		mPartner.SetPartnerScreenPos(new Vector3(0.0f, 103.0f, 0.0f));
		mPartner.SetPartnerScreenEnable(true);
		yield return 0;
		float distance = -0.7f;
		float angle = 0;
		while(angle < 90.0f)
		{
			angle += (Time.deltaTime * 90.0f / (0.33333334f));
			if(angle > 90.0f)
			{
				angle = 90.0f;
			}
			float sin = Mathf.Sin(angle * Mathf.Deg2Rad);
			float scale = 1.5f + (sin * distance);
			mPartner.SetPartnerScreenScale(scale);
			mPartner.SetPartnerScreenColor(new Color(1, 1, 1, sin));
			yield return 0;
		}
		mPartner.SetPartnerScreenScale(0.8f);
		mPartner.SetPartnerScreenColor(Color.white);
		yield return new WaitForSeconds(0.75f);

		mPartner.StartMotion(CompanionData.MOTION.WIN, true);

		mGame.PlaySe("SE_PARTNER_GET", 1);
		mGame.PlaySe("VOICE_005", -1);
		
		//--------------------------------
		// 文字列群
		//--------------------------------
        atlas = ResourceManager.LoadImage ("HUD").Image;
		UILabel label;
		UIFont font = GameMain.LoadFont();
		string tmpStr;

		mJumpMessageRoot = Util.CreateGameObject ("JumpMessageRoot", mJumpRoot);
		ShowCharacterGetAnime (mJumpMessageRoot, mBaseDepth, new Vector3 (0, 300, 0));

		//--------------------------------------------------------------------
		// メッセージフレーム
		//--------------------------------------------------------------------
		UISprite msgFrame = Util.CreateSprite("MessageFrame", mJumpMessageRoot, atlas);
		Util.SetSpriteInfo(msgFrame, "instruction_panel15", mBaseDepth + 2, new Vector3(0, -195, 0), Vector3.one, false, UIWidget.Pivot.Center);
		msgFrame.type = UIBasicSprite.Type.Sliced;
		msgFrame.SetDimensions(515, 101);
		GameObject msgFrameObj = msgFrame.gameObject;

		UISprite titleFrame = Util.CreateSprite("MessageFrameTitle", msgFrameObj, atlas);
		Util.SetSpriteInfo(titleFrame, "instruction_accessory10", mBaseDepth + 3, new Vector3(0, 52, 0), Vector3.one, false, UIWidget.Pivot.Center);
		titleFrame.type = UIBasicSprite.Type.Sliced;
		titleFrame.SetDimensions(499, 42);
		
		if (mLvOpenFlg == false)
		{
			label = Util.CreateLabel("SkillName", titleFrame.gameObject, font);
			
			tmpStr = mGame.mCompanionData[mChara_index].GetSkillName(1);
			tmpStr = tmpStr.Replace("\n", "");
			Util.SetLabelInfo(label, tmpStr, mBaseDepth + 6, new Vector3(0, 0, 0), 24);
			label.effectStyle = UILabel.Effect.Shadow;
			label.overflowMethod = UILabel.Overflow.ShrinkContent;
			label.SetDimensions(489, 26);
			
			label = Util.CreateLabel("SkillDesc", msgFrameObj.gameObject, font);
			tmpStr = mGame.mCompanionData[mChara_index].GetSkillDesc(1) +
					 mGame.mCompanionData[mChara_index].GetSkillSubDesc(1);
			Util.SetLabelInfo(label, tmpStr, mBaseDepth + 6, new Vector3(0, -8, 0), 22);
			label.color = new Color((0x40 * 1.0f / 0xFF), (0x35 * 1.0f / 0xFF), (0x12 * 1.0f / 0xFF));
			label.overflowMethod = UILabel.Overflow.ShrinkContent;
			label.SetDimensions(494, 80);
			label.spacingY = 7;
		}
		else
		{
			label = Util.CreateLabel("charaName", titleFrame.gameObject, font);
			tmpStr = string.Format(Localization.Get(mCompanionData.name));
			Util.SetLabelInfo(label, tmpStr, mBaseDepth + 6, new Vector3(0, 0, 0), 24);
			label.effectStyle = UILabel.Effect.Shadow;
			label.overflowMethod = UILabel.Overflow.ShrinkContent;
			label.SetDimensions(489, 26);
			UISprite LVresult = Util.CreateSprite("lvlIcon", msgFrameObj.gameObject, atlas);
			Util.SetSpriteInfo(LVresult, "lv_5_2", mBaseDepth + 9, new Vector3(-150.0f, 0, 0), Vector3.one, false);
			LVresult.transform.localScale = new Vector3(0.9f, 0.9f);
			
			label = Util.CreateLabel("CharaDesc", msgFrameObj.gameObject, font);
			tmpStr = string.Format(Localization.Get("EvRemuneration_GlowLimit02"));
			Util.SetLabelInfo(label, tmpStr, mBaseDepth + 6, new Vector3(75, -6, 0), 22);
			label.color = new Color((0x40 * 1.0f / 0xFF), (0x35 * 1.0f / 0xFF), (0x12 * 1.0f / 0xFF));
		}
		
		UIButton button = Util.CreateJellyImageButton("ButtonClose", mJumpMessageRoot, atlas);
		Util.SetImageButtonInfo(button, "LC_button_ok2", "LC_button_ok2", "LC_button_ok2", mBaseDepth + 3, new Vector3(0, -297, 0), Vector3.one);
		Util.AddImageButtonMessage(button, this, "OnClosePushed", UIButtonMessage.Trigger.OnClick);


		mState.Change(STATE.MAIN);
	}

	private IEnumerator JumpDownLive2dChara()
	{
		//----------------------
		// Live2D用のインスタンス生成
		//----------------------
		if (mCompanionData != null)
		{
			mL2DRender = mGame.CreateLive2DRender(568, 568);
			mL2dInst = Util.CreateGameObject ("DummyPartner", mL2DRender.gameObject).AddComponent<Live2DInstance> ();
			mL2dInst.Init (mCompanionData.GetModelKey (0), Vector3.zero, 1.0f, Live2DInstance.PIVOT.CENTER);
			mL2dInst.StartMotion ("motions/jumpdown00.mtn", false);
			mL2dInst.Position = Vector3.zero;
			
			mL2DRender.ResisterInstance (mL2dInst);
		}

		yield return null;

		//--------------------------
		// 2 Dスプライト用のオブジェクト生成
		//--------------------------
		mTexture = Util.CreateGameObject ("Texture", mJumpRoot).AddComponent<UITexture>();
		mTexture.pivot = UIWidget.Pivot.Bottom;
		mTexture.mainTexture = mL2DRender.RenderTexture;
		mTexture.SetDimensions(568, 568);
		mTexture.transform.localPosition = new Vector3(0.0f, 1000.0f, -50);
		mTexture.depth = mBaseDepth+10;
		
		mTexture.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		yield return null;

		//----------------------
		// ジャンプアニメーション
		//----------------------
		float basePosY = -163.0f;
		NGUITools.SetActive (mTexture.gameObject, true);
		Vector3 fromPos = mTexture.transform.localPosition;
		Vector3 toPos = new Vector3 (0, basePosY, -50);
		float time = 0.26666668f;
		Vector3 distance = toPos - fromPos;
		
		float angle = 90.0f;
		while(angle < 180.0f)
		{
			angle += Time.deltaTime * 90.0f / time;
			if(angle > 180.0f)
			{
				angle = 180.0f;
			}
			float ratio = (1.0f - Mathf.Sin(angle * Mathf.Deg2Rad));
			mTexture.transform.localPosition = fromPos + distance * ratio;
			yield return 0;
		}
		mL2dInst.StartMotion ("motions/win00.mtn", true);

		//-----------------------
		// ちょっと待つ
		//-----------------------
		yield return new WaitForSeconds (0.75f);

		//-----------------------
		// パーティが下がる演出
		//-----------------------
		float scaleBase = 1.0f;
		for (int i = 0; i < 4; i++)
		{
			scaleBase -= 0.05f;
			basePosY += 10.0f;
			
			mTexture.transform.localScale = new Vector3(scaleBase, scaleBase, 1.0f);
			mTexture.transform.localPosition = new Vector3(0, basePosY, -50);
			
			yield return null;
		}

		mGame.PlaySe("SE_PARTNER_GET", 1);
		mGame.PlaySe("VOICE_005", -1);
		
		//--------------------------------
		// 文字列群表示
		//--------------------------------
		atlas = ResourceManager.LoadImage ("HUD").Image;
		UILabel label;
		UIFont font = GameMain.LoadFont();
		string tmpStr;

		mJumpMessageRoot = Util.CreateGameObject ("JumpMessageRoot", mJumpRoot);
		ShowCharacterGetAnime (mJumpMessageRoot, mBaseDepth, new Vector3 (0, 300, 0));
		
		//--------------------------------------------------------------------
		// メッセージフレーム
		//--------------------------------------------------------------------
		UISprite msgFrame = Util.CreateSprite("MessageFrame", mJumpMessageRoot, atlas);
		Util.SetSpriteInfo(msgFrame, "instruction_panel15", mBaseDepth + 2, new Vector3(0, -195, 0), Vector3.one, false, UIWidget.Pivot.Center);
		msgFrame.type = UIBasicSprite.Type.Sliced;
		msgFrame.SetDimensions(515, 101);
		GameObject msgFrameObj = msgFrame.gameObject;

		UISprite titleFrame = Util.CreateSprite("MessageFrameTitle", msgFrameObj, atlas);
		Util.SetSpriteInfo(titleFrame, "instruction_accessory10", mBaseDepth + 3, new Vector3(0, 52, 0), Vector3.one, false, UIWidget.Pivot.Center);
		titleFrame.type = UIBasicSprite.Type.Sliced;
		titleFrame.SetDimensions(499, 42);
		
		if (mLvOpenFlg == false)
		{
			label = Util.CreateLabel("SkillName", titleFrame.gameObject, font);
			
			tmpStr = mGame.mCompanionData[mChara_index].GetSkillName(1);
			tmpStr = tmpStr.Replace("\n", "");
			Util.SetLabelInfo(label, tmpStr, mBaseDepth + 6, new Vector3(0, 0, 0), 24);
			label.effectStyle = UILabel.Effect.Shadow;
			label.overflowMethod = UILabel.Overflow.ShrinkContent;
			label.SetDimensions(479, 24);
			
			label = Util.CreateLabel("SkillDesc", msgFrameObj.gameObject, font);
			tmpStr = mGame.mCompanionData[mChara_index].GetSkillDesc(1) +
					 mGame.mCompanionData[mChara_index].GetSkillSubDesc(1);
			Util.SetLabelInfo(label, tmpStr, mBaseDepth + 6, new Vector3(0, -8, 0), 22);
			label.color = new Color((0x40 * 1.0f / 0xFF), (0x35 * 1.0f / 0xFF), (0x12 * 1.0f / 0xFF));
			label.overflowMethod = UILabel.Overflow.ShrinkContent;
			label.SetDimensions(494, 80);
			label.spacingY = 7;
		}
		else
		{
			label = Util.CreateLabel("charaName", titleFrame.gameObject, font);
			tmpStr = string.Format(Localization.Get(mCompanionData.name));
			Util.SetLabelInfo(label, tmpStr, mBaseDepth + 6, new Vector3(0, 0, 0), 24);
			label.effectStyle = UILabel.Effect.Shadow;
			label.overflowMethod = UILabel.Overflow.ShrinkContent;
			label.SetDimensions(489, 26);
			UISprite LVresult = Util.CreateSprite("lvlIcon", msgFrameObj.gameObject, atlas);
			Util.SetSpriteInfo(LVresult, "lv_5_2", mBaseDepth + 9, new Vector3(-150.0f, 0, 0), Vector3.one, false);
			LVresult.transform.localScale = new Vector3(0.9f, 0.9f);
			
			label = Util.CreateLabel("CharaDesc", msgFrameObj.gameObject, font);
			tmpStr = string.Format(Localization.Get("EvRemuneration_GlowLimit02"));
			Util.SetLabelInfo(label, tmpStr, mBaseDepth + 6, new Vector3(75, -6, 0), 22);
			label.color = new Color((0x40 * 1.0f / 0xFF), (0x35 * 1.0f / 0xFF), (0x12 * 1.0f / 0xFF));
		}
		
		UIButton button = Util.CreateJellyImageButton("ButtonClose", mJumpMessageRoot, atlas);
		Util.SetImageButtonInfo(button, "LC_button_ok2", "LC_button_ok2", "LC_button_ok2", mBaseDepth + 3, new Vector3(0, -297, 0), Vector3.one);
		Util.AddImageButtonMessage(button, this, "OnClosePushed", UIButtonMessage.Trigger.OnClick);
	}
	#endregion

	#region ジャンプあがり演出
	private IEnumerator JumpUpLive2dChara()
	{
		mGame.PlaySe ("SE_POSITIVE", -1);

		if (mJumpMessageRoot != null)
		{
			Destroy (mJumpMessageRoot);
			mJumpMessageRoot = null;
		}

		yield return new WaitForSeconds (0.250f);
	
		//ジャンプを始めて直ぐに消えるのでLive2D側の動作は開始しておく
		mPartner.Jump(-1);

		yield return new WaitForSeconds (0.16666667f);

		Vector3 fromPos = new Vector3 (0, 103, 0);
		Vector3 toPos = new Vector3 (0, 1000, 0);
		float time = 0.26666668f;
		Vector3 distance = toPos - fromPos;

		float angle = 0;
		while(angle < 90.0f)
		{
			angle += Time.deltaTime * 90.0f / time;
			if(angle > 90.0f)
			{
				angle = 90.0f;
			}
			float ratio = Mathf.Sin(angle * Mathf.Deg2Rad);
			mPartner.SetPartnerScreenPos(fromPos + distance * ratio);
			yield return 0;
		}
		
		Close ();
	}
	#endregion

	private void ShowCharacterGetAnime(GameObject a_go, int a_depth, Vector3 a_pos)
	{
		//--------------------
		// フォーメーションアニメーション
		//--------------------
		UISsSprite sprite = Util.CreateGameObject ("CharaGetAnime", a_go.gameObject).AddComponent<UISsSprite> ();
		sprite.Animation = ResourceManager.LoadSsAnimation ("EFFECT_ITEMGET_ANIMATION").SsAnime;
		sprite.depth = a_depth + 19;
		sprite.transform.localPosition = a_pos;
		sprite.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		sprite.PlayCount = 1;
		sprite.Play();
	}

	public override void OnOpenFinished()
	{
		base.OnOpenFinished();
	}

	public override void OnCloseFinished()
	{
		StartCoroutine(CloseProcess());
	}

	public IEnumerator CloseProcess()
	{
		yield return StartCoroutine(UnloadUnusedAssets());
		if(mCallback != null)
		{
			mCallback(mSelectItem);
		}
	}

	public override void OnBackKeyPress()
	{
		OnClosePushed();
	}

	public void SetClosedCallback(OnDialogClosed callback)
	{
		mCallback = callback;
	}

	public void SetInputEnabled(bool _enable)
	{
		if (_enable)
		{
			mState.Reset(STATE.MAIN, true);
		}
		else
		{
			mState.Reset(STATE.WAIT, true);
		}
	}

	public override void OnScreenChanged(ScreenOrientation o)
	{
		if (o == ScreenOrientation.Landscape || o == ScreenOrientation.LandscapeRight) 
		{
			if (mJumpRoot != null)
			{
				mJumpRoot.transform.localScale = new Vector3(1.0f, 1.0f);
			}
		}
		else
		{
			if (mJumpRoot != null)
			{
				mJumpRoot.transform.localScale = new Vector3(0.9f, 0.9f);
			}
		}
	}
}
