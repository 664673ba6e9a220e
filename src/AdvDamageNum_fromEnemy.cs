/*
 * Shows damage taken from an enemy as floating digit sprites that rise, slow and fade, then
 * destroy their own GameObject. It follows one fixed chain: Start always enters the normal state
 * whatever the damage's scalekind. Update draws value once, moves the object through the
 * SpeedTransformCompo added in Awake, and fades the digits. mBasicColor, set by the factories,
 * picks a fixed digit sprite set in place of the element's.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AdvDamageNum_fromEnemy : MonoBehaviour {
	//------------------------------------
	// Define
	//------------------------------------
	private const string NumKeyFormat = "adv_dmgnum_{0:D2}";
	/// <summary>
	/// mEraseCheckArray is sized from this, so the shown value must fit in five digits.
	/// </summary>
	private const int MAX_KETA = 5;// 数字の桁数
	private const float NUM_WIDTH = 30.0f;		// 数字の幅
	private const float NUM_HEIGHT = 39.0f;		// 数字の高さ

	//------------------------------------
	// 声名等
	//------------------------------------
	//-------------------------------------------
	// public
	//-------------------------------------------


	//-------------------------------------------
	// private
	//-------------------------------------------
	// アニメデータ
	
	private JALTAROImage 	mAtlas = null;
	private JALTAROImage 	mNumAtlas = null;
	private Color 		mColor = Color.white;
	private int 		mDepth = 0;
	float				alphaadder = 0.0f;
	private List<UISprite> 	mNumbers = new List<UISprite>();
	private int state = -1;

	/// <summary>
	/// When true, the digits ignore the damage's element.
	/// </summary>
	private bool mBasicColor;
	private AdvDamage mDamage;
	private int mDisplayValue = 0;
	private int mAddValue = 0;
	private int mOldValue = -1;
	
	public bool eraseReq = false;
	bool[]			mEraseCheckArray = new bool[MAX_KETA];
	SpeedTransformCompo mSpeedTransformCompo;
	float mTime;

	//-------------------------------------------
	// その他
	//-------------------------------------------




	public static AdvDamageNum_fromEnemy MakeWorld(GameObject _parent, string _objname, Vector3 _wpos, Vector3 _offsetpos, int _depth, AdvDamage _damage, bool _basiccolor = false) 
	{
		GameObject obj = Util.CreateGameObject (_objname, _parent);
		AdvDamageNum_fromEnemy comp = obj.AddComponent<AdvDamageNum_fromEnemy> ();
		comp.mDepth = _depth;
		// Awake has already run inside AddComponent, so the SpeedTransformCompo exists here.
		comp.mSpeedTransformCompo._wpos = _wpos;
		comp.mSpeedTransformCompo._pos = new Vector3 (comp.mSpeedTransformCompo._pos.x, comp.mSpeedTransformCompo._pos.y, 0) + _offsetpos;
		comp.mDamage = _damage;
		comp.mBasicColor = _basiccolor;
		
		return comp;
	}
	public static AdvDamageNum_fromEnemy Make(GameObject _parent, string _objname, Vector3 _pos, int _depth, AdvDamage _damage, bool _basiccolor = false) 
	{
		GameObject obj = Util.CreateGameObject (_objname, _parent);
		AdvDamageNum_fromEnemy comp = obj.AddComponent<AdvDamageNum_fromEnemy> ();
		comp.mDepth = _depth;
		comp.mSpeedTransformCompo._pos = _pos;
		comp.mDamage = _damage;
		comp.mBasicColor = _basiccolor;
		return comp;
	}
	
	/// <summary>
	/// 初期化（アウェイク）
	/// </summary>
	private void Awake()
	{
		
		ResImage resImage = ResourceManager.LoadImage("ADVPUZZLEHUD");
		mAtlas = resImage.Image;
		
		ResImage resImageNum = ResourceManager.LoadImage("ADVPUZZLEHUDNUM");
		mNumAtlas = resImageNum.Image;
		
		mSpeedTransformCompo = this.gameObject.AddComponent<SpeedTransformCompo>();
		
		this.state = 0;
	}
	
	/// <summary>
	/// 初回に１回だけ通る（スタート）
	/// </summary>
	private void Start()
	{
		float scale = 1.0f;
			// Every damage takes the normal chain; scalekind is not read.
			this.state = 1 << 16;
	}
	
	/// <summary>
	/// 更新（アップデート）
	/// </summary>
	private void Update()
	{
		switch (state) {
		case 1<<16://--------------------------ノーマルカウントアップ表示層
			// The truncated int of value is drawn once and not changed afterwards.
			this.UpdateNumber((int)this.mDamage.value);
			float scale = 1.0f;
			this.gameObject.transform.localScale = new Vector3(scale, scale, 1.0f);
			this.mSpeedTransformCompo.v_pos = new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), 3.5f, 0);
			this.mTime = 1.5f;
			this.state += 1 << 8;
			goto case (1<<16)+(1<<8);
		case (1<<16)+(1<<8):
			this.mSpeedTransformCompo.v_pos -= new Vector3(0, 0.1f, 0) * GameMain.frameDeltaMul;
			this.mTime -= Time.deltaTime;
			// The rise ends after 1.5 seconds, or once the upward speed falls to 0.1; it starts at
			// 3.5 and drops by 0.1 per frame at a multiplier of 1.
			if(this.mTime <= 0 || this.mSpeedTransformCompo.v_posy <= 0.1f){
				this.mTime = 1.5f;
				// The fade lasts 1.5 seconds of real time, with alpha dropping by
				// 1/TARGET_FRAMERATE per frame at a multiplier of 1 while the object sinks.
				this.alphaadder = - 1.0f / Def.TARGET_FRAMERATE;
				this.state = (1<<16)+(1<<12);
				goto case (1<<16)+(1<<12);
			}
			break;
		case (1<<16)+(1<<12):
			this.mSpeedTransformCompo.v_pos -= new Vector3(0, 0.065f, 0) * GameMain.frameDeltaMul;
			mColor = new Color(mColor.r, mColor.g, mColor.b, mColor.a + this.alphaadder * GameMain.frameDeltaMul);
			ChangeColor(mColor);
			this.mTime -= Time.deltaTime;
			if (this.mTime <= 0.0f) {
				GameMain.SafeDestroy (this.gameObject);
				// The idle state stops further fade steps after SafeDestroy.
				this.state = (1<<16)+(2<<12);
			}
			break;
		case (1<<16)+(2<<12):
			break;
		}
	}
	
	private void ChangeColor(Color _color) {
		for (int i = 0; i < this.mNumbers.Count; ++i) {
			this.mNumbers[i].color = _color;
		}
	}
	
	/// <summary>
	/// 数字更新
	/// </summary>
	/// <param name="_value"></param>
	public void UpdateNumber(int _value)
	{
		int keta = 0;
		for (int i = 0; i < this.mNumbers.Count; ++i) {//チェック用配列初期化
			this.mEraseCheckArray [i] = false;
		}
		int num = _value;
		int max_keta = 0;
		do {		//桁数をチェック
			int n = num % 10;
			keta++;
			num /= 10;
		} while (num > 0);
		
		max_keta = keta;
		keta = 0;
		num = _value;
		do {		//桁数をチェック
			int n = num % 10;
				// Creates a sprite only for a digit position not yet present and reuses the rest,
				// marking each used index.
				if (this.mNumbers.Count <= keta) {
				UISprite icon = Util.CreateSprite("Num", base.gameObject, this.mNumAtlas);
					Util.SetSpriteInfo(icon, this.mBasicColor ? string.Format( NumKeyFormat, n ) : string.Format(Element.DMGNUM_KEYS [(byte)this.mDamage.element], n), this.mDepth + 1, new Vector3(NUM_WIDTH*(max_keta/2f) - 10 -NUM_WIDTH*keta, 0, 0), Vector3.one, false, UIWidget.Pivot.Center);
				this.mEraseCheckArray[keta] = true;
				this.mNumbers.Add(icon);
			}
			else {
				UISprite icon = this.mNumbers[keta];
				icon.depth = this.mDepth + 1;
					// Reused sprites also get the current depth and a recomputed centred position.
					icon.spriteName = this.mBasicColor ? string.Format( NumKeyFormat, n ) : string.Format(Element.DMGNUM_KEYS [(byte)this.mDamage.element], n);
				icon.transform.localPosition = new Vector3(NUM_WIDTH * (max_keta/2f) - 10 - NUM_WIDTH * keta, 0, 0);
				this.mEraseCheckArray[keta] = true;
			}
			++keta;
			num /= 10;
		} while (num > 0);
		// The backward pass removes sprites for digit positions the new value no longer has.
		for (int i = this.mNumbers.Count - 1; i >= 0; --i) {//チェック用配列が更新されていないのは消去
			if (!this.mEraseCheckArray[i]) {
				GameMain.SafeDestroy (this.mNumbers[i].gameObject);
				this.mNumbers.RemoveAt(i);
			}
		}
	}
}
