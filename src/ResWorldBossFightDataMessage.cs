/*
 * Moves the damage each character did in the last world boss fight as a short count followed by
 * one WorldBossFightData bean per character, read back into a new list in the written order.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// The damage each character did in the last world boss fight.
/// </summary>
public class ResWorldBossFightDataMessage : Message {

    private List<WorldBossFightData> _charactorDamages = new List<WorldBossFightData>();

    public ResWorldBossFightDataMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteShort(stream, (short)_charactorDamages.Count);
        for (int i = 0; i < _charactorDamages.Count; i ++) {
            SerializeUtils.WriteBean(stream, _charactorDamages[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        _charactorDamages = new List<WorldBossFightData>();
        // A count read as zero or less leaves the list empty.
        int _charactorDamagesLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _charactorDamagesLength; i ++) {
            _charactorDamages.Add(SerializeUtils.ReadBean<WorldBossFightData>(stream));
        }
    }

    public List<WorldBossFightData> GetCharactorDamages () {
        return this._charactorDamages;
    }
    /// <summary>
    /// Stores the caller's list as is, and a null list makes Serialize fail when it reads Count.
    /// </summary>
    public void SetCharactorDamages (List<WorldBossFightData> charactorDamages) {
        this._charactorDamages = charactorDamages;
    }

    public override int GetId () {
        return 965202;
    }
}
