/*
 * Succeeds once the main player's level reaches a required value. It is checked on enable and, if
 * not yet met, on each player attribute change.
 */
using UnityEngine;

public class PlayerLevelCondition : TaskCondition
{
    #region Member

    private int _requestLevel;
    private bool _isRegistEvent;

    #endregion

    #region Interface

    public int RequestLevel
    {
        get { return _requestLevel; }
        set { _requestLevel = value; }
    }

    #endregion

    #region Init

    public PlayerLevelCondition() { }

    public PlayerLevelCondition(int requestLevel, bool isAlwaysCheck = false)
    {
        _requestLevel = requestLevel;
        IsAlwaysCheck = isAlwaysCheck;
    }

    protected override void OnEnable()
    {
        MainPlayer player = GameManager.Instance.MainPlayer;
        if (player.PlayerInfo.PlayerLevel >= _requestLevel)
        {
            IsSuccess = true;
            // Returns before subscribing, so an already met requirement leaves _isRegistEvent
            // false and nothing to detach.
            return;
        }

        player.OnPlayerAttributeChangedEvent += OnLevelUp;
        _isRegistEvent = true;
    }

    #endregion

    #region Logic

    private void OnLevelUp(PlayerAttributeType type, int delta)
    {
        // Attribute changes other than CurLv are ignored, and the delta is unused; the level is
        // re-read from PlayerInfo instead. Example: with _requestLevel 10, level 9 rising to 10
        // sets success, and success is never cleared in this class.
        if (type != PlayerAttributeType.CurLv)
        {
            return;
        }

        MainPlayer player = GameManager.Instance.MainPlayer;
        if (player.PlayerInfo.PlayerLevel >= _requestLevel)
        {
            IsSuccess = true;
        }
    }

    protected override void OnDisable()
    {
        if (_isRegistEvent)
        {
            GameManager.Instance.MainPlayer.OnPlayerAttributeChangedEvent -= OnLevelUp;
            _isRegistEvent = false;
        }
    }

    #endregion
}
