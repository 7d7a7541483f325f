/*
 * Carries a list of SoulTrialHp beans, one per character, encoded as a short count followed by
 * each bean in list order.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// The HP the characters kept in the soul trial.
/// </summary>
public class ResSoulTrialHpMessage : Message {

    private List<SoulTrialHp> _soulTrialHp = new List<SoulTrialHp>();

    public ResSoulTrialHpMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteShort(stream, (short)_soulTrialHp.Count);
        for (int i = 0; i < _soulTrialHp.Count; i ++) {
            SerializeUtils.WriteBean(stream, _soulTrialHp[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        // Deserialize builds a fresh list and reads exactly the count it finds, so a count of zero
        // or below leaves the list empty. When written, the list must hold no more entries than
        // short's range allows.
        _soulTrialHp = new List<SoulTrialHp>();
        int _soulTrialHpLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _soulTrialHpLength; i ++) {
            _soulTrialHp.Add(SerializeUtils.ReadBean<SoulTrialHp>(stream));
        }
    }

    public List<SoulTrialHp> GetSoulTrialHp () {
        return this._soulTrialHp;
    }
    public void SetSoulTrialHp (List<SoulTrialHp> soulTrialHp) {
        this._soulTrialHp = soulTrialHp;
    }

    public override int GetId () {
        return 963200;
    }
}
