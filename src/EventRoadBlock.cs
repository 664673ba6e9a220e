using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	EventRoadBlock.cs
	@brief	イベントマップのロードブロック(アクセサリで開く)
*/
//------------------------------------------------------------------------------
public class EventRoadBlock : MapRoadBlock
{
}
