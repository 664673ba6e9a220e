/*
 * Holds one player's progress in one event: per-course map data, per-course stage-clear and
 * all-stars flags, shown notice keys, shown demo IDs and, for labyrinth events, labyrinth data.
 * NewCreate fills the course slots for a fresh event. The Update, Show and Has methods write and
 * read the flag collections. CheckEventStageClearReward compares those flags with per-stage clear
 * data to report milestones not yet flagged. SerializeToBinary and DeserializeFromBinary share one
 * field order, and the reader skips later blocks for older versions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerEventData : SMJsonData, System.ICloneable {
    //			Operator


    public const int ClearCheckFlag_None = 0;
    /// <summary>
    /// These are bit values combined in CheckEventStageClearReward: 1 means the course is already
    /// flagged as all cleared, 2 means it is already flagged as all stars, and 3 means both.
    /// </summary>
    public const int ClearCheckFlag_StageAllClear = 1;
    public const int ClearCheckFlag_StarComplete = 2;

    public PlayerEventData() {
        Version = 1290;

        // Every collection starts empty and non-null, so the methods below use them without null
        // checks. LabyrinthData stays null until NewCreate runs with a labyrinth type or a load
        // finds labyrinth data.
        CourseData = new Dictionary<short, PlayerMapData>();
        CourseClearFlag = new Dictionary<short, bool>();
        CourseCompleteFlag = new Dictionary<short, bool>();
        EventNoticeFlag = new Dictionary<short, bool>();

        ShowDemoIDList = new List<short>();
        LabyrinthData = null;
    }

    object ICloneable.Clone() {
        return this.Clone();
    }


    //			Public Param


    public int Version { get; set; }

    public int EventID { get; set; }

    public short CourseID { get; set; }

    public short PlayableMaxCourseID { get; set; }


    public Dictionary<short, PlayerMapData> CourseData{
        get; set;
    }

    public Dictionary<short, bool> CourseClearFlag{
        get; set;
    }

    public Dictionary<short, bool> CourseCompleteFlag{
        get; set;
    }

    public bool ShowCourseDescFlg { get; set; }

    public byte FirstHowToPlayFlg { get; set; }

    public List<short> ShowDemoIDList { get; set; }


    //コースごとの特別な通知の表示フラグ
    public Dictionary<short, bool> EventNoticeFlag{
        get; set;
    }

    // ラビリンス.
    public PlayerEventLabyrinthData LabyrinthData{
        get; set;
    }

    //			public Method


    public void NewCreate(int a_eventID, short a_maxCourse, Def.EVENT_TYPE a_eventType) {
        EventID                     = a_eventID;
        CourseID                    = 0;
        PlayableMaxCourseID         = 0;

        // Course keys run from 0 to a_maxCourse-1, so a_maxCourse 3 adds keys 0, 1 and 2, each
        // with PlayableMaxLevel 100. Dictionary.Add throws on a key already present, so this
        // expects a fresh object.
        for(int i=0; i<a_maxCourse; i++){
            PlayerMapData mapData = new PlayerMapData();
            mapData.PlayableMaxLevel = 100;
            this.CourseData.Add((short)i, mapData);
        }

        switch(a_eventType) {

        // Only labyrinth events get labyrinth data; any other type leaves LabyrinthData as it was.
        case Def.EVENT_TYPE.SM_LABYRINTH:
            LabyrinthData = new PlayerEventLabyrinthData();
            break;
        }
    }

    //コース全クリアフラグ更新
    public void UpdateCourseClear(short a_courseID, bool a_flg){
        // The key is added on first use and overwritten afterwards, so repeated calls keep one
        // entry per course; UpdateCourseComplete follows the same rule.
        if(!this.CourseClearFlag.ContainsKey(a_courseID)){
            this.CourseClearFlag.Add(a_courseID, a_flg);
        }
        else{
            this.CourseClearFlag[a_courseID] = a_flg;
        }
    }

    //コース★達成フラグ更新
    public void UpdateCourseComplete(short a_courseID, bool a_flg){
        if(!this.CourseCompleteFlag.ContainsKey(a_courseID)){
            this.CourseCompleteFlag.Add(a_courseID, a_flg);
        }
        else{
            this.CourseCompleteFlag[a_courseID] = a_flg;
        }
    }

    //フラグを表示済みにする
    public void ShowNotice(short a_key)
    {
        // The indexer adds a missing key or overwrites an existing one with true.
        EventNoticeFlag[a_key] = true;
    }

    //イベント用特別表示をすでに見たかどうか取得
    public bool HasShownNotice( short a_key )
    {
        // A key that was never recorded counts as not shown.
        if(EventNoticeFlag.ContainsKey(a_key))
        {
            return EventNoticeFlag[a_key];
        }
        return false;
    }


    //指定したIDのデモが表示済みフラグを返す。
    public bool HasShownDemo(short a_demoID){
        return ShowDemoIDList.Contains(a_demoID);
    }

    //デモ表示化済みフラグを立てる
    public void ShowDemo(short a_demoID){
        // The Contains check keeps each demo ID in the list only once.
        if(!ShowDemoIDList.Contains(a_demoID)){
            ShowDemoIDList.Add(a_demoID);
        }
    }

    //指定ステージがクリア、または★達成していたかを調べる
    public void CheckEventStageClearReward(Def.EVENT_TYPE a_eventType, short a_course, List<int> a_stages, out bool a_isClear, out bool a_isComplete){
        // Both outputs default to false, which is what the caller gets when the course is missing
        // or both flags are already recorded.
        a_isClear = false;
        a_isComplete = false;

        if(!CourseData.ContainsKey(a_course)){
            return;
        }
        byte tmpFlags = 0x00;
        if(CourseClearFlag.ContainsKey(a_course) && CourseClearFlag[a_course]) {
            tmpFlags |= ClearCheckFlag_StageAllClear;
        }
        if(CourseCompleteFlag.ContainsKey(a_course) && CourseCompleteFlag[a_course]){
            tmpFlags |= ClearCheckFlag_StarComplete;
        }

        // 3 means both bits are set, so both milestones are already recorded and nothing new can
        // be reported.
        if((tmpFlags & 0x03) == 0x03) {
            return;
        }

        var mapData = CourseData[a_course];
        PlayerClearData clearData;

        bool isClear = true;
        bool isComplete = true;
        // A stage with no clear data makes the course neither cleared nor complete and ends the
        // loop. A cleared stage with fewer than 3 stars only rules out complete. An empty a_stages
        // list leaves both values true.
        for(int i=0; i<a_stages.Count; i++){
            int stageNo = a_stages[i];
            clearData = mapData.GetClearData(stageNo);
            if(clearData != null) {
                if(clearData.GotStars != 3){
                    isComplete = false;
                }
            }
            else {
                isClear = false;
                isComplete = false;
                break;
            }
        }

        // Only milestones not yet flagged are reported. For example, with the clear bit already
        // set and every stage at 3 stars, a_isClear stays false while a_isComplete becomes true.
        // The flags themselves are not updated here.
        if(isClear && (tmpFlags & ClearCheckFlag_StageAllClear) == 0x00) {
            //ステージ全クリアを達成
            a_isClear = true;
        }
        if(isComplete && (tmpFlags & ClearCheckFlag_StarComplete) == 0x00) {
            //★をすべて獲得
            a_isComplete = true;
        }

    }

    //イベントクリアステージのスターを取得する
    public void GetEventClearStarCount(short a_courseID, out short a_stage, out short a_star){
        // The zero results stand when the course is missing or its map data is null.
        a_stage = 0;
        a_star = 0;

        if(!this.CourseData.ContainsKey(a_courseID)){
            return;
        }
        PlayerMapData mapData = this.CourseData[a_courseID];

        if(mapData != null){
            // The stage count is the number of StageClearData entries, and the star total sums
            // GotStars over the non-null entries. A null entry therefore adds to the stage count
            // but not to the stars.
            a_stage = (short)mapData.StageClearData.Count;

            for(int j=0; j<a_stage; j++){
                PlayerClearData clearData = mapData.StageClearData[j];
                if(clearData != null){
                    a_star += (short)clearData.GotStars;
                }
            }
        }
    }

    //			SMJsonData


    public override void SerializeToBinary(JALTAROBinaryWriter data) {
        // This writes the literal 1290, which matches the constructor's Version, rather than the
        // Version property. DeserializeFromBinary reads this short back as loadVersion.
        data.WriteShort((short)1290);
        data.WriteInt(this.EventID);
        data.WriteShort(this.CourseID);
        data.WriteShort(this.PlayableMaxCourseID);
        data.WriteBool(this.ShowCourseDescFlg);
        data.WriteByte(this.FirstHowToPlayFlg);

        //Mapデータ
        data.WriteInt(this.CourseData.Count);
        // Each collection is written as an int count followed by its entries, in the order
        // DeserializeFromBinary reads them back.
        foreach(var pair in CourseData){
            data.WriteShort(pair.Key);
            pair.Value.SerializeToBinary(data);
        }

        //コースクリアフラグ
        data.WriteInt(this.CourseClearFlag.Count);
        foreach(var pair in this.CourseClearFlag){
            data.WriteShort(pair.Key);
            data.WriteBool(pair.Value);
        }

        //コース★獲得フラグ
        data.WriteInt(this.CourseCompleteFlag.Count);
        foreach(var pair in this.CourseCompleteFlag){
            data.WriteShort(pair.Key);
            data.WriteBool(pair.Value);
        }

        // コース別特別通知
        data.WriteInt(EventNoticeFlag.Count);
        foreach (var pair in EventNoticeFlag)
        {
            data.WriteShort(pair.Key);
            data.WriteBool(pair.Value);
        }

        //デモ表示済み
        data.WriteInt(this.ShowDemoIDList.Count);
        foreach(var pair in ShowDemoIDList){
            data.WriteShort(pair);
        }

        // ラビリンス.
        if (LabyrinthData != null)
        {
            // A leading bool tells the reader whether labyrinth data follows.
            data.WriteBool(true);
            LabyrinthData.SerializeToBinary( data );
        }
        else
        {
            data.WriteBool(false);
        }
    }

    public override void DeserializeFromBinary(JALTAROBinaryReader data, int reqVersion) {
        // Data requested below version 1030 has no version short and is treated as 1020, which
        // skips every optional block below.
        short loadVersion = 1020;

        if(reqVersion >= 1030) {
            loadVersion = data.ReadShort();
        }

        this.EventID                        = data.ReadInt();
        this.CourseID                       = data.ReadShort();
        this.PlayableMaxCourseID            = data.ReadShort();
        this.ShowCourseDescFlg              = data.ReadBool();
        this.FirstHowToPlayFlg              = data.ReadByte();


        //Courseデータ
        CourseData.Clear();
        // Clearing first lets the Add calls below run on an already loaded object without
        // duplicate-key exceptions. Resetting LabyrinthData keeps an old value from surviving a
        // load that has none.
        CourseClearFlag.Clear();
        CourseCompleteFlag.Clear();
        EventNoticeFlag.Clear();
        ShowDemoIDList.Clear();
        LabyrinthData = null;
        int clearDataCount = data.ReadInt();
        for(int i=0; i<clearDataCount; i++){
            short key = data.ReadShort();

            PlayerMapData mapData = new PlayerMapData();
            
            // Course map data is read with the requested version rather than loadVersion, using
            // the event-specific clear and stage types.
            mapData.DeserializeFromBinary<PlayerEventClearData, PlayerEventStageData>(data, reqVersion);
            CourseData.Add(key, mapData);
        }

        //コースクリアフラグ
        clearDataCount = data.ReadInt();
        for(int i=0; i<clearDataCount;i++){
            short key = data.ReadShort();
            bool value = data.ReadBool();
            CourseClearFlag.Add(key, value);
        }

        //コース★獲得フラグ
        clearDataCount = data.ReadInt();
        for(int i=0; i<clearDataCount;i++){
            short key = data.ReadShort();
            bool value = data.ReadBool();
            CourseCompleteFlag.Add(key, value);
        }

        // コース別特別通知
        if(loadVersion >= 1030) {
            // Notice flags exist from version 1030, the demo list from 1180 and labyrinth data
            // from 1200; an older save leaves these empty or null.
            clearDataCount = data.ReadInt();
            for(int i=0; i<clearDataCount; i++) {
                short key = data.ReadShort();
                bool value = data.ReadBool();
                EventNoticeFlag.Add(key, value);
            }
        }

        // メガコレクション対応
        if (loadVersion >= 1180) {
            //デモ表示済み
            clearDataCount = data.ReadInt();
            for(int i=0; i<clearDataCount; i++) {
                short key = data.ReadShort();
                ShowDemoIDList.Add(key);
            }
        }

        // ラビリンス対応
        if (loadVersion >= 1200) {
            bool is_exist = data.ReadBool();
            if ( is_exist ) {
                LabyrinthData = new PlayerEventLabyrinthData();
                // The labyrinth reader gets loadVersion as its version, and that value decides
                // whether it reads its 1210 fields.
                LabyrinthData.DeserializeFromBinary( data, loadVersion );
            }
        }
    }

    public override string SerializeToJson()
    {
        return string.Empty;
    }

    public override void DeserializeFromJson(string a_jsonStr)
    {
        // A parse failure is caught and logged with Debug.Log rather than thrown.
        try
        {
            PlayerMapData tmpData = new PlayerMapData();

            MiniJSONSerializer serializer = new MiniJSONSerializer(Mapper);
            serializer.Populate(ref tmpData, a_jsonStr);

        }
        catch (Exception e)
        {
            // 読み込み失敗
            Debug.Log(e.ToString());
        }
    }

    //クローン作成
    public PlayerEventData Clone() {
        // MemberwiseClone is shallow, so the clone shares the dictionaries, the demo list and
        // LabyrinthData with this object, and changes to them show in both.
        return this.MemberwiseClone() as PlayerEventData;
    }
    
};
