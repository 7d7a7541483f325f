/*
 * Moves the changed soul trial HP entries as a list of SoulTrialHp beans, the short count first
 * and the beans after, with both methods keeping the same order.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Changed soul trial HP entries.
/// </summary>
public class ResUpdateSoulTrialHpMessage : Message {

    private List<SoulTrialHp> _soulTrialHp = new List<SoulTrialHp>();

    public ResUpdateSoulTrialHpMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteShort(stream, (short)_soulTrialHp.Count);
        for (int i = 0; i < _soulTrialHp.Count; i ++) {
            SerializeUtils.WriteBean(stream, _soulTrialHp[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        // A new list is built on each read, so entries from an earlier Deserialize never pile up.
        _soulTrialHp = new List<SoulTrialHp>();
        int _soulTrialHpLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _soulTrialHpLength; i ++) {
            _soulTrialHp.Add(SerializeUtils.ReadBean<SoulTrialHp>(stream));
        }
    }

    public List<SoulTrialHp> GetSoulTrialHp () {
        return this._soulTrialHp;
    }
    /// <summary>
    /// Keeps the caller's list, not a copy.
    /// </summary>
    public void SetSoulTrialHp (List<SoulTrialHp> soulTrialHp) {
        this._soulTrialHp = soulTrialHp;
    }

    public override int GetId () {
        return 963204;
    }
}
