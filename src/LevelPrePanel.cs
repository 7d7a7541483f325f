/*
 * Transition panel shown while walking between chapters. When it starts opening, it picks the left
 * or right walking tween from MainSceneManager.IsMovingForward, hides the other one, and writes
 * the current battle scene id into the matching label. It then schedules a zero-delay unscaled
 * timer that moves the UI to the battle scene with that id.
 */
#region
using UnityEngine;
#endregion

/// <summary>
/// 往前往后走路界面
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class LevelPrePanel : MonoBehaviour
{
    #region 变量

    /// <summary>
    /// 往左走
    /// </summary>
    public UIPlayTween leftDirection;

    /// <summary>
    /// 往右走
    /// </summary>
    public UIPlayTween rightDirection;

    /// <summary>
    /// 上一关卡文字
    /// </summary>
    public UILabel labPre;
    /// <summary>
    /// 下一关卡文字
    /// </summary>
    public UILabel labNext;

    private OpenClosePanel _openClosePanel;
    #endregion 变量

    #region 方法

    private void Awake()
    {
        // Missing bindings only log a warning in debug builds, and setup continues.
        if (leftDirection == null ||
            rightDirection == null ||
            labPre == null ||
            labNext == null
            )
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("CharpterDoorPanel component not bind!");
            }
            
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }
    private void OnPanelStartOpen(object param)
    {
        PlayAnimation();
    }

    private void PlayAnimation()
    {
        if (SceneSingleton<MainSceneManager>.Instance.IsMovingForward)
        {
            // Moving forward uses the left tween and labPre; moving back uses the right tween and
            // labNext.
            rightDirection.gameObject.SetActive(false);
            UpdateLevelImg(false);
            leftDirection.PlayForward();
        }
        else
        {
            leftDirection.gameObject.SetActive(false);
            UpdateLevelImg(true);
            rightDirection.PlayForward();
        }

        // The move to the chapter goes through TimerEventMgr, after the tween has been started.
        Singleton<TimerEventMgr>.Instance.Add(0f, GotoCharpter, TimeType.Unscaled);
    }

    //打开进入关卡面板
    private void GotoCharpter()
    {
        int curBattleSceneId = SceneSingleton<MainSceneManager>.Instance.CurBattleSceneId;

        SceneSingleton<MainSceneUIManager>.Instance.MoveToScene(SceneType.BattleScene, false, curBattleSceneId);
    }

    private void UpdateLevelImg(bool isNext)
    {
        UILabel label = (isNext) ? labNext : labPre;
        int curBattleSceneId = SceneSingleton<MainSceneManager>.Instance.CurBattleSceneId;
        // Localized string 3812 formatted with the current battle scene id.
        label.text = string.Format(LanUtil.GetLanStr(3812), curBattleSceneId);
    }

    public void MoveSence()
    {
        // Closes through OpenClosePanel.Close with false.
        _openClosePanel.Close(false);
    }
    #endregion 方法
}
