/*
 * Shows a charge value as a row of digit sprites that counts toward a target set through tgValue.
 * It pulses its scale when the target rises, and fades out and destroys itself once eraseReq is
 * set. A Make or MakeWorld factory adds the component, and Awake loads the atlases and enters the
 * counting state. Each Update then steps mDisplayValue toward mTgValue by COUNTUP_AMOUNT and
 * rebuilds the digits through UpdateNumber. The size pulse runs as a coroutine whose handle in
 * mUpdateRoutine allows only one at a time, and the fade calls the erase callback before the
 * object is destroyed.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 属性ごとの数値表示
/// </summary>
public class AdvChargePerNum : MonoBehaviour
{
	//------------------------------------
	// Define
	//------------------------------------
	private const int MAX_KETA = 6;// 数字の桁数
	private const float NUM_WIDTH = 20.0f;		// 数字の幅
	private const float NUM_HEIGHT = 26.0f;		// 数字の高さ
	/// <summary>
	/// Fixed per-frame step for mDisplayValue; a target 45 above the display is reached in three
	/// frames (20, 40, then 60 clamped to 45).
	/// </summary>
	private const int COUNTUP_AMOUNT = 20; // カウントアップ量。本当は更新時間は可変にしたいのだけどフレーム変則の場合、速度は一定でなくてはならず((目的地に到達されてしまう。なのでこの方式に変えました)

	
	//------------------------------------
	// 声名等
	//------------------------------------
	//-------------------------------------------
	// public
	//-------------------------------------------
	/// <summary>
	/// 削除された時のコールバック用
	/// </summary>
	public delegate void OnErasedHandler();
	/// <summary>
	/// Invoked once from the fade state just before the object is destroyed; may be null.
	/// </summary>
	private OnErasedHandler OnErasedCallback;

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
	private UISprite				mUnit = null;

	/// <summary>
	/// -1 before Awake, 0 while counting, 1&lt;&lt;16 for fade setup, (1&lt;&lt;16)+(1&lt;&lt;12)
	/// while fading, and (1&lt;&lt;16)+(1&lt;&lt;13) once finished, where Update does nothing.
	/// </summary>
	private int state = -1;
	
	
	private int mTgValue = 0; //表示するターゲットの値
	/// <summary>
	/// Only a rise in the target sets mIsValueUpdated and clears mIsCalcFinished, so lowering it
	/// counts down without a size pulse.
	/// </summary>
	public int tgValue{
		set {
			//増加した時にサイズアップフラグ
			if (mTgValue < value)
			{
				mIsValueUpdated = true;
				mIsCalcFinished = false;
			}
			mTgValue = value;
		}
		get	{return mTgValue;}
	}
	public int TargetValue { get { return mTgValue; } }
	private int mDisplayValue = 0;//表示している値
	private bool mIsValueUpdated = false;
	private Coroutine mUpdateRoutine = null;
	private int mOldValue = -1;
	
	private Element.ELEMENT mElement;
	public bool eraseReq = false;
	bool[]			mEraseCheckArray = new bool[MAX_KETA];
	float			mTime;
	/// <summary>
	/// Set by Update when a step overshoots and is clamped to the target; cleared when a size
	/// routine ends.
	/// </summary>
	bool			mIsCalcFinished;

	//-------------------------------------------
	// その他
	//-------------------------------------------

	


	public static AdvChargePerNum MakeWorld(GameObject _parent, string _objname, Vector3 _wpos, Vector3 _offsetpos, int _depth, Element.ELEMENT _ele, OnErasedHandler a_callback) {
		GameObject obj = Util.CreateGameObject (_objname, _parent);
		AdvChargePerNum comp = obj.AddComponent<AdvChargePerNum> ();
		comp.mDepth = _depth;
		comp.transform.position = _wpos;
		// The world position is applied first, then the resulting local z is zeroed and _offsetpos
		// is added in local space.
		comp.transform.localPosition = new Vector3 (comp.transform.localPosition.x, comp.transform.localPosition.y, 0) + _offsetpos;
		comp.mElement = _ele;
		comp.OnErasedCallback = a_callback;
		return comp;
	}
	public static AdvChargePerNum Make(GameObject _parent, string _objname, Vector3 _pos, int _depth, Element.ELEMENT _ele, OnErasedHandler a_callback) {
		GameObject obj = Util.CreateGameObject (_objname, _parent);
		AdvChargePerNum comp = obj.AddComponent<AdvChargePerNum> ();
		comp.mDepth = _depth;
		comp.transform.localPosition = _pos;
		comp.mElement = _ele;
		comp.OnErasedCallback = a_callback;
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

		// State 0 is the counting state, so Update starts following mTgValue from the first frame.
		this.state = 0;
	}
	
	/// <summary>
	/// 初回に１回だけ通る（スタート）
	/// </summary>
	private void Start()
	{

	}
	
	/// <summary>
	/// 更新（アップデート）
	/// </summary>
	private void Update() {
		switch (this.state) {
		case 0:
			// Moves by COUNTUP_AMOUNT toward the target and clamps any overshoot so the display
			// lands exactly on mTgValue; sprites are rebuilt only on frames where the two values
			// differ.
			if (this.mTgValue != this.mDisplayValue) {
				if (this.mTgValue > this.mDisplayValue) {
					this.mDisplayValue += COUNTUP_AMOUNT;
					if (this.mTgValue < this.mDisplayValue) {
						this.mDisplayValue = this.mTgValue;
						this.mIsCalcFinished = true;
					}
				} else {
					this.mDisplayValue -= COUNTUP_AMOUNT;
					if (this.mTgValue > this.mDisplayValue) {
						this.mDisplayValue = this.mTgValue;
						this.mIsCalcFinished = true;
					}
				}
				this.UpdateNumber();

				if (this.mIsValueUpdated) {
					this.mIsValueUpdated = false; //サイズアップのフラグを戻す
					// The handle guard stops a second pulse while one runs, and mIsValueUpdated is
					// cleared either way, so rises during a pulse add none. UpdateNumber has just
					// run, so the routine finds at least one digit.
					if (this.mUpdateRoutine == null) {
						this.mUpdateRoutine = base.StartCoroutine(this.SizeUpdateRoutine());
					}
				}
			}
			if (this.eraseReq) {
				this.state = 1 << 16;
				// Falls straight into fade setup so the fade starts on the same frame as the
				// request, after any last counting step.
				goto case 1 << 16;
			}
			break;

		case 1 << 16:
			this.mTime = 1.0f;
			// Alpha falls by 1/TARGET_FRAMERATE per frame at a multiplier of 1, while mTime counts
			// one second of real time before removal.
			this.alphaadder = - 1.0f / Def.TARGET_FRAMERATE;
			this.state = (1 << 16) + (1 << 12);
			goto case (1 << 16) + (1 << 12);
		case (1 << 16) + (1 << 12):
			this.mColor.a += this.alphaadder * GameMain.frameDeltaMul;
			this.ChangeColor(this.mColor);
			this.mTime -= Time.deltaTime;
			if (this.mTime <= 0.0f) {
				// The callback runs before SafeDestroy, and the terminal state keeps later Update
				// calls from repeating it.
				if(this.OnErasedCallback != null){
					this.OnErasedCallback();
				}
				GameMain.SafeDestroy (base.gameObject);
				this.state = (1 << 16) + (1 << 13);
			}
			break;
		case (1 << 16) + (1 << 13):
			break;
		}
	}

	private void ChangeColor(Color _color) {
		for (int i = 0; i < this.mNumbers.Count; ++i) {
			this.mNumbers[i].color = _color;
		}
		if(this.mUnit!=null){
			this.mUnit.color = _color;
		}
	}

	/// <summary>
	/// 数字大きくしてもとに戻すルーチンが終わった
	/// </summary>
	private void SizeUpdateRoutineFinished() {
		this.mUpdateRoutine = null;
	}

	/// <summary>
	/// 数字大きくしてもとに戻すルーチン
	/// </summary>
	/// <returns></returns>
	private IEnumerator SizeUpdateRoutine() {
		if (null == this.mNumbers || 0 == this.mNumbers.Count) {
			yield break;
		}
		float		scaleX = 1.0f;
		float		scaleY = 1.0f;
		Vector3		baseScale = this.transform.localScale;
		float		deg	= 0.0f;
		float		time = 0.5f;
		while (true) {
			float	delta = Time.deltaTime;
			time -= delta;
			// At 540 degrees per second the loop stops once deg passes 360, after about two thirds
			// of a second; the absolute sine gives two bumps, each peaking 0.4 above the starting
			// scale.
			deg += delta * 540.0f;
			scaleX = baseScale.x + Mathf.Abs(Mathf.Sin(deg * Mathf.Deg2Rad)) * 2.0f / 5.0f;
			scaleY = baseScale.y + Mathf.Abs(Mathf.Sin(deg * Mathf.Deg2Rad)) * 2.0f / 5.0f;
			this.transform.localScale = new Vector3(scaleX, scaleY, 1.0f);
			if (deg > 360.0f) {
				break;
			}
			yield return 0;
		}
		// Eases back from wherever the last frame left the scale, then the exact starting scale is
		// written to remove any residue.
		yield return this.StartCoroutine(this.ScaleToDefault(scaleX, scaleY, baseScale));
		this.transform.localScale = baseScale;
		this.mIsCalcFinished = false;
		this.SizeUpdateRoutineFinished();
		yield break;
	}


	/// <summary>
	/// サイズ拡大ルーチン
	/// </summary>
	/// <returns></returns>
	private IEnumerator WaveUpdateRoutine() {
		if (null == this.mNumbers || 0 == this.mNumbers.Count) {
			yield break;
		}
		float		scaleX = 1.0f;
		float		scaleY = 1.0f;
		Vector3		baseScale = this.transform.localScale;
		float		deg	= 0.0f;
		float		currentScaleX = baseScale.x;
		float		currentScaleY = baseScale.y;
		while (true) {
			// Grows toward scale 2 over a quarter sine wave (90 degrees at 540 per second, about a
			// sixth of a second) and holds there until mIsCalcFinished is set.
			deg += Time.deltaTime * 540.0f;
			if (deg > 90.0f)
			{
				deg = 90.0f;
			}
			float sin = Mathf.Sin(deg * Mathf.Deg2Rad);
			scaleX = Mathf.Lerp(currentScaleX, 2.0f, sin);
			scaleY = Mathf.Lerp(currentScaleY, 2.0f, sin);
			this.transform.localScale = new Vector3(scaleX, scaleY, 1.0f);
			if (this.mIsCalcFinished)
			{
				break;
			}
			yield return 0;
		}
		yield return this.StartCoroutine(this.ScaleToDefault(scaleX, scaleY, baseScale));
		this.transform.localScale = baseScale;
		this.mIsCalcFinished = false;
		this.SizeUpdateRoutineFinished();
		yield break;
	}


	/// <summary>
	/// デフォルトの大きさに戻す
	/// </summary>
	/// <param name="scaleX"></param>
	/// <param name="scaleY"></param>
	/// <param name="baseScale"></param>
	/// <returns></returns>
	private IEnumerator ScaleToDefault(float scaleX, float scaleY, Vector2 baseScale)
	{
		if (scaleX > baseScale.x || scaleY > baseScale.y)
		{
			float currentScaleX = scaleX;
			float currentScaleY = scaleY;
			float deg = 0.0f;
			while (true)
			{
				deg += Time.deltaTime * 540.0f;
				if (deg > 90.0f)
				{
					deg = 90.0f;
				}
				float sin = Mathf.Sin(deg * Mathf.Deg2Rad);
				// The lerp weight is sin(deg) with deg capped at 90, so the scale reaches the base
				// in about a sixth of a second, easing out.
				scaleX = Mathf.Lerp(currentScaleX, baseScale.x, sin);
				scaleY = Mathf.Lerp(currentScaleY, baseScale.y, sin);
				this.transform.localScale = new Vector3(scaleX, scaleY, 1.0f);
				if (deg >= 90.0f)
				{
					break;
				}
				yield return 0;
			}
		}
	}
	
	/// <summary>
	/// 数字更新
	/// </summary>
	public void UpdateNumber()
	{
		int keta = 0;
		// Only indices of existing sprites are cleared; a newly created sprite is marked as it is
		// added.
		for (int i = 0; i < this.mNumbers.Count; ++i) {//チェック用配列初期化
			this.mEraseCheckArray [i] = false;
		}
		int num = this.mDisplayValue;
		int max_keta = 0;
		// This first pass only counts digits; the do-while gives 0 one digit.
		do {		//桁数をチェック
			int n = num % 10;
			keta++;
			num /= 10;
		} while (num > 0);

		max_keta = keta;
		keta = 0;
		num = this.mDisplayValue;
		do {		//桁数をチェック
			int n = num % 10;
			// Sprites are reused by digit index and created only when the value has more digits
			// than before; mEraseCheckArray has MAX_KETA slots, so the value must fit in six
			// digits.
			if (this.mNumbers.Count <= keta) {
				UISprite icon = Util.CreateSprite("Num", base.gameObject, this.mNumAtlas);
				// Digits are laid right to left from the units, centred by max_keta: for 345,
				// units sit at x 20, tens at 0, hundreds at -20.
				Util.SetSpriteInfo(icon, string.Format(Element.POWNUM_KEYS[(byte)mElement], n), this.mDepth, new Vector3(NUM_WIDTH*(max_keta/2f) - 10 -NUM_WIDTH*keta, 0, 0), Vector3.one, false, UIWidget.Pivot.Center);
				this.mEraseCheckArray[keta] = true;
				this.mNumbers.Add(icon);
			}
			else {
				UISprite icon = this.mNumbers[keta];
				icon.spriteName = string.Format(Element.POWNUM_KEYS[(byte)mElement], n);
				icon.transform.localPosition = new Vector3(NUM_WIDTH * (max_keta/2f) - 10 - NUM_WIDTH * keta, 0, 0);
				this.mEraseCheckArray[keta] = true;
			}
			++keta;
			num /= 10;
		} while (num > 0);
		// Walks backwards so RemoveAt leaves unvisited entries in place; a sprite past the current
		// digit count, such as the third after going from 120 to 95, is destroyed.
		for (int i = this.mNumbers.Count - 1; i >= 0; --i) {//チェック用配列が更新されていないのは消去
			if (!this.mEraseCheckArray[i]) {
				GameMain.SafeDestroy (this.mNumbers[i]);
				this.mNumbers.RemoveAt(i);
			}
		}
	}
}
