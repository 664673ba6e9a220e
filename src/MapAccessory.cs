using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	MapAccessory.cs
	@brief	マップ上のアクセサリ(タップで受け取る物)
*/
//------------------------------------------------------------------------------
public class MapAccessory : MapEntity
{
}
