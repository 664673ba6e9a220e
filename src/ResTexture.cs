/*
 * Holds a texture resource plus an existence flag; the async loader has no TEXTURE case, so it
 * never fills these.
 */
using UnityEngine;

//--------------------------------------------------------------
/*!
	@brief	ダウンロードファイルから作るテクスチャの資源
*/
//--------------------------------------------------------------
public class ResTexture : ResourceInstance
{
	public Texture2D Tex;
	// ダウンロードファイルが存在したか
	public bool isExist;

	public ResTexture(string a_name) : base(TYPE.TEXTURE, a_name)
	{
	}
}
