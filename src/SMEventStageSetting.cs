/// <summary>
/// Event stage setting with no fields of its own; serialization passes straight through to
/// SMMapStageSetting.
/// </summary>
public class SMEventStageSetting : SMMapStageSetting
{
    public SMEventStageSetting()
    {
    }

    public override void Serialize(JALTAROBinaryWriter a_writer)
    {
        base.Serialize(a_writer);
    }

    public override void Deserialize(JALTAROBinaryReader a_reader)
    {
        base.Deserialize(a_reader);
    }
}
