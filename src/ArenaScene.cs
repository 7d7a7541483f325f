/*
 * Shows opponent line-ups as spawned character actors for the mode that sceneType selects. Start
 * subscribes to UIManager panel open and close events and to the manager event for that mode, and
 * OnDestroy removes the same handlers. When the mode's panel opens, or its data changes while the
 * panel is open, the current actors are despawned and each team is spawned at the arenaLocation
 * entry of the same index, one actor per LocationInfo slot. Every spawned transform is kept in
 * characterList so DespawnOpponentList can hand it back to ActorResourceManager on the next
 * refresh or when a mode panel closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArenaScene : MonoBehaviour {

    /// <summary>
    /// sceneType is read here to choose which manager event to hook. OnDestroy repeats the same
    /// branch, so the pair stays matched only while sceneType keeps the value it had at Start.
    /// </summary>
    void Start()
    {
        GameManager mgr = Singleton<GameManager>.Instance;
        UIManager _uiMgr = Singleton<UIManager>.Instance;
        _uiMgr.OnPanelStartOpenEvent += OnPanelOpen;
        _uiMgr.OnPanelStartCloseEvent += OnPanelClose;
        // Only the event of the selected mode is subscribed. Warriors is the one mode with two
        // handlers, one for opponents and one for the super-star team.
        if (sceneType == SceneType.Arena)
            mgr.ArenaMgr.OnArenaInfoChangedEvent += OnArenaOpponentListChanged;
        else if (sceneType == SceneType.Butterfly)
            mgr.ButterflyMgr.OnButterflyInfoChangedEvent += OnButterflyOpponentListChanged;
        else if (sceneType == SceneType.GangBattle)
            mgr.GangBattleMgr.OpponentListChangedEvent += OnGangBattleOpponentListChanged;
        else if (sceneType == SceneType.TopArena)
            mgr.TopArenaMgr.OpponentInfoReceivedEvent += OnOpponentInfoReceived;
        else if (sceneType == SceneType.Warriors) {
            mgr.WarriorsMgr.OpponentInfoReceivedEvent += OnWarriorsOpponentInfoReceived;
            mgr.WarriorsMgr.InitSuperStarTeam += OnWarriorsSuperStarInfoChanged;
        }
    }

    void OnDestroy()
    {
        UIManager _uiMgr = Singleton<UIManager>.Instance;
        // Both singletons are null-checked, so teardown does not throw when a manager instance is
        // absent at that point.
        if (_uiMgr != null)
        {
            _uiMgr.OnPanelStartOpenEvent -= OnPanelOpen;
            _uiMgr.OnPanelStartCloseEvent -= OnPanelClose;
        }

        GameManager mgr = Singleton<GameManager>.Instance;
        if (mgr != null)
        {
            if (sceneType == SceneType.Arena)
                mgr.ArenaMgr.OnArenaInfoChangedEvent -= OnArenaOpponentListChanged;
            else if (sceneType == SceneType.Butterfly)
                mgr.ButterflyMgr.OnButterflyInfoChangedEvent -= OnButterflyOpponentListChanged;
            else if (sceneType == SceneType.GangBattle)
                mgr.GangBattleMgr.OpponentListChangedEvent -= OnGangBattleOpponentListChanged;
            else if (sceneType == SceneType.TopArena)
                mgr.TopArenaMgr.OpponentInfoReceivedEvent -= OnOpponentInfoReceived;
            else if (sceneType == SceneType.Warriors) {
                mgr.WarriorsMgr.OpponentInfoReceivedEvent -= OnWarriorsOpponentInfoReceived;
                mgr.WarriorsMgr.InitSuperStarTeam -= OnWarriorsSuperStarInfoChanged;
            }
        }
    }

    /// <summary>
    /// Opening the mode's panel forces a refresh by calling the same handler the manager event
    /// uses. The arguments passed (OpponentList, true) are chosen to get past that handler's own
    /// filters. Each handler also checks IsPanelOpend, so nothing spawns unless UIManager already
    /// reports the panel as open when this event fires.
    /// </summary>
    private void OnPanelOpen(PanelType panelType)
    {
        // A panel counts only when it belongs to this scene's mode. For example, ButterflyPanel
        // opening in an Arena scene gives false and is ignored.
        bool isScenePanel = (panelType == PanelType.ArenaPanel && sceneType == SceneType.Arena) 
            || (panelType == PanelType.ButterflyPanel && sceneType == SceneType.Butterfly) 
            || (panelType == PanelType.GangBattleFightingPanel && sceneType == SceneType.GangBattle) 
            || (panelType == PanelType.TopArenaPanel && sceneType == SceneType.TopArena)
            || (panelType == PanelType.WarriorsPanel && sceneType == SceneType.Warriors);

        if (!isScenePanel)
            return;

        if (panelType == PanelType.ArenaPanel)
            OnArenaOpponentListChanged(ArenaMgr.ArenaInfoType.OpponentList);
        else if (panelType == PanelType.ButterflyPanel)
            OnButterflyOpponentListChanged(ButterflyMgr.ButterflyInfoType.OpponentList);
        else if (panelType == PanelType.GangBattleFightingPanel)
            OnGangBattleOpponentListChanged();
        else if (panelType == PanelType.TopArenaPanel)
            OnOpponentInfoReceived(true);
        else if (panelType == PanelType.WarriorsPanel)
            OnWarriorsOpponentInfoReceived(true);
    }

    private void OnPanelClose(PanelType panelType)
    {
        // Closing any of these five panels clears the actors, whatever sceneType is.
        // WarriorsSuperStarPanel is not in this list.
        if (panelType != PanelType.ArenaPanel && panelType != PanelType.ButterflyPanel && panelType != PanelType.GangBattleFightingPanel && panelType != PanelType.TopArenaPanel && panelType != PanelType.WarriorsPanel)
            return;

        DespawnOpponentList();
    }

    /// <summary>
    /// The refresh runs only when ArenaPanel is open and the change is of type OpponentList. Other
    /// info types leave the spawned actors as they are.
    /// </summary>
    private void OnArenaOpponentListChanged(ArenaMgr.ArenaInfoType arenaType)
    {
        if (!Singleton<UIManager>.Instance.IsPanelOpend(PanelType.ArenaPanel))
            return;

        if (arenaType != ArenaMgr.ArenaInfoType.OpponentList)
            return;

        ArenaMgr mgr = Singleton<GameManager>.Instance.ArenaMgr;
        List<ArenaOpponentInfo> list = mgr.CurOpponetList;
        UpdateOpponentList(list);
    }

    private void OnGangBattleOpponentListChanged()
    {
        if (!Singleton<UIManager>.Instance.IsPanelOpend(PanelType.GangBattleFightingPanel))
            return;

        GangBattleMgr mgr = Singleton<GameManager>.Instance.GangBattleMgr;
        List<ArenaOpponentInfo> list = mgr.OpponentInfos;
        UpdateOpponentList(list);
    }

    private void OnOpponentInfoReceived(bool isRequestOpponent)
    {
        if (!Singleton<UIManager>.Instance.IsPanelOpend(PanelType.TopArenaPanel))
            return;
        // A false flag means the received info is not an opponent request, so the display is left
        // unchanged.
        if (!isRequestOpponent)
            return;

        UpdateTopArenaOpponentList();
    }

    /// <summary>
    /// Both the flag and WarriorsPanel must be set before a refresh happens. The order of the
    /// checks does not change the result.
    /// </summary>
    private void OnWarriorsOpponentInfoReceived(bool isRequestOpponent) {
        if (!isRequestOpponent || !Singleton<UIManager>.Instance.IsPanelOpend(PanelType.WarriorsPanel))
            return;
        UpdateWarriorsOpponentList();
    }

    /// <summary>
    /// Super-star teams are shown only while WarriorsSuperStarPanel is open. They use the same
    /// spawn slots as the opponent display.
    /// </summary>
    private void OnWarriorsSuperStarInfoChanged(PeerlessSuperStar superInfo) {
        if (!Singleton<UIManager>.Instance.IsPanelOpend(PanelType.WarriorsSuperStarPanel))
            return;
        UpdateWarriorsSuperStarList(superInfo);
    }

    private void UpdateWarriorsOpponentList() {
        // Despawning comes first, so the old actors are removed even when an early return below
        // leaves the scene empty.
        DespawnOpponentList();
        WarriorsMgr mgr = Singleton<GameManager>.Instance.WarriorsMgr;
        if (!mgr.HasOpponent)
            return;

        List<TopArenaOpponentCharacterInfo> list = mgr.OpponentInfo.GetOpponentCharacterInfos();
        // Too many teams rejects the whole list instead of truncating it. For example, 4 teams
        // with 3 arenaLocation entries spawns nothing.
        if (list.Count > arenaLocation.Count) {
            if (Global.DEBUG)
                Debug.LogWarning(string.Format("error opponentList count:{0}", list.Count));
            return;
        }

        // Team i goes to arenaLocation[i], so the order of the list decides where each team
        // stands.
        for (int i = 0; i < list.Count; i++) {
            List<ArenaFightCharacterInfo> charList = list[i].GetOppoCharacters();
            ArenaLocation pos = arenaLocation[i];
            SpawnOpponentList(charList, pos);
        }
    }

    private void UpdateWarriorsSuperStarList(PeerlessSuperStar superInfo) {
        DespawnOpponentList();
        WarriorsMgr mgr = Singleton<GameManager>.Instance.WarriorsMgr;

        // Teams are taken from the superInfo argument and not from the manager.
        List<TopArenaRankingFightTeamInfo> list = superInfo.SuperStar.GetFightTeamInfos();
        // The same all-or-nothing guard as the opponent lists applies here.
        if (list.Count > arenaLocation.Count)
        {
            if (Global.DEBUG)
                Debug.LogWarning(string.Format("error superStar count:{0}", list.Count));
            return;
        }

        for (int i = 0; i < list.Count; i++)
        {
            List<TopArenaRankingFightersInfo> charList = list[i].GetFightCharacters();
            ArenaLocation pos = arenaLocation[i];
            SpawnSuperStarList(charList, pos);
        }
    }

    private void UpdateTopArenaOpponentList()
    {
        DespawnOpponentList();
        TopArenaMgr mgr = Singleton<GameManager>.Instance.TopArenaMgr;
        // Without an opponent the scene stays empty, because the despawn above has already run.
        if (!mgr.HasOpponent)
            return;

        List<TopArenaOpponentCharacterInfo> list = mgr.OpponentInfo.GetOpponentCharacterInfos();
        if (list.Count > arenaLocation.Count)
        {
            if (Global.DEBUG)
                Debug.LogWarning(string.Format("error opponentList count:{0}", list.Count));
            return;
        }

        for (int i = 0; i < list.Count; i++)
        {
            List<ArenaFightCharacterInfo> charList = list[i].GetOppoCharacters();
            ArenaLocation pos = arenaLocation[i];
            SpawnOpponentList(charList, pos);
        }
    }

    /// <summary>
    /// This list is shared by Arena and GangBattle. Both hand their manager's
    /// List&lt;ArenaOpponentInfo&gt; to it.
    /// </summary>
    private void UpdateOpponentList(List<ArenaOpponentInfo> opponentList)
    {
        DespawnOpponentList();
        if (opponentList.Count > arenaLocation.Count)
        {
            if (Global.DEBUG)
                Debug.LogWarning(string.Format("error opponentList count:{0}", opponentList.Count));
            return;
        }
        
        for(int i= 0; i < opponentList.Count; ++i)
        {
            List<ArenaFightCharacterInfo> charList = opponentList[i].GetOppoCharacterInfos();
            ArenaLocation pos = arenaLocation[i];
            SpawnOpponentList(charList, pos);
        }
    }

    private void OnButterflyOpponentListChanged(ButterflyMgr.ButterflyInfoType butterflyType)
    {
        if (!Singleton<UIManager>.Instance.IsPanelOpend(PanelType.ButterflyPanel))
            return;

        if (butterflyType != ButterflyMgr.ButterflyInfoType.OpponentList)
            return;

        // The Butterfly path repeats the shared update logic inline because its list element type
        // is ButterflyOpponentInfo.
        DespawnOpponentList();
        ButterflyMgr _mgr = Singleton<GameManager>.Instance.ButterflyMgr;
        List<ButterflyOpponentInfo> list = _mgr.CurOpponentList;
        if (list.Count > arenaLocation.Count)
        {
            if (Global.DEBUG)
                Debug.LogWarning(string.Format("error arenaOpponentList count:{0}", list.Count));
            return;
        }
        for (int i = 0; i < list.Count; ++i)
        {
            List<ArenaFightCharacterInfo> charList = list[i].GetOppoCharacterInfos();
            ArenaLocation pos = arenaLocation[i];
            SpawnOpponentList(charList, pos);
        }
    }

	/// <summary>
	/// Characters map to the slots of one ArenaLocation by index. The warning above only logs, and
	/// the loop below still runs.
	/// </summary>
	private void SpawnOpponentList(List<ArenaFightCharacterInfo> oppoCharacterInfos, ArenaLocation position)
    {
        LocationInfo[] locations = position.location;

        if(oppoCharacterInfos.Count > locations.Length)
        {
            if(Global.DEBUG)
                Debug.LogWarning(string.Format("Opponent count {0} is greater than Arena position count:", oppoCharacterInfos.Count));
        }


        // Extra characters are dropped instead of rejected. For example, 6 characters with 5 slots
        // spawns the first 5.
        int count = Mathf.Min(oppoCharacterInfos.Count, locations.Length);

        for(int i= 0; i < count; ++i)
        {
            int characterId = oppoCharacterInfos[i].CharacterId;
            int stage = oppoCharacterInfos[i].CharacterStageLevel;
            LocationInfo location = locations[i];

            SpawnActor(characterId, stage, location);
        }
	}

	/// <summary>
	/// Every tracked actor is returned to ActorResourceManager and the list is cleared. Clearing
	/// stops the next call from despawning the same transforms again, and each refresh starts from
	/// an empty list.
	/// </summary>
	private void DespawnOpponentList()
	{
	    for(int i= 0; i < characterList.Count; ++i)
	    {
	        Transform charTranform = characterList[i];
            Singleton<ActorResourceManager>.Instance.DespawnEx(charTranform);
	    }
	    characterList.Clear();
	}

    private void SpawnSuperStarList(List<TopArenaRankingFightersInfo> superStarCharacterInfos, ArenaLocation position)
    {
        LocationInfo[] locations = position.location;

        if (superStarCharacterInfos.Count > locations.Length)
        {
            if (Global.DEBUG)
                Debug.LogWarning(string.Format("Opponent count {0} is greater than Arena position count:", superStarCharacterInfos.Count));
        }


        int count = Mathf.Min(superStarCharacterInfos.Count, locations.Length);

        for (int i = 0; i < count; ++i)
        {
            int characterId = superStarCharacterInfos[i].CharacterId;
            int stage = superStarCharacterInfos[i].CharacterStage;
            LocationInfo location = locations[i];

            SpawnActor(characterId, stage, location);
        }
    }

	/// <summary>
	/// The character config and then the stage-specific resource are looked up. If either is
	/// missing the method returns without spawning, and that slot stays empty.
	/// </summary>
	private void SpawnActor(int characterId, int stage, LocationInfo location)
	{
		CharacterConfig config = Singleton<ConfigManager>.Instance.Character.GetConfigById(characterId);
		if( config == null )
			return;

        CharacterResourceConfig.CharacterResource res = CharacterResourceConfig.GetResource(config.ResourceId, stage );
		if( res == null )
			return;
        
		// When the slot has no Transform, the actor spawns at the world origin.
		Vector3 spawnPos = Vector3.zero;
		Transform pointTransform = location.location;
		if(pointTransform != null)
			spawnPos = pointTransform.position;

		ActorResourceManager resMgr = Singleton<ActorResourceManager>.Instance;
		// Only the simplePrefab of the resource is spawned. A null result skips all setup, and
		// nothing is tracked for that slot.
		Transform charTransform = resMgr.SpawnEx(res.simplePrefab, spawnPos);
		
		if(charTransform != null)
		{
			ActorAttachPoint attachPoint = charTransform.GetComponent<ActorAttachPoint>();

			// The actor's position is set through its ActorAttachPoint at the spawn point.
			attachPoint.FixPosition( spawnPos );

			// Three PlayMakerFSMs are looked up by name and disabled. Any FSM that is not found is
			// skipped.
			PlayMakerFSM fsm = ActionUtils.GetGameObjectFsm( charTransform.gameObject, "PlayerControllFsm");            
            if( fsm != null )
            {
                fsm.enabled = false;
            }

			fsm = ActionUtils.GetGameObjectFsm( charTransform.gameObject, "PlayerCommandFSM");            
            if( fsm != null )
            {
                fsm.enabled = false;
            }

            fsm = ActionUtils.GetGameObjectFsm(charTransform.gameObject, "PlayerBehaviorSimulateFSM");            
            if( fsm != null )
            {
                fsm.enabled = false;
            }

			// The actor is tracked before sorting is set up, so DespawnOpponentList releases it
			// even if no sorting component is found.
			characterList.Add( charTransform );

            // Sorting is set through ActorBasicStateLite when present. Otherwise a Renderer on the
            // root object alone gets the enemy layer and an order from
            // AdvanceSortingOrder(Camp.Enemy, 1). Child renderers are not touched in that
            // fallback.
            ActorBasicStateLite stateLite = charTransform.GetComponent<ActorBasicStateLite>();
            if (stateLite != null)
            {
                stateLite.InitRendererSortingLayer(Camp.Enemy);
            }
			else
			{
				Renderer renderer = charTransform.GetComponent<Renderer>();
            	if( renderer != null )
				{
                	renderer.sortingLayerName = LevelManager.GetSortingLayerByCamp( Camp.Enemy );
                	renderer.sortingOrder = Singleton<LevelManager>.Instance.AdvanceSortingOrder( Camp.Enemy, 1);
				}
		    }
        }
	}

    /// <summary>
    /// Unity serializes enum fields by their integer value. Reordering or inserting members changes
    /// what the sceneType already saved in scenes refers to.
    /// </summary>
    public enum SceneType
    {
        Arena,
        Butterfly,
        GangBattle,
        TopArena,
        Warriors
    }
	/// <summary>
	/// location supplies the spawn position and may be null.
	/// </summary>
	[System.Serializable]
	public struct LocationInfo
	{
		public Transform location;
		public int sortingOrder;
	}
	
	[System.Serializable]
	public struct ArenaLocation
	{
		public LocationInfo[] location;
	}

	/// <summary>
	/// There is one entry per team, matched by list index. Its inner array holds one slot per
	/// character, and its length caps both counts.
	/// </summary>
	public List<ArenaLocation> arenaLocation;

	public SceneType sceneType;

	/// <summary>
	/// This holds the actors spawned by this component, so it owns them until DespawnOpponentList
	/// returns them.
	/// </summary>
	private List<Transform> characterList = new List<Transform>();
}
