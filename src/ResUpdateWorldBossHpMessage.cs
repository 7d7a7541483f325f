/*
 * Moves the changed HP of the characters fighting the world boss as a short count followed by that
 * many beans, reusing the SoulTrialHp bean.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Changed HP of the characters fighting the world boss.
/// </summary>
public class ResUpdateWorldBossHpMessage : Message {

    private List<SoulTrialHp> _hpList = new List<SoulTrialHp>();

    public ResUpdateWorldBossHpMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteShort(stream, (short)_hpList.Count);
        for (int i = 0; i < _hpList.Count; i ++) {
            SerializeUtils.WriteBean(stream, _hpList[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        _hpList = new List<SoulTrialHp>();
        // A count of 2, for example, reads two SoulTrialHp beans and stops, and that ends the
        // message.
        int _hpListLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _hpListLength; i ++) {
            _hpList.Add(SerializeUtils.ReadBean<SoulTrialHp>(stream));
        }
    }

    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public List<SoulTrialHp> GetHpList () {
        return this._hpList;
    }
    public void SetHpList (List<SoulTrialHp> hpList) {
        this._hpList = hpList;
    }

    public override int GetId () {
        return 965200;
    }
}
