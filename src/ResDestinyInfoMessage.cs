/*
 * Sends a list of DestinyInfo beans followed by one int: a short count, each bean in order, then
 * the refresh time. Deserialize mirrors that order, so the refresh int is reached only after every
 * bean has been read.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The destiny list and the seconds until its next refresh. Id 906241.
/// </summary>
public class ResDestinyInfoMessage : Message
{
    private List<DestinyInfo> _infos = new List<DestinyInfo>();

    /// <summary>
    /// This is written after the list, so its position on the wire depends on how many beans come
    /// before it. With zero entries it follows the count directly.
    /// </summary>
    private int _nextRefreshTime;

    public ResDestinyInfoMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteShort(stream, (short)_infos.Count);
        for (int i = 0; i < _infos.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _infos[i]);
        }
        SerializeUtils.WriteInt(stream, _nextRefreshTime);
    }

    public override void Deserialize(Stream stream)
    {
        _infos = new List<DestinyInfo>();
        short infosCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < infosCount; i++)
        {
            _infos.Add(SerializeUtils.ReadBean<DestinyInfo>(stream));
        }
        _nextRefreshTime = SerializeUtils.ReadInt(stream);
    }

    public List<DestinyInfo> GetInfos()
    {
        return _infos;
    }

    public int NextRefreshTime
    {
        get { return _nextRefreshTime; }
        set { _nextRefreshTime = value; }
    }

    public override int GetId()
    {
        return 906241;
    }
}
