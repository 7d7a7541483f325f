using System.IO;

/// <summary>
/// Reply to ReqLoginMessage and ReqPlatFormLoginMessage.
/// </summary>
public class ResLoginResultMessage : Message {
    private int _isSuccess; // 0 success, else the LoginResult minus 2 (1 server not open, 2 bad account or password, ...)
    private int _havePlayer; // 1 when the account has a player
    private int _type; // 1 for a rapid login that keeps the game state
    private long _accountId; // Account id on the server
    private string _accountName = string.Empty; // Account name on the server
    private long _createTime; // Creation time of the player, 0 for a new one
    private string _gangLeaderAccountName = string.Empty; // Account name of the player's gang leader

    public ResLoginResultMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _isSuccess);
        SerializeUtils.WriteInt(stream, _havePlayer);
        SerializeUtils.WriteInt(stream, _type);
        SerializeUtils.WriteLong(stream, _accountId);
        SerializeUtils.WriteString(stream, _accountName);
        SerializeUtils.WriteLong(stream, _createTime);
        SerializeUtils.WriteString(stream, _gangLeaderAccountName);
    }

    public override void Deserialize(Stream stream) {
        _isSuccess = SerializeUtils.ReadInt(stream);
        _havePlayer = SerializeUtils.ReadInt(stream);
        _type = SerializeUtils.ReadInt(stream);
        _accountId = SerializeUtils.ReadLong(stream);
        _accountName = SerializeUtils.ReadString(stream);
        _createTime = SerializeUtils.ReadLong(stream);
        _gangLeaderAccountName = SerializeUtils.ReadString(stream);
    }

    public int IsSuccess {
        get {
            return this._isSuccess;
        }
        set {
            this._isSuccess = value;
        }
    }
    public int HavePlayer {
        get {
            return this._havePlayer;
        }
        set {
            this._havePlayer = value;
        }
    }
    public int Type {
        get {
            return this._type;
        }
        set {
            this._type = value;
        }
    }
    public long AccountId {
        get {
            return this._accountId;
        }
        set {
            this._accountId = value;
        }
    }
    public string AccountName {
        get {
            return this._accountName;
        }
        set {
            this._accountName = value;
        }
    }
    public long CreateTime {
        get {
            return this._createTime;
        }
        set {
            this._createTime = value;
        }
    }
    public string GangLeaderAccountName {
        get {
            return this._gangLeaderAccountName;
        }
        set {
            this._gangLeaderAccountName = value;
        }
    }

    public override int GetId () {
        return 100101;
    }
}
