/*
 * Carries an announcement id and a list of strings, sent as the int id, a short count, then one
 * string per parameter. Deserialize reads them back in the same order into a new list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A system announcement: its config id and the parameters of its text. Id 918240.
/// </summary>
public class ResAnnouncementIMMessage : Message
{
    private int _announcementId;

    private List<string> _parameters = new List<string>();

    public ResAnnouncementIMMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _announcementId);
        // The parameter count is narrowed to short. For two parameters the body is the int id, the
        // short 2, then two strings, in list order.
        SerializeUtils.WriteShort(stream, (short)_parameters.Count);
        for (int i = 0; i < _parameters.Count; i++)
        {
            SerializeUtils.WriteString(stream, _parameters[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _announcementId = SerializeUtils.ReadInt(stream);
        _parameters = new List<string>();
        // A zero or negative count gives an empty parameter list.
        short parametersCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < parametersCount; i++)
        {
            _parameters.Add(SerializeUtils.ReadString(stream));
        }
    }

    public int AnnouncementId
    {
        get { return _announcementId; }
        set { _announcementId = value; }
    }

    /// <summary>
    /// Returns the live list, so parameters added through it are written by Serialize.
    /// </summary>
    public List<string> GetParameters()
    {
        return _parameters;
    }

    public override int GetId()
    {
        return 918240;
    }
}
