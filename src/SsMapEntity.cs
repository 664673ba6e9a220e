/*
 * Plain value type collecting what was read from one part of a map animation. Because it is a
 * struct, changing a copy taken from a collection does not change the stored entry.
 */
using UnityEngine;

//---------------------------------------------------------------------------
/**
 *	@file	SsMapEntity.cs
 *	@brief	マップのアニメの一つのパーツから読んだ物の置き場所
 */
//---------------------------------------------------------------------------
public struct SsMapEntity
{
	/**	パーツ名	*/
	public string Name;
	/**	種類ごとのキー(ステージならルートの順番の文字列)	*/
	public string AnimeKey;
	public Vector3 Position;
	public Vector3 Scale;
	public float Angle;
	/**	マップのページ番号	*/
	public int MapAtlasIndex;
	/**	ページの中で置いた順	*/
	public int MapOffsetCounter;
	/**	表示するか	*/
	public bool EnableDisplay;
	/**	始まりと終わりの番号(ステージならメインとサブ)	*/
	public string Start;
	public string End;
}
