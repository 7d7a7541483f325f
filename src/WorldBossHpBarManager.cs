/*
 * Manages boss health bars for a level: a small pooled HpBar for every boss that appears, plus one
 * large WorldBossHpBar and buff panel for a single current boss. LevelManager events are
 * subscribed in OnEnable and dropped in OnDisable, which also clears all bars. When the current
 * boss disappears, the large bar is emptied and a timer later picks the first boss LevelManager
 * still lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldBossHpBarManager : MonoBehaviour {

    public BuffListPanel bossBuffPanel;
    public WorldBossHpBar bossHpBar;
    public HpBar hpBarPrefab;

    /// <summary>
    /// Seconds of unscaled time between losing the current boss and selecting a replacement.
    /// </summary>
    public float changeTargetMinInterval = 4f;
    private ActorBasicState _curBoss;

    /// <summary>
    /// Pool of mini bars. Bars are never removed from it; they are released with a null actor and
    /// reused by AddMiniHpBar.
    /// </summary>
    private List<HpBar> _hpBarList = new List<HpBar>();

    #region Unity
    private void Awake() {
        if (bossHpBar == null || bossBuffPanel == null) {
            if(Global.DEBUG)
                Debug.LogError("WorldBossHpBarManager not bind properly.");
        }
    }

    private void OnEnable() {
        LevelManager manager = Singleton<LevelManager>.Instance;
        manager.BossAppearEvent += this.OnBossAppear;
        manager.PlayerSpawnEvent += this.OnPlayerSpawn;
        manager.LevelFinishedEvent += this.OnLevelFinished;         
    }

    private void OnFlushBossHpBar()
    {
        UpdateMiniHpBar(_curBoss, true);
        UpdateBossHpBar(_curBoss, true);
    }

    private void OnDisable() {
        LevelManager manager = Singleton<LevelManager>.Instance;
        if (manager != null) {
            manager.BossAppearEvent -= this.OnBossAppear;
            manager.PlayerSpawnEvent -= this.OnPlayerSpawn;
            manager.LevelFinishedEvent -= this.OnLevelFinished;
        }

        Clear();
    }
    #endregion

	private void OnPlayerSpawn(ActorBasicState actor)
	{
		BattleSystemType type = Singleton<GameManager>.Instance.Battle.CurBattleSystemType;
		
		if(type == BattleSystemType.SoulTrial)
		{
			return;
		}

        if(actor != Singleton<LevelManager>.Instance.MainPlayer)
        {
            return;
        }
	}
	
	
    private void OnLevelFinished() {
        Clear();
    }

    private void Clear() {
        // Returns early when there is no current boss and no pooled bar; otherwise every bar is
        // released while the pool itself is kept.
        if (_curBoss == null && _hpBarList.Count == 0)
            return;

        if (bossBuffPanel != null) {
            bossBuffPanel.SetActor(null);
        }

        if (bossHpBar != null) {
            bossHpBar.SetActor(null);
        }

        for (int i = 0; i < _hpBarList.Count; ++i) {
            _hpBarList[i].SetActor(null);
        }

        _curBoss = null;
    }

    private void OnBossAppear(ActorBasicState actor, bool isAppear) {
        //mini hp bar will be shown everytime
        UpdateMiniHpBar(actor, isAppear);

        UpdateBossHpBar(actor, isAppear);
    }

    private void UpdateMiniHpBar(ActorBasicState actor, bool isAppear) 
	{
        if (!isAppear) 
		{
            RemoveMiniHpBar(actor);
        } 
		else 
		{
            AddMiniHpBar(actor);
        }
    }
    /// <summary>
    /// Only the first boss to appear while none is current takes the large bar, and later arrivals
    /// get only a mini bar. A disappearing boss matters here only if it is the current one.
    /// </summary>
    private void UpdateBossHpBar(ActorBasicState actor, bool isAppear) 
	{
		if (_curBoss != null && isAppear) 
		{
            return;
        }
        
        if (isAppear) 
		{
            UpdateCurBoss(actor);
        } 
		else if(_curBoss == actor) 
		{
            UpdateCurBoss(null);

            Singleton<TimerEventMgr>.Instance.Add(changeTargetMinInterval, SelectNewBoss, TimeType.Unscaled);
        }
    }

    private void UpdateCurBoss(ActorBasicState actor, bool isStartShow = true)
	{
        // Bosses marked BossDisableHpBar never become current, so _curBoss stays unchanged and the
        // next boss to appear can take the slot.
        if (actor != null && actor.MiscType == ActorMiscType.BossDisableHpBar) {
            return;
        }

        if (_curBoss == actor)
            return;

        _curBoss = actor;
        bossHpBar.SetActor(_curBoss, isStartShow);

        // The buff panel follows the boss's attack state, or is cleared with null when there is no
        // boss.
        bossBuffPanel.SetActor(_curBoss != null ? _curBoss.Attack : null);
    }

    private void ForceSetCurBoss(ActorBasicState actor)
    {
        if(actor == null)
        {
            if(Global.DEBUG)
                Debug.LogWarning("New target should not be null!");
            return;
        }
        UpdateCurBoss(actor, false);
    }

    /// <summary>
    /// Runs from the timer. A boss that appeared in the meantime keeps the slot, and a replacement
    /// is shown without the fill-up animation.
    /// </summary>
    private void SelectNewBoss() 
	{
        if (_curBoss != null)
            return;

        List<ActorBasicState> bossList = Singleton<LevelManager>.Instance.BossList;
        if (bossList.Count > 0) {
            UpdateCurBoss(bossList[0], false);
        }
    }

    private HpBar GetHpBarCache() 
	{
        for (int i = 0; i < _hpBarList.Count; ++i) {
            HpBar cache = _hpBarList[i];
            // The first bar with no actor is free for reuse.
            if (cache.Actor == null) {
                return cache;
            }
        }

        return null;
    }

    private void AddMiniHpBar(ActorBasicState actor) 
	{
        HpBar hpBar = GetHpBarCache();
        if (hpBar == null) {
            //hud相机会影响血条，所有新建血条须添加到此
            if (HUDRoot.go == null) 
			{
                if (Global.DEBUG)
                    Debug.LogWarning("Failed to find HUDRoot.");
                return;
            }
            
            if (hpBarPrefab == null) 
			{
                if (Global.DEBUG)
                    Debug.LogWarning("HpBar prefab not bind!");
                return;
            }

            // A new bar is created from the prefab as a child of HUDRoot.go and joins the pool.
            GameObject hpBarObj = NGUITools.AddChild(HUDRoot.go, hpBarPrefab.gameObject);
            hpBar = hpBarObj.GetComponent<HpBar>();

            _hpBarList.Add(hpBar);
        }

        hpBar.SetActor(actor);
    }

    private void RemoveMiniHpBar(ActorBasicState actor) 
	{
        // Every bar bound to this actor is released, not only the first one.
        for (int i = 0; i < _hpBarList.Count; ++i) 
		{
            if (_hpBarList[i].Actor == actor) 
			{
                _hpBarList[i].SetActor(null);
            }
        }
    }
}
