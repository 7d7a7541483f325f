using System.IO;

/// <summary>
/// Account login to the game server; the reply is ResLoginResultMessage.
/// </summary>
public class ReqLoginMessage : Message {
    private int _serverId; // Id of the chosen server in the server list
    private string _name = string.Empty; // Account name
    private string _password = string.Empty; // Password, empty for a guest
    private int _gameVersion; // GameVersion of GlobalSetting 1, so the server can refuse an old client
    private int _msgCount; // Messages received in game before a drop, -1 for a fresh login
    private string _phoneInfo = string.Empty; // Device info JSON, sent only the first time this account logs in here

    public ReqLoginMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _serverId);
        SerializeUtils.WriteString(stream, _name);
        SerializeUtils.WriteString(stream, _password);
        SerializeUtils.WriteInt(stream, _gameVersion);
        SerializeUtils.WriteInt(stream, _msgCount);
        SerializeUtils.WriteString(stream, _phoneInfo);
    }

    public override void Deserialize(Stream stream) {
        _serverId = SerializeUtils.ReadInt(stream);
        _name = SerializeUtils.ReadString(stream);
        _password = SerializeUtils.ReadString(stream);
        _gameVersion = SerializeUtils.ReadInt(stream);
        _msgCount = SerializeUtils.ReadInt(stream);
        _phoneInfo = SerializeUtils.ReadString(stream);
    }

    public int ServerId {
        get {
            return this._serverId;
        }
        set {
            this._serverId = value;
        }
    }
    public string Name {
        get {
            return this._name;
        }
        set {
            this._name = value;
        }
    }
    public string Password {
        get {
            return this._password;
        }
        set {
            this._password = value;
        }
    }
    public int GameVersion {
        get {
            return this._gameVersion;
        }
        set {
            this._gameVersion = value;
        }
    }
    public int MsgCount {
        get {
            return this._msgCount;
        }
        set {
            this._msgCount = value;
        }
    }
    public string PhoneInfo {
        get {
            return this._phoneInfo;
        }
        set {
            this._phoneInfo = value;
        }
    }

    public override int GetId () {
        return 100201;
    }
}
