/*
 * Runs a list of conversation actions one at a time. Each Play call forwards to the current action
 * and moves on once that action reports finished. The conversation marks itself finished after the
 * last action or on Stop, and Start resets it to the first action.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class Conversation
{
    public string Name { get; set; }
    public int Id { get; set; }

    public List<ConversationAction> Actions
    {
        get
        {
            return _actions;
        }
        set
        {
            _actions = value;
        }
    }

    public void Start()
    {
        IsFinished = false;
    }

    /// <summary>
    /// Actions must hold at least one entry, since the current index is read before any count
    /// check. Example with three actions: the index goes 0, 1, 2 as each finishes, and the third
    /// finish sets IsFinished.
    /// </summary>
    public void Play(bool isFastForward = false)
    {
        if (IsFinished)
        {
            return;
        }
        ConversationAction action = _actions[_actionIndex];
        action.Play(isFastForward);
        if (action.IsFinished)
        {
            _actionIndex++;
        }
        if (_actionIndex >= _actions.Count)
        {
            IsFinished = true;
        }
    }

    public void Stop()
    {
        if (IsFinished)
        {
            return;
        }
        ConversationAction action = _actions[_actionIndex];
        action.Stop();
        IsFinished = true;
    }

    [JsonIgnore]
    public bool IsFinished
    {
        get { return _isFinished; }
        // Every set, true or false, rewinds the index to 0, so Start always restarts at the first
        // action.
        set
        {
            _isFinished = value;
            _actionIndex = 0;
        }
    }

    List<ConversationAction> _actions;
    int _actionIndex;
    private bool _isFinished;
}
