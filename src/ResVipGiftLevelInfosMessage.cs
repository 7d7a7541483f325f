/*
 * Moves the vip levels whose gifts were taken as a short count followed by one plain int per
 * level, not beans, so each entry is read with ReadInt.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// The vip levels whose gifts were taken.
/// </summary>
public class ResVipGiftLevelInfosMessage : Message {

    private List<int> _vipGiftLevelInfos = new List<int>();

    public ResVipGiftLevelInfosMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteShort(stream, (short)_vipGiftLevelInfos.Count);
        for (int i = 0; i < _vipGiftLevelInfos.Count; i ++) {
            SerializeUtils.WriteInt(stream, _vipGiftLevelInfos[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        _vipGiftLevelInfos = new List<int>();
        // A count of 3 followed by the ints 1, 2 and 5, for example, gives the list [1, 2, 5] in
        // the order written, and duplicates are kept as they come.
        int _vipGiftLevelInfosLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _vipGiftLevelInfosLength; i ++) {
            _vipGiftLevelInfos.Add(SerializeUtils.ReadInt(stream));
        }
    }

    public List<int> GetVipGiftLevelInfos () {
        return this._vipGiftLevelInfos;
    }
    public void SetVipGiftLevelInfos (List<int> vipGiftLevelInfos) {
        this._vipGiftLevelInfos = vipGiftLevelInfos;
    }

    public override int GetId () {
        return 970200;
    }
}
