/// <summary>
/// Finishes on its first Play and does nothing else; Voice is only stored.
/// </summary>
public class ConversationPlayVoice : ConversationAction
{
    public ConversationPlayVoice()
    {
    }

    public ConversationPlayVoice(string voice)
    {
        _voice = voice;
    }

    public string Voice
    {
        get
        {
            return _voice;
        }
        set
        {
            _voice = value;
        }
    }

    public override void Play(bool isFastForward)
    {
        IsPlaying = false;
    }

    string _voice;
}
