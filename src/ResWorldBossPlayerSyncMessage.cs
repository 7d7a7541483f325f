/*
 * Carries a list of PlayerSyncInfo beans over a stream: Serialize writes a short count and then
 * each bean, and Deserialize reads the count and that many beans, so both must keep the same
 * order.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// The players on the world boss map.
/// </summary>
public class ResWorldBossPlayerSyncMessage : Message {

    private List<PlayerSyncInfo> _playerSyncInfo = new List<PlayerSyncInfo>();

    public ResWorldBossPlayerSyncMessage()
    {
    }

    public override void Serialize(Stream stream) {
        // The count is cast to short, so the list must hold at most 32767 entries to be read back
        // as written.
        SerializeUtils.WriteShort(stream, (short)_playerSyncInfo.Count);
        for (int i = 0; i < _playerSyncInfo.Count; i ++) {
            SerializeUtils.WriteBean(stream, _playerSyncInfo[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        // A new list is made here, so a list taken earlier from GetPlayerSyncInfo keeps its old
        // contents.
        _playerSyncInfo = new List<PlayerSyncInfo>();
        int _playerSyncInfoLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _playerSyncInfoLength; i ++) {
            _playerSyncInfo.Add(SerializeUtils.ReadBean<PlayerSyncInfo>(stream));
        }
    }

    public List<PlayerSyncInfo> GetPlayerSyncInfo () {
        return this._playerSyncInfo;
    }
    public void SetPlayerSyncInfo (List<PlayerSyncInfo> playerSyncInfo) {
        this._playerSyncInfo = playerSyncInfo;
    }

    public override int GetId () {
        return 965205;
    }
}
