using UnityEngine;

//---------------------------------------------------------------------------
/**
 *	@file	JALTAROImage.cs
 *	@brief	読み込んだ画像（スプライトのアトラス）。
 *			UV はテクスチャに対する割合で左下が原点、ピクセル値はパディング込みの元の大きさ。
 *			アトラスやテクスチャが無い（空の代わり）ときは 0 を返す。
 */
//---------------------------------------------------------------------------
public class JALTAROImage
{
	/**	アトラス	*/
	public UIAtlas Atlas { get; private set; }

	public JALTAROImage(UIAtlas a_atlas)
	{
		Atlas = a_atlas;
	}

	/**	アトラスのテクスチャ	*/
	public Texture Texture
	{
		get { return Atlas != null ? Atlas.texture : null; }
	}

	/**	UV の左下	*/
	public Vector2 GetOffset(string a_name)
	{
		UISpriteData sd = GetSprite(a_name);
		Texture tex = Texture;
		// The zero-size checks keep the divisions below from dividing by zero.
		if (sd == null || tex == null || tex.width == 0 || tex.height == 0)
		{
			return Vector2.zero;
		}
		// Sprite y is counted from the top, so it is flipped for a bottom-left UV origin. For
		// example, height 512 with y 100 and height 50 gives 1 - 150/512 ≈ 0.707.
		return new Vector2((float)sd.x / tex.width, 1f - (float)(sd.y + sd.height) / tex.height);
	}

	/**	UV の大きさ	*/
	public Vector2 GetSize(string a_name)
	{
		UISpriteData sd = GetSprite(a_name);
		Texture tex = Texture;
		if (sd == null || tex == null || tex.width == 0 || tex.height == 0)
		{
			return Vector2.zero;
		}
		// For example, a 64-pixel-wide sprite on a 256 texture gives 0.25.
		return new Vector2((float)sd.width / tex.width, (float)sd.height / tex.height);
	}

	/**	パディング込みのピクセルサイズ	*/
	public Vector2 GetPixelSize(string a_name)
	{
		UISpriteData sd = GetSprite(a_name);
		if (sd == null)
		{
			return Vector2.zero;
		}
		// Padding is not in the atlas pixels, so it is added back. For example, width 60 with 2
		// left and 2 right gives 64.
		return new Vector2(sd.width + sd.paddingLeft + sd.paddingRight, sd.height + sd.paddingTop + sd.paddingBottom);
	}

	/**	ピクセルのパディング (x:左, y:上, z:右, w:下)	*/
	public Vector4 GetPixelPadding(string a_name)
	{
		UISpriteData sd = GetSprite(a_name);
		if (sd == null)
		{
			return Vector4.zero;
		}
		return new Vector4(sd.paddingLeft, sd.paddingTop, sd.paddingRight, sd.paddingBottom);
	}

	/**	UV のパディング(テクスチャの幅と高さに対する割合。x:左, y:上, z:右, w:下)	*/
	public Vector4 GetPadding(string a_name)
	{
		UISpriteData sd = GetSprite(a_name);
		Texture tex = Texture;
		if (sd == null || tex == null || tex.width == 0 || tex.height == 0)
		{
			return Vector4.zero;
		}
		// The order is left, top, right, bottom, which differs from GetBorder.
		return new Vector4((float)sd.paddingLeft / tex.width, (float)sd.paddingTop / tex.height, (float)sd.paddingRight / tex.width, (float)sd.paddingBottom / tex.height);
	}

	/**	UV の枠(スライス)の幅 (x:左, y:下, z:右, w:上)	*/
	public Vector4 GetBorder(string a_name)
	{
		UISpriteData sd = GetSprite(a_name);
		Texture tex = Texture;
		if (sd == null || tex == null || tex.width == 0 || tex.height == 0)
		{
			return Vector4.zero;
		}
		// Here y is bottom and w is top, the opposite of GetPadding and GetPixelPadding.
		return new Vector4((float)sd.borderLeft / tex.width, (float)sd.borderBottom / tex.height, (float)sd.borderRight / tex.width, (float)sd.borderTop / tex.height);
	}

	private UISpriteData GetSprite(string a_name)
	{
		return Atlas != null ? Atlas.GetSprite(a_name) : null;
	}
}
