/*
 * Writes the chosen skill ids as a short count and then one int each, and Deserialize rebuilds a
 * new list from the same layout. For example, ids [11, 12] go out as 2, 11, 12.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// The soul resonance skills the player selects; answered by ResSoulResonanceSelectMessage.
/// </summary>
public class ReqSoulResonanceSelectMessage : Message {

    private List<int> _selectSkillIds = new List<int>();

    public ReqSoulResonanceSelectMessage()
    {
    }

    public override void Serialize(Stream stream) {
        // The count fits in a short, so up to 32767 ids can be stated.
        SerializeUtils.WriteShort(stream, (short)_selectSkillIds.Count);
        for (int i = 0; i < _selectSkillIds.Count; i ++) {
            SerializeUtils.WriteInt(stream, _selectSkillIds[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        // Replaced rather than cleared, so a list handed in by the setter stays untouched.
        _selectSkillIds = new List<int>();
        int _selectSkillIdsLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _selectSkillIdsLength; i ++) {
            _selectSkillIds.Add(SerializeUtils.ReadInt(stream));
        }
    }

    public List<int> GetSelectSkillIds () {
        return this._selectSkillIds;
    }
    /// <summary>
    /// Keeps the caller's list, not a copy; null makes Serialize throw.
    /// </summary>
    public void SetSelectSkillIds (List<int> selectSkillIds) {
        this._selectSkillIds = selectSkillIds;
    }

    public override int GetId () {
        return 962102;
    }
}
