// Stand-in for the Unity engine: AnimationCurve. Written from the game's callers; Hermite interpolation between keys with wrap modes.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationCurve
	{
		List<Keyframe> mKeys = new List<Keyframe>();

		public WrapMode preWrapMode = WrapMode.ClampForever;
		public WrapMode postWrapMode = WrapMode.ClampForever;

		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys)
		{
			foreach (Keyframe k in keys) AddKey(k);
		}

		// Straight line from (timeStart, valueStart) to (timeEnd, valueEnd).
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float t = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, t), new Keyframe(timeEnd, valueEnd, t, 0f));
		}

		// Adds a key whose tangents are smoothed with its neighbours; returns its index, or -1 if a key has that time.
		public int AddKey(float time, float value)
		{
			int i = AddKey(new Keyframe(time, value));
			if (i >= 0) SmoothTangents(i);
			return i;
		}

		public int AddKey(Keyframe key)
		{
			int i = 0;
			while (i < mKeys.Count && mKeys[i].time < key.time) i++;
			if (i < mKeys.Count && mKeys[i].time == key.time) return -1;
			mKeys.Insert(i, key);
			return i;
		}

		void SmoothTangents(int i)
		{
			Keyframe k = mKeys[i];
			float t = 0f;
			if (i > 0 && i < mKeys.Count - 1)
			{
				Keyframe a = mKeys[i - 1], b = mKeys[i + 1];
				t = (b.value - a.value) / (b.time - a.time);
			}
			k.inTangent = t; k.outTangent = t;
			mKeys[i] = k;
		}

		public float Evaluate(float time)
		{
			int n = mKeys.Count;
			if (n == 0) return 0f;
			if (n == 1) return mKeys[0].value;
			float start = mKeys[0].time, end = mKeys[n - 1].time, len = end - start;
			if (time < start) time = Wrap(time, start, len, preWrapMode);
			else if (time > end) time = Wrap(time, start, len, postWrapMode);
			if (time <= start) return mKeys[0].value;
			if (time >= end) return mKeys[n - 1].value;
			int i = 1;
			while (mKeys[i].time < time) i++;
			Keyframe k0 = mKeys[i - 1], k1 = mKeys[i];
			float dt = k1.time - k0.time;
			float s = (time - k0.time) / dt;
			float s2 = s * s, s3 = s2 * s;
			// Cubic Hermite with the out-tangent of the left key and the in-tangent of the right key.
			return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * k0.outTangent
				+ (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
		}

		static float Wrap(float time, float start, float len, WrapMode mode)
		{
			if (len <= 0f) return start;
			if (mode == WrapMode.Loop) return start + Mathf.Repeat(time - start, len);
			if (mode == WrapMode.PingPong) return start + Mathf.PingPong(time - start, len);
			return time;
		}
	}
}
