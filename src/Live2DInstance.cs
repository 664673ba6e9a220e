/*
 * Keeps one model's loading state and motion timing without drawing anything. Init starts a
 * synchronous or asynchronous load through ResourceManager and marks the instance initialized.
 * StartMotion records the motion name and loop flag and resets the elapsed time. Update adds frame
 * time only once loading is done. IsMotionFinished compares that elapsed time with a length that
 * GetMotionLength reads from the motion text bytes held in the resource's MotionDataDict.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	Live2DInstance.cs
	@brief	Live2D モデル1体(Live2DRender の下に置く)。
			Init でモデルの資源(ResLive2DAnimation)を読み、読み終えたらモーションを再生する
*/
//------------------------------------------------------------------------------
public class Live2DInstance : MonoBehaviour
{
	public enum PIVOT
	{
		CENTER,
		BOTTOM,
	}

	private ResLive2DAnimation mRes;
	// 読み終える前に頼まれたモーション
	private string mMotionName;
	private bool mMotionLoop;
	private float mMotionTime;
	private bool mInitialized;

	// 描く先での位置
	public Vector3 Position { get; set; }

	/**	モデルを読む(a_async が false なら読み終えるまで待つ)	*/
	public void Init(string a_key, Vector3 a_pos, float a_scale, PIVOT a_pivot, Color a_color, bool a_async)
	{
		Position = a_pos;
		mRes = a_async ? ResourceManager.LoadLive2DAnimationAsync(a_key) : ResourceManager.LoadLive2DAnimation(a_key);
		mInitialized = true;
	}

	public void Init(string a_key, Vector3 a_pos, float a_scale, PIVOT a_pivot)
	{
		Init(a_key, a_pos, a_scale, a_pivot, Color.white, false);
	}

	/**	読み終えたか(キーが表に無いモデルは読む物が無いので、Init の後は読み終えた扱い)	*/
	public bool IsLoadFinished()
	{
		// Before Init this is false, so Update does not count time for an instance that was never
		// initialized.
		return mInitialized && (mRes == null || mRes.LoadState == ResourceInstance.LOADSTATE.DONE);
	}

	/**	モーションを再生する(a_name は model.json からの相対パス)	*/
	public void StartMotion(string a_name, bool a_loop, int a_priority = 0)
	{
		mMotionName = a_name;
		mMotionLoop = a_loop;
		mMotionTime = 0.0f;
	}

	/**	ループしないモーションを最後まで再生したか	*/
	public bool IsMotionFinished()
	{
		if (mMotionName == null)
		{
			return true;
		}
		// A looping motion never reports finished; for example, a 60-frame motion at 30 fps
		// finishes after 2 seconds of counted time.
		return !mMotionLoop && mMotionTime >= GetMotionLength(mMotionName);
	}

	public void Update()
	{
		if (IsLoadFinished())
		{
			// Time runs whether or not a motion is set; StartMotion resets it to zero, so only
			// time after that call counts.
			mMotionTime += Time.deltaTime;
		}
	}

	// モーションの長さ(秒)。.mtn は "$fps=30" と "パラメータ名=値,値,..." の行からなり、値の数がコマ数
	private float GetMotionLength(string a_name)
	{
		byte[] data;
		if (mRes == null || mRes.MotionDataDict == null || !mRes.MotionDataDict.TryGetValue(a_name, out data) || data == null)
		{
			return 0.0f;
		}
		float fps = 30.0f;
		int frames = 0;
		foreach (string line in System.Text.Encoding.UTF8.GetString(data).Split('\n'))
		{
			string l = line.Trim();
			if (l.Length == 0 || l.StartsWith("#"))
			{
				continue;
			}
			int eq = l.IndexOf('=');
			if (eq < 0)
			{
				continue;
			}
			if (l.StartsWith("$fps"))
			{
				// If the value fails to parse, TryParse writes 0 into fps, and the length becomes
				// 0.
				float.TryParse(l.Substring(eq + 1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out fps);
			}
			else if (!l.StartsWith("$"))
			{
				// The frame count is the largest value count on any parameter line; for example,
				// "PARAM_A=0,1,2" gives 3.
				frames = Mathf.Max(frames, l.Substring(eq + 1).Split(',').Length);
			}
		}
		// For example, 45 frames at 30 fps gives 1.5 seconds; a non-positive fps gives 0, so the
		// motion counts as finished at once.
		return fps > 0.0f ? frames / fps : 0.0f;
	}

	// 描くことはしないので、表情と色は受けるだけ
	public void SetExpression(string a_name)
	{
	}

	public void SetBaseColor(Color a_color)
	{
	}
}
