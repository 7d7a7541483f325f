/*
 * One server row. UpdateServerInfo stores the id and state, picks the state icon from
 * ServerListPanel's sprite names and disables the button for stopped servers; clicks are forwarded
 * to ServerListPanel.
 */
using UnityEngine;

public class ServerInfoItem : MonoBehaviour
{
    public UILabel serverNameLab;
    public UIButton selectBtn;
    public UISprite stateSpr;
    public GameObject newTag;

    public ServerListPanel serverListPanel;

    private int _serverId;
    private bool _isSelected;
    /// <summary>
    /// Starts as Stop, so clicks are ignored until the row receives server info.
    /// </summary>
    private ServerState _state = ServerState.Stop;
    void Awake()
    {
        if (serverNameLab == null ||
            selectBtn == null ||
            stateSpr == null ||
            serverListPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ServerInfoItem bind error");
            }
        }

        EventDelegate.Add(selectBtn.onClick, OnSelectServer);
    }

    public void UpdateServerInfo(ServerInfo serverInfo)
    {
        // A null server leaves the row as it was.
        if (serverInfo == null)
        {
            return;
        }
        _serverId = serverInfo.id;
        serverNameLab.text = serverInfo.name;
        _state = (ServerState)serverInfo.state;
        if (_state == ServerState.Normal)
        {
            stateSpr.spriteName = serverListPanel.normalServerStateIco;
        }
        else if (_state == ServerState.Busy)
        {
            stateSpr.spriteName = serverListPanel.busyServerStateIco;
        }
        else if (_state == ServerState.VeryBusy)
        {
            stateSpr.spriteName = serverListPanel.veryBusyServerStateIco;
        }
        else
        {
            // Stop and any unlisted state value use the stop icon.
            stateSpr.spriteName = serverListPanel.stopServerStateIco;
        }
        // The new tag shows only when newTag equals 1.
        newTag.SetActive(serverInfo.newTag == 1);
        stateSpr.MakePixelPerfect();
        selectBtn.isEnabled = (_state != ServerState.Stop);
    }

    private void OnSelectServer()
    {
        if (_state != ServerState.Stop)
        {
            // Clicking the row already marked selected through SetSelectedState closes the list
            // instead of selecting the server again.
            if (!_isSelected)
            {
                serverListPanel.OnClickSelectServer(_serverId);
            }
            else
            {
                serverListPanel.ClosePanel();
            }
        }
    }

    public void SetSelectedState(bool isSelected)
    {
        _isSelected = isSelected;
    }

    public int ServerId
    {
        get
        {
            return _serverId;
        }
    }

    public ServerState State
    {
        get
        {
            return _state;
        }
    }
}
