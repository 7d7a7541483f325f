/*
 * Builds the post-battle damage breakdown for two teams of up to three fighters each, plus each
 * side's soul-press damage. When the battle manager raises its finished event, and only if the
 * current battle system's global config has ShowDamage equal to 1, it reads per-fighter
 * statistics, fills two fixed-size damage lists, ranks them and derives the team totals and the
 * soul-press standing. The display is refreshed separately, each time the attached OpenClosePanel
 * starts opening, from whatever the cached fields hold at that moment. The finished event
 * therefore has to come before the panel opens for the figures to match the latest battle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof (OpenClosePanel))]
public class DamageStatisticsPanel : MonoBehaviour
{
    public UILabel labelPlayerName;
    public UILabel labelEnemyName;
    public GameObject playerWin;
    public GameObject enemyWin;
    public DamageStatisticsItem[] playerList = null;
    public DamageStatisticsItem[] enemyList = null;
    public DamageStatisticsItem playerSoulPressDamage;
    public DamageStatisticsItem enemySoulPressDamage;

    public enum DamageType
    {
        NoInjury,                       // 无伤
        Injury,                         // 轻伤
        SeriousInjury,                  // 重伤
        Dead,                           // 阵亡
    }

    /// <summary>
    /// Soul-press result for one side: its stage, its standing against the other side, and the
    /// soul-press damage credited to it.
    /// </summary>
    public struct SoulPressDamageInfo
    {
        public enum SoulPressState
        {
            Repressed,                  // 被压制
            Equally,                    // 势均力敌
            Suppress,                   // 压制
            Invincible,
        }

        public int soulPressStage;
        public SoulPressState state;
        public float damage;
       
        /// <summary>
        /// Resets to stage 0, Repressed and no damage; this is needed before every calculation
        /// because UpdateDamageList adds to damage with +=.
        /// </summary>
        public void Clear()
        {
            soulPressStage = 0;
            state = SoulPressState.Repressed;
            damage = 0;
        }
    }

    public struct DamageInfo
    {
        public int charId;
        public int charStage;
        public int charGrowthLevel;
        public int charLevel;
        public float damage;
        public float liveTime;
        public int injuryDescription;               // 伤残描述
        public bool isLive;
    }

    /// <summary>
    /// Slot count per side: Awake expects exactly this many items in each inspector array, and
    /// InitDamageList creates this many rows per list.
    /// </summary>
    private const int MAX_CHARACTER_COUNT = 3;

    private SoulPressDamageInfo _playerSoulPressDamageInfo;
    private SoulPressDamageInfo _enemySoulPressDamageInfo;
    /// <summary>
    /// Sum of the side's per-fighter damage plus its soul-press damage, set at the end of
    /// InitDamageData and passed to every item of that side.
    /// </summary>
    private float _playerGroupDamage;
    private float _enemyGroupDamage;

    private OpenClosePanel _openClosePanel;
    private List<DamageInfo> _playerDamageList = new List<DamageInfo>();
    private List<DamageInfo> _enemyDamageList = new List<DamageInfo>();

    void Awake()
    {
        // A missing binding is only logged in debug builds; execution continues, so the missing
        // reference fails later when it is used.
        if (labelPlayerName == null ||
            labelEnemyName == null ||
            playerWin == null ||
            enemyWin == null || 
            playerList.Length != MAX_CHARACTER_COUNT ||
            enemyList.Length != MAX_CHARACTER_COUNT || 
            playerSoulPressDamage == null ||
            enemySoulPressDamage == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("DamageStatisticsPanel component not bind!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        // Opening the panel shows the data, and the battle-finished event computes it; both
        // handlers are removed in OnDestroy.
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        Singleton<GameManager>.Instance.Battle.OnBattleFinishedEvent += OnBattleFinished;

        // Pre-fills both lists with three empty rows, so UpdateDamageList and UpdateActorInfo can
        // index slots 0 to 2 and overwrite them in place.
        InitDamageList();
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Guards the unsubscription in case the GameManager instance is null during teardown.
        if (gameMgr != null)
        {
            gameMgr.Battle.OnBattleFinishedEvent -= OnBattleFinished;
        }
    }

    private void InitDamageList()
    {
        for (int i = 0; i < MAX_CHARACTER_COUNT; i++)
        {
            // DamageInfo is a struct, so each Add stores its own copy and the two lists never
            // share a row.
            DamageInfo damageInfo = new DamageInfo();
            _playerDamageList.Add(damageInfo);
            _enemyDamageList.Add(damageInfo);
        }
    }

    private void OnPanelOpenStart(object param)
    {
        UpdateActorInfo();
    }

    private void UpdateActorInfo()
    {
        bool isBattleSuccess = Singleton<GameManager>.Instance.Battle.IsBattleSuccess;
        playerWin.SetActive(isBattleSuccess);
        enemyWin.SetActive(!isBattleSuccess);

        // Player items receive isBattleSuccess and enemy items receive its negation, so the flag
        // marks the winning side. Row i is the i-th highest damage after the sort in
        // UpdateDamageList.
        for (int i = 0; i < playerList.Length; i++)
        {
            playerList[i].SetCharacterInfo(_playerDamageList[i], _playerGroupDamage, isBattleSuccess);
        }

        for (int i = 0; i < enemyList.Length; i++)
        {
            enemyList[i].SetCharacterInfo(_enemyDamageList[i], _enemyGroupDamage, !isBattleSuccess);
        }

        playerSoulPressDamage.SetCharacterInfo(_playerSoulPressDamageInfo, _playerGroupDamage);
        enemySoulPressDamage.SetCharacterInfo(_enemySoulPressDamageInfo, _enemyGroupDamage);

        UpdateTeamName();
    }

    private void OnBattleFinished(bool isSuccess)
    {
        BattleSystemType battleSystemType = Singleton<GameManager>.Instance.Battle.CurBattleSystemType;
        SystemGlobalConfig ruleConfig = Singleton<ConfigManager>.Instance.SystemGlobalConfig.GetConfigById((int)battleSystemType);
        // When the flag is anything other than 1, the cached lists and totals are left untouched,
        // so the panel shows whatever was last computed, or zeros.
        if (ruleConfig.ShowDamage == 1)
        {
            InitDamageData();
        }
    }

    private void InitDamageData()
    {
        // Both infos are cleared first because each UpdateDamageList call adds to both sides'
        // soul-press damage, not only to its own camp's.
        _playerSoulPressDamageInfo.Clear();
        _enemySoulPressDamageInfo.Clear();
        UpdateDamageList(Camp.Player);
        UpdateDamageList(Camp.Enemy);

        if (Global.LOG)
        {
            Debug.Log(string.Format("自身灵压阶级{0} 输出灵压伤害:{1} ", _playerSoulPressDamageInfo.soulPressStage, _playerSoulPressDamageInfo.damage));
        }

        if (Global.LOG)
        {
            Debug.Log(string.Format("敌人灵压阶级:{0} 输出灵压伤害 :{1}", _enemySoulPressDamageInfo.soulPressStage, _enemySoulPressDamageInfo.damage));
        }

        // Example: a player stage of 2 against an enemy stage of 3 makes the player Repressed and
        // the enemy Suppress; equal stages make both Equally.
        if (_playerSoulPressDamageInfo.soulPressStage == _enemySoulPressDamageInfo.soulPressStage)
        {
            _playerSoulPressDamageInfo.state = SoulPressDamageInfo.SoulPressState.Equally;
            _enemySoulPressDamageInfo.state = SoulPressDamageInfo.SoulPressState.Equally;
        }
        else if (_playerSoulPressDamageInfo.soulPressStage < _enemySoulPressDamageInfo.soulPressStage)
        {
            _playerSoulPressDamageInfo.state = SoulPressDamageInfo.SoulPressState.Repressed;
            _enemySoulPressDamageInfo.state = SoulPressDamageInfo.SoulPressState.Suppress;
        }
        else
        {
            _playerSoulPressDamageInfo.state = SoulPressDamageInfo.SoulPressState.Suppress;
            _enemySoulPressDamageInfo.state = SoulPressDamageInfo.SoulPressState.Repressed;
        }

        // This runs only after both camps are processed, so each side's soul-press damage already
        // includes the contribution from both passes. Example: fighters at 100, 200 and 0 plus 80
        // soul-press damage give 380.
        _playerGroupDamage = CalculateGroupDamage(_playerDamageList) + _playerSoulPressDamageInfo.damage;
        _enemyGroupDamage = CalculateGroupDamage(_enemyDamageList) + _enemySoulPressDamageInfo.damage;
    }

    private void UpdateDamageList(Camp camp)
    {
        BattlePrepareMgr battlePrepareMgr = Singleton<GameManager>.Instance.BattlePrepareMgr;
        FighterGroup group;
        List<DamageInfo> damageList;
        if (camp == Camp.Player)
        {
            group = battlePrepareMgr.SelfGroup;
            damageList = _playerDamageList;
        }
        else
        {
            group = battlePrepareMgr.EnemyGroup;
            damageList = _enemyDamageList;
        }

        // attackDamage sums the soul-press damage this camp dealt; tempSelfSoulPressDamage sums
        // the soul-press damage it took, which is credited to the other side.
        float attackDamage = 0;
        float tempSelfSoulPressDamage = 0;
        int soulPressStage = 0;

        List<FighterMin> fighterList = group.FighterList;
        // Row i is overwritten from the i-th fighter; rows beyond the fighter count keep their
        // current contents.
        for (int i = 0; i < fighterList.Count; i++)
        {
            FighterMin fighter = fighterList[i];
            DamageInfo damageInfo = damageList[i];
            damageInfo.charId = fighter.Id;
            damageInfo.charLevel = group.GroupLevel;
            damageInfo.charStage = fighter.Stage;
            damageInfo.charGrowthLevel = fighter.GrowthLevel;
            ActorStatistics actorStatistics = GetActorStatistics(camp, fighter.Id);
            damageInfo.injuryDescription = GetInjuryDescription(actorStatistics);

            // No statistics for the fighter means it is treated as dead, with zero damage and live
            // time; the injury lookup above has already returned the last tier.
            if (actorStatistics == null)
            {
                damageInfo.damage = 0;
                damageInfo.liveTime = 0;
                damageInfo.isLive = false;
                // soulPressStage is overwritten for each fighter, so after the loop it holds the
                // last fighter's stage, or 0 if that fighter had no statistics.
                soulPressStage = 0;
            }
            else
            {
                // Soul-press damage in both directions is taken out of the fighter's total, so it
                // is counted once, in the side's soul-press figure. Example: a total of 500, with
                // 30 to self and 70 to the opponent, gives 400.
                damageInfo.damage = actorStatistics.TotalDamage - actorStatistics.SoulPressDamageToSelf - actorStatistics.SoulPressDamageToOpponent;
                damageInfo.liveTime = actorStatistics.LiveTime;
                damageInfo.isLive = actorStatistics.Actor.IsAlive;
                soulPressStage = actorStatistics.Actor.SoulPressStage;
                attackDamage += actorStatistics.SoulPressDamageToOpponent;
                tempSelfSoulPressDamage += actorStatistics.SoulPressDamageToSelf;
            }
            damageList[i] = damageInfo;
        }

        if (camp == Camp.Player)
        {
            // In the player pass, soul-press damage the player dealt goes to the player info and
            // soul-press damage the player took goes to the enemy info; the enemy pass mirrors
            // this.
            _playerSoulPressDamageInfo.damage += attackDamage;
            _enemySoulPressDamageInfo.damage += tempSelfSoulPressDamage;
            _playerSoulPressDamageInfo.soulPressStage = soulPressStage;
        }
        else
        {
            _enemySoulPressDamageInfo.damage += attackDamage;
            _playerSoulPressDamageInfo.damage += tempSelfSoulPressDamage;
            _enemySoulPressDamageInfo.soulPressStage = soulPressStage;
        }

        damageList.Sort(SortDamage);
    }

    /// <summary>
    /// Descending comparer: it returns -1 when a has more damage and 1 otherwise, including on
    /// ties.
    /// </summary>
    private static int SortDamage(DamageInfo a, DamageInfo b)
    {
        return a.damage > b.damage ? -1 : 1;
    }

    private static float CalculateGroupDamage(List<DamageInfo> damageList)
    {
        float totalDamage = 0;
        for (int damageIndex = 0; damageIndex < damageList.Count; damageIndex++)
        {
            totalDamage += damageList[damageIndex].damage;
        }

        return totalDamage;
    }

    /// <summary>
    /// Maps a fighter's remaining health ratio to an injury description id using four tiers from
    /// arena setting 1; each threshold is a config integer scaled by Global.INT_TO_FLOAT_FACTOR.
    /// </summary>
    private static int GetInjuryDescription(ActorStatistics actorStatistics)
    {
        ArenaSetting.InjuryDescription[] configInjuries = Singleton<ConfigManager>.Instance.ArenaSetting.GetConfigById(1).Injury;
        if (actorStatistics == null)
        {
            // Missing statistics map to the fourth tier, the same tier used below when none of the
            // health bands match.
            return configInjuries[3].descriptionId;
        }

        float percent = actorStatistics.Actor.Health / actorStatistics.Actor.MaxHealth;
        int descriptionId = 0;
        // Example: if tier 0's scaled threshold is 0.8 and health is 90 of 100, the ratio 0.9
        // selects tier 0.
        if (percent >= configInjuries[0].value * Global.INT_TO_FLOAT_FACTOR)
        {
            descriptionId = configInjuries[0].descriptionId;
        }
        else if (percent < configInjuries[0].value * Global.INT_TO_FLOAT_FACTOR && percent >= configInjuries[1].value * Global.INT_TO_FLOAT_FACTOR)
        {
            descriptionId = configInjuries[1].descriptionId;
        }
        else if (percent < configInjuries[2].value * Global.INT_TO_FLOAT_FACTOR && percent > configInjuries[3].value * Global.INT_TO_FLOAT_FACTOR)
        {
            descriptionId = configInjuries[2].descriptionId;
        }
        else
        {
            descriptionId = configInjuries[3].descriptionId;
        }
        return descriptionId;
    }

    /// <summary>
    /// The Player camp reads player statistics and the Enemy camp reads boss statistics; any other
    /// camp returns null, which callers treat as a dead fighter with no damage.
    /// </summary>
    private static ActorStatistics GetActorStatistics(Camp camp, int charId)
    {
        BattleStatisticsManager statisticsMgr = Singleton<BattleStatisticsManager>.Instance;
        ActorStatistics actorStatistics = null;
        if (camp == Camp.Player)
        {
            actorStatistics = statisticsMgr.GetPlayerStatistics(charId);
        }
        else if (camp == Camp.Enemy)
        {
            actorStatistics = statisticsMgr.GetBossStatistics(charId);
        }
        return actorStatistics;
    }

    private void UpdateTeamName()
    {
        BattlePrepareMgr manager = Singleton<GameManager>.Instance.BattlePrepareMgr;
        // Both labels use language string 3823 as a format string, with the team's group name as
        // its argument.
        labelPlayerName.text = string.Format(LanUtil.GetLanStr(3823), manager.SelfGroup.GroupName);
        labelEnemyName.text = string.Format(LanUtil.GetLanStr(3823), manager.EnemyGroup.GroupName);
    }
}
