using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	MapStageButton.cs
	@brief	マップ上のステージボタン
*/
//------------------------------------------------------------------------------
public class MapStageButton : MapEntity
{
}
