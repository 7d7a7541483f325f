/*
 * Defeat panel that, as it starts opening, shows the player's group from battle preparation and
 * records that preparation's system type. Its return handler sends the main scene to the arena and
 * ends any running battle.
 */
using UnityEngine;

public class MultipleLosePanel : MonoBehaviour
{
    private OpenClosePanel _selfOpenClose;
    public PlayerGroupShow selfPlayerGroupShow;

    private BattleSystemType _systemType;

    public OpenClosePanel OpenClosePanel
    {
        get { return _selfOpenClose; }
    }

    void Awake()
    {
        // There is no RequireComponent here, so the object needs its own OpenClosePanel for
        // BindEvent to subscribe.
        _selfOpenClose = GetComponent<OpenClosePanel>();
        BindEvent();
    }

    void OnDestroy()
    {
        UnBindEvent();
    }

    private void OnPanelStartOpen(object arg1)
    {
        RefreshUI();
    }

    private void RefreshUI()
    {
        // Skipped unless the panel already reports being opened when the open-start event fires.
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }

        
        BattlePrepareMgr prepareMgr = Singleton<GameManager>.Instance.BattlePrepareMgr;

        // Stored on each refresh, but it does not change where the return button goes.
        _systemType = prepareMgr.SystemType;
        
        selfPlayerGroupShow.SetPlayerGroup(prepareMgr.SelfGroup);
    }

    /// <summary>
    /// 绑定事件
    /// </summary>
    private void BindEvent()
    {
        _selfOpenClose.OnOpenStartEvent += OnPanelStartOpen;
    }

    /// <summary>
    /// 解绑事件
    /// </summary>
    private void UnBindEvent()
    {
        if (_selfOpenClose != null)
        {
            _selfOpenClose.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }

    public void OnReturnClick()
    {
        // Always returns to the arena system, whatever system type was recorded.
        MainSceneUIManager.SetCurSystem(SystemType.Arena, 0, 0);
        FinishBattle(true);
    }

    private void FinishBattle(bool isEnd)
    {
        // EndBattle is skipped when no battle is running, so repeated clicks do not end it twice.
        BattleMgr battleMgr = Singleton<GameManager>.Instance.Battle;
        if (battleMgr.IsInBattle)
        {
            battleMgr.EndBattle(isEnd);
        }
    }
}
