/*
 * Holds one point-get event's settings: a multiplier table, per-dungeon and per-stage point data,
 * rewards keyed by number, a reward description and UI colors. serialize and deserialize move them
 * through a binary stream in one fixed order, each table as a short count followed by its entries.
 * The two methods must stay mirrored field by field, because the reader has no tags to resync on.
 * deserialize adds to the existing collections without clearing them, so it expects a freshly
 * constructed instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdvPointGetEventData
{

    public class PointGetEventDungeonData
    {
        public int mDungeonIndex;
        public int mDungeonClearPoint;
        public int mDungeonBonusPoint;
        public float mDungeonClearBonusProbability;
    }

    public class PointGetEventStageData
    {
        public int mStageIndex;
        public int mStageClearPoint;
        public float mBonusProbability;
        public int mEnemyId;
        public short mEnemyLvl;
    }
    /// <summary>
    /// Byte-backed so each key is written as a single byte. The alias members share values with
    /// earlier members, so STAGEAREA and COURSE_AREA_SHADOW are the same dictionary key.
    /// </summary>
    public enum COLOR_TYPE : byte
    {
        COURSE_AREA_SHADOW,
        COURSE_CLEAR_BONUS,
        COURSE_CLEAR_BONUS_OUTLINE,
        BOTH_GET_POINT_NUM,
        AREA_ENEMY_ELEMENT,
        AREA_GET_POINT_STR,
        STAGEAREA = COURSE_AREA_SHADOW,
        POINT_TXT_FRONT = COURSE_CLEAR_BONUS,
        POINT_TXT_BACK = COURSE_CLEAR_BONUS_OUTLINE,
        POINT_NUM_BACK = BOTH_GET_POINT_NUM,
    }


    //保存データ
    public short mEventId;
    /// <summary>
    /// Multiplier values, written and read in list order.
    /// </summary>
    public List<float> mMagnificationTableList = new List<float>();
    /// <summary>
    /// Rebuilt on read with mDungeonIndex as the key.
    /// </summary>
    public Dictionary<int,PointGetEventDungeonData> mPGEvDungeonDataDict = new Dictionary<int,PointGetEventDungeonData>();
    /// <summary>
    /// Rebuilt on read with mStageIndex as the key.
    /// </summary>
    public Dictionary<int, PointGetEventStageData> mPGEvStageDataDict = new Dictionary<int, PointGetEventStageData>();
    /// <summary>
    /// Maps reward key to item id, as read back in deserialize.
    /// </summary>
    public Dictionary<int, int> mPGEvRewardDataDict = new Dictionary<int, int>();
    /// <summary>
    /// One color per COLOR_TYPE value; aliases collapse onto the same entry.
    /// </summary>
    public Dictionary<COLOR_TYPE, Color> mPGEvColorDataDict = new Dictionary<COLOR_TYPE, Color>();

    //その他ローカル変数
    public string mRewardListDesc;

    /// <summary>
    /// Writes the event id, then the multiplier, dungeon, stage and reward tables, the description
    /// and the color table, in that order. Counts are written as short, so each table fits at most
    /// 32767 entries in this format.
    /// </summary>
    public void serialize(JALTAROBinaryWriter stream)
    {

        stream.WriteShort(mEventId);

        //バフ倍率のテーブル
        short table_num = (short)mMagnificationTableList.Count;
        stream.WriteShort(table_num);
        for (int i = 0; i < table_num; i++)
        {
            stream.WriteFloat(mMagnificationTableList[i]);
        }

        //ダンジョンデータのテーブル
        short dungeon_num = (short)mPGEvDungeonDataDict.Count;
        stream.WriteShort(dungeon_num);
        // Dictionary keys are not written. The reader rebuilds each key from mDungeonIndex, so a
        // round trip keeps the layout only when every key equals its entry's index.
        List<int> dungeon_keys = new List<int>(mPGEvDungeonDataDict.Keys);
        for (int i = 0; i < dungeon_num; i++)
        {

            stream.WriteInt(mPGEvDungeonDataDict[dungeon_keys[i]].mDungeonIndex);
            stream.WriteInt(mPGEvDungeonDataDict[dungeon_keys[i]].mDungeonClearPoint);
            stream.WriteInt(mPGEvDungeonDataDict[dungeon_keys[i]].mDungeonBonusPoint);
            stream.WriteFloat(mPGEvDungeonDataDict[dungeon_keys[i]].mDungeonClearBonusProbability);
        }

        //ステージのデータのテーブル
        short stage_num = (short)mPGEvStageDataDict.Count;
        stream.WriteShort(stage_num);
        // As with dungeons, keys are not written and are restored from mStageIndex.
        List<int> stage_keys = new List<int>(mPGEvStageDataDict.Keys);
        for (int i = 0; i < stage_num; i++)
        {

            stream.WriteInt(mPGEvStageDataDict[stage_keys[i]].mStageIndex);
            stream.WriteInt(mPGEvStageDataDict[stage_keys[i]].mStageClearPoint);
            stream.WriteFloat(mPGEvStageDataDict[stage_keys[i]].mBonusProbability);
            stream.WriteInt(mPGEvStageDataDict[stage_keys[i]].mEnemyId);
            stream.WriteShort(mPGEvStageDataDict[stage_keys[i]].mEnemyLvl);
        }

        //報酬データのテーブル
        short reward_num = (short)mPGEvRewardDataDict.Count;
        stream.WriteShort(reward_num);
        List<int> reward_keys = new List<int>(mPGEvRewardDataDict.Keys);
        // Rewards are written in ascending key order; dungeon, stage and color entries follow
        // dictionary enumeration order instead.
        reward_keys.Sort();
        for (int i = 0; i < reward_num; i++)
        {
            stream.WriteInt(reward_keys[i] );
            stream.WriteInt(mPGEvRewardDataDict[reward_keys[i]]);
        }

        // The flag passed here must match the one deserialize gives ReadUTF.
        stream.WriteUTF(mRewardListDesc, false);

        //カラーデータのテーブル
        short page_num = (short)mPGEvColorDataDict.Keys.Count;
        stream.WriteShort(page_num);

        // Each color is written as its type byte followed by r, g, b and a floats, matching the
        // read order.
        foreach ( KeyValuePair<COLOR_TYPE, Color> colorkvp in mPGEvColorDataDict)
        {
            stream.WriteByte((byte)colorkvp.Key);
            stream.WriteFloat(colorkvp.Value.r);
            stream.WriteFloat(colorkvp.Value.g);
            stream.WriteFloat(colorkvp.Value.b);
            stream.WriteFloat(colorkvp.Value.a);
        }
    }

    /// <summary>
    /// Reads in the same order serialize writes. A repeated key overwrites the earlier entry, and a
    /// zero or negative count skips its table.
    /// </summary>
    public void deserialize(JALTAROBinaryReader stream)
    {
        mEventId = stream.ReadShort();

        //バフ倍率のテーブル
        short table_num = stream.ReadShort();
        for (int i = 0; i < table_num; i++)
        {
            mMagnificationTableList.Add(stream.ReadFloat());
        }

        //ダンジョンデータのテーブル
        short dungeon_num = stream.ReadShort();
        for (int i = 0; i < dungeon_num; i++)
        {
            PointGetEventDungeonData dungeondata = new PointGetEventDungeonData();

            dungeondata.mDungeonIndex = stream.ReadInt();
            dungeondata.mDungeonClearPoint = stream.ReadInt();
            dungeondata.mDungeonBonusPoint = stream.ReadInt();
            dungeondata.mDungeonClearBonusProbability = stream.ReadFloat();

            mPGEvDungeonDataDict[dungeondata.mDungeonIndex ] = dungeondata;
        }

        //ステージデータのテーブル
        short stage_num = stream.ReadShort();
        for (int i = 0; i < stage_num; i++)
        {
            PointGetEventStageData stagedata = new PointGetEventStageData();

            stagedata.mStageIndex = stream.ReadInt();
            stagedata.mStageClearPoint = stream.ReadInt();
            stagedata.mBonusProbability = stream.ReadFloat();
            stagedata.mEnemyId = stream.ReadInt();
            stagedata.mEnemyLvl = stream.ReadShort();

            mPGEvStageDataDict[stagedata.mStageIndex] = stagedata;
        }

        //報酬データのテーブル
        short reward_num = stream.ReadShort();
        for (int i = 0; i < reward_num; i++)
        {
            int pGnum	= stream.ReadInt();
            int itemid	= stream.ReadInt();

            mPGEvRewardDataDict[ pGnum ] = itemid;
        }

        mRewardListDesc = stream.ReadUTF(false);

        //カラーデータのテーブル
        short colornum = stream.ReadShort();
        for(int i = 0; i < colornum; i++)
        {
            // The byte is cast without validation, so an unknown value becomes an unnamed
            // COLOR_TYPE key.
            COLOR_TYPE type = (COLOR_TYPE)stream.ReadByte();
            float colorr = stream.ReadFloat();
            float colorg = stream.ReadFloat();
            float colorb = stream.ReadFloat();
            float colora = stream.ReadFloat();
            mPGEvColorDataDict[type] = new Color(colorr, colorg, colorb, colora);
        }
    }

    /// <summary>
    /// Shallow copy: the clone shares the same list and dictionaries, so edits to one show in the
    /// other.
    /// </summary>
    public AdvPointGetEventData Clone()
    {
        return (AdvPointGetEventData)MemberwiseClone();
    }
}
