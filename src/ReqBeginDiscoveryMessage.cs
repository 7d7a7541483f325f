/*
 * Sends a discovery id followed by the chosen character ids, written as a short count and one int
 * each. Deserialize reads the same layout into a new list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Starts a discovery with the chosen characters; answered by ResBeginDiscoveryMessage. Id 907140.
/// </summary>
public class ReqBeginDiscoveryMessage : Message
{
    private int _discoveryId;

    private List<int> _roles = new List<int>();

    public ReqBeginDiscoveryMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _discoveryId);
        SerializeUtils.WriteShort(stream, (short)_roles.Count);
        for (int i = 0; i < _roles.Count; i++)
        {
            SerializeUtils.WriteInt(stream, _roles[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _discoveryId = SerializeUtils.ReadInt(stream);
        _roles = new List<int>();
        // The count is read as a short and the loop runs that many times, so zero roles leave the
        // list empty.
        short rolesCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < rolesCount; i++)
        {
            _roles.Add(SerializeUtils.ReadInt(stream));
        }
    }

    public int DiscoveryId
    {
        get { return _discoveryId; }
        set { _discoveryId = value; }
    }

    /// <summary>
    /// Stores the list by reference without copying. If it is never set, the empty default list is
    /// sent as a zero count.
    /// </summary>
    public void SetRoles(List<int> roles)
    {
        _roles = roles;
    }

    public override int GetId()
    {
        return 907140;
    }
}
