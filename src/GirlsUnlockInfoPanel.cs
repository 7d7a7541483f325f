/*
 * Switches between the link data and fashion sub-panels with two toggles, and resets to the link
 * view on every open. Each toggle handler opens its own sub-panel and closes the other one.
 * Handlers ignore events while the panel is closed and events from a toggle being switched off, so
 * only the newly checked toggle acts.
 */
using UnityEngine;

/// <summary>
/// 女孩解锁界面
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class GirlsUnLockInfoPanel : MonoBehaviour
{
    // 羁绊数据
    public OpenClosePanel linkData;

    // 时装面板
    public OpenClosePanel fashion;

    // 按钮：时装
    public UIToggle fashionTog;

    // 按钮：羁绊
    public UIToggle linkTog;

    // 自己的界面控件
    private OpenClosePanel _openClosePanel;

    void Awake()
    {
        // A missing binding is only logged in debug builds, and setup continues regardless.
        if (linkData == null || fashion == null || fashionTog == null || linkTog == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("GirlsUnLockInfoPanel component not bind!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        // 时装按钮
        EventDelegate.Add(fashionTog.onChange, OnFashionBtnClick);

        // 羁绊按钮
        EventDelegate.Add(linkTog.onChange, OnLinkBtnClick);
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }
    }

    private void OnOpenStart(object param)
    {
        linkData.Open();
        // Checks the link toggle so the toggles match the sub-panel opened just above.
        linkTog.value = true;
    }

    private void OnFashionBtnClick()
    {
        // UIToggle.current is the toggle firing the event; a false value means it was switched
        // off.
        if (!_openClosePanel.IsOpened || !UIToggle.current.value)
        {
            return;
        }

        fashion.Open();
        linkData.Close();
    }

    private void OnLinkBtnClick()
    {
        if (!_openClosePanel.IsOpened || !UIToggle.current.value)
        {
            return;
        }

        linkData.Open();
        fashion.Close();
    }
}
