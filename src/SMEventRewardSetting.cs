/// <summary>
/// イベント報酬設定
/// </summary>


public class SMEventRewardSetting : SMMapPageSettingBase
{
    public int TotalNum;
    public int RewardID;
    public int IsGCItem = 0;

    public override void Serialize (JALTAROBinaryWriter a_writer)
    {
        // TotalNum is written first, then RewardID. Deserialize must read them in this same order.
        a_writer.WriteInt (TotalNum);
        a_writer.WriteInt (RewardID);
    }

    public override void Deserialize (JALTAROBinaryReader a_reader)
    {
        TotalNum = a_reader.ReadInt ();
        RewardID = a_reader.ReadInt ();
    }
}
