// Stand-in for NGUI: UIAtlas. Written from the game's callers; a list of sprite entries and a
// material. A sprite it does not know gets a blank entry of size 0, as art is not loaded.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public Material spriteMaterial;
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	public float pixelSize = 1f;

	// The atlas texture, from its material
	public Texture texture
	{
		get { return spriteMaterial != null ? spriteMaterial.mainTexture : null; }
	}

	// The entry of that name; a blank one is added for an unknown name
	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData sd in spriteList)
		{
			if (sd.name == name) return sd;
		}
		UISpriteData blank = new UISpriteData();
		blank.name = name;
		spriteList.Add(blank);
		return blank;
	}
}
