using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	SMMapPage.cs
	@brief	マップ画面のページ。マップ部品・ステージボタン・ライン・アバターをまとめる
*/
//------------------------------------------------------------------------------
public class SMMapPage : MonoBehaviour
{
}
