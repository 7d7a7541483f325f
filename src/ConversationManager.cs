/*
 * Drives conversations on a dialog panel. StartConversation loads a conversation config by id,
 * opens the panel and pauses actors. A timer registered in Awake then plays it on every tick,
 * while clicks play it with fast-forward. When the conversation finishes or is stopped, actors
 * resume, the panel closes and the finish event fires. Dialog actions call back into SetDialog,
 * IsDialogTyping and FastForwardDialog to show text on the shared typewriter and one of the two
 * portraits.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class ConversationManager : SceneSingleton<ConversationManager>
{
    public enum DialogSide
    {
        left,
        right,
        Count,
    }

    public Typewriter playerWriter;
    public PortraitController playerPortrait;
    public PortraitController enemyPortrait;
    public UISprite imgPlayerNameBg;
    public UISprite imgEnemyNameBg;

    private OpenClosePanel _openClosePanel;
    private Typewriter _typeWriter;
    private Conversation _curConversation;
    private TimerEvent _tickTimer;
    private bool _isRunning;
    private bool _isInitialized = false;

    public event Callback<int> OnConversationStartEvent;
    public event Callback<int> OnConversationFinishedEvent;

    protected override void Awake()
    {
        base.Awake();

        _openClosePanel = GetComponent<OpenClosePanel>();
        // With any binding missing, Awake returns before creating the tick timer, so
        // _isInitialized stays false and StartConversation always returns false.
        if (_openClosePanel == null || imgPlayerNameBg == null || playerWriter == null || imgEnemyNameBg == null || playerPortrait == null || enemyPortrait == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Conversation widget not bind properly.");
            }
            return;
        }

        // The returned handle is kept so OnDestroy can cancel this timer.
        _tickTimer = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 0.1f, TimeType.Unscaled);
        _isInitialized = true;
    }

    protected override void OnDestroy()
    {
        TimerEventMgr timerMgr = Singleton<TimerEventMgr>.Instance;
        if ((timerMgr != null) && (_tickTimer != null))
        {
            timerMgr.Cancel(_tickTimer);
            _tickTimer = null;
        }

        base.OnDestroy();
    }

    /// <summary>
    /// Each timer tick advances the current conversation without fast-forward; this is what moves
    /// on to the next action after one finishes.
    /// </summary>
    private void Tick()
    {
        if (!IsRunning)
        {
            return;
        }
        Play();
    }

    /// <summary>
    /// A click plays the current action with fast-forward, which a Dialog uses to finish typing or
    /// to end itself.
    /// </summary>
    public void OnClick()
    {
        if (!IsRunning)
        {
            return;
        }
        Play(true);
    }

    /// <summary>
    /// Returns true only when the panel is initialized, can open, and a config exists for id. A
    /// running conversation is stopped first, which fires its finish event and clears
    /// _curConversation before the new one is assigned.
    /// </summary>
    public bool StartConversation(int id)
    {
        if (!_isInitialized)
        {
            return false;
        }
        if (!_openClosePanel.IsValidToOpen)
        {
			if (Global.DEBUG)
			{
				Debug.LogWarning(string.Format("Conversation panel is invalid!"));
			}
            return false;
        }

        Conversation conversation = Singleton<ConfigManager>.Instance.Conversation.GetConfigById(id);
        if (conversation == null)
        {
            return false;
        }
        if (_curConversation != null)
        {
			if (Global.DEBUG)
			{
				Debug.LogWarning(string.Format("Conversation {0} canceled, play new conversation {1}.", _curConversation.Id, id));
			}
            Stop(_curConversation.Id);
        }
        // _curConversation must be set before IsRunning turns true, because the setter reads its
        // Id and calls its Start.
        _curConversation = conversation;
        ResetDialog();
        IsRunning = true;
        // The first Play runs right away, so the first action shows without waiting for a tick; if
        // that already finishes the whole conversation, IsRunning drops back to false at once.
        Play();
        return true;
    }

    private void Play(bool isFastForward = false)
    {
        _curConversation.Play(isFastForward);
        IsRunning = !_curConversation.IsFinished;
    }

    /// <summary>
    /// Stops the current conversation's active action and runs the finish side effects of
    /// IsRunning; does nothing when no conversation is running.
    /// </summary>
    public void Stop(int id)
    {
        if (!IsRunning)
        {
            return;
        }
        _curConversation.Stop();
        IsRunning = false;
    }

    /// <summary>
    /// The setter acts only on an actual change, so the start and finish side effects each happen
    /// once per conversation. The false branch also clears _curConversation, which lets
    /// StartConversation tell whether one is active.
    /// </summary>
    private bool IsRunning
    {
        get
        {
            return _isRunning;
        }
        set
        {
            if (_isRunning == value)
            {
                return;
            }
            _isRunning = value;
            if (_isRunning)
            {
                Singleton<LevelBackgroundMusic>.Instance.ChangeVoicePlaylist(_curConversation.Id);
                Singleton<LevelManager>.Instance.ActorPause(true, false);
                _openClosePanel.Open();
                _curConversation.Start();
				if (Global.LOG)
				{
					Debug.LogFormat("Conversation {0} start!", _curConversation.Id);
				}
                if (OnConversationStartEvent != null)
                {
                    OnConversationStartEvent(_curConversation.Id);
                }
            }
            else
            {
                Singleton<LevelManager>.Instance.ActorPause(false, false);
                _openClosePanel.Close(false);
				if (Global.LOG)
				{
					Debug.Log(string.Format("Conversation {0} finished!", _curConversation.Id));
				}
                if (OnConversationFinishedEvent != null)
                {
                    OnConversationFinishedEvent(_curConversation.Id);
                }
                _curConversation = null;
            }
        }
    }

    /// <summary>
    /// Hides both portraits and name backgrounds and clears the text, so nothing from the previous
    /// conversation shows before the first dialog.
    /// </summary>
    private void ResetDialog()
    {
        playerPortrait.gameObject.SetActive(false);
        enemyPortrait.gameObject.SetActive(false);
        imgEnemyNameBg.gameObject.SetActive(false);
        imgPlayerNameBg.gameObject.SetActive(false);
        playerWriter.Text = string.Empty;
    }

    /// <summary>
    /// side picks which portrait and name background are shown, while the typewriter is shared.
    /// Example: right, or any value other than left, shows enemyPortrait and imgEnemyNameBg and
    /// hides the player ones; left does the opposite.
    /// </summary>
    public void SetDialog(DialogSide side, int characterId, int textId, int nameId)
    {
        string text = LanUtil.GetLanStr(textId);

        PortraitController playerCtrlr = enemyPortrait;
        PortraitController enemyCtrlr = playerPortrait;
        UISprite playerBgSpt = imgEnemyNameBg;
        UISprite enemyBgSpt = imgPlayerNameBg;
        _typeWriter = playerWriter;

        if (side == DialogSide.left)
        {
            playerCtrlr = playerPortrait;
            enemyCtrlr = enemyPortrait;
            playerBgSpt = imgPlayerNameBg;
            enemyBgSpt = imgEnemyNameBg;
        }

        _typeWriter.Text = text;

        // Only the shown portrait receives the character and name ids.
        playerCtrlr.SetPortrait(PortraitController.ResourceConfigType.CharacterResourceConfig, ResourceConfig.ResourceType.None, characterId, 0, nameId);
        playerCtrlr.gameObject.SetActive(true);
        enemyCtrlr.gameObject.SetActive(false);
        playerBgSpt.gameObject.SetActive(true);
        enemyBgSpt.gameObject.SetActive(false);
        _typeWriter.gameObject.SetActive(true);
    }

    /// <summary>
    /// _typeWriter is assigned only by SetDialog, so before the first dialog this reports not
    /// typing and FastForwardDialog does nothing.
    /// </summary>
    public bool IsDialogTyping()
    {
        if (_typeWriter == null)
        {
            return false;
        }
        return _typeWriter.IsTyping;
    }

    public void FastForwardDialog()
    {
        if (_typeWriter == null)
        {
            return;
        }
        _typeWriter.FastForward();
    }
}
