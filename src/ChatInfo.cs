/// <summary>
/// ChatMsg holds one chat message's type, text, content type and speaker, along with optional
/// sender head info, a player link string and a voice clip URL and length, all read through getters
/// only. ResetMsg overwrites every field, so an instance can be reused instead of building a new
/// one. ChatHeadInfo records the character id, stage and growth shown for a sender, plus the sender
/// and receiver player ids.
/// </summary>
public class ChatMsg
{
    private ChatMsgType _msgType;
    private ChatContentType _contentType;
    private SpeakerType _speakerType;
    private string _content;
    private string _voiceUrl;
    private int _voiceSecond;
    private ChatHeadInfo _charInfo;
    private string _playerLink;

    /// <summary>
    /// Omitted optional arguments give an empty link and voice URL, a zero voice length and no head
    /// info.
    /// </summary>
    public ChatMsg(ChatMsgType msgType, string content, ChatContentType contentType, SpeakerType speakerType, ChatHeadInfo charInfo = null, string playerLink = "", string voiceUrl = "", int voiceSecond = 0)
    {
        _msgType = msgType;
        _contentType = contentType;
        _content = content;
        _voiceUrl = voiceUrl;
        _voiceSecond = voiceSecond;
        _speakerType = speakerType;
        _charInfo = charInfo;
        _playerLink = playerLink;
    }

    /// <summary>
    /// Applies the same defaults as the constructor, so any argument left out clears the value from
    /// the previous use.
    /// </summary>
    public void ResetMsg(ChatMsgType msgType, string content, ChatContentType contentType, SpeakerType speakerType, ChatHeadInfo charInfo = null, string playerLink = "", string voiceUrl = "", int voiceSecond = 0)
    {
        _msgType = msgType;
        _content = content;
        _contentType = contentType;
        _voiceUrl = voiceUrl;
        _voiceSecond = voiceSecond;
        _speakerType = speakerType;
        _charInfo = charInfo;
        _playerLink = playerLink;
    }

    public ChatMsgType MsgType
    {
        get { return _msgType; }
    }

    public string Content
    {
        get { return _content; }
    }

    public ChatContentType ContentType
    {
        get { return _contentType; }
    }


    public string VoiceUrl
    {
        get { return _voiceUrl; }
    }

    public int VoiceSecond
    {
        get { return _voiceSecond; }
    }

    public SpeakerType SpeakerType
    {
        get { return _speakerType; }
    }

    public ChatHeadInfo CharInfo
    {
        get { return _charInfo; }
    }

    public string PlayerLink
    {
        get { return _playerLink; }
    }
}

public class ChatHeadInfo
{
    private long _fromPlayerId;
    private long _toPlayerId;
    private int _charId;
    private int _stage;
    private int _growth;
    public ChatHeadInfo(int charId, int stage, int growth, long fromPlayerId, long toPlayerId)
    {
        Init(charId, stage, growth, fromPlayerId, toPlayerId);
    }

    /// <summary>
    /// Without a receiver, the receiver id is 0.
    /// </summary>
    public ChatHeadInfo(int charId, int stage, int growth, long fromPlayerId)
    {
        Init(charId, stage, growth, fromPlayerId, 0);
    }

    private void Init(int charId, int stage, int growth, long fromPlayerId, long toPlayerId)
    {
        _charId = charId;
        _stage = stage;
        _growth = growth;
        _fromPlayerId = fromPlayerId;
        _toPlayerId = toPlayerId;
    }

    public int CharId
    {
        get { return _charId; }
    }

    public int Stage
    {
        get { return _stage; }
    }

    public int Growth
    {
        get { return _growth; }
    }

    public long FromPlayerId
    {
        get { return _fromPlayerId; }
    }

    public long ToPlayerId
    {
        get { return _toPlayerId; }
    }
}
