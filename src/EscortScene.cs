/*
 * Shows one actor per escort cargo entry while EscortPanel is open, placed on a road line at a
 * distance set by that player's escort progress. Panel open and close events rebuild or clear the
 * actors. The escort manager's events move them each tick, add or remove single players, or
 * rebuild the whole set. _escorList and _escorInfoList are parallel: index i in both is the same
 * actor, and every add and removal touches both. Clicking an actor asks for cargo detail and shows
 * a tip when the request is refused.
 */
using UnityEngine;
using System.Collections.Generic;

public class EscortScene : MonoBehaviour
{
    /// <summary>
    /// Start points per road line, indexed by EscortMgr.GetRoadLine.
    /// </summary>
    public List<ArenaScene.LocationInfo> location;
    /// <summary>
    /// Distance along x that is covered at full escort progress.
    /// </summary>
    public float totalDistance;
    private EscortPanel _escortPanel;
    private List<Transform> _escorList = new List<Transform>();
    private List<EscorItem> _escorInfoList = new List<EscorItem>();

    private void Start()
    {
        var uiMgr = UIManager.Instance;
        uiMgr.OnPanelStartOpenEvent += OnPanelOpen;
        uiMgr.OnPanelStartCloseEvent += OnPanelClose;
        var gameMgr = GameManager.Instance;
        var escortMgr = gameMgr.EscortMgr;
        escortMgr.TickEvent += UpdateActorPos;
        escortMgr.RefeshPlayersEvent += OnRefeshPlayers;
        escortMgr.RefeshPlayerEvent += OnRefeshPlayer;
    }

    private void OnDestroy()
    {
        var uiMgr = UIManager.Instance;
        if (uiMgr != null)
        {
            uiMgr.OnPanelStartOpenEvent -= OnPanelOpen;
            uiMgr.OnPanelStartCloseEvent -= OnPanelClose;
        }

        var gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            gameMgr.EscortMgr.TickEvent -= UpdateActorPos;
            gameMgr.EscortMgr.RefeshPlayersEvent -= OnRefeshPlayers;
            gameMgr.EscortMgr.RefeshPlayerEvent -= OnRefeshPlayer;
        }
    }

    private void OnPanelOpen(PanelType panelType)
    {
        var isEscortPanel = panelType == PanelType.EscortPanel;
        if (!isEscortPanel)
        {
            return;
        }

        // Cached once, because SpawnActor and the despawn methods call into the panel.
        if (_escortPanel == null)
        {
            _escortPanel = UIManager.Instance.GetPanel(PanelType.EscortPanel).GetComponent<EscortPanel>();
        }

        UpdatePlayers();
    }

    private void OnRefeshPlayers()
    {
        // Refreshes that arrive while the panel is closed are dropped; opening the panel rebuilds
        // from the current data.
        if (!UIManager.Instance.IsPanelOpend(PanelType.EscortPanel))
        {
            return;
        }

        UpdatePlayers();
    }

    private void OnRefeshPlayer(long playerId, EscortMgr.CargoUpdateMode mode, bool checkNear)
    {
        if (!UIManager.Instance.IsPanelOpend(PanelType.EscortPanel))
        {
            return;
        }

        // Add spawns the player at its index in CargoDetailInfo, and that index also picks the
        // road line. Remove despawns the player, and any other mode does nothing.
        if (mode == EscortMgr.CargoUpdateMode.Add)
        {
            EscortMgr escortMgr = GameManager.Instance.EscortMgr;
            int index = escortMgr.GetPlayerIndex(playerId);
            if (index != -1)
            {
                SpawnActor(escortMgr.CargoDetailInfo[index], index);
            }
        }
        else if (mode == EscortMgr.CargoUpdateMode.Remove)
        {
            DespawnActor(playerId);
        }
    }

    private void OnSelectEscor(long playerId)
    {
        EscortMgr.RobCargo result = GameManager.Instance.EscortMgr.ReqCragoDetail(playerId, true);
        // Only NoTeam and VitNotEnough show a tip; other results show nothing here.
        if (result == EscortMgr.RobCargo.NoTeam)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(101534), null);
        }
        else if (result == EscortMgr.RobCargo.VitNotEnough)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(101521), null);
        }
    }

    private void UpdatePlayers()
    {
        // All actors are cleared first, so a full refresh never duplicates them; list order
        // decides each player's road line.
        DespawnOpponentList();
        List<EscortMgr.EscortPlayer> info = GameManager.Instance.EscortMgr.CargoDetailInfo;
        for (int i = 0; i < info.Count; i++)
        {
            SpawnActor(info[i], i);
        }
    }

    private void OnPanelClose(PanelType panelType)
    {
        if (panelType != PanelType.EscortPanel)
        {
            return;
        }
        DespawnOpponentList();
    }

    void UpdateActorPos()
    {
        for (int j = 0; j < _escorInfoList.Count; j++)
        {
            _escorInfoList[j].Tick();
        }
    }

    private void SpawnActor(EscortMgr.EscortPlayer info, int index)
    {
        // A player already shown is skipped, which keeps at most one actor per player id.
        if (IsExist(info.Info.PlayerID))
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(string.Format("IsExist:{0}  ignore SpawnActor", info.Info.PlayerID));
            }
            return;
        }
        EscortMgr escortMgr = GameManager.Instance.EscortMgr;
        int resource = escortMgr.GetActorResourceId(info.Info);
        ActorSpecialConfig.Config config = ActorSpecialConfig.GetResource(ActorSpecialConfig.ResourceType.Escor, resource);
        // A config with id 0 is treated as missing, and nothing is spawned.
        if (config.id == 0)
        {
            return;
        }
        int type = EscortMgr.GetRoadLine(index);
        ArenaScene.LocationInfo loc = location[type];
        Vector3 pos = Vector3.zero;
        // Without a location transform the road starts at the world origin.
        if (loc.location != null)
        {
            pos = loc.location.position;
        }
        float percent = escortMgr.GetEscortPercent(info.Info.PlayerID);
        Vector3 targetPos = pos;
        // Only x advances with progress. E.g. start x 2, totalDistance 10 and percent 0.25 give x
        // 4.5.
        targetPos.x = pos.x + (totalDistance * percent);
        Transform actorTransform = ActorResourceManager.Instance.Spawn(config.actorPrefab, targetPos, true);
        if (actorTransform != null)
        {
            // Added to both lists together, which keeps them aligned.
            _escorList.Add(actorTransform);
            EscorItem item = actorTransform.GetComponent<EscorItem>();
            item.SelectEvent += OnSelectEscor;
            item.Init(info, pos, totalDistance);
            _escorInfoList.Add(item);
            // The panel follows the local player's own cargo.
            if (info.Info.PlayerID == GameManager.Instance.MainPlayer.PlayerInfo.PlayerId)
            {
                _escortPanel.SetSelfCargoFollow(actorTransform.transform);
            }
            var renderer = actorTransform.GetComponentInChildren<Renderer>();
            if (renderer != null)
            {
                // Uses the enemy camp's sorting layer, with the order taken from
                // LevelManager.AdvanceSortingOrder.
                renderer.sortingLayerName = LevelManager.GetSortingLayerByCamp(Camp.Enemy);
                renderer.sortingOrder = LevelManager.Instance.AdvanceSortingOrder(Camp.Enemy, 1);
            }
        }
    }

    private void DespawnActor(long playerId)
    {
        // Loops over _escorList but reads _escorInfoList at the same index, relying on the two
        // lists staying aligned; it stops at the first match.
        for (int i = 0; i < _escorList.Count; i++)
        {
            EscorItem item = _escorInfoList[i];
            if (item.PlayerId == playerId)
            {
                item.SelectEvent -= OnSelectEscor;
                ActorResourceManager.Instance.Despawn(_escorList[i]);
                _escorList.RemoveAt(i);
                _escorInfoList.RemoveAt(i);
                if (playerId == GameManager.Instance.MainPlayer.PlayerInfo.PlayerId)
                {
                    _escortPanel.SetSelfCargoFollow(null);
                }
                break;
            }
        }
    }

    private void DespawnOpponentList()
    {
        for (int i = 0; i < _escorList.Count; i++)
        {
            Transform robot = _escorList[i];
            _escorInfoList[i].SelectEvent -= OnSelectEscor;
            ActorResourceManager.Instance.Despawn(robot);
        }
        // The panel follow is cleared unconditionally, since every actor is removed.
        _escortPanel.SetSelfCargoFollow(null);
        _escorList.Clear();
        _escorInfoList.Clear();
    }

    /// <summary>
    /// Linear search of the spawned items by player id.
    /// </summary>
    private bool IsExist(long playerId)
    {
        for (int i = 0; i < _escorInfoList.Count; i++)
        {
            EscorItem item = _escorInfoList[i];
            if (item.PlayerId == playerId)
            {
                return true;
            }
        }
        return false;
    }
}
