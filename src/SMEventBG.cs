using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	SMEventBG.cs
	@brief	イベントマップの背景
*/
//------------------------------------------------------------------------------
public class SMEventBG : SMMapBG
{
}
