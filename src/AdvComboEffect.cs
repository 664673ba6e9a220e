/*
 * Shows a combo count of up to three digits as a one-shot sprite animation by swapping digit
 * sprites into its parts named num2, num1 and num0. A normal and a fever version are both built,
 * and only one is active at a time. OnCombo sets the number and, for counts above one, starts a
 * squash-bounce with a random tilt and a particle burst that Update plays out through the UP
 * state. OnComboFinished starts FIX, which after 1.5 seconds resets the number to 0 and hides
 * everything. Awake creates the particles, and Start builds both animations, so both must run
 * before OnCombo.
 */
using System;
using UnityEngine;

/// <summary>
/// Class adv combo effect.
/// 
/// </summary>
public class AdvComboEffect : MonoBehaviour
{
	/// <summary>
	/// アニメ名
	/// </summary>
	private const string ANIME_NAME = "ADV_COMBO_ANIME";
	private const string ANIME_NAME_FEVER = "ADV_COMBO_ANIME_FEVER";

	/// <summary>
	/// 数字の幅
	/// </summary>
	private static int NUM_WIDTH = 36;
	
	/// <summary>
	/// 状態
	/// </summary>
	private enum STATE{
		HIDE,
		UP,
		STAY,
		FIX,
	}
	
	/// <summary>
	/// 数字名
	/// </summary>
	private static readonly string[]  NumNameTbl = {
		"adv_hitnum00",
		"adv_hitnum01",
		"adv_hitnum02",
		"adv_hitnum03",
		"adv_hitnum04",
		"adv_hitnum05",
		"adv_hitnum06",
		"adv_hitnum07",
		"adv_hitnum08",
		"adv_hitnum09",
	};
	
	private int mNumBuf;
	private float mSizeProgression;
	private float mAngle;
	private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.HIDE);
	private float mPSAngleDelta = 1.0f;
	private float mFixStayTimer;
	/// <summary>
	/// Only ChangeNumber reads this flag, so SetFever takes effect at the next number change, not
	/// on the animation already showing.
	/// </summary>
	private bool mIsFever;

	/// <summary>
	/// フィーバー状態のセット
	/// </summary>
	/// <param name="a_flg">A_flg.</param>
	public void SetFever(bool a_flg){
		mIsFever = a_flg;
	}
	
	private ParticleSystem mPS;
	private float mPSAngle;


	private OneShotAnime	mComboAnime;
	private OneShotAnime	mComboAnimeFever;

	// Use this for initialization
	void Awake ()
	{
		// パーティクル生成
		GameObject psobj = GameMain.GetParticle ("Particles/ComboParticle");

		psobj.transform.parent = transform;
		psobj.layer = this.gameObject.layer;
		psobj.transform.localScale = Vector3.one;

		mPS = psobj.GetComponent<ParticleSystem>();
		// Stopped at creation, so particles appear only from the Emit bursts in OnCombo.
		mPS.Stop();
	}
	void Start()
	{
		// ★テクスチャ読み込み
		ResImage resImage = ResourceManager.LoadImage("ADVPUZZLEHUD");

		// NULL表示
		mNumBuf = 0;

		// ワンショットアニメで生成
		mComboAnime = Util.CreateOneShotAnime("ComboAnime", ANIME_NAME, gameObject, Vector3.zero, Vector3.one, GetPartsInfo(), resImage.Image, true);
		mComboAnimeFever = Util.CreateOneShotAnime("ComboAnimeFever", ANIME_NAME_FEVER, gameObject, Vector3.zero, Vector3.one, GetPartsInfo(), resImage.Image, true);

		// A value of 0 deactivates both animations, so nothing shows until the first positive
		// combo.
		ChangeNumber(0);
	}

	private CHANGE_PART_INFO[]	GetPartsInfo()
	{
		// Splits the count into hundreds, tens and ones. For example, 105 gives 1, 0, 5, which
		// maps to adv_hitnum01, adv_hitnum00 and adv_hitnum05, while 7 gives "null" for num2 and
		// num1 because the leading digits are zero. This relies on mNumBuf staying at or below
		// 999, since 1000 would give index 10 into a ten-entry table.
		int num2nd = mNumBuf / 100;
		int num1st = ( mNumBuf % 100 ) / 10;
		int num0th = ( mNumBuf % 10 );
		
		CHANGE_PART_INFO[]	tmpCPI = new CHANGE_PART_INFO[3];
		tmpCPI [0] = new CHANGE_PART_INFO ();
		tmpCPI [0].partName = "num2";
		tmpCPI [0].spriteName = num2nd == 0? "null" : NumNameTbl [num2nd];
		
		tmpCPI [1] = new CHANGE_PART_INFO ();
		tmpCPI [1].partName = "num1";
		tmpCPI [1].spriteName = (num1st == 0 && num2nd == 0)? "null" : NumNameTbl [num1st];
		
		tmpCPI [2] = new CHANGE_PART_INFO ();
		tmpCPI [2].partName = "num0";
		tmpCPI [2].spriteName = NumNameTbl [num0th];
		
		return tmpCPI;
	}
	
	// Update is called once per frame
	void Update ()
	{
		switch(mState.GetStatus())
		{
			
		case STATE.HIDE:
			break;
		case STATE.UP:
			const float SHAKE_UP_HEIGH = 0.5f; //揺れの大きさ（揺れている時）
			const float SHAKE_DOWN_HEIGH = 0.1f; //揺れの大きさ（落ち着いている時）

			// At 720 per second, progression reaches 360 in 0.5 s. The sine of progression % 180
			// makes two bumps: the first with amplitude 0.5 (at 90 the scale is 1.5) and the
			// second with 0.1 (at 270 the scale is 1.1). At the clamp of 360 the sine is 0, so the
			// scale ends at exactly 1.
			mSizeProgression += Time.deltaTime * 12 * 60; // 1秒間に720(360がかかるのに0.5秒)
			if(mSizeProgression > 360){
				mSizeProgression = 360;
				mState.Change (STATE.STAY);
			}
			//伸びて縮むイメージ　Sinカーブで
			float shakeHeigh = SHAKE_UP_HEIGH;
			if(mSizeProgression > 180){
				shakeHeigh = SHAKE_DOWN_HEIGH;
			}
			
			float heigh1 = Mathf.Sin((mSizeProgression % 180) * Mathf.Deg2Rad) * shakeHeigh;
			transform.localScale = new Vector3 (1 + heigh1, 1 + heigh1, 1);
			break;
		case STATE.STAY:
			break;
		case STATE.FIX:
			mFixStayTimer -= Time.deltaTime;
			// Once 1.5 s have passed, the number returns to 0, which hides both animations.
			if(mFixStayTimer < 0){
				ChangeNumber (0);
				mState.Change(STATE.HIDE);

			}
			break;
			
		}
		
		mState.Update();
	}

	// 数字を変える
	private void ChangeNumber(int num)
	{
		// カンストするなら999を超えないようにしておく
		if(num > 999){
			num = 999;
		}

		mNumBuf = num;

		// 数値が0以下なら表示しない
		if(mNumBuf > 0)
		{
			CHANGE_PART_INFO[] cpi = GetPartsInfo();

			// 通常、フィーバー切り替え
			if( mIsFever == true ){
				NGUITools.SetActive(mComboAnimeFever.gameObject, true);
				mComboAnimeFever.ChangeAnime(ANIME_NAME_FEVER, cpi, true);
				NGUITools.SetActive(mComboAnime.gameObject, false);
			}
			else{
				NGUITools.SetActive(mComboAnime.gameObject, true);
				mComboAnime.ChangeAnime(ANIME_NAME, cpi, true);
				NGUITools.SetActive(mComboAnimeFever.gameObject, false);
			}
		}
		else
		{
			NGUITools.SetActive(mComboAnime.gameObject, false);
			NGUITools.SetActive(mComboAnimeFever.gameObject, false);
		}
	}

	public void OnCombo(int comboNum)
	{
		// Touches mComboAnime and mComboAnimeFever, so this needs Start to have run first.
		ChangeNumber(comboNum);
		
		if(comboNum > 1)
		{
			mSizeProgression = 
				0.0f;
			// The int overload of Random.Range leaves out its upper bound, so the tilt is a whole
			// degree from -20 to 19.
			mAngle = UnityEngine.Random.Range(-20, 20);
			transform.localRotation = Quaternion.Euler(0, 0, mAngle);
			
			// The burst grows with the combo and is capped: a combo of 5 emits 10 particles, and 8
			// or more emits 16.
			mPS.Emit (Mathf.Clamp(mNumBuf, 0, 8) * 2);
			mState.Change(STATE.UP);
		}
	}
	
	public void OnComboFinished()
	{
		mFixStayTimer = 1.5f;
		// Calling this again restarts the 1.5 s timer. An OnCombo above one during FIX switches
		// back to UP and stops the countdown.
		mState.Change (STATE.FIX);
	}
}
