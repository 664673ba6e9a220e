/*
 * Map sign that stores a course ID and a map index. Init starts it on the "<key>_LOCK" animation
 * at the sign Z and keeps the bare key as DefaultAnimeKey.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	EventSign.cs
	@brief	イベントマップの看板
*/
//------------------------------------------------------------------------------
public class EventSign : MapEntity
{
	protected short mCourseID;
	protected int mMapIndex;

	public void SetCourseID(short a_courseID)
	{
		mCourseID = a_courseID;
	}

	public void Init(int _counter, string _name, JALTAROImage atlas, float x, float y, Vector3 scale, int a_mapIndex, string a_animeKey)
	{
		mMapIndex = a_mapIndex;
		mChangeParts = new Dictionary<string, string>();
		Init(_counter, a_animeKey + "_LOCK", atlas, x, y, Def.MAP_SIGN_Z, scale);
		DefaultAnimeKey = a_animeKey;
	}
}
