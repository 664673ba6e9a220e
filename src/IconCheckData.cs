/*
 * Groups a uuid, an icon id, and board and loading sprites.
 */
using UnityEngine;

public class IconCheckData
{
	public int uuid;
	public UISprite boardImage;
	public UISprite loadingIcon;
	public int iconid;

}
