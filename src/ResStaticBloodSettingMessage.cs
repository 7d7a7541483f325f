/*
 * Carries static blood settings: a level requirement, two lists of StaticBloodEnergy beans and an
 * int fight power ratio. Serialize writes the level, the total-star list, the full-stage list and
 * then the ratio, each list as a short count plus beans, and Deserialize reads them in the same
 * order. Both lists use the same bean type, so only their position in the stream tells them apart.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// The static blood settings: level needed, star energies and the fight power ratio.
/// </summary>
public class ResStaticBloodSettingMessage : Message {

    private int _needLevel;
    private List<StaticBloodEnergy> _totalStarEnergy = new List<StaticBloodEnergy>();
    private List<StaticBloodEnergy> _actorFullStageEnergy = new List<StaticBloodEnergy>();
    private int _fightPowerRatio;

    public ResStaticBloodSettingMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _needLevel);
        SerializeUtils.WriteShort(stream, (short)_totalStarEnergy.Count);
        for (int i = 0; i < _totalStarEnergy.Count; i ++) {
            SerializeUtils.WriteBean(stream, _totalStarEnergy[i]);
        }
        // Swapping the two list blocks here or in Deserialize would silently exchange their
        // contents, since the reader has no other way to tell them apart.
        SerializeUtils.WriteShort(stream, (short)_actorFullStageEnergy.Count);
        for (int i = 0; i < _actorFullStageEnergy.Count; i ++) {
            SerializeUtils.WriteBean(stream, _actorFullStageEnergy[i]);
        }
        SerializeUtils.WriteInt(stream, _fightPowerRatio);
    }

    public override void Deserialize(Stream stream) {
        _needLevel = SerializeUtils.ReadInt(stream);
        _totalStarEnergy = new List<StaticBloodEnergy>();
        int _totalStarEnergyLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _totalStarEnergyLength; i ++) {
            _totalStarEnergy.Add(SerializeUtils.ReadBean<StaticBloodEnergy>(stream));
        }
        // Each list is rebuilt on read. For three total-star entries and one full-stage entry, the
        // stream holds the level, 3, three beans, 1, one bean, then the ratio.
        _actorFullStageEnergy = new List<StaticBloodEnergy>();
        int _actorFullStageEnergyLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _actorFullStageEnergyLength; i ++) {
            _actorFullStageEnergy.Add(SerializeUtils.ReadBean<StaticBloodEnergy>(stream));
        }
        // Read last, after both lists are fully consumed.
        _fightPowerRatio = SerializeUtils.ReadInt(stream);
    }

    public int NeedLevel {
        get {
            return this._needLevel;
        }
        set {
            this._needLevel = value;
        }
    }

    public List<StaticBloodEnergy> GetTotalStarEnergy () {
        return this._totalStarEnergy;
    }
    public void SetTotalStarEnergy (List<StaticBloodEnergy> totalStarEnergy) {
        this._totalStarEnergy = totalStarEnergy;
    }

    public List<StaticBloodEnergy> GetActorFullStageEnergy () {
        return this._actorFullStageEnergy;
    }
    public void SetActorFullStageEnergy (List<StaticBloodEnergy> actorFullStageEnergy) {
        this._actorFullStageEnergy = actorFullStageEnergy;
    }

    public int FightPowerRatio {
        get {
            return this._fightPowerRatio;
        }
        set {
            this._fightPowerRatio = value;
        }
    }

    public override int GetId () {
        return 969203;
    }
}
