using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	EventAccessory.cs
	@brief	イベントマップのアクセサリ
*/
//------------------------------------------------------------------------------
public class EventAccessory : MapAccessory
{
}
