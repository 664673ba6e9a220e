using UnityEngine;
using System.Collections;

/// <summary>
/// HP取得エフェクト
/// </summary>
public class AdvGetHPEffect : MonoBehaviour
{
	/// <summary>
	/// スプライト
	/// </summary>
	private FixedSprite mSprite;

	/// <summary>
	/// 色
	/// </summary>
	private Color mColor;
	
	/// <summary>
	/// 時間
	/// </summary>
	private float mTime;
	
	/// <summary>
	/// スケール
	/// </summary>
	private float mScale;
	
	/// <summary>
	/// ディレイ時間
	/// </summary>
	private float mDelayTime = 0;
	
	/// <summary>
	/// 位置
	/// </summary>
	private Vector3 mPos;
	
	/// <summary>
	/// 角度
	/// </summary>
	private float mAngle;
	
	/// <summary>
	/// ステップ
	/// </summary>
	private int mStep = 0;
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
	}
	
	void Update()
	{
	}
	/// <summary>
	/// Init the specified data.
	/// </summary>
	/// <param name="time">Time.</param>
	/// <param name="form">Form.</param>
	/// <param name="delay">Delay.</param>
	public void Init(float time, Def.TILE_FORM form, float delay)
	{
		// The coroutine takes its own copy of the delay, so mDelayTime is only a record and does
		// not drive the timing.
		StartCoroutine(CoUpdate(delay));
		
		mDelayTime = delay;
	}
	/// <summary>
	/// コルーチンを更新する。
	/// </summary>
	/// <returns>コルーチンの完了を待つ</returns>
	/// <param name="delayTime">Delay time.</param>
	private IEnumerator CoUpdate(float delayTime)
	{
		// ディレイ。
		if( delayTime > 0 )
		{
			while(true)
			{
				// Counts the delay down frame by frame; a delay of zero or below skips the wait.
				delayTime -= Time.deltaTime;
				if( delayTime <= 0 )
				{
					if( mSprite != null )
					{
						mSprite.enabled = true;
					}
					
					break;
				}
				yield return 0;
			}
		}

		// ワンショットアニメでSS生成
		Util.CreateOneShotAnime ( "AddHP", "ADV_ADDHP_GET", transform.parent.gameObject, Vector3.zero, Vector3.one, 0.0f, delayTime, true );

		// 自殺
		Destroy(gameObject);
		
		yield break;
	}
}
