/*
 * Tracks progress on one map and writes it to a binary stream in a fixed order, which
 * DeserializeFromBinary reads back in the same order. The progress covers clear and attempt
 * records, unlock states for stages and lines, the avatar's position and roadblocks. Every list
 * and dictionary is written as a count followed by its items. The two status dictionaries share
 * the WriteStatus and ReadStatus helpers. The generic reader lets the caller pick derived record
 * types to construct, so each record reads its own layout.
 */
using System.Collections.Generic;

//---------------------------------------------------------------------------
/**
 *	@file	PlayerMapData.ProgressAndSerialization.cs
 *	@brief	マップ(イベントのコース)の記録のうち、ステージとラインの開放状態、アバターの位置、
 *			ロードブロックの記録とバイナリ保存
 */
//---------------------------------------------------------------------------
public partial class PlayerMapData
{
	/**	ステージの挑戦記録	*/
	public List<PlayerStageData> StageData { get; set; } = new List<PlayerStageData>();
	/**	ステージ番号 → 開放状態	*/
	public Dictionary<int, Player.STAGE_STATUS> StageStatus { get; set; } = new Dictionary<int, Player.STAGE_STATUS>();
	/**	ラインのステージ番号 → 開放状態	*/
	public Dictionary<int, Player.STAGE_STATUS> LineStatus { get; set; } = new Dictionary<int, Player.STAGE_STATUS>();
	/**	開いたことを知らせるステージ	*/
	public int OpenNoticeLevel { get; set; }
	/**	アバターのいるルートのノード名、ステージ、ルート上の位置	*/
	public string AvatarNodeName { get; set; } = string.Empty;
	public int AvatarStagePosition { get; set; }
	public float AvatarPosition { get; set; }
	/**	次のロードブロックのレベル、たどり着いたロードブロックのレベルとその時刻	*/
	public int NextRoadBlockLevel { get; set; }
	public int RoadBlockReachLevel { get; set; }
	public System.DateTime RoadBlockReachTime { get; set; } = System.DateTime.MinValue;
	/**	開けたロードブロックの ID	*/
	public List<int> UnlockedRoadBlock { get; set; } = new List<int>();

	/**	最大レベル(遊べる最大のステージ)	*/
	public int MaxLevel
	{
		// A read-only alias of PlayableMaxLevel, which is also the first value in the binary
		// layout.
		get { return PlayableMaxLevel; }
	}

	// ステージのクリア記録(無ければ null)
	public PlayerClearData GetClearData(int a_stageNo)
	{
		// Returns the first non-null record with a matching stage number. Null entries in the list
		// are skipped instead of causing an exception, and a miss returns null.
		return StageClearData.Find((PlayerClearData x) => x != null && x.StageNo == a_stageNo);
	}

	// ロードブロックを開けたか
	public bool IsUnlockedRoadBlock(int a_roadBlockID)
	{
		return UnlockedRoadBlock.Contains(a_roadBlockID);
	}

	// 開けたロードブロックを記録する
	public void UpdateUnlockedRoadBlock(int a_roadBlockID)
	{
		// The Contains check keeps each ID in the list at most once, so repeated calls with the
		// same ID change nothing.
		if (!UnlockedRoadBlock.Contains(a_roadBlockID))
		{
			UnlockedRoadBlock.Add(a_roadBlockID);
		}
	}

	/// <summary>
	/// Each record writes itself, so the reader must construct the same record types, in the same
	/// order, to stay in step with the stream.
	/// </summary>
	public override void SerializeToBinary(JALTAROBinaryWriter data)
	{
		data.WriteInt(PlayableMaxLevel);
		data.WriteInt(StageClearData.Count);
		foreach (PlayerClearData clear in StageClearData)
		{
			clear.SerializeToBinary(data);
		}
		data.WriteInt(StageData.Count);
		foreach (PlayerStageData stage in StageData)
		{
			stage.SerializeToBinary(data);
		}
		WriteStatus(data, StageStatus);
		WriteStatus(data, LineStatus);
		data.WriteInt(OpenNoticeLevel);
		// ReadUTF is given the same false flag, and the two must agree.
		data.WriteUTF(AvatarNodeName, false);
		data.WriteInt(AvatarStagePosition);
		data.WriteFloat(AvatarPosition);
		data.WriteInt(NextRoadBlockLevel);
		data.WriteInt(RoadBlockReachLevel);
		data.WriteDateTime(RoadBlockReachTime);
		data.WriteInt(UnlockedRoadBlock.Count);
		foreach (int id in UnlockedRoadBlock)
		{
			data.WriteInt(id);
		}
	}

	public override void DeserializeFromBinary(JALTAROBinaryReader data, int reqVersion)
	{
		// Constructs base PlayerClearData and PlayerStageData records. Lists holding derived
		// records need the generic overload with those types, so that each record reads its own
		// layout.
		DeserializeFromBinary<PlayerClearData, PlayerStageData>(data, reqVersion);
	}

	// クリア記録とステージ記録を TClear、TStage として読む
	public void DeserializeFromBinary<TClear, TStage>(JALTAROBinaryReader data, int reqVersion)
		where TClear : PlayerClearData, new()
		where TStage : PlayerStageData, new()
	{
		PlayableMaxLevel = data.ReadInt();
		StageClearData.Clear();
		int count = data.ReadInt();
		for (int i = 0; i < count; i++)
		{
			// The new() constraint allows building each record here. The record then reads its own
			// fields starting at the stream's current position.
			TClear clear = new TClear();
			clear.DeserializeFromBinary(data, reqVersion);
			StageClearData.Add(clear);
		}
		StageData.Clear();
		count = data.ReadInt();
		for (int i = 0; i < count; i++)
		{
			TStage stage = new TStage();
			stage.DeserializeFromBinary(data, reqVersion);
			StageData.Add(stage);
		}
		ReadStatus(data, StageStatus);
		ReadStatus(data, LineStatus);
		OpenNoticeLevel = data.ReadInt();
		AvatarNodeName = data.ReadUTF(false);
		AvatarStagePosition = data.ReadInt();
		AvatarPosition = data.ReadFloat();
		NextRoadBlockLevel = data.ReadInt();
		RoadBlockReachLevel = data.ReadInt();
		RoadBlockReachTime = data.ReadDateTime();
		UnlockedRoadBlock.Clear();
		count = data.ReadInt();
		for (int i = 0; i < count; i++)
		{
			UnlockedRoadBlock.Add(data.ReadInt());
		}
	}

	/// <summary>
	/// Writes the count, then each key as an int and each value narrowed to a short. For example,
	/// {3: A, 5: B} is written as 2, 3, (short)A, 5, (short)B.
	/// </summary>
	private static void WriteStatus(JALTAROBinaryWriter data, Dictionary<int, Player.STAGE_STATUS> a_status)
	{
		data.WriteInt(a_status.Count);
		foreach (KeyValuePair<int, Player.STAGE_STATUS> pair in a_status)
		{
			data.WriteInt(pair.Key);
			data.WriteShort((short)pair.Value);
		}
	}

	private static void ReadStatus(JALTAROBinaryReader data, Dictionary<int, Player.STAGE_STATUS> a_status)
	{
		// Clearing first removes stale entries when the object is reused. Because values are set
		// by indexer, a key repeated in the stream keeps its last value.
		a_status.Clear();
		int count = data.ReadInt();
		for (int i = 0; i < count; i++)
		{
			int key = data.ReadInt();
			a_status[key] = (Player.STAGE_STATUS)data.ReadShort();
		}
	}
}
