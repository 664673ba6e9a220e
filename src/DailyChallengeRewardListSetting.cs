/*
 * A ScriptableObject asset that keeps a list of reward entries, each pairing a reward ID with an
 * accessory ID, always re-sorted by reward ID after a write. Set adds an entry or replaces the one
 * for the same ID. IDs, Count, IndexOf and GetAccessoryID read the list back. Positions returned
 * by IndexOf therefore follow ascending ID order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/DailyChallenge/Reward List Setting")]
public class DailyChallengeRewardListSetting : ScriptableObject
{
    [Serializable]
    sealed class RewardInfo
    {
        [SerializeField]
        int mID;
        [SerializeField]
        int mAccessoryID;

        public int ID
        {
            get { return this.mID; }
            set { this.mID = value; }
        }

        public int AccessoryID
        {
            get { return this.mAccessoryID; }
            set { this.mAccessoryID = value; }
        }
    }

    [SerializeField]
    RewardInfo[] mData;

    /// <summary>
    /// Returns null while no entry has ever been stored, whereas Count reports 0 in that case.
    /// </summary>
    public int[] IDs { get { return mData != null ? mData.Select(n => n.ID).ToArray() : null; } }
    public int Count { get { return mData != null ? mData.Length : 0; } }

    public void Set(DailyChallengeRewardData data)
    {
        // Data without an accessory value is skipped, so any entry already stored for that ID is
        // left unchanged.
        if (data == null || data.AccessoryID == null) return;

        if (mData == null)
            mData = new RewardInfo[0];

        // A matching ID is overwritten in place; otherwise the array grows by one and the new
        // entry takes the last slot until the sort below.
        int index = Array.FindIndex(mData, n => n.ID == data.ID);
        if (index < 0)
        {
            Array.Resize(ref mData, mData.Length + 1);
            index = mData.Length - 1;
        }

        mData[index] = new RewardInfo()
        {
            ID = data.ID,
            AccessoryID = data.AccessoryID.Value
        };
        // Example: adding ID 2 to IDs [1, 3] gives [1, 2, 3], so ID 2's accessory now sits at
        // index 1.
        mData = mData.OrderBy(n => n.ID).ToArray();
    }

    /// <summary>
    /// Gives the first position whose accessory matches, or -1 when none does or nothing is stored.
    /// </summary>
    public int IndexOf(int accessory_id)
    {
        if (mData == null) return -1;
        for(int i = 0; i < mData.Length; ++i)
        {
            if (mData[i] != null && mData[i].AccessoryID == accessory_id) return i;
        }
        return -1;
    }

    /// <summary>
    /// Looks up by reward ID, not by position, and returns -1 when the ID is absent.
    /// </summary>
    public int GetAccessoryID(int id)
    {
        if(mData != null)
        {
            foreach(RewardInfo info in mData)
            {
                if (info != null && info.ID == id)
                    return info.AccessoryID;
            }
        }
        return -1;
    }
}
