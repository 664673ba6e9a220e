/// <summary>
/// Extends the base stage record with an event ID and a course ID, both -1 until they are set or
/// loaded. EventStageNo splits the base StageNo into an area and an index with Def.SplitStageNo,
/// then passes CourseID, the area and the index to Def.GetStageNo. Equals requires a matching
/// Series, EventID, CourseID and StageNo, then equal WinCount and LoseCount. The binary form
/// appends the int event ID and the short course ID after the base fields, and the reader takes
/// them back in that order. Clone is shallow through MemberwiseClone.
/// </summary>
public class PlayerEventStageData : PlayerStageData, System.ICloneable {
    //			Operator

    public PlayerEventStageData() {
        EventID	= -1;
        CourseID	= -1;
    }

    object System.ICloneable.Clone() {
        return this.Clone();
    }
    

    //		public Param

    public int	EventID { get; set; }
    public short	CourseID { get; set; }

    public int	EventStageNo{
        get {
            int	tmpArea;
            int	tmpIndex;
            Def.SplitStageNo( StageNo, out tmpArea, out tmpIndex );
            return Def.GetStageNo( (int)CourseID, tmpArea, tmpIndex );
        }
    }


    //		public Method


    public override bool Equals( object obj ) {
        PlayerEventStageData	tmpData		= obj as PlayerEventStageData;
        if( tmpData == null ) {
            return	false;
        }

        if( tmpData.Series != this.Series ) {
            return	false;
        }
        if( tmpData.EventID != this.EventID ) {
            return	false;
        }
        if( tmpData.CourseID != this.CourseID ) {
            return	false;
        }
        if( tmpData.StageNo != this.StageNo ) {
            return	false;
        }
        if( tmpData.WinCount ==  this.WinCount && tmpData.LoseCount ==  this.LoseCount ) {
            return true;
        }
        return	false;
    }

    //クローン作成
    public PlayerEventStageData Clone() {
        return	this.MemberwiseClone() as PlayerEventStageData;
    }

    public override void SerializeToBinary(JALTAROBinaryWriter data) {
        base.SerializeToBinary( data );
        data.WriteInt( this.EventID );
        data.WriteShort( this.CourseID );
    }
    public override void DeserializeFromBinary(JALTAROBinaryReader data, int reqVersion) {
        base.DeserializeFromBinary( data, reqVersion );
        this.EventID		= data.ReadInt();
        this.CourseID		= data.ReadShort();
    }


    public override string SerializeToJson()
    {
        return string.Empty;
    }

    public override void DeserializeFromJson(string a_jsonStr)
    {
       
    }

};
