/*
 * Repositions a panel's child transforms, driven by the OpenClosePanel on the same GameObject, in
 * one of two modes. With isNeedFixPanel set, each time this panel starts opening its moveRoot
 * transforms are reset to originalPos. Otherwise this panel listens to UIManager from its open
 * start until its close start. When another panel whose type is listed in fixList starts opening,
 * that entry's positions are pushed onto the other panel's own FixPanelPosition. Both modes end in
 * SetPanelPosition, which pairs positions with moveRoot by index.
 */
using UnityEngine;

public class FixPanelPosition : MonoBehaviour
{
    public FixPanelInfo[] fixList;
    public Transform[] moveRoot;
    public Vector3[] originalPos;

    private OpenClosePanel _openClosePanel;
    public bool isNeedFixPanel = true; //fix peer panel or fix self

    #region MonoBehaviour

    void Awake()
    {
        // The two arrays are paired by index. A mismatch is only reported in debug builds, and
        // SetPanelPosition later refuses to move anything for it.
        if (moveRoot.Length != originalPos.Length && Global.DEBUG)
        {
            Debug.LogError("FixPanelPosition component bind error!");
        }
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        _openClosePanel.OnCloseStartEvent += OnPanelCloseStart;
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
            _openClosePanel.OnCloseStartEvent -= OnPanelCloseStart;
        }       
    }

    #endregion

    #region Panel Event

    void OnPanelStartOpen(object param)
    {
        if (isNeedFixPanel)
        {
            SetPanelPosition(originalPos);
        }
        else
        {
            UIManager uiMgr = Singleton<UIManager>.Instance;
            // This subscription is added on every open start and removed in OnPanelCloseStart, so
            // peer fixing runs only while this panel is open.
            uiMgr.OnPanelStartOpenEvent += OnOtherPanelStartOpen;
        }
    }

    private void OnPanelCloseStart()
    {
        if (!isNeedFixPanel)
        {
            UIManager uiMgr = Singleton<UIManager>.Instance;
            if (uiMgr != null)
            {
                uiMgr.OnPanelStartOpenEvent -= OnOtherPanelStartOpen;
            }            
        }
    }

    void OnOtherPanelStartOpen(PanelType type)
    {
        Vector3[] findPos = GetNeedFixPanelComponentPosition(type);
        if (findPos != null)
        {
            UIManager uiMgr = Singleton<UIManager>.Instance;
            OpenClosePanel panel = uiMgr.GetPanel(type);
            // The opening panel must carry its own FixPanelPosition, because its moveRoot is what
            // receives the positions.
            FixPanelPosition fix = panel.GetComponent<FixPanelPosition>();
            fix.SetPanelPosition(findPos);
        }
    }

    Vector3[] GetNeedFixPanelComponentPosition(PanelType type)
    {
        for (int i = 0; i < fixList.Length; ++i)
        {
            FixPanelInfo info = fixList[i];
            if (info.panelType == type)
            {
                return info.position;
            }
        }
        return null;
    }
    #endregion

    public void SetPanelPosition(Vector3[] positionList)
    {
        // Lengths must match exactly. For example, three positions against two roots logs a
        // warning in debug builds and moves nothing.
        if (positionList.Length != moveRoot.Length)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("positionList:{0} not match moveRoot:{1}", positionList.Length, moveRoot.Length));
            }
            return;
        }
        for (int i = 0; i < positionList.Length; ++i)
        {
            moveRoot[i].localPosition = positionList[i];
        }
    }
}
