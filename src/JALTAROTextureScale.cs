using UnityEngine;

//---------------------------------------------------------------------------
/**
 *	@file	JALTAROTextureScale.cs
 *	@brief	テクスチャの拡大縮小
 */
//---------------------------------------------------------------------------
public class JALTAROTextureScale
{
	/**	バイリニア補間で tex を newWidth x newHeight にする	*/
	public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
	{
		int w = tex.width;
		int h = tex.height;
		// When either size is not positive, the texture is resized without resampling and the old
		// pixels are not kept.
		if(w <= 0 || h <= 0 || newWidth <= 0 || newHeight <= 0) {
			tex.Resize(newWidth, newHeight);
			tex.Apply();
			return;
		}
		Color[] src = tex.GetPixels();
		Color[] dst = new Color[newWidth * newHeight];
		// 新しい画素の位置を元の画素の座標に直し、周りの 4 画素を混ぜる
		float rx = (newWidth > 1) ? (float)(w - 1) / (newWidth - 1) : 0f;
		// Corner pixels map onto corner pixels. For example, w 4 to newWidth 7 gives rx 0.5, so x
		// 6 reads column 3. A target of 1 always samples index 0.
		float ry = (newHeight > 1) ? (float)(h - 1) / (newHeight - 1) : 0f;
		for(int y = 0; y < newHeight; y++) {
			float fy = y * ry;
			int y0 = Mathf.FloorToInt(fy);
			// This clamp keeps the last row from reading past h-1. There fy equals h-1, so ty is
			// 0.
			int y1 = Mathf.Min(y0 + 1, h - 1);
			float ty = fy - y0;
			for(int x = 0; x < newWidth; x++) {
				float fx = x * rx;
				int x0 = Mathf.FloorToInt(fx);
				int x1 = Mathf.Min(x0 + 1, w - 1);
				float tx = fx - x0;
				Color top = Color.Lerp(src[y0 * w + x0], src[y0 * w + x1], tx);
				Color bottom = Color.Lerp(src[y1 * w + x0], src[y1 * w + x1], tx);
				dst[y * newWidth + x] = Color.Lerp(top, bottom, ty);
			}
		}
		// Resize throws away the pixel content, so src has to be read before it.
		tex.Resize(newWidth, newHeight);
		tex.SetPixels(dst);
		tex.Apply();
	}
}
