/*
 * Tracks the player's death power level on the client, driven by server responses. Server messages
 * set or raise the current id. Each raise goes through the CurDeathPowerId setter, which adds or
 * levels the linked global buff, adds its attributes and then re-checks whether the next level can
 * be bought. Unlocking depends on elite level progress, and star changes re-evaluate the upgrade
 * flag. Upgrade requests only send messages; local state changes when the matching response
 * arrives.
 */
using UnityEngine;

// 死之力管理系统
public class DeathPowerMgr : GameSystem {
    bool _isSystemUnlock = false;

    /// <summary>
    /// Stars summed over the levels gained by the last fast upgrade; it is reset only there.
    /// </summary>
    int _curCostStar = 0;
    int _curDeathPowerId = -1;
    bool _canUpgradeDeathPower = true;
    /// <summary>
    /// Sum of attributes from every level applied since InitDeathPower last cleared it.
    /// </summary>
    CharacterAttributesMin _totalAttributes = new CharacterAttributesMin();
    /// <summary>
    /// Attributes added by each setter step; it is cleared only when a fast upgrade succeeds, so
    /// afterwards it holds just that batch.
    /// </summary>
    CharacterAttributesMin _curUpAttributes = new CharacterAttributesMin();

    public DeathPowerMgr() {
        SubscribeEvent();
    }

    /// <summary>
    /// The changed and can-upgrade events fire from property setters, and only when the value
    /// actually changes. The other two fire after a successful server response.
    /// </summary>
    public event Callback
        OnUpgradeDeathPowerEvent,
        OnDeathPowerChangedEvent,          // 死之力ID改变了
        OnDeathPowerCanUpgradeStateChangedEvent,
        FastUpgradeDeathPowerEvent;     // 快速提升死之力

    #region 死之力属性
    public int CurCostStar {
        get {
            return _curCostStar;
        }
    }

    // 下一个死之力ID
    public int NextDeathPowerId {
        get {
            return _curDeathPowerId + 1;
        }
    }

    // 当前死之力ID
    public int CurDeathPowerId {
        get {
            return _curDeathPowerId;
        }
        // Same-value writes return early, so no buff or attribute is applied twice for one id.
        private set {
            if (_curDeathPowerId == value) {
                return;
            }

            _curDeathPowerId = value;

            // 升级死之力
            if (_curDeathPowerId > 0) {
                GameManager gm = Singleton<GameManager>.Instance;
                var deathPowerCfg = Singleton<ConfigManager>.Instance.DeathPowerConfig.GetConfigById(_curDeathPowerId);
                var deathPowerId = deathPowerCfg.BuffId;
                var playerBuff = gm.BuffMgr.GetGlobalBuffById(deathPowerId);
                if (playerBuff == null) {
                    // add
                    gm.BuffMgr.AddBuff(deathPowerId, 1);
                }
                else {
                    // update
                    gm.BuffMgr.BuffLevelUp(deathPowerId, playerBuff.Level + 1);
                }

                // 增加属性
                var buffCfg = Singleton<ConfigManager>.Instance.SystemBuff.GetConfigById(deathPowerId);
                foreach (var iter in buffCfg.Attributes) {
                    _totalAttributes.Add(iter);
                    _curUpAttributes.Add(iter);
                }
            }
            
            // Called after applying the level, so the check looks at the new NextDeathPowerId.
            CheckCanUpgradeDeathPower();

            if (OnDeathPowerChangedEvent != null) {
                OnDeathPowerChangedEvent();
            }
        }
    }

    public CharacterAttributesMin TotalAttributes {
        get {
            return _totalAttributes;
        }
    }


    public CharacterAttributesMin CurUpAttributes {
        get {
            return _curUpAttributes;
        }
    }

    public bool CanUpgradeDeathPower {
        get {
            return _canUpgradeDeathPower;
        }
        private set {
            if (_canUpgradeDeathPower == value) {
                return;
            }
            _canUpgradeDeathPower = value;
            if (OnDeathPowerCanUpgradeStateChangedEvent != null) {
                OnDeathPowerCanUpgradeStateChangedEvent();
            }
        }
    }
    #endregion


    public override void Destroy() {
        UnsubscribeEvent();
    }
    void SubscribeEvent() {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResDeathpowerInfoMessage += ResDeathpowerInfo;
        protocol.OnResStrengthenDeathpowerMessage += ResUpgradeDeathPower;
        protocol.OnResFastStrengthenDeathpowerMessage += ResFastStrengthenDeathpower;

        GameManager gm = Singleton<GameManager>.Instance;
        gm.Mission.OnLevelRecordChangedEvent += CheckDeathPowerOpen;
        gm.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChangedEvent;
    }
    /// <summary>
    /// Each singleton is null-checked, since either may already be gone when this runs.
    /// </summary>
    void UnsubscribeEvent() {
        UnityNetWork uw = Singleton<UnityNetWork>.Instance;
        GameManager gm = Singleton<GameManager>.Instance;
        if (uw != null) {
            Protocol protocol = uw.Protocol;
            protocol.OnResDeathpowerInfoMessage -= ResDeathpowerInfo;
            protocol.OnResStrengthenDeathpowerMessage -= ResUpgradeDeathPower;
            protocol.OnResFastStrengthenDeathpowerMessage -= ResFastStrengthenDeathpower;
        }
        if (gm != null) {
            gm.Mission.OnLevelRecordChangedEvent -= CheckDeathPowerOpen;
            gm.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChangedEvent;
        }
    }

    /// <summary>
    /// Later starts keep the unlock state; only the initial start resets it and re-checks.
    /// </summary>
    public override void OnStart(bool isInit) {
        if (!isInit) {
            return;
        }

        _isSystemUnlock = false;
        CheckDeathPowerOpen();
    }

    // 解锁死之力
    void CheckDeathPowerOpen() {
        if (_isSystemUnlock) {
            return;
        }
        GameManager gm = Singleton<GameManager>.Instance;
        var cfg = Singleton<ConfigManager>.Instance.DeathPowerSetting.GetConfigById(1);

        var id = gm.Mission.GetLastLevelDifficultId(LevelDifficulty.Elite);
        if (id >= cfg.NeedFinishLevel) {
            _isSystemUnlock = true;
            gm.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.DeathPower, true);
            CheckCanUpgradeDeathPower();
        }
    }

    // 检查下一档死之力是否能升级
    void CheckCanUpgradeDeathPower() {
        // A missing config for the next id marks the maximum level, so upgrading turns off.
        DeathPowerConfig cfg = Singleton<ConfigManager>.Instance.DeathPowerConfig.FindConfigById(NextDeathPowerId);
        
        if(cfg == null) {
            CanUpgradeDeathPower = false;
            return;
        }

        int curStar = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Star;
        int upgradeStar = cfg.ConsumptionInPower;

        // Needs both enough stars and an unlocked system.
        CanUpgradeDeathPower = curStar >= upgradeStar && _isSystemUnlock;
    }

    /// <summary>
    /// Only star changes can alter affordability, so other attribute types are ignored.
    /// </summary>
    void OnPlayerAttributeChangedEvent(PlayerAttributeType type, int val) {
        if (type != PlayerAttributeType.Star) {
            return;
        }

        CheckCanUpgradeDeathPower();
    }

    // 初始化死之力
    void InitDeathPower(int curDeathPower) {
        _curDeathPowerId = -1;
        _canUpgradeDeathPower = false;
        _totalAttributes.Clear();

        for(int i = 0; i <= curDeathPower; i++) {
            CurDeathPowerId = i;
        }
    }

    void ResDeathpowerInfo(Message msg) {
        ResDeathpowerInfoMessage info = msg as ResDeathpowerInfoMessage;
        // The server id is one above the local id. For example, server 3 gives InitDeathPower(2),
        // which steps through ids 0, 1 and 2.
        InitDeathPower(info.CurPowerId - 1);
    }
    
    void ResUpgradeDeathPower(Message msg) {
        ResStrengthenDeathpowerMessage info = msg as ResStrengthenDeathpowerMessage;
        bool success = info.Msg == 0;
        if (!success) {
            if (Global.DEBUG) {
                Debug.LogWarning("DeathPower Upgrade Failed!");
            }
            return;
        }

        // Caps the increment at MaxPowerId, so a success at the top level leaves the id unchanged
        // but still fires the upgrade event.
        if (CurDeathPowerId < Singleton<ConfigManager>.Instance.DeathPowerConfig.MaxPowerId) {
            CurDeathPowerId ++;
        }

        if (OnUpgradeDeathPowerEvent != null) {
            OnUpgradeDeathPowerEvent();
        }
    }

    void ResFastStrengthenDeathpower(Message msg) {
        var info = msg as ResFastStrengthenDeathpowerMessage;
        var result = info.Result;
        if (result != 0) {
            if (Global.DEBUG) {
                Debug.LogWarning("FastStrengthenDeathpower:" + result);
            }
            return;
        }


        _curUpAttributes.Clear();
        _curCostStar = 0;
        var curPowerId = info.CurPowerId;
        DeathPowerConfigs deathPowerCfgs = Singleton<ConfigManager>.Instance.DeathPowerConfig;
        // The target is the server's id minus one, matching the local id being one lower than the
        // server's, and is capped at MaxPowerId.
        int maxPowerId = Mathf.Min(curPowerId - 1, deathPowerCfgs.MaxPowerId);
        // Worked case: local id 2, server id 6, MaxPowerId 10 gives a target of 5. The loop steps
        // through 3, 4 and 5 and sums their ConsumptionInPower into _curCostStar.
        while(CurDeathPowerId < maxPowerId) {
            CurDeathPowerId++;
            DeathPowerConfig cfg = deathPowerCfgs.GetConfigById(CurDeathPowerId);
            _curCostStar += cfg.ConsumptionInPower;
        }

        if (FastUpgradeDeathPowerEvent != null) {
            FastUpgradeDeathPowerEvent();
        }
    }

    /// <summary>
    /// Sends the next id and does not change state locally; ResUpgradeDeathPower applies the
    /// result.
    /// </summary>
    public void RequstUpgradeDeathPower() {
        if (!CanUpgradeDeathPower) {
            return;
        }

        ReqStrengthenDeathpowerMessage msg = new ReqStrengthenDeathpowerMessage();
        msg.PowerId = NextDeathPowerId;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Requires both an affordable next level and fast-upgrade privilege. The request carries no
    /// id, and the server reports the resulting id.
    /// </summary>
    public void ReqFastUpgradeDeathPower() {  
        if (!CanUpgradeDeathPower) {
            return;
        }

        if (!CanFastUpgrade) {
            return;
        }

        var msg = new ReqFastStrengthenDeathpowerMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }


    /// <summary>
    /// Fast upgrade depends only on the month card privilege flag.
    /// </summary>
    public bool CanFastUpgrade {
        get {
            return Singleton<GameManager>.Instance.MonthCardMgr.HasPrivilegeCard;
        }
    }
}
