/// <summary>
/// Chapter setting for events that adds no fields, so serialization and deserialization only run
/// the base class steps.
/// </summary>
public class SMEventChapterSetting : SMChapterSetting {
    public SMEventChapterSetting () {
    }

    public override void Serialize (JALTAROBinaryWriter a_writer)
    {
        base.Serialize (a_writer);
    }

    public override void Deserialize (JALTAROBinaryReader a_reader)
    {
        base.Deserialize (a_reader);
    }
}
