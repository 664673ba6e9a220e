using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	MapAvater.cs
	@brief	マップ上のプレイヤーのアバター
*/
//------------------------------------------------------------------------------
public class MapAvater : MonoBehaviour
{
}
