/*
 * Wraps one GangApplyerInfo bean as the whole body. Serialize writes it and Deserialize replaces
 * the field with the bean it reads.
 */
using System.IO;

/// <summary>
/// Pushes one new applicant to the gang. Id 909240.
/// </summary>
public class ResAddGangApplyMessage : Message
{
    private GangApplyerInfo _applyerInfo = new GangApplyerInfo();

    public ResAddGangApplyMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteBean(stream, _applyerInfo);
    }

    public override void Deserialize(Stream stream)
    {
        _applyerInfo = SerializeUtils.ReadBean<GangApplyerInfo>(stream);
    }

    public GangApplyerInfo ApplyerInfo
    {
        get { return _applyerInfo; }
        set { _applyerInfo = value; }
    }

    public override int GetId()
    {
        // The same constant for every instance, whatever ApplyerInfo holds.
        return 909240;
    }
}
