/*
 * Stores an accessory ID with its reward IDs and copies them to and from a binary stream laid out
 * as a marker int, the ID, a count, then each reward; GetString formats them one per line.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SMAlternateRewardData  {
	public int BaseAccessoryID;
	public List<int> RewardList = new List<int>();

	public SMAlternateRewardData() {}
	public virtual void Serialize(JALTAROFileBinaryWriter sw) {
		sw.WriteInt(1290);
		sw.WriteInt(BaseAccessoryID);
		sw.WriteInt(RewardList.Count);
		for(int i = 0; i < RewardList.Count; ++i)
		{
			sw.WriteInt(RewardList[i]);
		}
	}

	public virtual void Deserialize(JALTAROBinaryReader a_reader) {
		int ver = a_reader.ReadInt();
		BaseAccessoryID = a_reader.ReadInt();
		int max = a_reader.ReadInt();
		for(int i = 0; i < max; ++i)
		{
			// Entries are appended without clearing first, so reading into a filled list keeps the
			// earlier ones.
			RewardList.Add(a_reader.ReadInt());
		}
	}

	public string GetString() {
		string rstr = string.Empty;
		rstr += "ID:" + BaseAccessoryID + "\n";
		rstr += "Reward\n";
		foreach(int rID in RewardList)
		{
			rstr += rID.ToString() + "\n";
		}
		return rstr;
	}
}
