/*
 * Shows a pop-up for a player link with two actions: view the player's details or add them to the
 * blacklist. The open parameter supplies the player's id and name. The blacklist action asks for
 * confirmation and then calls FriendShipMgr. An immediate failure shows a tip and closes the
 * pop-up. A success that FriendShipMgr reports through OnAddRelationshipEvent shows its own tip
 * and closes the panel.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class PlayerLinkPanel : MonoBehaviour
{
    public UIButton viewBtn;
    public UIButton blackBtn;

    private long _playerId;
    private OpenClosePanel _openClose;

    private string _playerName = string.Empty;
    
    void Awake()
    {
        if (viewBtn == null || blackBtn == null)
        {

            if (Global.DEBUG)
            {
                Debug.LogWarning("PlayerLink Panel bind error");
            }
            return;
        }
        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnPanelOpenStart;

        EventDelegate.Add(viewBtn.onClick, OnViewPlayerDetailClick);
        EventDelegate.Add(blackBtn.onClick, OnAddToBlackListClick);

        var gm = GameManager.Instance;
        gm.FriendShipMgr.OnAddRelationshipEvent += OnAddRelationship;
    }

    private void OnDestroy()
    {
        if (_openClose != null)
        {
            _openClose.OnOpenStartEvent -= OnPanelOpenStart;
        }

        var gm = GameManager.Instance;
        if (gm != null)
        {
            gm.FriendShipMgr.OnAddRelationshipEvent -= OnAddRelationship;
        }
    }

    /// <summary>
    /// The open parameter is cast to PlayerLink, so opening this panel needs one. The id and name
    /// stay until the next open.
    /// </summary>
    private void OnPanelOpenStart(object param)
    {
        var playerLink = (PlayerLink)param;

        _playerId = playerLink.PlayerId;
        _playerName = playerLink.PlayerName;  
        
    }

    /// <summary>
    /// Only a successful blacklist add while the panel is open closes it. Other relationship events
    /// are ignored.
    /// </summary>
    private void OnAddRelationship(RelationshipType type, AddRelationshipResult result)
    {
        if(!_openClose.IsOpened)
        {
            return;
        }


        if(type != RelationshipType.BlackList)
        {
            return;
        }

        if (result != AddRelationshipResult.Success)
        {
            return;
        }

        AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4602), null);
        _openClose.ClosePanel();
    }

    private void OnViewPlayerDetailClick()
    {
        GameManager.Instance.ViewPlayerMgr.ViewPlayerInfo(new StrangerViewer(_playerId));
    }

    private void OnAddToBlackListClick()
    {
        var content = string.Format(LanUtil.GetLanStr(5007), _playerName);
        AlertMgr.Instance.OpenYesOrNoPanel(content, AddToBlackListCallBack, LanUtil.GetLanStr(2109), LanUtil.GetLanStr(2110));
    }

    /// <summary>
    /// Declining does nothing. ExceedMaxCount and AlreadyExist get specific tips, and any other
    /// failure just closes the panel.
    /// </summary>
    private void AddToBlackListCallBack(bool yesOrNo)
    {
        if (!yesOrNo)
        {
            return;
        }
        GameManager gm = GameManager.Instance;
        AddRelationshipResult result = gm.FriendShipMgr.AddRelationshipPlayer(RelationshipType.BlackList, _playerId);
        if (result != AddRelationshipResult.Success)
        {
            AlertMgr am = AlertMgr.Instance;
            if (result == AddRelationshipResult.ExceedMaxCount)
            {
                am.OpenSimpleTips(LanUtil.GetLanStr(5049));
            }
            else if (result == AddRelationshipResult.AlreadyExist)
            {
                am.OpenSimpleTips(LanUtil.GetLanStr(5050));
            }

            _openClose.Close(false);
        }
    }

}
