using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	GameStateSMMapBase.cs
	@brief	マップ画面(通常マップ・イベントマップ)の状態の基底
*/
//------------------------------------------------------------------------------
public class GameStateSMMapBase : GameState
{
}
