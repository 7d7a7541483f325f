/*
 * Moves every unlimit fight as a list of UnlimitFightBaseInfo beans, prefixed by a short count.
 * Serialize and Deserialize share this layout, and the get and set methods hand the list reference
 * in and out without copying.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// All unlimit fights.
/// </summary>
public class ResUnlimitFightInfosMessage : Message {

    private List<UnlimitFightBaseInfo> _unlimitFightBaseInfos = new List<UnlimitFightBaseInfo>();

    public ResUnlimitFightInfosMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteShort(stream, (short)_unlimitFightBaseInfos.Count);
        for (int i = 0; i < _unlimitFightBaseInfos.Count; i ++) {
            SerializeUtils.WriteBean(stream, _unlimitFightBaseInfos[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        _unlimitFightBaseInfos = new List<UnlimitFightBaseInfo>();
        // The short count is widened to int; a count of 3, for example, makes the loop read
        // exactly three beans in the order they were written.
        int _unlimitFightBaseInfosLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _unlimitFightBaseInfosLength; i ++) {
            _unlimitFightBaseInfos.Add(SerializeUtils.ReadBean<UnlimitFightBaseInfo>(stream));
        }
    }

    public List<UnlimitFightBaseInfo> GetUnlimitFightBaseInfos () {
        return this._unlimitFightBaseInfos;
    }
    public void SetUnlimitFightBaseInfos (List<UnlimitFightBaseInfo> unlimitFightBaseInfos) {
        this._unlimitFightBaseInfos = unlimitFightBaseInfos;
    }

    public override int GetId () {
        return 967204;
    }
}
