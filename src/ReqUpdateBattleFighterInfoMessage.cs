/*
 * Sends two counted int lists in turn, character ids and then soul resonance ids, each as a short
 * count followed by its items. Deserialize reads them in the same order into new lists. For
 * example, characters [1, 2] and resonances [7] go out as 2, 1, 2, 1, 7.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Changes the characters and soul resonances the player enters in the guild battle; answered by ResUpdateBattleFighterInfoMessage.
/// </summary>
public class ReqUpdateBattleFighterInfoMessage : Message {

    /// <summary>
    /// Both lists start empty, so an unset list still writes a count of 0.
    /// </summary>
    private List<int> _characterIds = new List<int>();
    private List<int> _soulResonanceIds = new List<int>();

    public ReqUpdateBattleFighterInfoMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteShort(stream, (short)_characterIds.Count);
        for (int i = 0; i < _characterIds.Count; i ++) {
            SerializeUtils.WriteInt(stream, _characterIds[i]);
        }
        // The second count follows the last character int directly, so the character list must be
        // written in full first.
        SerializeUtils.WriteShort(stream, (short)_soulResonanceIds.Count);
        for (int i = 0; i < _soulResonanceIds.Count; i ++) {
            SerializeUtils.WriteInt(stream, _soulResonanceIds[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        // Rebuilt rather than cleared, so lists handed to the setters stay untouched.
        _characterIds = new List<int>();
        int _characterIdsLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _characterIdsLength; i ++) {
            _characterIds.Add(SerializeUtils.ReadInt(stream));
        }
        _soulResonanceIds = new List<int>();
        // A count of 0 reads nothing and leaves this list empty.
        int _soulResonanceIdsLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _soulResonanceIdsLength; i ++) {
            _soulResonanceIds.Add(SerializeUtils.ReadInt(stream));
        }
    }

    public List<int> GetCharacterIds () {
        return this._characterIds;
    }
    public void SetCharacterIds (List<int> characterIds) {
        this._characterIds = characterIds;
    }

    public List<int> GetSoulResonanceIds () {
        return this._soulResonanceIds;
    }
    /// <summary>
    /// Stores the reference as given; null makes Serialize throw on Count.
    /// </summary>
    public void SetSoulResonanceIds (List<int> soulResonanceIds) {
        this._soulResonanceIds = soulResonanceIds;
    }

    public override int GetId () {
        return 966102;
    }
}
