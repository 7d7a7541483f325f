/*
 * Gathers everything the login request sends: the chosen server, the platform account and channel
 * data, the login sign and its time, the client version, the reconnect message count and device
 * info. Serialize writes the values in a fixed order, and Deserialize reads them back in exactly
 * that order, so a field added or moved must change both methods together. Every string field
 * starts empty rather than null, so a message filled only partly still has a string for each slot.
 */
using System.IO;

/// <summary>
/// Login with the platform SDK's account; the reply is ResLoginResultMessage.
/// </summary>
public class ReqPlatFormLoginMessage : Message {
    private int _serverId; // Id of the chosen server
    private string _userId = string.Empty; // Platform user id (the account id on a rapid login)
    private string _channel = string.Empty; // Channel number
    private string _token = string.Empty; // Login sign from the login server
    private string _productCode = string.Empty; // Product code
    private int _gameVersion; // GameVersion of GlobalSetting 1
    private int _msgCount; // Messages received in game before a drop, -1 for a fresh login
    private string _channelLable = string.Empty; // Channel label
    private string _pf = string.Empty; // Platform user name
    private string _pfKey = string.Empty; // Platform key
    private string _payToken = string.Empty; // Platform custom parameters
    private long _time; // Time of the login sign
    /// <summary>
    /// When PhoneInfo is not set, it goes out as the empty string from its initializer.
    /// </summary>
    private string _phoneInfo = string.Empty; // Device info JSON, first login only

    public ReqPlatFormLoginMessage()
    {
    }

    /// <summary>
    /// This order is the wire layout: int server id, four strings, two ints, four strings, one
    /// long, then one string.
    /// </summary>
    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _serverId);
        SerializeUtils.WriteString(stream, _userId);
        SerializeUtils.WriteString(stream, _channel);
        SerializeUtils.WriteString(stream, _token);
        SerializeUtils.WriteString(stream, _productCode);
        SerializeUtils.WriteInt(stream, _gameVersion);
        // _gameVersion and _msgCount are plain ints, so the -1 marker needs no special encoding.
        SerializeUtils.WriteInt(stream, _msgCount);
        SerializeUtils.WriteString(stream, _channelLable);
        SerializeUtils.WriteString(stream, _pf);
        SerializeUtils.WriteString(stream, _pfKey);
        SerializeUtils.WriteString(stream, _payToken);
        // Time is the only long in the body, written after the four platform strings; it belongs
        // with Token, though the two sit far apart in the stream.
        SerializeUtils.WriteLong(stream, _time);
        SerializeUtils.WriteString(stream, _phoneInfo);
    }

    public override void Deserialize(Stream stream) {
        _serverId = SerializeUtils.ReadInt(stream);
        // Deserialize overwrites the empty defaults, so after a read each string is whatever the
        // stream held.
        _userId = SerializeUtils.ReadString(stream);
        _channel = SerializeUtils.ReadString(stream);
        _token = SerializeUtils.ReadString(stream);
        _productCode = SerializeUtils.ReadString(stream);
        _gameVersion = SerializeUtils.ReadInt(stream);
        _msgCount = SerializeUtils.ReadInt(stream);
        _channelLable = SerializeUtils.ReadString(stream);
        _pf = SerializeUtils.ReadString(stream);
        _pfKey = SerializeUtils.ReadString(stream);
        _payToken = SerializeUtils.ReadString(stream);
        _time = SerializeUtils.ReadLong(stream);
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
    public string UserId {
        get {
            return this._userId;
        }
        set {
            this._userId = value;
        }
    }
    public string Channel {
        get {
            return this._channel;
        }
        set {
            this._channel = value;
        }
    }
    public string Token {
        get {
            return this._token;
        }
        set {
            this._token = value;
        }
    }
    public string ProductCode {
        get {
            return this._productCode;
        }
        set {
            this._productCode = value;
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
    public string ChannelLable {
        get {
            return this._channelLable;
        }
        set {
            this._channelLable = value;
        }
    }
    public string Pf {
        get {
            return this._pf;
        }
        set {
            this._pf = value;
        }
    }
    public string PfKey {
        get {
            return this._pfKey;
        }
        set {
            this._pfKey = value;
        }
    }
    public string PayToken {
        get {
            return this._payToken;
        }
        set {
            this._payToken = value;
        }
    }
    public long Time {
        get {
            return this._time;
        }
        set {
            this._time = value;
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
        return 100202;
    }
}
