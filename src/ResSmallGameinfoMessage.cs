/*
 * Carries a list of RateScore beans as a short count followed by each bean. Deserialize reads them
 * back in the same order into a new list.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// The small game score rates.
/// </summary>
public class ResSmallGameinfoMessage : Message {

    private List<RateScore> _smallGameInfo = new List<RateScore>();

    public ResSmallGameinfoMessage()
    {
    }

    public override void Serialize(Stream stream) {
        // The count is cast to short, so the list must stay within 32767 entries to come back
        // whole.
        SerializeUtils.WriteShort(stream, (short)_smallGameInfo.Count);
        for (int i = 0; i < _smallGameInfo.Count; i ++) {
            SerializeUtils.WriteBean(stream, _smallGameInfo[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        _smallGameInfo = new List<RateScore>();
        int _smallGameInfoLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _smallGameInfoLength; i ++) {
            _smallGameInfo.Add(SerializeUtils.ReadBean<RateScore>(stream));
        }
    }

    public List<RateScore> GetSmallGameInfo () {
        return this._smallGameInfo;
    }
    /// <summary>
    /// Stores the given list without copying it; passing null would make the next Serialize throw
    /// on Count.
    /// </summary>
    public void SetSmallGameInfo (List<RateScore> smallGameInfo) {
        this._smallGameInfo = smallGameInfo;
    }

    public override int GetId () {
        return 972200;
    }
}
