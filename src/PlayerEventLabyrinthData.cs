/*
 * Keeps a player's labyrinth progress: a jewel amount, a counter toward a guaranteed jewel chance,
 * per-key stage and path statuses, the last course, and two sets of cleared stage numbers per
 * course. One set covers the current board and the other covers the whole event. ClearStageProcess
 * records clears in both sets, while RestartCourse empties only the current-board set. The binary
 * form writes keys sorted with short counts, and the reader takes the jewel-chance fields only
 * from version 1210.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//		プレイヤーイベントラビリンスデータ


public class PlayerEventLabyrinthData : SMJsonData, ICloneable {
    //			Operator


    public PlayerEventLabyrinthData() {
		// Init creates every collection, so the other methods and the deserializer can call Clear
		// and ContainsKey on them without null checks.
		Init();
    }

    object ICloneable.Clone() {
        return this.Clone();
    }


    //			Public Param


    public int JewelAmount {
        get; set;
    }

    //宝石ガチャ確定発動までの進行数
    public short JewelGetChanceAddCount {
        // This is raised one step at a time by AddJewelGetChanceCount and set back to 0 by
        // ResetJewelGetChanceCount.
        get; set;
    }

    //宝石ガチャ確定発動済みフラグ
    public bool DoneForceJewelGetChance { get; set; }

    //イベント終了時にガチャ権を使わない（魔法25）
    public bool NoNextLottery { get; set; }

    // 使用しない.
    public short NOUSE_PlayableCourseNo {
        get; set;
    }
    // 使用しない.
    public short NOUSE_OpenNoticeCourseNo {
        get;
        set;
    }

    //コースごとのステージマップ開放状態
    public Dictionary<short, Player.STAGE_STATUS> CourseStageStatus {
        get; set;
    }

    //ステージを繋ぐ通路の開放状態
    public Dictionary<short, Player.STAGE_STATUS> CourseLineStatus {
        get; set;
    }

    //最後に選択したコース
    public short LastPlayCourseNo {
        get;set;
    }

    //コース別で今プレイ中の盤面で、一度クリアしたステージナンバー
    public Dictionary<short, List<short>> CurrentClearedStages {
        get; set;
    }

    //今のイベント開催中にクリアしたステージ
    //0元
    //ステージナンバー	0Base
    public Dictionary<short, List<short>> ClearedStages { get; set; }

    //コースを再プレイした時に　呼び出す
    public void	RestartCourse( short a_courseID ) {
        // Only the current-board record for the course is removed. Its ClearedStages entry stays,
        // so ClearStageProcess still treats earlier clears as not new.
        if( CurrentClearedStages.ContainsKey( a_courseID ) ) {
            CurrentClearedStages.Remove( a_courseID );
        }
    }

    public void Init() {
        this.JewelAmount = 0;
        this.JewelGetChanceAddCount = 0;
        this.DoneForceJewelGetChance = false;
        this.NoNextLottery = false;
        this.NOUSE_PlayableCourseNo = 100;
        this.NOUSE_OpenNoticeCourseNo = -1;
        this.CourseStageStatus = new Dictionary<short, Player.STAGE_STATUS>();
        this.CourseLineStatus = new Dictionary<short, Player.STAGE_STATUS>();
        this.LastPlayCourseNo = 100;
        this.CurrentClearedStages = new Dictionary<short, List<short>>();
        this.ClearedStages = new Dictionary<short, List<short>>();
    }

    public void AddJewelGetChanceCount()
    {
        JewelGetChanceAddCount ++;
    }

    public void ResetJewelGetChanceCount()
    {
        JewelGetChanceAddCount = 0;
    }

    public int	GetClearedStageCount() {
        int	ct = 0;
        // This counts entries across all courses. For example, course 0 with stages {1, 2} and
        // course 1 with {0} gives 3.
        foreach( var key in ClearedStages ) {
            ct += key.Value.Count;
        }
        return ct;
    }

    public bool	ClearStageProcess( short a_courseID, int a_stageNo, bool a_useCurrentStages = true, bool a_addClear = true ) {
        bool	ret = false;
        // The course list is created on demand, even when a_addClear is false.
        if( !ClearedStages.ContainsKey( a_courseID ) ) {
            ClearedStages.Add( a_courseID, new List<short>() );
        }
        // ret is true only when the stage is absent from the event-wide list. With a_addClear
        // false, the call reports this without recording it. For example, the first call for
        // course 2, stage 5 adds 5 and returns true, and a repeat returns false.
        if( !ClearedStages[a_courseID].Contains( (short)a_stageNo ) ) {
            if( a_addClear ) {
                ClearedStages[a_courseID].Add( (short)a_stageNo );
            }
            ret = true;
        }
        // The current-board list is filled the same way, so after RestartCourse a replayed stage
        // is added here again while the method still returns false.
        if( a_useCurrentStages ) {
            if( !CurrentClearedStages.ContainsKey( a_courseID ) ) {
                CurrentClearedStages.Add( a_courseID, new List<short>() );
            }
            if( !CurrentClearedStages[a_courseID].Contains( (short)a_stageNo ) && a_addClear ) {
                CurrentClearedStages[a_courseID].Add( (short)a_stageNo );
            }
        }
        return ret;
    }

    //		SMJsonData


    public override void SerializeToBinary(JALTAROBinaryWriter data) {
        data.WriteInt( this.JewelAmount );

        data.WriteShort( this.NOUSE_PlayableCourseNo );
        data.WriteShort( this.NOUSE_OpenNoticeCourseNo );

        data.WriteShort( (short)this.CourseStageStatus.Count );
        // Keys are sorted before writing so the output does not depend on dictionary enumeration
        // order. Counts are written as short, unlike the int counts in PlayerEventData.
        List<short>	tmpSortList = this.CourseStageStatus.Keys.ToList();
        tmpSortList.Sort();
        for( int i = 0; i < tmpSortList.Count; i++ ) {
            short		tmpKey			= tmpSortList[i];
            Player.STAGE_STATUS	tmpStageStatus	= this.CourseStageStatus[tmpKey];
            data.WriteShort( tmpKey );
            data.WriteShort( (short)tmpStageStatus );
        }

        data.WriteShort( (short)this.CourseLineStatus.Count );
        tmpSortList = this.CourseLineStatus.Keys.ToList();
        tmpSortList.Sort();
        for( int i = 0; i < tmpSortList.Count; i++ ) {
            short		tmpKey			= tmpSortList[i];
            Player.STAGE_STATUS	tmpStageStatus	= this.CourseLineStatus[tmpKey];
            data.WriteShort( tmpKey );
            data.WriteShort( (short)tmpStageStatus );
        }

        data.WriteShort( (short)this.LastPlayCourseNo );

        //今のステージで攻略したコース情報
        data.WriteShort( (short)this.CurrentClearedStages.Count );
        tmpSortList = this.CurrentClearedStages.Keys.ToList();
        tmpSortList.Sort();
        for( int i = 0; i < tmpSortList.Count; i++ ) {
            short		tmpCource = tmpSortList[i];
            List<short>	tmpClear = this.CurrentClearedStages[tmpCource];

            data.WriteShort( tmpCource );
            // Each course is written as its key, its stage count, and then its stage numbers in
            // list order, unsorted.
            data.WriteShort( (short)tmpClear.Count );
            for( int j = 0; j < tmpClear.Count; j++ ) {
                data.WriteShort( tmpClear[j] );
            }
        }

        //今のイベントで攻略したコース情報
        data.WriteShort((short)this.ClearedStages.Count);
        tmpSortList = this.ClearedStages.Keys.ToList();
        tmpSortList.Sort();
        for (int i = 0; i < tmpSortList.Count; i++)
        {
            short tmpCource = tmpSortList[i];
            List<short> tmpClear = this.ClearedStages[tmpCource];

            data.WriteShort(tmpCource);
            data.WriteShort((short)tmpClear.Count);
            for (int j = 0; j < tmpClear.Count; j++)
            {
                data.WriteShort(tmpClear[j]);
            }
        }

        // ver2022以降のもの
        data.WriteShort( JewelGetChanceAddCount );
        // These three fields always end the record, but the reader takes them only when reqVersion
        // is at least 1210.
        data.WriteBool( DoneForceJewelGetChance );
        data.WriteBool(NoNextLottery);
    }

    public override void DeserializeFromBinary(JALTAROBinaryReader data, int reqVersion) {
        // Fields are read in the exact order SerializeToBinary writes them; the NOUSE values are
        // still read so the later fields line up.
        this.JewelAmount = data.ReadInt();
        this.NOUSE_PlayableCourseNo = data.ReadShort();
        this.NOUSE_OpenNoticeCourseNo = data.ReadShort();

        this.CourseStageStatus.Clear();
        // The count is read as a short into an int, matching the short counts written above.
        int	tmpCount = data.ReadShort();
        for( int i = 0; i < tmpCount; i++ ) {
            short		tmpKey			= data.ReadShort();
            Player.STAGE_STATUS	tmpStageStatus	= (Player.STAGE_STATUS)data.ReadShort();
            this.CourseStageStatus.Add( tmpKey, tmpStageStatus );
        }

        this.CourseLineStatus.Clear();
        tmpCount = data.ReadShort();
        for( int i = 0; i < tmpCount; i++ ) {
            short		tmpKey			= data.ReadShort();
            Player.STAGE_STATUS	tmpStageStatus	= (Player.STAGE_STATUS)data.ReadShort();
            this.CourseLineStatus.Add( tmpKey, tmpStageStatus );
        }

        this.LastPlayCourseNo = data.ReadShort();

        //今のステージで攻略したコース情報
        this.CurrentClearedStages.Clear();
        tmpCount = data.ReadShort();
        for( int i = 0; i < tmpCount; i++ ) {
            short		tmpCource = data.ReadShort();
            short		tmpLen = data.ReadShort();
            List<short>	clearDatas = new List<short>();
            for( int j = 0; j < tmpLen; j++ ) {
                short	tmpStageNo = data.ReadShort();
                clearDatas.Add( tmpStageNo );
            }
            this.CurrentClearedStages.Add( tmpCource, clearDatas );
        }

        //今のイベントで攻略したコース情報
        ClearedStages.Clear();
        tmpCount = data.ReadShort();
        for (int i = 0; i < tmpCount; i++)
        {
            short tmpCource = data.ReadShort();
            short tmpLen = data.ReadShort();
            List<short> clearDatas = new List<short>();
            for (int j = 0; j < tmpLen; j++)
            {
                short tmpStageNo = data.ReadShort();
                clearDatas.Add(tmpStageNo);
            }
            ClearedStages.Add(tmpCource, clearDatas);
        }

        // ver2022以降のもの
        if( reqVersion >= 1210 ) {
            // Older records lack these fields, so the values left by Init or by any earlier load
            // remain.
            JewelGetChanceAddCount = data.ReadShort();
            DoneForceJewelGetChance = data.ReadBool();
            NoNextLottery = data.ReadBool();
        }
    }

    public override string SerializeToJson() {
        return string.Empty;
    }

    public override void DeserializeFromJson(string a_jsonStr) {
        // Any exception from parsing is caught and discarded.
        try {
            PlayerMapData	tmpData			= new PlayerMapData();

            MiniJSONSerializer	tmpSerializer	= new MiniJSONSerializer( Mapper );
            tmpSerializer.Populate( ref tmpData, a_jsonStr );
        } catch( Exception ) {
            
        }
    }

    //クローン作成
    public PlayerEventLabyrinthData Clone() {
        // MemberwiseClone is shallow, so the clone shares every dictionary and stage list with
        // this object.
        return this.MemberwiseClone() as PlayerEventLabyrinthData;
    }
    
};
