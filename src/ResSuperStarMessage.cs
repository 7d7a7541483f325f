/*
 * Carries a list of PeerlessSuperStar beans and an int list named worship. Serialize writes the
 * bean list as a short count plus beans, then the int list the same way, and Deserialize reads
 * both in that order into fresh lists.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// The peerless super stars and the ones the player worshipped.
/// </summary>
public class ResSuperStarMessage : Message {

    private List<PeerlessSuperStar> _superStarList = new List<PeerlessSuperStar>();
    private List<int> _worship = new List<int>();

    public ResSuperStarMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteShort(stream, (short)_superStarList.Count);
        for (int i = 0; i < _superStarList.Count; i ++) {
            SerializeUtils.WriteBean(stream, _superStarList[i]);
        }
        // The worship list follows the super star list on the wire. With two stars and worship
        // [7], the stream holds 2, two beans, 1, 7.
        SerializeUtils.WriteShort(stream, (short)_worship.Count);
        for (int i = 0; i < _worship.Count; i ++) {
            SerializeUtils.WriteInt(stream, _worship[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        _superStarList = new List<PeerlessSuperStar>();
        int _superStarListLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _superStarListLength; i ++) {
            _superStarList.Add(SerializeUtils.ReadBean<PeerlessSuperStar>(stream));
        }
        _worship = new List<int>();
        int _worshipLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _worshipLength; i ++) {
            _worship.Add(SerializeUtils.ReadInt(stream));
        }
    }

    public List<PeerlessSuperStar> GetSuperStarList () {
        return this._superStarList;
    }
    public void SetSuperStarList (List<PeerlessSuperStar> superStarList) {
        this._superStarList = superStarList;
    }

    /// <summary>
    /// Returns the live list rather than a copy, so edits made through it change what the next
    /// Serialize writes.
    /// </summary>
    public List<int> GetWorship () {
        return this._worship;
    }
    public void SetWorship (List<int> worship) {
        this._worship = worship;
    }

    public override int GetId () {
        return 967201;
    }
}
