/*
 * One server-group row. It shows the group name and, when its toggle turns on, passes the stored
 * group id to ServerListPanel.
 */
using UnityEngine;
public class ServerGroupItem : MonoBehaviour
{
    public UILabel groupNameLab;
    public UIToggle toggle;

    public ServerListPanel serverListPanel;

    private int _groupId;
    void Awake()
    {
        if (groupNameLab == null ||
            toggle == null ||
            serverListPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ServerGroupItem bind error");
            }
            return;
        }

        EventDelegate.Add(toggle.onChange, OnSelectServerGroup);
    }

    public void UpdateServerGroupInfo(ServerGroupInfo serverListInfo)
    {
        groupNameLab.text = serverListInfo.name;
        _groupId = serverListInfo.id;
    }

    #region UI响应事件方法
    private void OnSelectServerGroup()
    {
        // onChange fires for both on and off, so only a toggle becoming checked selects the group.
        if (UIToggle.current.value)
        {
            serverListPanel.OnSelectServerGroup(_groupId);
        }
    }

    #endregion

}
