/*
 * Plain mutable data holder pairing two integer ids with two UISprite references.
 */
using UnityEngine;

public class FacebookIconCheckData{
	public int uuid;
    public UISprite boardImage;
    public UISprite loadingIcon;
    public int iconid;//頭像的iconid
}
