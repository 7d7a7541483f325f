/*
 * Carries a list of PlayerSyncInfo beans, encoded as a short count followed by each bean in order
 * and read back into a fresh list.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// The players in the guild home.
/// </summary>
public class ResSyncGangPlayerMessage : Message {

    private List<PlayerSyncInfo> _playerSyncInfos = new List<PlayerSyncInfo>();

    public ResSyncGangPlayerMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteShort(stream, (short)_playerSyncInfos.Count);
        for (int i = 0; i < _playerSyncInfos.Count; i ++) {
            SerializeUtils.WriteBean(stream, _playerSyncInfos[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        _playerSyncInfos = new List<PlayerSyncInfo>();
        int _playerSyncInfosLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _playerSyncInfosLength; i ++) {
            _playerSyncInfos.Add(SerializeUtils.ReadBean<PlayerSyncInfo>(stream));
        }
    }

    /// <summary>
    /// Returns the live list rather than a copy. SetPlayerSyncInfos stores the given reference as
    /// is, and a null set there makes Serialize throw when it reads Count.
    /// </summary>
    public List<PlayerSyncInfo> GetPlayerSyncInfos () {
        return this._playerSyncInfos;
    }
    public void SetPlayerSyncInfos (List<PlayerSyncInfo> playerSyncInfos) {
        this._playerSyncInfos = playerSyncInfos;
    }

    public override int GetId () {
        return 966201;
    }
}
