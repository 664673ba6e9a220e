/*
 * Shows an SNS friend's icon on the map. Unlike accessories and road blocks, it has no locked
 * state: the tap animation is always on, and every tap reaches the callback if one is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	MapSNSIcon.cs
	@brief	マップ上の迷子ユーザー(SNS の友達)のアイコン
*/
//------------------------------------------------------------------------------
public class MapSNSIcon : MapEntity
{
	public delegate void OnPushed(MapSNSIcon a_icon);

	protected OnPushed mPushedCallback;

	public void Init(int _counter, string _name, JALTAROImage atlas, float x, float y, Vector3 scale)
	{
		// _name goes where the other map entities pass an animation key.
		Init(_counter, _name, atlas, x, y, Def.MAP_BUTTON_Z, scale);
		HasTapAnime = true;
	}

	public void SetPushedCallback(OnPushed a_callback)
	{
		mPushedCallback = a_callback;
	}

	public void Pushed()
	{
		if (mPushedCallback != null)
		{
			mPushedCallback(this);
		}
	}
}
