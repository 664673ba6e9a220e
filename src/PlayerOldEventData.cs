using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	PlayerOldEventData.cs
	@brief	過去イベントの進行データ
*/
//------------------------------------------------------------------------------
public class PlayerOldEventData
{
}
