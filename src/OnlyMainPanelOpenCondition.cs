/*
 * Succeeds while the only open panel of the Main group is MainPanel, checking on enable and
 * whenever a panel starts opening or closing. The constructor turns IsAlwaysCheck on, so by
 * default a later non-matching state clears the result again.
 */
using UnityEngine;
using System.Collections.Generic;

public class OnlyMainPanelOpenCondition : TaskCondition
{
    #region Init

    public OnlyMainPanelOpenCondition()
    {
        IsAlwaysCheck = true;
    }

    protected override void OnEnable()
    {
        bool isOnlyMainPanelOpened = IsOnlyMainPanelOpened();
        if (isOnlyMainPanelOpened)
        {
            IsSuccess = true;
        }

        UIManager uiMgr = UIManager.Instance;
        uiMgr.OnPanelStartOpenEvent += OnPanelOpened;
        uiMgr.OnPanelStartCloseEvent += OnPanelClose;
    }

    protected override void OnDisable()
    {
        UIManager uiMgr = UIManager.Instance;
        uiMgr.OnPanelStartOpenEvent -= OnPanelOpened;
        uiMgr.OnPanelStartCloseEvent -= OnPanelClose;
    }

    #endregion

    #region Logic

    private void OnPanelOpened(PanelType panelType)
    {
        CheckIsOnlyMainPanelOpened();
    }

    private void OnPanelClose(PanelType panelType)
    {
        CheckIsOnlyMainPanelOpened();
    }

    private bool IsOnlyMainPanelOpened()
    {
        bool isOnlyMainPanelOpened = false;
        List<OpenClosePanel> curOpenedPanelList = UIManager.Instance.CurOpenedPanelList;
        // Panels outside the Main group are skipped, and the first Main-group panel other than
        // MainPanel ends the scan with false. An empty list, or one with no Main-group panels,
        // also returns false.
        for (int i = 0; i < curOpenedPanelList.Count; i++)
        {
            OpenClosePanel panel = curOpenedPanelList[i];
            if (panel.PanelGroup == PanelGroup.Main)
            {
                // 此时已打开面板属于MainPanel组
                if (panel.PanelType == PanelType.MainPanel)
                {
                    isOnlyMainPanelOpened = true;
                }
                else
                {
                    isOnlyMainPanelOpened = false;
                    break;
                }
            }
        }

        return isOnlyMainPanelOpened;
    }

    private void CheckIsOnlyMainPanelOpened()
    {
        bool isOnlyMainPanelOpened = IsOnlyMainPanelOpened();

        // Sets true only on a false-to-true change and clears only with IsAlwaysCheck, so without
        // that flag a success is kept.
        if (!IsSuccess && isOnlyMainPanelOpened)
        {
            IsSuccess = true;
        }
        else if (IsSuccess && !isOnlyMainPanelOpened && IsAlwaysCheck)
        {
            IsSuccess = false;
        }
    }

	#endregion
	
}
