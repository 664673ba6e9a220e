/*
 * Holds a uuid together with the board and loading sprites tied to it.
 */
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

public class IdResultIconCheckData
{
	public int uuid;
	public UISprite boardImage;
	public UISprite loadingIcon;
}
