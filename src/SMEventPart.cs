using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	SMEventPart.cs
	@brief	イベントマップ1枚分の部品
*/
//------------------------------------------------------------------------------
public class SMEventPart : SMMapPart
{
}
