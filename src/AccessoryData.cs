using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	AccessoryData.cs
	@brief	アクセサリ(マップ上で受け取る報酬・ロードブロックの鍵など)1件の設定
*/
//------------------------------------------------------------------------------
public class AccessoryData
{
}
