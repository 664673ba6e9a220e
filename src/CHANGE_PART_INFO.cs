using UnityEngine;

//------------------------------------------------------------------------------
/**
	@file	CHANGE_PART_INFO.cs
	@brief	SSアニメのパーツ画像差し替え情報
*/
//------------------------------------------------------------------------------
public struct CHANGE_PART_INFO
{
	// 差し替えるパーツ名
	public string partName;
	// 差し替え後のアトラス内スプライト名
	public string spriteName;
	// enableOffset が true の時に使うピボット位置(ピクセル)
	public Vector2 centerOffset;
	/// <summary>
	/// A struct default is false, so centerOffset is ignored unless this is set.
	/// </summary>
	public bool enableOffset;
}
