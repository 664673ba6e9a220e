/*
 * Draws a decimal number from digit sprites. SetValue scales the value by ten per fractional digit
 * and sets the red and infinite flags. Update truncates the scaled value to an integer and
 * rebuilds the sprites through UpdateNumber only when that integer changes. A set eraseReq starts
 * a one-second fade, after which the object destroys itself. Values of 1000 or more show one unit
 * sprite in place of digits.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdvFloatNum : MonoBehaviour
{
	private const string NumKeyRedFormat = "adv_timenum_red_{0:D2}";

	private const string NumKeyRedPoint = "adv_timenum_red_10";

	private const string NumKeyNormalFormat = "adv_timenum_{0:D2}";

	private const string NumKeyNormalPoint = "adv_timenum_10";

	private const int MAX_KETA = 5;

	public const float INFINITE_NUM = 1000f;

	private const float NUM_WIDTH = 32f;

	private const float NUM_HEIGHT = 40f;

	/// <summary>
	/// Holds the value already multiplied by the scale, so 2.5 is stored as 25.
	/// </summary>
	public float mValue;

	private bool mIsInfinite;

	private bool mIsRed;

	private JALTAROImage mAtlas;

	private int mDepth;

	/// <summary>
	/// The number of digits after the point; Make always sets 1.
	/// </summary>
	private int mFloatDigit = 1;

	/// <summary>
	/// The alpha from SetAlpha, kept so that sprites created later get it on their first build.
	/// </summary>
	private float mTempAlpha = 1f;

	private Color mColor = Color.white;

	private float alphaadder;

	private List<UISprite> mNumbers = new List<UISprite>();

	private UISprite mUnit;

	/// <summary>
	/// Starts at -1 so that the first Update builds sprites for any non-negative value.
	/// </summary>
	private int mOldValue = -1;

	/// <summary>
	/// 0 shows the value, 65536 starts the fade, 69632 fades, and 73728 is set once the object has
	/// been destroyed.
	/// </summary>
	private int state;

	public int mDisplayValue;

	public bool eraseReq;

	private float mTime;

	/// <summary>
	/// One keep flag per entry in mNumbers; through SetValue the 1000 cap limits the scaled value
	/// to 9999, which is four digits plus the point and fits the five slots.
	/// </summary>
	private bool[] mEraseCheckArray = new bool[5];

	/// <summary>
	/// Read only by SetValue, so a change takes effect at the next SetValue call.
	/// </summary>
	public bool IsForceRed { private get; set; }

	public static AdvFloatNum Make(GameObject _parent, string _objname, Vector3 _pos, int _depth, float a_init)
	{
		GameObject gameObject = Util.CreateGameObject(_objname, _parent);
		AdvFloatNum advFloatNum = gameObject.AddComponent<AdvFloatNum>();
		advFloatNum.mDepth = _depth;
		advFloatNum.mFloatDigit = 1;
		advFloatNum.SetValue(a_init);
		advFloatNum.transform.localPosition = _pos;
		return advFloatNum;
	}

	/// <summary>
	/// Unity runs Awake inside AddComponent on an active object, so the atlas is loaded before Make
	/// calls SetValue.
	/// </summary>
	private void Awake()
	{
		ResImage resImage = ResourceManager.LoadImage("ADVPUZZLEHUD");
		mAtlas = resImage.Image;
		state = 0;
	}

	private void Start()
	{
	}

	private void Update()
	{
		if (state == 0)
		{
			// The cast truncates, so 25.9 displays as 25.
			mDisplayValue = (int)mValue;
			if (mDisplayValue != mOldValue)
			{
				bool isFirst = false;
				if (mNumbers == null || mNumbers.Count == 0)
				{
					isFirst = true;
				}
				mOldValue = mDisplayValue;
				UpdateNumber();
				// SetAlpha called before any sprite existed only stored the alpha, so it is
				// applied here after the first build.
				if (isFirst && 0 < mNumbers.Count)
				{
					SetAlpha(mTempAlpha);
				}
			}
			if (eraseReq)
			{
				state = 65536;
			}
		}
		// The state checks are separate ifs, so an erase request starts fading in the same frame
		// it is seen.
		if (state == 65536)
		{
			mTime = 1f;
			// Alpha drops by about one per second at the target frame rate, scaled by
			// frameDeltaMul, while mTime counts down one real second.
			alphaadder = -1f / Def.TARGET_FRAMERATE;
			state = 69632;
		}
		if (state == 69632)
		{
			// The fade starts from mColor's alpha, which is opaque by default, and ChangeColor
			// also overwrites the sprites' RGB.
			mColor = new Color(mColor.r, mColor.g, mColor.b, mColor.a + alphaadder * GameMain.frameDeltaMul);
			ChangeColor(mColor);
			mTime -= Time.deltaTime;
			if (mTime <= 0f)
			{
				GameMain.SafeDestroy(base.gameObject);
				state = 73728;
			}
		}
	}

	public void SetValue(float a_value)
	{
		int scale = 1;
		// A mFloatDigit of 0 keeps whole numbers, and 1 gives a scale of 10.
		if (mFloatDigit == 0)
		{
			scale = 1;
		}
		else
		{
			scale = (int)Mathf.Pow(10f, mFloatDigit);
		}
		if (a_value >= 1000f)
		{
			mIsInfinite = true;
		}
		else
		{
			mIsInfinite = false;
		}
		// Red is chosen through sprite names, not colour; for example, 2.5 turns red and is stored
		// as 25.
		if (a_value < 3f || IsForceRed)
		{
			mIsRed = true;
		}
		else
		{
			mIsRed = false;
		}
		mValue = a_value * scale;
	}

	private void ChangeColor(Color _color)
	{
		int i = 0;
		for (int count = mNumbers.Count; i < count; i++)
		{
			mNumbers[i].color = _color;
		}
		if (mUnit != null)
		{
			mUnit.color = _color;
		}
	}

	public void SetAlpha(float value)
	{
		if (value < 0f)
		{
			value = 0f;
		}
		else if (value > 1f)
		{
			value = 1f;
		}
		mTempAlpha = value;
		int i = 0;
		for (int count = mNumbers.Count; i < count; i++)
		{
			Color color = mNumbers[i].color;
			color.a = value;
			mNumbers[i].color = color;
		}
		if (mUnit != null)
		{
			Color unitColor = mUnit.color;
			unitColor.a = value;
			mUnit.color = unitColor;
		}
	}

	public void UpdateNumber()
	{
		int index = 0;
		int i = 0;
		// Clears the keep flags of the existing sprites; any flag still false at the end gets its
		// sprite destroyed.
		for (int count = mNumbers.Count; i < count; i++)
		{
			mEraseCheckArray[i] = false;
		}
		int rest = mDisplayValue;
		string format = NumKeyNormalFormat;
		string spriteName = NumKeyNormalPoint;
		if (mIsRed)
		{
			format = NumKeyRedFormat;
			spriteName = NumKeyRedPoint;
		}
		if (!mIsInfinite)
		{
			do
			{
				int digit = rest % 10;
				float x = 0f;
				// Fractional digits sit right of the point at 32(index+1)-4, and integer digits
				// sit left of it. For 25 (2.5), the 5 goes at x 28, the point at index 1 and x 0,
				// and the 2 at index 2 and x -12.
				x = ((index >= mFloatDigit) ? ((float)(-32 * (index - mFloatDigit)) + 20f) : (32f * (float)(index + 1) - 4f));
				if (mNumbers.Count <= index)
				{
					UISprite digitSprite = Util.CreateSprite("Num", base.gameObject, mAtlas);
					Util.SetSpriteInfo(digitSprite, string.Format(format, digit), mDepth + 1, new Vector3(x, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
					mEraseCheckArray[index] = true;
					mNumbers.Add(digitSprite);
				}
				else
				{
					UISprite digitSprite = mNumbers[index];
					digitSprite.spriteName = string.Format(format, digit);
					digitSprite.transform.localPosition = new Vector3(x, 0f, 0f);
					mEraseCheckArray[index] = true;
				}
				index++;
				rest /= 10;
				// Once the fractional digits are placed, the point sprite takes the next slot.
				if (index != mFloatDigit)
				{
					continue;
				}
				if (mNumbers.Count <= index)
				{
					UISprite pointSprite = Util.CreateSprite("Num", base.gameObject, mAtlas);
					Util.SetSpriteInfo(pointSprite, spriteName, mDepth + 1, new Vector3(0f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
					mEraseCheckArray[index] = true;
					mNumbers.Add(pointSprite);
				}
				else
				{
					UISprite pointSprite = mNumbers[index];
					pointSprite.spriteName = spriteName;
					pointSprite.transform.localPosition = new Vector3(0f, 0f, 0f);
					mEraseCheckArray[index] = true;
				}
				index++;
			}
			while (rest > 0);
			// Values below 1.0 get a leading zero. For 5 the loop leaves index at 2, so a 0 is
			// placed at x -16 and the number reads 0.5.
			if ((float)mDisplayValue < Mathf.Pow(10f, mFloatDigit))
			{
				int zeroDigit = 0;
				float zeroX = ((index >= mFloatDigit) ? ((float)(-32 * (index - mFloatDigit)) + 16f) : (32f * (float)(index + 1)));
				if (mNumbers.Count <= index)
				{
					UISprite zeroSprite = Util.CreateSprite("Num", base.gameObject, mAtlas);
					Util.SetSpriteInfo(zeroSprite, string.Format(format, zeroDigit), mDepth + 1, new Vector3(zeroX, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
					mEraseCheckArray[index] = true;
					mNumbers.Add(zeroSprite);
				}
				else
				{
					UISprite zeroSprite = mNumbers[index];
					zeroSprite.spriteName = string.Format(format, zeroDigit);
					zeroSprite.transform.localPosition = new Vector3(zeroX, 0f, 0f);
					mEraseCheckArray[index] = true;
				}
			}
			// Finite values hide the unit sprite but keep it for reuse.
			if (mUnit != null)
			{
				NGUITools.SetActive(mUnit.gameObject, false);
			}
		}
		else if (mUnit == null)
		{
			// In infinite mode no digit slot is flagged, so the cleanup below destroys every digit
			// sprite; the unit sprite is created once and reused after that.
			UISprite infiniteSprite = Util.CreateSprite("InfiniteNum", base.gameObject, mAtlas);
			Util.SetSpriteInfo(infiniteSprite, "adv_timenum_11", mDepth + 1, new Vector3(0f, 0f, 0f), Vector3.one, false, UIWidget.Pivot.Center);
			mUnit = infiniteSprite;
		}
		else
		{
			NGUITools.SetActive(mUnit.gameObject, true);
		}
		// Walks backward so that RemoveAt does not shift entries that have not been checked yet.
		for (int last = mNumbers.Count - 1; last >= 0; last--)
		{
			if (!mEraseCheckArray[last])
			{
				GameMain.SafeDestroy(mNumbers[last].gameObject);
				mNumbers.RemoveAt(last);
			}
		}
	}

	public void StartCrisisAnime()
	{
		int i = 0;
		for (int count = mNumbers.Count; i < count; i++)
		{
			UISprite numberSprite = mNumbers[i];
			// Only the sprites present now are tweened; digits created later and the unit sprite
			// do not pulse.
			TweenUtil.ScaleTo(numberSprite.gameObject, new Vector3(1.5f, 1.5f, 1f), iTween.EaseType.linear, iTween.LoopType.loop, 0.5f);
		}
	}

	public void StopCrisisAnime()
	{
		int i = 0;
		for (int count = mNumbers.Count; i < count; i++)
		{
			UISprite numberSprite = mNumbers[i];
			// Scale is reset to one as each tween is stopped.
			numberSprite.transform.localScale = Vector3.one;
			TweenUtil.Stop(numberSprite.gameObject);
		}
	}
}
