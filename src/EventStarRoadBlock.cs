using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	EventStarRoadBlock.cs
	@brief	イベントマップのスターロードブロック
*/
//------------------------------------------------------------------------------
public class EventStarRoadBlock : MapRoadBlock
{
}
