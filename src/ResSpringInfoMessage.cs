/*
 * Carries an int bath count and a list of SpringCombination beans. The count comes first, then the
 * list as a short length followed by each bean. Deserialize must read in that same order, as
 * nothing on the wire marks where one field ends.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// The hot spring bath count and the lucky combinations.
/// </summary>
public class ResSpringInfoMessage : Message {

    private int _springTimes;
    private List<SpringCombination> _springCombinations = new List<SpringCombination>();

    public ResSpringInfoMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _springTimes);
        SerializeUtils.WriteShort(stream, (short)_springCombinations.Count);
        for (int i = 0; i < _springCombinations.Count; i ++) {
            SerializeUtils.WriteBean(stream, _springCombinations[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        _springTimes = SerializeUtils.ReadInt(stream);
        // The list is rebuilt on every read, and a zero count leaves it empty. The getter returns
        // this live list, so a list taken before a later Deserialize is no longer the one the
        // message holds.
        _springCombinations = new List<SpringCombination>();
        int _springCombinationsLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _springCombinationsLength; i ++) {
            _springCombinations.Add(SerializeUtils.ReadBean<SpringCombination>(stream));
        }
    }

    public int SpringTimes {
        get {
            return this._springTimes;
        }
        set {
            this._springTimes = value;
        }
    }

    public List<SpringCombination> GetSpringCombinations () {
        return this._springCombinations;
    }
    public void SetSpringCombinations (List<SpringCombination> springCombinations) {
        this._springCombinations = springCombinations;
    }

    public override int GetId () {
        return 972202;
    }
}
