//---------------------------------------------------------------------------
/**
 *	@file	MyFriendData.cs
 *	@brief	フレンドのデータ(サーバーから受け取る行)
 */
//---------------------------------------------------------------------------

public class MyFriendData : SMJsonData
{
	public int UUID { get; set; }
	public int HiveId { get; set; }
	public string Fbid { get; set; }
	public string Gcid { get; set; }
	public string Gpid { get; set; }
	public string Name { get; set; }
	public int Level { get; set; }
	public int Experience { get; set; }
	public long UpdateTimeEpoch { get; set; }
	public int TotalScore { get; set; }
	public int TotalStars { get; set; }
	public int TotalTrophy { get; set; }
	public int Series { get; set; }
	public int IconID { get; set; }
	public int IconLevel { get; set; }
	// シリーズごとの到達レベル
	public System.Collections.Generic.List<PlayStageParam> PlayStage { get; set; }
	// SNS の名前
	public string FbName { get; set; }
	public string GcName { get; set; }
	public string GpName { get; set; }

	/**	値を写した複製(PlayStage は同じリスト)	*/
	public MyFriendData Clone()
	{
		// This is a shallow copy: PlayStage is the same list in both copies.
		return (MyFriendData)MemberwiseClone();
	}

	/**	SMJsonDataConverterのキー	*/
	public override string GetName()
	{
		return "MyFriend";
	}
}
