/*
 * Soul effects that hop away from their spawn point, tween to a target character's base position
 * and, on arrival, add to that character's charge, recover or combo counters before returning to
 * their pool or being destroyed. MakeWorld takes an instance of the requested kind from the pool,
 * or builds one. It builds from a one-shot SS animation with a swapped sprite when the kind's
 * pstable entry is null or empty, and from the named prefab otherwise. It then copies the
 * parameters and calls SetUD, which picks the state handler for the kind. Each handler is a small
 * state machine that waits on the moving flag, which OnTweenEnd clears when a tween completes.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// カサネ魂。
/// </summary>
public class PSSoul : PSBase
{
	/// <summary>
	/// オブジェクトプール
	/// </summary>
	public OP_PSSoul ObjectPool;

	/// <summary>
	/// The numeric values index pstable, ssanimetable and ssanimetable_image, so each table keeps
	/// one entry per value from 0 to 12 in this order.
	/// </summary>
	public enum KIND
	{
		NONE = 0,
		
		SOUL_R = 1,
		SOUL_G = 2,
		SOUL_B = 3,
		SOUL_Y = 4,
		SOUL_P = 5,
		SOUL_W = 6,
		
		COMBO_SOUL_R = 7,
		COMBO_SOUL_G = 8,
		COMBO_SOUL_B = 9,
		COMBO_SOUL_Y = 10,
		COMBO_SOUL_P = 11,
		COMBO_SOUL_W = 12,
	}

	public static readonly string[] pstable = {
		"",
		"",
		"",
		"",
		"",
		"",
		"",
		"",
		"",
		"",
		"",
		"",
		"",
	};
	
	public static readonly string[] ssanimetable = {
		"",
		"ADV_PUZZLEEFFECT_FIXEDSPRITE_ADD",
		"ADV_PUZZLEEFFECT_FIXEDSPRITE_ADD",
		"ADV_PUZZLEEFFECT_FIXEDSPRITE_ADD",
		"ADV_PUZZLEEFFECT_FIXEDSPRITE_ADD",
		"ADV_PUZZLEEFFECT_FIXEDSPRITE_ADD",
		"ADV_PUZZLEEFFECT_FIXEDSPRITE_ADD",
		"ADV_PUZZLEEFFECT_FIXEDSPRITE_ADD",
		"ADV_PUZZLEEFFECT_FIXEDSPRITE_ADD",
		"ADV_PUZZLEEFFECT_FIXEDSPRITE_ADD",
		"ADV_PUZZLEEFFECT_FIXEDSPRITE_ADD",
		"ADV_PUZZLEEFFECT_FIXEDSPRITE_ADD",
		"ADV_PUZZLEEFFECT_FIXEDSPRITE_ADD",
	};

	public static readonly string[] ssanimetable_image = {
		"",
		"soul_red",
		"soul_green",
		"soul_blue",
		"soul_yellow",
		"soul_purple",
		"soul_white",
		"soul_red",
		"soul_green",
		"soul_blue",
		"soul_yellow",
		"soul_purple",
		"soul_white",
	};

	/// <summary>
	/// 生成して返す。
	/// </summary>
	/// <param name="_op">OP_PSSoul</param>
	/// <param name="_parent">親となるGameObject</param>
	/// <param name="_target">対象となるユニット</param>
	/// <param name="_shinepool">shinepool</param>
	/// <param name="_elemet">属性</param>
	/// <param name="_kind">種類</param>
	/// <param name="_wpos">ワールド座標。</param>
	/// <param name="_zpos">実際のポジションではないが、演出上の擬似的なZポジション</param>
	/// <param name="_offset">ローカル位置のオフセット</param>
	/// <param name="_rot">ローカル回転</param>
	/// <param name="_scl">ローカルスケール</param>
	/// <param name="_makeChargeEffect">チャージ完了時にエフェクト生成するか</param>
	public static PSSoul MakeWorld(
		OP_PSSoul _op, GameObject _parent, AdvCharacterInstance _target, OP_PSEffect _shinepool, Element.ELEMENT _elemet
		, PSSoul.KIND _kind, Vector3 _wpos, float _zpos, Vector3 _offset, Vector3 _rot, Vector3 _scl, bool _makeChargeEffect)
	{
		bool IsTableNull = false;
		// テーブル指定 true:utilityメソッド生成

		GameObject go;
		PSSoul ps = null;
		
		string tableObj = pstable[(int)_kind];
		if(string.IsNullOrEmpty(tableObj))
		{
			//----- テーブルがNullの場合はユーティリティで生成 -----
			IsTableNull = true;
		}
		
		// ゲームオブジェクト名を作る
		StringBuilder strb = new StringBuilder();
		// The object name is "PSSoul", plus "SSAX" on the animation path, plus "_" and the enum
		// name, for example PSSoulSSAX_SOUL_R.
		strb = strb.Append("PSSoul");
		if(IsTableNull)
		{
			strb = strb.Append("SSAX");
		}

		strb = strb.Append("_").Append(_kind);

		// 生成
		if(_op != null)
		{
			// A pooled instance is re-parented under _parent and skips creation, but still gets
			// every member assignment below.
			ps = _op.GetObject(_kind);
			if(ps != null)
			{
				Util.SetGameObject(ps.gameObject, _parent);
				go = ps.gameObject;
			}
		}

		if(ps == null)
		{
			//----- OPで生成出来なかった場合は動的に生成 -----
			
			
			if(IsTableNull)
			{
				// 生成するアニメ名
				tableObj = ssanimetable[(int)_kind];

				// 差し替えモデル番号
				string modelIDStr = ssanimetable_image[(int)_kind];
				CHANGE_PART_INFO[]	cpi = null;

				JALTAROImage image = ResourceManager.LoadImage( "ADVPUZZLEEFFECT" ).Image;

				// 差し替え画像があるなら
				if( !string.IsNullOrEmpty(modelIDStr) )
				{
					// Replaces the sprite of the animation part change000 with the kind's colour
					// image, for example soul_blue for SOUL_B and COMBO_SOUL_B.
					cpi = new CHANGE_PART_INFO[1];
					cpi[0] = new CHANGE_PART_INFO();
					cpi[0].partName = "change000";
					cpi[0].spriteName = modelIDStr;

				}
				
				go = Util.CreateOneShotAnime(strb.ToString(), tableObj, _parent, Vector3.zero, _scl, cpi, image, false).gameObject;
				ps = go.AddComponent<PSSoul>();
			}
			else
			{
				// プレハブから生成
				go = Util.CreateNewPSFromPrefab(strb.ToString(), _parent, tableObj);
				ps = go.AddComponent<PSSoul>();
			}
		}
		
		// ------

		// メンバ値コピー
		ps.ObjectPool = _op;
		ps.mOP_PSEffect = _shinepool;
		ps.target = _target;
		ps.element = _elemet;
		// kind must be set before SetUD at the end, which chooses the handler from it.
		ps.kind = _kind;
		
		ps.transform.position = _wpos;
		ps._posz = _zpos;
		// The offset is added onto the current _pos, while _rot and _scl below are overwritten.
		ps._pos += _offset;
		ps._rot = _rot;
		ps._scl = _scl;
		ps.mIsMakeChargeEffect = _makeChargeEffect;

		if(IsTableNull)
		{
			// 生成したワンショットアニメからロジック用SS参照取得
			OneShotAnime	tmpOneShotAnime = ps.GetComponent<OneShotAnime>();
			// Plays once and routes the end of the animation to OnSsAnimeFinished, which either
			// replays it or sets eraseReq.
			tmpOneShotAnime._sprite.PlayCount = 1;
			// アニメ終了時コールバック追加
			tmpOneShotAnime._sprite.AnimationFinished = new SsSprite.AnimationCallback(ps.OnSsAnimeFinished);
		}
		else
		{
			// ループ設定
			ps.SetParticleSystem(ps.GetComponent<ParticleSystem>());
			ps.particleSystem.loop = false;

		}

		// Resets state to 0 so the handler starts with its first move.
		ps.SetUD();

		return ps;
	}

	/// <summary>
	/// SSアニメーション終了時のコールバック
	/// </summary>
	/// <param name="a_sprite">A_sprite.</param>
	void OnSsAnimeFinished(SsSprite a_sprite)
	{
		// Looping rewinds to frame 0 and plays again, so eraseReq is set only for non-looping
		// playback.
		if(mLoop)
		{
			// ループするなら最初から流し直す
			a_sprite.AnimFrame = 0.0f;
			a_sprite.Play();
		}
		else
		{
			// 再生完了
			eraseReq = true;
		}

	}

	private AdvCharacterInstance target;	
	public bool eraseReq;
	
	/// <summary>
	/// float.MaxValue here, and again in Reset.
	/// </summary>
	float lifeTime = float.MaxValue;
	Element.ELEMENT element = Element.ELEMENT.NONE;
	
	#region 個別要素
	
	/// <summary>
	/// For plain souls this is set on arrival from the target's returned charge count and used for
	/// the effect's rotation. The recover and combo handlers only read it.
	/// </summary>
	public int mIndex{
		get;
		protected set;
	}
	public void SetIndex(int a_index)
	{
		mIndex = a_index;
	}

	public KIND kind = KIND.SOUL_R;
	
	protected int state;
	private bool moving;
	protected float mTime;

	protected OP_PSEffect		mOP_PSEffect;// 光エフェクトのオブジェクトプール
	protected PSEffect			mPSSoulShine;// 魂光エフェクト
	protected bool				mIsMakeChargeEffect;

	protected int				addValue = 1;// 加算値
	/// <summary>
	/// The amount handed to the target's AddComboAdjust when a combo soul arrives. It is set
	/// through SetComboAdjust.
	/// </summary>
	private int mComboAdjustValue=0;
	
	#endregion 個別要素
	
	#region コンボ設定関連
	
	public void SetComboAdjust(int _value)
	{
		this.mComboAdjustValue = _value;
	}
	#endregion コンボ設定関連

	#region PSBase継承系
	protected override void Awake()
	{
		base.Awake();
		state = 0;
	}
	
	protected override void  Start()
	{
		// コルーチンのため
		base.Start();
	}
	
	public override void Reset()
	{
		base.Reset();
		
		eraseReq = false;
		lifeTime = float.MaxValue;
		
		state = 0;
		
		// Reset runs SetUD again, so a reused instance starts over at state 0 with the handler for
		// its current kind.
		SetUD();
	}

	public void SetUD()
	{
		state = 0;
		
		switch(kind)
		{
		case KIND.SOUL_R:
		case KIND.SOUL_G:
		case KIND.SOUL_B:
		case KIND.SOUL_Y:
		case KIND.SOUL_P:
			// The five coloured plain souls add to the charge count, SOUL_W adds to the recover
			// count, combo kinds add the combo adjust value, and NONE or any other value falls
			// back to UD_Soul.
			updateFunc = UD_Soul;
			addValue = 1;
			break;

		case KIND.SOUL_W:
			updateFunc = UD_SoulRecover;
			addValue = 1;
			break;

		case KIND.COMBO_SOUL_R:
		case KIND.COMBO_SOUL_G:
		case KIND.COMBO_SOUL_B:
		case KIND.COMBO_SOUL_Y:
		case KIND.COMBO_SOUL_P:
		case KIND.COMBO_SOUL_W:
			// addValue is left unchanged here, since Combo_UD_Soul does not read it.
			updateFunc = Combo_UD_Soul;
			break;

		default:
			updateFunc = UD_Soul;
			addValue = 1;
			break;
		}

	}
	#endregion PSBase継承系
	
	/// <summary>
	/// State codes: 0 starts a 0.3 s hop of (0,30,-10); 1&lt;&lt;12 waits for it and then starts a
	/// 0.3 s move to the target's base position; 1&lt;&lt;13 waits for arrival; 0xff&lt;&lt;16
	/// delivers the result.
	/// </summary>
	private void UD_Soul()
	{
		switch(state)
		{
		case 0:
			// 距離指定
			TweenUtil.MoveBy(gameObject, new Vector3(0, 30, -10), iTween.EaseType.easeOutSine, iTween.LoopType.none, 0.3f, "OnTweenEnd");

			moving = true;
			state = 1 << 12;
			break;
			
		case 1 << 12:
			if( !moving )
			{
				v_pos = Vector3.zero;
				TweenUtil.MoveTo(gameObject, target.mBaseGO.transform.localPosition, iTween.EaseType.easeInOutSine, iTween.LoopType.none, 0.3f, "OnTweenEnd");

				moving = true;
				mTime = 0.3f;
				state = 1 << 13;
			}
			break;
			
		case 1 << 13:
			if( !moving )
			{
				state = 0xff << 16;
			}
			break;

		case 0xff << 16:
			if(this.mPSSoulShine != null) {
				this.mPSSoulShine.gameObject.transform.parent = this.gameObject.transform.parent.transform;
			}
			// AddTurnChargeCount returns a count, and subtracting 1 makes it a zero-based index.
			// For example, a return of 3 gives mIndex 2.
			mIndex = target.AddTurnChargeCount(addValue)-1;
			
			if( mIsMakeChargeEffect )
			{
				// Multiplication binds before %, so this is (90*mIndex)%360. For example, mIndex 5
				// gives 450 % 360 = 90 degrees.
				Vector3 effRota = new Vector3( 0, 0, 90 * mIndex%360 );
				// Divides by the target's local scale, so a target at scale 2 gets 0.6.
				Vector3 effScale = new Vector3( 1.2f / target.transform.localScale.x, 1.2f / target.transform.localScale.y, 1 );
				
				PSOneShot.Make( target.gameObject, Element.PSOneShotKINDTable_Charge[(byte)element], new Vector3(0.0f, 0.0f, 1.0f) , effRota, effScale );
				
				SingletonMonoBehaviour<GameMain>.Instance.PlaySe ("SE_INGREDIENT", 0, 1.0f);
			}

			SelfKill();
			// This code matches no case, so later calls to the handler do nothing until SetUD sets
			// state to 0 again.
			state = (0xff << 16) | (1 << 12);
			break;
		}
	}

	/// <summary>
	/// Follows the same steps as UD_Soul, but its first hop lasts 1.0 s instead of 0.3 s.
	/// </summary>
	private void UD_SPSoul()
	{
		switch(state)
		{
		case 0:
			// 距離指定
			TweenUtil.MoveBy(gameObject, new Vector3(0, 30, -10), iTween.EaseType.easeOutSine, iTween.LoopType.none, 1.0f, "OnTweenEnd");

			moving = true;
			state = 1 << 12;
			break;
			
		case 1 << 12:
			if( !moving )
			{
				v_pos = Vector3.zero;
				TweenUtil.MoveTo(gameObject, target.mBaseGO.transform.localPosition, iTween.EaseType.easeInOutSine, iTween.LoopType.none, 0.3f, "OnTweenEnd");

				moving = true;
				mTime = 0.3f;
				state = 1 << 13;
			}
			break;
			
		case 1 << 13:
			if( !moving )
			{
				state = 0xff << 16;
			}
			break;

		case 0xff << 16:
			if(this.mPSSoulShine != null) {
				this.mPSSoulShine.gameObject.transform.parent = this.gameObject.transform.parent.transform;
			}
			mIndex = target.AddTurnChargeCount(addValue)-1;
			
			if( mIsMakeChargeEffect )
			{
				Vector3 effRota = new Vector3( 0, 0, 90 * mIndex%360 );
				Vector3 effScale = new Vector3( 1.2f / target.transform.localScale.x, 1.2f / target.transform.localScale.y, 1 );
				
				PSOneShot.Make( target.gameObject, Element.PSOneShotKINDTable_Charge[(byte)element], new Vector3(0.0f, 0.0f, 1.0f) , effRota, effScale );
				
				SingletonMonoBehaviour<GameMain>.Instance.PlaySe ("SE_INGREDIENT", 0, 1.0f);
			}

			SelfKill();
			state = (0xff << 16) | (1 << 12);
			break;
		}
	}
	
	// 回復イオンの挙動もろもろ
	private void UD_SoulRecover()
	{
		switch(state)
		{
			case 0:
				// 距離指定
				TweenUtil.MoveBy(gameObject, new Vector3(0, 30, -10), iTween.EaseType.easeOutSine, iTween.LoopType.none, 0.3f, "OnTweenEnd");

				moving = true;
				state = 1 << 12;
			break;
			
			case 1 << 12:
				if( !moving )
				{
					v_pos = Vector3.zero;
					TweenUtil.MoveTo(gameObject, target.mBaseGO.transform.localPosition, iTween.EaseType.easeInOutSine, iTween.LoopType.none, 0.3f, "OnTweenEnd");

					moving = true;
					mTime = 0.3f;
					state = 1 << 13;
				}
				break;
			
			case 1 << 13:
				if( !moving )
				{
					state = 0xff << 16;
				}
				break;

			case 0xff << 16:
				if(this.mPSSoulShine != null) {
					this.mPSSoulShine.gameObject.transform.parent = this.gameObject.transform.parent.transform;
				}
				// Adds to the recover count and, unlike UD_Soul, does not update mIndex or play a
				// sound effect.
				target.AddTurnRecoverCount(addValue);

				if( mIsMakeChargeEffect )
				{
					Vector3 effRota = new Vector3( 0, 0, 90 * mIndex%360 );
					Vector3 effScale = new Vector3( 1.2f / target.transform.localScale.x, 1.2f / target.transform.localScale.y, 1 );
				
					PSOneShot.Make( target.gameObject, Element.PSOneShotKINDTable_Charge[(byte)element], new Vector3(0.0f, 0.0f, 1.0f) , effRota, effScale );
				}
			SelfKill();
				state = (0xff << 16) | (1 << 12);
			break;
		}
	}

	/// <summary>
	/// The recover steps with a 1.0 s first hop in place of 0.3 s.
	/// </summary>
	private void UD_SPSoulRecover()
	{
		switch(state)
		{
		case 0:
			// 距離指定
			TweenUtil.MoveBy(gameObject, new Vector3(0, 30, -10), iTween.EaseType.easeOutSine, iTween.LoopType.none, 1.0f, "OnTweenEnd");

			moving = true;
			state = 1 << 12;
			break;
			
		case 1 << 12:
			if( !moving )
			{
				v_pos = Vector3.zero;
				TweenUtil.MoveTo(gameObject, target.mBaseGO.transform.localPosition, iTween.EaseType.easeInOutSine, iTween.LoopType.none, 0.3f, "OnTweenEnd");

				moving = true;
				mTime = 0.3f;
				state = 1 << 13;
			}
			break;
			
		case 1 << 13:
			if( !moving )
			{
				state = 0xff << 16;
			}
			break;

		case 0xff << 16:
			if(this.mPSSoulShine != null) {
				this.mPSSoulShine.gameObject.transform.parent = this.gameObject.transform.parent.transform;
			}
			target.AddTurnRecoverCount(addValue);

			if( mIsMakeChargeEffect )
			{
				Vector3 effRota = new Vector3( 0, 0, 90 * mIndex%360 );
				Vector3 effScale = new Vector3( 1.2f / target.transform.localScale.x, 1.2f / target.transform.localScale.y, 1 );
				
				PSOneShot.Make( target.gameObject, Element.PSOneShotKINDTable_Charge[(byte)element], new Vector3(0.0f, 0.0f, 1.0f) , effRota, effScale );
			}
			SelfKill();
			state = (0xff << 16) | (1 << 12);
			break;
		}
	}

	private void Combo_UD_Soul()
	{
		switch(state)
		{
		case 0:
			// Picks a random direction and a distance of 80 to 120. For example, rad π/2 and range
			// 100 give a hop of (0,100,-10), so combo souls scatter in a ring instead of rising
			// straight up.
			float rad = UnityEngine.Random.Range(0f, Mathf.PI * 2f);
			float range = UnityEngine.Random.Range(80f, 120f);

			float distX = range * Mathf.Cos(rad);
			float distY = range * Mathf.Sin(rad);

			// 距離指定
			TweenUtil.MoveBy(gameObject, new Vector3(distX, distY, -10), iTween.EaseType.easeOutSine, iTween.LoopType.none, 0.3f, "OnTweenEnd");

			moving = true;
			state = 1 << 12;
			break;
			
		case 1 << 12:
			if( !moving )
			{
				v_pos = Vector3.zero;
				TweenUtil.MoveTo(gameObject, target.mBaseGO.transform.localPosition, iTween.EaseType.easeInOutSine, iTween.LoopType.none, 0.3f, "OnTweenEnd");

				moving = true;
				mTime = 0.3f;
				state = 1 << 13;
			}
			break;
			
		case 1 << 13:
			if( !moving )
			{
				state = 0xff << 16;
			}
			break;

		case 0xff << 16:
			if(this.mPSSoulShine != null) {
				this.mPSSoulShine.gameObject.transform.parent = this.gameObject.transform.parent.transform;
			}
			// Uses the value from SetComboAdjust rather than addValue.
			target.AddComboAdjust(mComboAdjustValue);
			
			if( mIsMakeChargeEffect )
			{
				Vector3 effRota = new Vector3( 0, 0, 90 * mIndex%360 );
				Vector3 effScale = new Vector3( 1.2f / target.transform.localScale.x, 1.2f / target.transform.localScale.y, 1 );
				
				PSOneShot.Make( target.gameObject, Element.PSOneShotKINDTable_Charge[(byte)element], new Vector3(0.0f, 0.0f, 1.0f) , effRota, effScale );
				
				// Combo souls play SE_LEVEL_UNLOCK where plain souls play SE_INGREDIENT.
				SingletonMonoBehaviour<GameMain>.Instance.PlaySe ("SE_LEVEL_UNLOCK", 0, 1.0f);
			}

			SelfKill();
			state = (0xff << 16) | (1 << 12);
			break;
		}
	}

	// Moveが終わった時
	public void OnTweenEnd()
	{
		// Each handler passes this method's name as its tween callback, and it lets the waiting
		// state move on.
		moving = false;
	}
	
	//-------- 共通 --------
	void SelfKill()
	{
		// Pooled instances go back to the pool, and those without a pool are destroyed.
		if(ObjectPool != null)
        {
			ObjectPool.ReturnObject(gameObject);
        }
		else
        {
			Destroy(this.gameObject);
        }
	}
}
