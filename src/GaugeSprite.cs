/*
 * Drives a reward progress bar. The constructor sorts the reward keys into ascending thresholds.
 * Refresh turns a value into the number of thresholds reached, the fill between the previous and
 * next threshold, the remaining-amount text and the completion sprite. SetValue jumps straight to
 * a value, while Animation runs AnimationProcess on the Frame widget, which sets mValue to the
 * target at once and redraws the values in between each frame. Dispose stops any animation and
 * drops the config.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GaugeSprite.cs
	@brief	報酬の段階までの進み具合のゲージ。値(宝石の合計など)から、1つ前の報酬から次の報酬までの割合で
			中身(Body)の幅を決め、次の報酬までの残りを Label に出す。全部の報酬に届いたら Complete を出す。
			Animation で値を時間をかけて足す(報酬の段階を越えたら AchieveSeKey の音を鳴らす)
*/
//------------------------------------------------------------------------------
public class GaugeSprite : IDisposable
{
	//--- ゲージの部品と見た目 ---
	public class Config
	{
		public UISprite Frame;					// 枠(アニメのコルーチンもここで回す)
		public UISprite Body;					// 中身
		public UILabel Label;					// 残りの文
		public UISprite Complete;				// 全部届いた時の絵
		public GameObject Icon;					// 報酬の絵の置き場所
		public IntVector2 IconSize;
		public int IconDepth;
		public int MaxHorizontalDimension;		// 中身の幅(最大・最小)
		public int MinHorizontalDimension;
		public string LocalizeKey = string.Empty;	// 残りの文のキー({0} に残りの数)
		public bool IsShowNonNextReward;		// 全部届いた後も報酬の絵(完了の絵)を出す
		public string AchieveSeKey = string.Empty;
		public JALTAROImage CompleteIconAtlas;
		public string CompleteIconKey = string.Empty;
	}

	private Config mConfig;
	/// <summary>
	/// Ascending reward keys; the reward settings themselves are not kept.
	/// </summary>
	private int[] mThresholds;
	private int mValue;
	private Coroutine mAnimation;
	private UISprite mIconSprite;

	public int Value
	{
		get { return mValue; }
	}

	public GaugeSprite(Config a_config, KeyValuePair<int, SMEventRewardSetting>[] a_rewards)
	{
		mConfig = a_config;
		List<int> list = new List<int>();
		for (int i = 0; i < a_rewards.Length; i++)
		{
			list.Add(a_rewards[i].Key);
		}
		list.Sort();
		mThresholds = list.ToArray();
	}

	// 値を決めて表示を合わせる
	public void SetValue(int a_value)
	{
		mValue = a_value;
		Refresh(a_value);
	}

	//------------------------------------------------------------------------------
	/**
		@brief	a_add を a_sec 秒かけて足す。終わったら a_onFinished を呼ぶ
	*/
	//------------------------------------------------------------------------------
	public void Animation(int a_add, float a_sec, UnityEngine.Events.UnityAction a_onFinished = null)
	{
		StopAnimation();
		if (mConfig.Frame == null)
		{
			SetValue(mValue + a_add);
			if (a_onFinished != null)
			{
				a_onFinished();
			}
			return;
		}
		// The Frame widget hosts the coroutine. Without a Frame, the add happens at once and the
		// callback runs synchronously above.
		mAnimation = mConfig.Frame.StartCoroutine(AnimationProcess(mValue, mValue + a_add, a_sec, a_onFinished));
	}

	// 足している途中なら止める(値はその時のまま)
	public void StopAnimation()
	{
		if (mAnimation != null && mConfig != null && mConfig.Frame != null)
		{
			mConfig.Frame.StopCoroutine(mAnimation);
		}
		mAnimation = null;
	}

	private IEnumerator AnimationProcess(int a_from, int a_to, float a_sec, UnityEngine.Events.UnityAction a_onFinished)
	{
		// The target is stored before any frame is drawn, so Value already reads the final number
		// during the animation and after StopAnimation.
		mValue = a_to;
		int shown = a_from;
		float t = 0.0f;
		while (t < 1.0f)
		{
			// A duration of zero or less finishes in a single step.
			t = (a_sec > 0.0f) ? Mathf.Min(1.0f, t + Time.deltaTime / a_sec) : 1.0f;
			// Going from 0 to 100 with t at 0.25 shows 25.
			int v = a_from + Mathf.RoundToInt((a_to - a_from) * t);
			// The sound plays at most once per frame, even if that step crosses several
			// thresholds.
			if (GetStage(v) > GetStage(shown) && !string.IsNullOrEmpty(mConfig.AchieveSeKey))
			{
				SingletonMonoBehaviour<GameMain>.Instance.PlaySe(mConfig.AchieveSeKey, -1);
			}
			shown = v;
			Refresh(v);
			if (t < 1.0f)
			{
				yield return null;
			}
		}
		mAnimation = null;
		if (a_onFinished != null)
		{
			a_onFinished();
		}
	}

	// 届いた報酬の数
	private int GetStage(int a_value)
	{
		int n = 0;
		// Counts thresholds that are less than or equal to the value: with {10, 30, 60}, a value
		// of 30 gives 2.
		while (n < mThresholds.Length && a_value >= mThresholds[n])
		{
			n++;
		}
		return n;
	}

	private void Refresh(int a_value)
	{
		int stage = GetStage(a_value);
		bool complete = (stage >= mThresholds.Length);
		float ratio = 1.0f;
		if (!complete)
		{
			// With {10, 30, 60} and a value of 40: stage 2, lower 30, upper 60, ratio 10/30, so
			// the width is Min + round((Max - Min) * 0.333). When complete, the ratio stays 1.
			int lower = (stage > 0) ? mThresholds[stage - 1] : 0;
			int upper = mThresholds[stage];
			ratio = (upper > lower) ? Mathf.Clamp01((float)(a_value - lower) / (upper - lower)) : 0.0f;
		}
		if (mConfig.Body != null)
		{
			int width = mConfig.MinHorizontalDimension + Mathf.RoundToInt((mConfig.MaxHorizontalDimension - mConfig.MinHorizontalDimension) * ratio);
			mConfig.Body.SetDimensions(width, mConfig.Body.height);
			mConfig.Body.fillAmount = 1.0f;
		}
		if (mConfig.Label != null)
		{
			// Remaining amount is the next threshold minus the value, placed into {0} of
			// LocalizeKey; the text is empty once complete.
			Util.SetLabelText(mConfig.Label, complete ? string.Empty : string.Format(Localization.Get(mConfig.LocalizeKey), mThresholds[stage] - a_value));
		}
		if (mConfig.Complete != null)
		{
			NGUITools.SetActive(mConfig.Complete.gameObject, complete);
		}
		// The icon is created only once; keeping it in mIconSprite stops later refreshes from
		// adding another.
		if (mConfig.Icon != null && complete && mConfig.IsShowNonNextReward && mConfig.CompleteIconAtlas != null && mIconSprite == null)
		{
			mIconSprite = Util.CreateSprite("CompleteIcon", mConfig.Icon, mConfig.CompleteIconAtlas);
			Util.SetSpriteInfo(mIconSprite, mConfig.CompleteIconKey, mConfig.IconDepth, Vector3.zero, Vector3.one, false, UIWidget.Pivot.Center);
			mIconSprite.SetDimensions(mConfig.IconSize.x, mConfig.IconSize.y);
		}
	}

	public void Dispose()
	{
		StopAnimation();
		mConfig = null;
	}
}
