/*
 * Carries a short-counted list of PlayerSyncInfo beans; unlike most list messages here, it also
 * has a setter that swaps in a whole list.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// The other players shown in the main city (MainSceneMgr's list): each player with its characters. Id 917290.
/// </summary>
public class ResPlayerSyncMessage : Message
{
    private List<PlayerSyncInfo> _playerSyncInfo = new List<PlayerSyncInfo>();

    public ResPlayerSyncMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteShort(stream, (short)_playerSyncInfo.Count);
        for (int i = 0; i < _playerSyncInfo.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _playerSyncInfo[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _playerSyncInfo = new List<PlayerSyncInfo>();
        // The short is widened to int here; the value, and so the loop count, is the same as
        // reading into a short.
        int length = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < length; i++)
        {
            _playerSyncInfo.Add(SerializeUtils.ReadBean<PlayerSyncInfo>(stream));
        }
    }

    public List<PlayerSyncInfo> GetPlayerSyncInfo()
    {
        return _playerSyncInfo;
    }

    /// <summary>
    /// Stores the caller's list itself, so later changes the caller makes to it are seen by
    /// Serialize.
    /// </summary>
    public void SetPlayerSyncInfo(List<PlayerSyncInfo> playerSyncInfo)
    {
        _playerSyncInfo = playerSyncInfo;
    }

    public override int GetId()
    {
        return 917290;
    }
}
