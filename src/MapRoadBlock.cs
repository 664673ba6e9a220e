using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	MapRoadBlock.cs
	@brief	マップ上のロードブロック
*/
//------------------------------------------------------------------------------
public class MapRoadBlock : MapEntity
{
}
