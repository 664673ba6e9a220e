using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	Cockpit.cs
	@brief	画面上部・下部のボタン類(コックピット)の基底
*/
//------------------------------------------------------------------------------
public class Cockpit : MonoBehaviour
{
}
