using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	MapSNSIcon.cs
	@brief	マップ上の迷子ユーザー(SNS)アイコン
*/
//------------------------------------------------------------------------------
public class MapSNSIcon : MapEntity
{
}
