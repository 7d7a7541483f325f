/*
 * Plays one conversation through the scene's ConversationManager and runs onFinished when that
 * conversation ends. Awake preloads its voice playlist. Play starts a coroutine that waits one
 * frame before starting the conversation, and the component listens for the finish event only
 * while _isPlaying is true. Disabling or destroying it stops listening without running onFinished.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Play a conversation
/// </summary>
public class ConversationPlayer : MonoBehaviour
{
    public int conversationId;

    public List<EventDelegate> onFinished;

    /// <summary>
    /// Becomes true only after the coroutine's one-frame wait, and only if StartConversation
    /// returned true.
    /// </summary>
    private bool _isPlaying = false;

    #region MonoBehaviour

    void Awake()
    {
        Singleton<LevelBackgroundMusic>.Instance.LoadVoicePlaylist(conversationId);
    }

    void OnDisable()
    {
        if (_isPlaying == false)
        {
            return;
        }
        _isPlaying = false;
        UnsubscribeEvent();
    }

    void OnDestroy()
    {
        if (_isPlaying == false)
        {
            return;
        }
        _isPlaying = false;
        UnsubscribeEvent();
    }

    #endregion

    private void OnConversationFinished(int id)
    {
        // The finish event carries an id, so finishes of other conversations are ignored.
        if (_isPlaying == false || conversationId != id)
        {
            return;
        }

        _isPlaying = false;
        UnsubscribeEvent();
        EventDelegate.Execute(onFinished);
    }

    /// <summary>
    /// Play the conversation.
    /// </summary>
    public void Play()
    {
        if (_isPlaying)
        {
            return;
        }
        StartCoroutine(PlayImpl());
    }

    private System.Collections.IEnumerator PlayImpl()
    {
        // Wait to end of frame to make sure the conversation manager is initilized.
        yield return null;

        var conversationMgr = SceneSingleton<ConversationManager>.Instance;
        // A false return leaves the component idle with no subscription, so Play can be called
        // again.
        _isPlaying = conversationMgr.StartConversation(conversationId);
        if (_isPlaying)
        {
            conversationMgr.OnConversationFinishedEvent += OnConversationFinished;
        }
    }

    private void UnsubscribeEvent()
    {
        // The null check covers teardown after the scene's conversation manager is already gone.
        var conversationMgr = SceneSingleton<ConversationManager>.Instance;
        if (conversationMgr != null)
        {
            conversationMgr.OnConversationFinishedEvent -= OnConversationFinished;
        }
    }
}
