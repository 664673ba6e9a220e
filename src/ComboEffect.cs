/*
 * Shows a combo title with up to three digits that pops in size and tilts, with a particle burst,
 * each time OnCombo reports a count above 1. The effect holds until OnComboFinished and then hides
 * after 1.5 seconds. Start must have created the sprites before ChangeNumber centres them around
 * the local origin.
 */
using UnityEngine;

public class ComboEffect : MonoBehaviour {
	private static int NUM_WIDTH = 36;
	private UISprite	mTitle;
	private UISprite[]	mNum = new UISprite[3];
	private static readonly string[] NumNameTbl = {"combo0","combo1","combo2","combo3","combo4","combo5","combo6","combo7","combo8","combo9"};
	private int			mNumBuf;
	private float		mSizeProgression;
	private float		mAngle;
	private float		mFixStayTimer;

	private ParticleSystem		mPS;
	private float				mPSAngle;
	private float				mPSAngleDelta = 1;
	
	private GameObject	mAnchorT;
	private GameObject	mAnchorB;
	private GameObject[] mAnchors;
	
	private enum CORNER{
		TL = 0,
		TR,
		BR,
		BL
	};
	
	private enum STATE{
		HIDE,
		UP,
		STAY,		// 一定時間
		FIX
	};
	private StatusManager<STATE> mState = new StatusManager<STATE>(STATE.HIDE);

	// Use this for initialization
	void Awake () {
		GameObject particle = GameMain.GetParticle("Particles/ComboParticle", null);
		particle.transform.parent = this.transform;
		particle.layer = gameObject.layer;
		particle.transform.localScale = Vector3.one;

		mPS = particle.GetComponent<ParticleSystem>();
		// Stopped so that it only emits the bursts OnCombo requests.
		mPS.Stop();

	}
	
	void Start () {
		int depth = 49;
		ResImage resImage = ResourceManager.LoadImage("PUZZLE_HUD");
		
		mTitle = Util.CreateSprite("Combo" , gameObject , resImage.Image);
		Util.SetSpriteInfo(mTitle , "combo_text" , depth+1 , new Vector3(-80,0,0) , Vector3.one , false , UIWidget.Pivot.Center);
		mTitle.enabled = false;
		mTitle.autoResizeBoxCollider = false;
		
		for (int i = 0; i < 3; ++i) {
			mNum[i] = Util.CreateSprite("Num" + i, gameObject , resImage.Image);
			Util.SetSpriteInfo(mNum[i] , "115" , depth+1 , new Vector3(92-(i*NUM_WIDTH),0,0) , Vector3.one , false , UIWidget.Pivot.Center);
			mNum[i].enabled = false;
			mNum[i].autoResizeBoxCollider = false;
		}

		// Only OnCombo reads this value, so each burst emits Clamp(999,0,8)*2 = 16 particles.
		mNumBuf = 999;
	}
	
	// Update is called once per frame
	void Update () {
		switch( mState.GetStatus() ){
		case STATE.HIDE:
			break;
		case STATE.UP:
			// Runs from 0 to 360 at 720 degrees per second, 0.5s in all. The first half pulses the
			// scale up to 1.5 and the second half gives a smaller bump to 1.1. STAY then holds
			// until OnComboFinished.
			mSizeProgression += Time.deltaTime * 720;
			if (mSizeProgression > 360) {
				mSizeProgression = 360;
				mState.Change(STATE.STAY);
			}
			float t = 0.5f;
			if (mSizeProgression > 180) {		// 後半は硬直時間
				t = 0.1f;
			}
			
			float scale = Mathf.Sin(mSizeProgression%180 * Mathf.Deg2Rad) * t;
			transform.localScale = new Vector3(1+scale , 1 + scale , 1);
			break;
		case STATE.STAY:
			break;
		case STATE.FIX:
			mFixStayTimer -= Time.deltaTime;
			if (mFixStayTimer < 0) {
				ChangeNumber(0);
				mState.Change(STATE.HIDE);
			}
			break;
			
		}
		mState.Update();
	}
	
	private void ChangeNumber(int num){
		if(num > 999 ) num = 999;
		int numBuf = num;
		int cnt = 0;
		int offset = mTitle.width;
		// Counts digits starting with the ones digit. For 0 the loop never runs, so the layout
		// reduces to the title alone.
		while( numBuf > 0 ){
			Util.SetSpriteImageName(mNum[cnt], NumNameTbl[ numBuf%10 ] , Vector3.one , false);
			cnt++;
			offset += NUM_WIDTH;
			numBuf /= 10;
		}
		
		// Centres title plus digits. For 12 with a 120-wide title, offset is 192, the title centre
		// goes to -36, and the ones and tens digits go to 78 and 42.
		int x = -offset/2;
		int limitOffset = x + offset;
		mTitle.transform.localPosition = new Vector3(x + mTitle.width/2,0,0);
		mTitle.enabled = false;
		mNum[0].enabled = false;
		mNum[1].enabled = false;
		mNum[2].enabled = false;
		// Counts of 0 or 1 leave everything hidden.
		if (num > 1) {
			for (int i = 0; i < cnt; ++i) {
				mNum[i].enabled = true;
				mNum[i].transform.localPosition = new Vector3(limitOffset-(NUM_WIDTH/2),0,0);
				limitOffset -= NUM_WIDTH;
			}
			if (cnt > 0) mTitle.enabled = true;
		}
	}
	
	public void OnCombo(int comboNum){
		ChangeNumber( comboNum );
		
		if (comboNum > 1) {
			mSizeProgression = 0;
			// Uses the integer Random.Range, so the tilt is a whole degree from -20 to 19.
			mAngle = Random.Range(-20 , 20);
			transform.localRotation = Quaternion.Euler(0 , 0 , mAngle);
			mPS.Emit(Mathf.Clamp(mNumBuf , 0 , 8) * 2);
			mState.Change(STATE.UP);
		}
	}
	
	public void OnComboFinished(){
		mFixStayTimer = 1.5f;
		mState.Change(STATE.FIX);
	}
}
