/// <summary>
/// Event map setting.
/// </summary>
public class SMEventSetting : SMMapPageSettingBase
{
    public int              EventID = 0;
    public Def.EVENT_TYPE   EventType = Def.EVENT_TYPE.STANDARD;
    public short            AdvButtonFlg = 0;

    public string           Title = string.Empty;              // イベント名
    public string           HudAtlasKey = string.Empty;        // HUD用アトラスのキー
    public string           MapAtlasKey = string.Empty;        // マップ用アトラスのキー
    public string           MapBackName = string.Empty;        // マップの背景
    public string           MapEventTitle = string.Empty;      // マップロゴ
    public string           MapEventBGM = string.Empty;        // イベントマップでのみ聴けるかもしれないBGM

    /// <summary>
    /// Deserialize overwrites EventID with the stored value.
    /// </summary>
    public SMEventSetting(int eventNo)
    {
        EventID = eventNo;
    }

    /// <summary>
    /// Write the specified a_writer.
    /// </summary>
    /// <param name="a_writer">JALTAROBinaryWriter.</param>
    public override void Serialize(JALTAROBinaryWriter a_writer)
    {
        // Fixed field order: two ints, then six strings, then AdvButtonFlg as a short. EventType
        // travels as its int value. Deserialize must mirror this exact sequence, and any new field
        // has to be added at the same position in both methods.
        a_writer.WriteInt(EventID);
        a_writer.WriteInt((int)EventType);
        a_writer.WriteUTF(Title, false);
        a_writer.WriteUTF(HudAtlasKey, false);
        a_writer.WriteUTF(MapAtlasKey, false);
        a_writer.WriteUTF(MapBackName, false);
        a_writer.WriteUTF(MapEventTitle, false);
        a_writer.WriteUTF(MapEventBGM, false);
        a_writer.WriteShort(AdvButtonFlg);
    }

    /// <summary>
    /// Read the specified a_reader.
    /// </summary>
    /// <param name="a_reader">JALTAROBinaryReader.</param>
    public override void Deserialize(JALTAROBinaryReader a_reader)
    {
        EventID = a_reader.ReadInt();
        // The stored int is cast back to EVENT_TYPE without a range check, so an unknown number
        // stays as an undefined enum value.
        EventType = (Def.EVENT_TYPE)a_reader.ReadInt();
        Title = a_reader.ReadUTF(false);
        HudAtlasKey = a_reader.ReadUTF(false);
        MapAtlasKey = a_reader.ReadUTF(false);
        MapBackName = a_reader.ReadUTF(false);
        MapEventTitle = a_reader.ReadUTF(false);
        MapEventBGM = a_reader.ReadUTF(false);
        // AdvButtonFlg is read last, matching its position at the end of Serialize.
        AdvButtonFlg = a_reader.ReadShort();
    }
}
