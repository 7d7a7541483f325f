/// <summary>
/// Plays its voice from the conversation's voice playlist and finishes on its first Play.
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
        Singleton<LevelBackgroundMusic>.Instance.PlayVoice(_voice);
        IsPlaying = false;
    }

    string _voice;
}
