/*
 * Holds one fixed enemy's animation record, with a name, five anime keys, an atlas name, sixteen
 * image part names and a death-animation flag. It writes and reads them in a fixed binary order.
 * After deserialize, PostProcessLoading replaces empty image part names with the string "null".
 */
using System;

/**
 *  固定エネミーのアニメデータクラス
 *  FixedEnemyAnime.binに格納されます
 */
public class DataFixedEnemyAnime
{
	public Int32 Index;					// 分割読み時のIndex
	public Int32 ID;					// ID

	public string Name;
	/// <summary>
	/// Its size matches the five IDX_ANIMEKEY values.
	/// </summary>
	public string[] AnimeKey = new string[5];
	public string AtlasName;
	public string[] ImageParts = new string[16];
	public bool HasDeathAnime;	// 死亡時のアニメがあるかどうか

	public DataFixedEnemyAnime()
	{
		// Sets every part to an empty string so that serialize can write all sixteen slots before
		// any are assigned.
		for(int i = 0; i < this.ImageParts.Length; ++i)
			this.ImageParts[i] = string.Empty;
	}

	public void serialize(JALTAROBinaryWriter stream)
	{
		stream.WriteInt(ID);
		stream.WriteUTF(Name);
		for(int i=0;i<AnimeKey.Length;++i) stream.WriteUTF(AnimeKey[i]);
		stream.WriteUTF(AtlasName);
		for(int i=0;i<ImageParts.Length;++i) stream.WriteUTF(ImageParts[i]);
		stream.WriteByte(HasDeathAnime ? (Byte)1 : (Byte)0);
	}

	public void deserialize(JALTAROBinaryReader stream, Int32 _idx)
	{
        Index = _idx;
		ID = stream.ReadInt();
		Name = stream.ReadUTF();
		for (int i=0, imax=AnimeKey.Length; i<imax; ++i) AnimeKey[i] = stream.ReadUTF();
		AtlasName = stream.ReadUTF();
		for (int i=0; i<ImageParts.Length; ++i) ImageParts[i] = stream.ReadUTF();
		HasDeathAnime = (stream.ReadByte() == 0) ? false : true;

		PostProcessLoading();
    }

	/**
	 *  データ読み込み後の後処理
	 */
	public void PostProcessLoading()
	{
		// 空文字列は"null"に修正する
		for(int i = 0; i < this.ImageParts.Length; ++i)
		{
			// An empty or null slot becomes the text "null", so a part written as "" reads back as
			// "null".
			if(string.IsNullOrEmpty(this.ImageParts[i]))
				this.ImageParts[i] = "null";
		}
	}

    public DataFixedEnemyAnime Clone()
    {
        // This is a shallow copy; AnimeKey and ImageParts stay shared with the original.
        return (DataFixedEnemyAnime)this.MemberwiseClone();
    }
}
