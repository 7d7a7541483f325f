/*
 * Shows a localized notice that the activity has ended and closes the panel when the close button
 * is clicked. If either widget is unassigned, Awake returns before the text is set and before the
 * button is wired.
 */
using UnityEngine;

/// <summary>
/// 双旦活动结束面板
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class ActivityOverPanel : MonoBehaviour
{
    public UILabel overNoticeLab;

    public UIButton closeBtn;

    private OpenClosePanel _selfOpenClose;

    void Awake()
    {
        if (overNoticeLab == null || closeBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ActivityOverPanel bind error");
            }

            return;
        }
        _selfOpenClose = GetComponent<OpenClosePanel>();

        // The notice text is set once in Awake, not each time the panel opens.
        overNoticeLab.text = LanUtil.GetLanStr(101102);
        EventDelegate.Add(closeBtn.onClick, OnClose);
    }

    void OnClose()
    {
        _selfOpenClose.Close();
    }
}
