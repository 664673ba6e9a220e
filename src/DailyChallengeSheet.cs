/*
 * A ScriptableObject that holds one named sheet of daily-challenge stages in a serialized array,
 * placed by stage ID. SetData writes into that array, growing it as needed, and discards the
 * cached lookup. Reads go through a dictionary that is built lazily from the array on first
 * access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/DailyChallenge/Sheet")]
public sealed class DailyChallengeSheet : ScriptableObject
{
    [SerializeField]
    string mSheetName;
    [SerializeField]
    DailyChallengeStage[] mItems;

    /// <summary>
    /// Built on first read and cleared by SetData, so it never outlives a write.
    /// </summary>
    Dictionary<int, DailyChallengeStage> mCache;

    /// <summary>
    /// シート名
    /// </summary>
    public string SheetName
    {
        get { return this.mSheetName; }
        set { this.mSheetName = value; }
    }

    /// <summary>
    /// ステージ数
    /// </summary>
    public int StageCount
    {
        get
        {
            return this.Cache != null ?
                this.Cache.Count : 0;
        }
    }

    Dictionary<int, DailyChallengeStage> Cache
    {
        get
        {
            // Nulls are removed before numbering, so keys are positions among non-null stages, not
            // array slots: [A, null, C] maps 0→A and 1→C.
            if (mCache == null)
                mCache = mItems
                    .Where(n => n != null)
                    .Select((v, i) => new { v, k = i })
                    .ToDictionary(k => k.k, v => v.v);

            return mCache;
        }
    }

    public DailyChallengeStage this[int idx]
    {
        get
        {
            // An unknown index yields null rather than throwing.
            return this.Cache != null && this.Cache.ContainsKey(idx) ?
                this.Cache[idx] : null;
        }
    }

    /// <summary>
    /// データを追加します
    /// </summary>
    public void SetData(int id, DailyChallengeStage item)
    {
        // Negative IDs are ignored.
        if (id < 0) return;
        if (mItems == null)
        {
            mItems = new DailyChallengeStage[0];
        }
        if (id >= mItems.Length)
        {
            // Grows to exactly id + 1: SetData(3, x) on a one-slot array leaves slots 1 and 2
            // null.
            Array.Resize(ref mItems, id + 1);
        }
        mItems[id] = item;
        mCache = null;
    }
}
