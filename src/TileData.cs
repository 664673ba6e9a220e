//---------------------------------------------------------------------------
/**
 *	@file	TileData.cs
 *	@brief	タイルの種類ごとの表示の表(GameMain.mTileData、添字は Def.TILE_KIND)
 */
//---------------------------------------------------------------------------
public class TileData
{
	/**	落ちてくる時の画像名(画像の組 → コマ)。組 0 が通常、18 が足跡の形	*/
	public string[][] DropImageNames;

	/**	落ちてくる時のアニメの組(DropImageNames・DropAnimeNames の添字)	*/
	public enum DROP_ANIME_TYPE
	{
		/// <summary>
		/// These values index DropImageNames and DropAnimeNames, so FOOT_STAMP needs at least 19
		/// sets to be readable.
		/// </summary>
		NORMAL = 0,
		FOOT_STAMP = 18,
	}
	/**	組ごとの落ちてくる時の SS アニメ("null" なら無し)	*/
	public string[] DropAnimeNames;
	/**	アニメのパーツ名(DropImageNames の組のコマを順にこのパーツへ差し替える)	*/
	public string[] DropPartNames = new string[0];

	/**	タイルの形に合うアニメの組(足跡の形なら FOOT_STAMP、他は a_type のまま)	*/
	public void GetAnimeType(ref DROP_ANIME_TYPE a_type, Def.TILE_FORM a_form)
	{
		// Any other form leaves the passed type unchanged.
		if (a_form == Def.TILE_FORM.FOOT_STAMP)
		{
			a_type = DROP_ANIME_TYPE.FOOT_STAMP;
		}
	}

	/**	組 a_type の画像をアニメのパーツへ差し替える情報	*/
	public void GetChangePartsInfo(DROP_ANIME_TYPE a_type, Def.TILE_FORM a_form, out CHANGE_PART_INFO[] a_info)
	{
		string[] images = DropImageNames[(int)a_type];
		// Only as many entries as both arrays share are filled; for example, 3 images and 2 part
		// names give 2 entries, and the third image is unused.
		int num = System.Math.Min(images.Length, DropPartNames.Length);
		a_info = new CHANGE_PART_INFO[num];
		for (int i = 0; i < num; i++)
		{
			a_info[i].partName = DropPartNames[i];
			a_info[i].spriteName = images[i];
		}
	}

	/**	表の1行を読む(画像の組の数と組ごとの画像名、アニメ名、パーツ名の順)	*/
	public void deserialize(JALTAROBinaryReader stream)
	{
		// The read order must match the data: a set count, that many string arrays, then the anime
		// names and the part names. DropPartNames is replaced here, so its empty default only
		// holds before this runs.
		DropImageNames = new string[stream.ReadInt()][];
		for (int i = 0; i < DropImageNames.Length; i++)
		{
			DropImageNames[i] = stream.ReadUTFArray();
		}
		DropAnimeNames = stream.ReadUTFArray();
		DropPartNames = stream.ReadUTFArray();
	}
}
