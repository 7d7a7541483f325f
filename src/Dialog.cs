/// <summary>
/// Conversation step that shows one line. The first Play marks it playing and has
/// ConversationManager.Instance show the text, portrait and name for Side, where 0 is left and any
/// other value shows the right side. Later plays without fast-forward do nothing. A fast-forward
/// while the text is still typing completes it, and a fast-forward after typing ends finishes the
/// action, so the conversation moves on.
/// </summary>
public class Dialog : ConversationAction
{
    public Dialog()
    {
    }

    public Dialog(int characterId, int nameId, int textId, int side)
    {
        _characterId = characterId;
        _nameId = nameId;
        _textId = textId;
        _side = side;
    }

    public int CharacterId
    {
        get
        {
            return _characterId;
        }
        set
        {
            _characterId = value;
        }
    }

    public int NameId
    {
        get
        {
            return _nameId;
        }
        set
        {
            _nameId = value;
        }
    }

    public int TextId
    {
        get
        {
            return _textId;
        }
        set
        {
            _textId = value;
        }
    }

    public int Side
    {
        get
        {
            return _side;
        }
        set
        {
            _side = value;
        }
    }

    public override void Play(bool isFastForward)
    {
        ConversationManager conMgr = ConversationManager.Instance;
        if (!IsPlaying)
        {
            IsPlaying = true;
            conMgr.SetDialog((ConversationManager.DialogSide)_side, _characterId, _textId, _nameId);
        }
        else if (isFastForward)
        {
            if (!conMgr.IsDialogTyping())
            {
                IsPlaying = false;
            }
            else
            {
                conMgr.FastForwardDialog();
            }
        }
    }

    int _characterId;
    int _nameId;
    int _textId;
    int _side;
}
