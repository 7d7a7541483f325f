/*
 * Base for conversation steps; an action counts as finished whenever it is not playing, so a new
 * instance starts finished.
 */
using Newtonsoft.Json;

public abstract class ConversationAction
{
    public abstract void Play(bool isFastForward = false);

    [JsonIgnore]
    public bool IsFinished { get { return !_isPlaying; } }

    protected bool IsPlaying { get { return _isPlaying; } set { _isPlaying = value; } }

    public virtual void Stop()
    {
        IsPlaying = false;
    }

    bool _isPlaying;
}
