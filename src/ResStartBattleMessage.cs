/*
 * Carries three ints in fixed order: result, battle key and factor. Serialize and Deserialize walk
 * the same sequence, so adding a field means changing both at the same position.
 */
using System.IO;

/// <summary>
/// Reply to a battle start; Result 0 is success, Factor the enemy enhance factor in ten-thousandths.
/// </summary>
public class ResStartBattleMessage : Message {

    private int _result;
    private int _battleKey;
    /// <summary>
    /// Held in ten-thousandths as the summary states, so a value of 12000 stands for 1.2 times; the
    /// code here only stores and transfers it.
    /// </summary>
    private int _factor;

    public ResStartBattleMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteInt(stream, _battleKey);
        SerializeUtils.WriteInt(stream, _factor);
    }

    public override void Deserialize(Stream stream) {
        _result = SerializeUtils.ReadInt(stream);
        _battleKey = SerializeUtils.ReadInt(stream);
        _factor = SerializeUtils.ReadInt(stream);
    }

    public int Result {
        get {
            return this._result;
        }
        set {
            this._result = value;
        }
    }

    public int BattleKey {
        get {
            return this._battleKey;
        }
        set {
            this._battleKey = value;
        }
    }

    public int Factor {
        get {
            return this._factor;
        }
        set {
            this._factor = value;
        }
    }

    public override int GetId () {
        return 971201;
    }
}
