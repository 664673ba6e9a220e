// ダンジョン選択で使用するデータ.
public class AdvDungeonData : System.IComparable<AdvDungeonData>
{
	public int index;
	public string name;

	/// <summary>
	/// デフォルトステージの難易度.2018.07.20
	/// </summary>
	public byte difficulty;

	public short dungeonId;
	public int unlockdungeon;
	
	public short eventId;
	public short eventType;
	public string eventName;

	// セーブデータ.
	public AdvDungeonSaveData SaveData
	{
		get
		{
			// Looks up the save entry by index, so index must be valid for the player's
			// AdvDungeonSaveDatas.
			return SingletonMonoBehaviour<GameMain>.Instance.mPlayer.AdvSaveData.AdvDungeonSaveDatas[index];
		}
	}

	/// <summary>
	/// Fields are read in a fixed order and width (int, string, byte, short, int, short, short,
	/// string), and the stream layout must match it.
	/// </summary>
	public void deserialize(JALTAROBinaryReader stream)
	{
		index = stream.ReadInt();
		name = stream.ReadUTF();
		difficulty = stream.ReadByte();
		dungeonId = stream.ReadShort();
		unlockdungeon = stream.ReadInt();
		eventId = stream.ReadShort();
		eventType = stream.ReadShort();
		eventName = stream.ReadUTF();
	}

	// 挑戦可能かどうかチェック.
	public bool IsUnlock()
	{
		// 0 means the dungeon has no prerequisite; otherwise it opens only when a loaded dungeon
		// with that index has been cleared.
		if (unlockdungeon == 0)
		{
			return true;
		}
		foreach (AdvDungeonData d in SingletonMonoBehaviour<GameMain>.Instance.mAdvDungeonData.Values)
		{
			if (d.index == unlockdungeon)
			{
				if (d.SaveData.mClear == true)
				{
					return true;
				}
			}
		}
		return false;
	}

	//--- IComparableの実装 ---
	public int CompareTo(AdvDungeonData _stageData)
	{
		// Takes the sign of the other index minus this one, so higher indexes sort first: this 3
		// against other 5 gives +1.
		float result = (float)_stageData.index - (float)index;

		return System.Math.Sign(result);
	}
}
