using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	EventStageButton.cs
	@brief	イベントマップのステージボタン
*/
//------------------------------------------------------------------------------
public class EventStageButton : MapStageButton
{
}
