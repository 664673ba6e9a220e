using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	EventLine.cs
	@brief	イベントマップのステージ間のライン
*/
//------------------------------------------------------------------------------
public class EventLine : MapLine
{
}
