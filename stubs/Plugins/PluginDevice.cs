// Part of the stand-ins for the device's native plug-ins (and the billing plug-in): the device
// answers a call later, as a real one does, never inside the call. Post queues an answer; a
// hidden object's Update delivers it on the next frame. Not a plug-in name of its own.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PluginDevice : MonoBehaviour
{
	static PluginDevice sInstance;
	static readonly List<Action> sQueue = new List<Action>();

	// Queues an answer for the next frame.
	public static void Post(Action answer)
	{
		if (answer == null) return;
		sQueue.Add(answer);
		if (sInstance == null)
		{
			GameObject go = new GameObject("PluginDevice");
			DontDestroyOnLoad(go);
			sInstance = go.AddComponent<PluginDevice>();
		}
	}

	void Update()
	{
		if (sQueue.Count == 0) return;
		Action[] answers = sQueue.ToArray();
		sQueue.Clear();
		for (int i = 0; i < answers.Length; i++) answers[i]();
	}

	// Gone with the scene: pending answers go too.
	void OnDestroy()
	{
		if (sInstance == this)
		{
			sInstance = null;
			sQueue.Clear();
		}
	}
}
