using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	ChangeMapButton.cs
	@brief	マップ切り替えボタン
*/
//------------------------------------------------------------------------------
public class ChangeMapButton : MapEntity
{
}
