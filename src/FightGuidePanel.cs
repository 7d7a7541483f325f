/*
 * Shows one gesture hint at a time for combat tutorials. Awake hides all seven hint objects. Each
 * time the OpenClosePanel starts opening, the hint shown last is hidden. The hint matching the
 * action type in the open parameter is then activated and remembered in _curShowGuid.
 */
using UnityEngine;

public class FightGuidePanel : MonoBehaviour
{
    //向右滑动SwipeR
    public Transform rightSwipe;

    //向下滑动SwipeD
    public Transform downSwipe;

    //向上滑动SwipeT
    public Transform upSwipe;

    //屏幕左侧点击
    public Transform runLeftClick;

    //屏幕右侧点击
    public Transform runRightClick;

    //双击闪避Dash
    public Transform doubleClick;

    //双指防御Defend
    public Transform twoFingers;

    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// The hint currently shown, kept so the next opening can hide it. It is null until the first
    /// opening.
    /// </summary>
    private Transform _curShowGuid;
	

    private void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();

        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        rightSwipe.gameObject.SetActive(false);
        downSwipe.gameObject.SetActive(false);
        upSwipe.gameObject.SetActive(false);
        runLeftClick.gameObject.SetActive(false);
        runRightClick.gameObject.SetActive(false);
        doubleClick.gameObject.SetActive(false);
        twoFingers.gameObject.SetActive(false);
    }

    private void OnDestory()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }

    //面板开始显示
    private void OnPanelStartOpen(object param)
    {
        if (_curShowGuid != null)
        {
            _curShowGuid.gameObject.SetActive(false);
        }

        // The open parameter must be an OpenPanelAction.ParamInfo. param1 holds the
        // PlayerActionType, and for Run, param2 holds the MoveDirection.
        OpenPanelAction.ParamInfo paramInfo = (OpenPanelAction.ParamInfo)param;
        PlayerActionType actionType = (PlayerActionType)paramInfo.param1;

        //根据动作类型设置相应的指导界面
        switch (actionType)
        {
            //向右滑动
            case PlayerActionType.SkillRight:
                _curShowGuid = rightSwipe;
                break;

            //向下滑动
            case PlayerActionType.SkillDown:
                _curShowGuid = downSwipe;
                break;

            //向上滑动
            case PlayerActionType.SkillUp:
                _curShowGuid = upSwipe;
                break;
            case PlayerActionType.Run:
                MoveDirection moveDirection = (MoveDirection)paramInfo.param2;
                // Any direction other than Left, including unexpected values, shows the right-side
                // tap hint.
                if (moveDirection == MoveDirection.Left)
                {
                    _curShowGuid = runLeftClick;
                }
                else
                {
                    _curShowGuid = runRightClick;
                }
                
                break;

            //双击
            case PlayerActionType.Dash:
                _curShowGuid = doubleClick;
                break;

            //双指
            case PlayerActionType.Defend:
                _curShowGuid = twoFingers;
                break;

            //默认向右滑动
            default:
                _curShowGuid = rightSwipe;
                break;
        }

        // Every branch of the switch assigns a hint, so a hint is always shown here.
        _curShowGuid.gameObject.SetActive(true);
    }
}
