// Stand-in for iTween. Written from the game's callers (TweenUtil and the EaseType/LoopType
// names); not iTween's own code. A tween is a MonoBehaviour added to its target that moves its
// value over "time" with the frame loop (after "delay"; the ease type is held, the motion is
// linear), then sends "oncomplete" to "oncompletetarget" (or the target) with
// "oncompleteparams".
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeOutQuad,
		easeOutSine,
		easeInOutSine,
		easeOutBack,
		spring,
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong,
	}

	enum Kind
	{
		Move,
		Scale,
	}

	Kind mKind;
	Hashtable mArgs;
	bool mIsLocal;
	float mTime;
	float mDelay;
	EaseType mEaseType = EaseType.linear;
	LoopType mLoopType = LoopType.none;
	Vector3 mFrom;
	Vector3 mTo;
	bool mRelative;
	float mElapsed;
	bool mStarted;

	//---------------------------------------------------------
	// making tweens
	//---------------------------------------------------------
	// Pairs of name and value, as the callers write them.
	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			h[args[i].ToString().ToLowerInvariant()] = args[i + 1];
		}
		return h;
	}

	// Moves to "position" (or "x"/"y"/"z"); world space unless "islocal" is true.
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Move, args, false);
	}

	// Moves by "amount" (or "x"/"y"/"z") from where the target stands.
	public static void MoveBy(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Move, args, true);
	}

	// Scales the local scale to "scale" (or "x"/"y"/"z").
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Scale, args, false);
	}

	// Ends every tween on the target, without their oncomplete.
	public static void Stop(GameObject target)
	{
		if (target == null) return;
		iTween[] tweens = target.GetComponents<iTween>();
		for (int i = 0; i < tweens.Length; i++)
		{
			tweens[i].enabled = false;
			Destroy(tweens[i]);
		}
	}

	static void Launch(GameObject target, Kind kind, Hashtable args, bool relative)
	{
		if (target == null) return;
		Hashtable h = new Hashtable();
		if (args != null)
		{
			foreach (DictionaryEntry e in args) h[e.Key.ToString().ToLowerInvariant()] = e.Value;
		}
		iTween tw = target.AddComponent<iTween>();
		tw.Setup(kind, h, relative);
	}

	void Setup(Kind kind, Hashtable args, bool relative)
	{
		mKind = kind;
		mArgs = args;
		mIsLocal = args.ContainsKey("islocal") && Convert.ToBoolean(args["islocal"]);
		mTime = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		mDelay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		if (args.ContainsKey("easetype")) mEaseType = ToEnum<EaseType>(args["easetype"]);
		if (args.ContainsKey("looptype")) mLoopType = ToEnum<LoopType>(args["looptype"]);
		mRelative = relative;
	}

	static T ToEnum<T>(object o) where T : struct
	{
		if (o is T) return (T)o;
		T v;
		if (o != null && Enum.TryParse<T>(o.ToString(), true, out v)) return v;
		return default(T);
	}

	//---------------------------------------------------------
	// values
	//---------------------------------------------------------
	Vector3 Current
	{
		get
		{
			if (mKind == Kind.Scale) return transform.localScale;
			return mIsLocal || mRelative ? transform.localPosition : transform.position;
		}
		set
		{
			if (mKind == Kind.Scale) transform.localScale = value;
			else if (mIsLocal || mRelative) transform.localPosition = value;
			else transform.position = value;
		}
	}

	// Fixes start and end when the delay is over.
	void Begin()
	{
		mStarted = true;
		Vector3 from = Current;
		Vector3 to = from;
		string key = mKind == Kind.Scale ? "scale" : (mRelative ? "amount" : "position");
		if (mArgs.ContainsKey(key))
		{
			object v = mArgs[key];
			if (v is Transform) to = mKind == Kind.Scale ? ((Transform)v).localScale : ((Transform)v).position;
			else to = (Vector3)v;
			if (mRelative) to = from + to;
		}
		else
		{
			if (mArgs.ContainsKey("x")) to.x = Convert.ToSingle(mArgs["x"]) + (mRelative ? from.x : 0f);
			if (mArgs.ContainsKey("y")) to.y = Convert.ToSingle(mArgs["y"]) + (mRelative ? from.y : 0f);
			if (mArgs.ContainsKey("z")) to.z = Convert.ToSingle(mArgs["z"]) + (mRelative ? from.z : 0f);
		}
		mFrom = from;
		mTo = to;
	}

	void Apply(float t)
	{
		Current = Vector3.Lerp(mFrom, mTo, t);
		Send("onupdate", "onupdatetarget", "onupdateparams");
	}

	// Sends the named callback to its target (or this object) with its params.
	void Send(string nameKey, string targetKey, string paramsKey)
	{
		if (!mArgs.ContainsKey(nameKey)) return;
		string method = mArgs[nameKey] as string;
		if (string.IsNullOrEmpty(method)) return;
		GameObject target = mArgs.ContainsKey(targetKey) ? mArgs[targetKey] as GameObject : null;
		if (target == null) target = gameObject;
		object param = mArgs.ContainsKey(paramsKey) ? mArgs[paramsKey] : null;
		if (param != null) target.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
		else target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}

	//---------------------------------------------------------
	// frame loop
	//---------------------------------------------------------
	void Update()
	{
		if (mDelay > 0f)
		{
			mDelay -= Time.deltaTime;
			if (mDelay > 0f) return;
		}
		if (!mStarted) Begin();

		mElapsed += Time.deltaTime;
		if (mTime <= 0f || mElapsed >= mTime)
		{
			Apply(1f);
			if (mLoopType == LoopType.loop)
			{
				mElapsed = 0f;
				Apply(0f);
				return;
			}
			if (mLoopType == LoopType.pingPong)
			{
				Vector3 f = mFrom;
				mFrom = mTo;
				mTo = f;
				mElapsed = 0f;
				return;
			}
			enabled = false;
			Send("oncomplete", "oncompletetarget", "oncompleteparams");
			Destroy(this);
			return;
		}
		Apply(mElapsed / mTime);
	}
}
