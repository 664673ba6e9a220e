/*
 * Map entity that passes each push to one registered callback, giving it the button itself. A
 * later SetPushedCallback replaces the earlier callback, and with none set, Pushed does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	ChangeMapButton.cs
	@brief	マップ切り替えボタン
*/
//------------------------------------------------------------------------------
public class ChangeMapButton : MapEntity
{
	public delegate void OnPushed(ChangeMapButton a_button);

	protected OnPushed mPushedCallback;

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
