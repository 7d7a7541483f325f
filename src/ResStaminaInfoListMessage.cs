/*
 * Carries a list of StaminaInfo beans, encoded as a short count followed by each bean and read
 * back into a fresh list in the same order.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// The player's stamina entries.
/// </summary>
public class ResStaminaInfoListMessage : Message {

    private List<StaminaInfo> _staminaInfos = new List<StaminaInfo>();

    public ResStaminaInfoListMessage()
    {
    }

    public override void Serialize(Stream stream) {
        // The cast to short means the list must stay within short's range. If the list was set to
        // null, Serialize throws, since it reads Count first.
        SerializeUtils.WriteShort(stream, (short)_staminaInfos.Count);
        for (int i = 0; i < _staminaInfos.Count; i ++) {
            SerializeUtils.WriteBean(stream, _staminaInfos[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        _staminaInfos = new List<StaminaInfo>();
        int _staminaInfosLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _staminaInfosLength; i ++) {
            _staminaInfos.Add(SerializeUtils.ReadBean<StaminaInfo>(stream));
        }
    }

    public List<StaminaInfo> GetStaminaInfos () {
        return this._staminaInfos;
    }
    public void SetStaminaInfos (List<StaminaInfo> staminaInfos) {
        this._staminaInfos = staminaInfos;
    }

    public override int GetId () {
        return 971202;
    }
}
