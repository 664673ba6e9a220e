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
}
