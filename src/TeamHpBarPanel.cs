/*
 * Shows one camp's team during battle: team name and level labels, a head icon per character, one
 * combined HP/MP/stamina bar, a floating HP bar per actor, loading icons at that camp's spawners,
 * and a passive-skill panel. When the OpenClosePanel starts opening, it subscribes to the
 * LevelManager spawn event chosen by camp and builds head icons and bar totals from the battle's
 * attribute lists. Each actor that spawns is subscribed to, tracked in _actorList and bound to a
 * pooled HpBar, and then the panel is rebuilt. Actor events recompute totals by summing over
 * _actorList. Closing detaches every handler and unbinds the bars but keeps the bar and icon
 * objects for reuse.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 战斗面板队伍信息
/// </summary>
public class TeamHpBarPanel : MonoBehaviour
{
    public UILabel teamNameLabel;
    public UILabel teamLevelLabel;
    public CharacterInfoController[] characterInfoControllerList;
    public CharacterHpBarController hpBarController;
    public CharacterPassiveSkillIcoPanel passiveSkillPanel;
    public HpBar hpBarPrefab;
    public LoadingIco loadingIco;
    public Camp camp;

    /// <summary>
    /// Taken from this GameObject in Awake; its open-start and close-start events drive the whole
    /// subscribe and unsubscribe cycle.
    /// </summary>
    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Passed to every LoadingIco.SetSpawner call, both when an icon is bound and when it is
    /// cleared.
    /// </summary>
    private Vector3 _targetOffset = new Vector3(0, 1, 0);
    /// <summary>
    /// Actors added in AddActor; they leave only through OnSkeletonAppear or when UnInit clears the
    /// list, so dead actors stay here and still count in the summed bar values.
    /// </summary>
    private List<ActorBasicState> _actorList = new List<ActorBasicState>();
    /// <summary>
    /// Pool of HpBar instances created under HUDRoot; a bar whose Actor is null is free for reuse,
    /// and bars are never destroyed here.
    /// </summary>
    private List<HpBar> _hpBarList = new List<HpBar>();
    /// <summary>
    /// Pool indexed by the order of this camp's spawners in AddLoadingIco.
    /// </summary>
    private List<LoadingIco> _loadingIcoList = new List<LoadingIco>();


    /// <summary>
    /// If hpBarController is unbound, nothing is subscribed and the panel never reacts to opening
    /// or closing. An OpenClosePanel component is expected on the same GameObject.
    /// </summary>
    private void Awake () {
        if (this.hpBarController == null) {
            if (Global.DEBUG) {
                Debug.LogWarning("TeamHpBarPanel not bind properly!");
            }
            return;
        }
        this._openClosePanel = base.GetComponent<OpenClosePanel>();
        this._openClosePanel.OnOpenStartEvent += this.OnOpenStart;
        this._openClosePanel.OnCloseStartEvent += this.OnCloseStart;
    }

    /// <summary>
    /// Subscribes first so actors that spawn later are picked up. The head info then gives the bar
    /// starting totals from attribute lists before any actor exists.
    /// </summary>
    private void OnOpenStart (object param) {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        // Any camp other than Self listens for boss appearances, while head info below is set only
        // for Self and Enemy.
        if (this.camp == Camp.Self) {
            levelMgr.PlayerSpawnEvent += this.OnPlayerSpawn;
        }
        else {
            levelMgr.BossAppearEvent += this.OnBossSpawn;
        }
        if (this.camp == Camp.Self) {
            this.SetPlayerHeadInfo();
        }
        else if (this.camp == Camp.Enemy) {
            this.SetEnemyHeadInfo();
        }
        this.InitTeamInfo();
    }

    /// <summary>
    /// Mirrors OnOpenStart by removing the same camp-dependent handler, so reopening does not
    /// subscribe twice.
    /// </summary>
    private void OnCloseStart () {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (this.camp == Camp.Self) {
            levelMgr.PlayerSpawnEvent -= this.OnPlayerSpawn;
        }
        else {
            levelMgr.BossAppearEvent -= this.OnBossSpawn;
        }
        this.UnInit();
    }

    private void OnPlayerSpawn (ActorBasicState actor) {
        this.AddActor(actor);
    }

    private void OnBossSpawn (ActorBasicState actor, bool isSpawn) {
        //只处理登场的情况
        if (isSpawn == false) {
            return;
        }
        this.AddActor(actor);
    }

    /// <summary>
    /// Detaches every handler that AddActor attached before clearing the list, so tracked actors
    /// can no longer call into a closed panel; loading icons are left as they are.
    /// </summary>
    private void UnInit () {
        for (int i = 0; i < this._actorList.Count; i++) {
            ActorBasicState actor = this._actorList[i];
            if (actor != null) {
                actor.OnHealthChangedEvent -= this.OnHealthChanged;
                actor.OnManaChangedEvent -= this.OnManaChanged;
                actor.OnStaminaChangedEvent -= this.OnStaminaChanged;
                actor.OnDyingEvent -= this.OnDying;
                actor.OnTriggerBuffEvent -= this.OnTriggerBuff;
                actor.OnResetAttibuteEvent -= this.OnResetAttibute;
            }
        }
        this._actorList.Clear();
        for (int j = 0; j < this._hpBarList.Count; j++) {
            // A null actor marks the bar free for the next AddHpBar.
            this._hpBarList[j].SetActor(null);
        }
        if (this.passiveSkillPanel != null) {
            this.passiveSkillPanel.Clear();
        }
    }

    /// <summary>
    /// Every tracked actor forwards its buff events here, so three filters apply: skeleton form, a
    /// skill that SoulSkeletonMgr recognises, and a camp equal to this panel's.
    /// </summary>
    private void OnTriggerBuff (Camp cp, FormType formType, int skillId, bool isAdd) {
        if (formType != FormType.Skeleton) {
            return;
        }
        if (SoulSkeletonMgr.IsSkeletonSkill(skillId) == false) {
            return;
        }
        //不是同一个阵营的也不理会
        if (cp != this.camp) {
            return;
        }
        //往被动技能框塞图标
        if (this.passiveSkillPanel != null) {
            if (Global.LOG) {
                Debug.Log(string.Format("OnTriggerBuff camp:{0} formType:{1} skillId:{2} panelCamp:{3}", cp, formType, skillId, this.camp));
            }
            // SetSkillEffect and SetBuff are both called whatever the first returns; a false from
            // either only dumps the tracked actors to the log.
            if (this.passiveSkillPanel.SetSkillEffect(skillId, isAdd) == false) {
                this.DebugActorInfo();
            }
            if (this.passiveSkillPanel.SetBuff(skillId, isAdd) == false) {
                this.DebugActorInfo();
            }
        }
    }

    /// <summary>
    /// Logging only: writes one line per tracked actor when Global.LOG is set.
    /// </summary>
    private void DebugActorInfo () {
        for (int i = 0; i < this._actorList.Count; i++) {
            ActorBasicState actor = this._actorList[i];
            if (Global.LOG) {
                Debug.Log(string.Format("camp:{0} charId:{1} formType:{2} panelCamp:{3}", actor.Attack.Camp, actor.Id, actor.FormType, this.camp));
            }
        }
    }

    /// <summary>
    /// If either label is unbound, this returns early and the passive-skill panel and loading icons
    /// are skipped too. Self reads SelfGroup; every other camp reads EnemyGroup.
    /// </summary>
    private void InitTeamInfo () {
        if (this.teamNameLabel == null || this.teamLevelLabel == null) {
            return;
        }
        BattlePrepareMgr prepare = Singleton<GameManager>.Instance.BattlePrepareMgr;
        FighterGroup group = this.camp == Camp.Self ? prepare.SelfGroup : prepare.EnemyGroup;
        // Format strings come from LanUtil by numeric key, with the group name or level as {0}.
        this.teamNameLabel.text = string.Format(LanUtil.GetLanStr(3823), group.GroupName);
        this.teamLevelLabel.text = string.Format(LanUtil.GetLanStr(3814), group.GroupLevel);
        // 在这里初始化被动技能能栏 有两个目的 一个是将被动技能图标放上去 第二个是将魂值标签那里放上魂值
        if (this.passiveSkillPanel != null) {
            this.passiveSkillPanel.SetSoulSkill(group);
        }
        this.AddLoadingIco();
    }

    /// <summary>
    /// Builds team-wide totals before actors exist. Hp, MaxHp and Mp pass through
    /// ActorInitializer.Decrypt, while Sta is used as is for both current and max. Example:
    /// characters with 100 and 150 Sta give sp = maxSp = 250, so the stamina bar starts full.
    /// </summary>
    private void InitBarInfo (List<CharacterAttributeInfo> actorInfoList) {
        float hp = 0;
        float maxHp = 0;
        float mp = 0;
        float maxMp = 0;
        float sp = 0;
        float maxSp = 0;
        for (int i = 0; i < actorInfoList.Count; i++) {
            CharacterAttributeInfo info = actorInfoList[i];
            hp += ActorInitializer.Decrypt(info.Hp);
            maxHp += ActorInitializer.Decrypt(info.MaxHp);
            mp += ActorInitializer.Decrypt(info.Mp);
            maxMp += ActorInitializer.Decrypt(info.Mp);
            sp += info.Sta;
            maxSp += info.Sta;
        }
        // Init replaces all six values at once.
        this.hpBarController.Init(hp, maxHp, mp, maxMp, sp, maxSp);
    }

    /// <summary>
    /// Controllers are matched to PlayerAttributeList by index; extra controllers are hidden and
    /// zeroed. Example: 3 controllers and 2 players leave controller 2 hidden.
    /// </summary>
    private void SetPlayerHeadInfo () {
        int count = this.characterInfoControllerList.Length;
        List<CharacterAttributeInfo> playerAttributeList = Singleton<GameManager>.Instance.Battle.PlayerAttributeList;
        for (int i = 0; i < count; i++) {
            CharacterInfoController characterInfoController = this.characterInfoControllerList[i];
            if (i < playerAttributeList.Count) {
                CharacterAttributeInfo info = playerAttributeList[i];
                characterInfoController.IsEnabled = true;
                characterInfoController.SetCharacter(info.CharacterId, info.Stage, info.GrowthLevel, 0);
            }
            else {
                characterInfoController.gameObject.SetActive(false);
                characterInfoController.SetCharacterManually(0, 0, 0, 0, 0, 0, 0, 0);
            }
        }
        this.InitBarInfo(playerAttributeList);
    }

    /// <summary>
    /// Display data comes from ConfigManager by CharacterId; an id with no config leaves its
    /// controller as it was. Extra controllers are zeroed but not deactivated.
    /// </summary>
    private void SetEnemyHeadInfo () {
        int count = this.characterInfoControllerList.Length;
        List<CharacterAttributeInfo> enemyAttributeList = Singleton<GameManager>.Instance.Battle.EnemyAttributeList;
        for (int i = 0; i < count; i++) {
            CharacterInfoController characterInfoController = this.characterInfoControllerList[i];
            if (i < enemyAttributeList.Count) {
                CharacterAttributeInfo attributeInfo = enemyAttributeList[i];
                CharacterConfig config = Singleton<ConfigManager>.Instance.Character.GetConfigById(attributeInfo.CharacterId);
                if (config != null) {
                    characterInfoController.IsEnabled = true;
                    characterInfoController.SetCharacterManually(config.ResourceId, attributeInfo.CharacterId, attributeInfo.Stage, config.RoleGrade, config.CharacterType, attributeInfo.GrowthLevel, 0, 0);
                }
            }
            else {
                characterInfoController.SetCharacterManually(0, 0, 0, 0, 0, 0, 0, 0);
            }
        }
        this.InitBarInfo(enemyAttributeList);
    }

    /// <summary>
    /// The head rebuild sets IsEnabled true on each filled controller, so dead tracked actors must
    /// be greyed afterwards. The attribute-based totals are then overwritten with live actor
    /// values.
    /// </summary>
    private void UpdatePanel () {
        if (this.camp == Camp.Self) {
            this.SetPlayerHeadInfo();
        }
        else if (this.camp == Camp.Enemy) {
            this.SetEnemyHeadInfo();
        }
        for (int i = 0; i < this._actorList.Count; i++) {
            if (this._actorList[i].IsAlive == false) {
                this.SetCharacterDesaturate(this._actorList[i].Id);
            }
        }

        this.UpdateBarInfo();
    }

    /// <summary>
    /// Sums live values over _actorList, dead actors included; max HP goes through GetMaxHp.
    /// </summary>
    private void UpdateBarInfo () {
        float hp = 0;
        float maxHp = 0;
        float mp = 0;
        float maxMp = 0;
        float sp = 0;
        float maxSp = 0;
        for (int i = 0; i < this._actorList.Count; i++) {
            ActorBasicState actor = this._actorList[i];
            hp += actor.Health;
            maxHp += this.GetMaxHp(actor);
            mp += actor.Mana;
            maxMp += actor.MaxMana;
            sp += actor.Stamina;
            maxSp += actor.MaxStamina;
        }
        this.hpBarController.Init(hp, maxHp, mp, maxMp, sp, maxSp);
    }

    /// <summary>
    /// Body form uses its own MaxHealth; any other form uses the larger of its own and its parent's
    /// maxHealth. Example: skeleton 800 with parent 1000 gives 1000; raised to 1200, it gives 1200
    /// and logs an increase of 200.
    /// </summary>
    private float GetMaxHp (ActorBasicState actor) {

        if (actor.FormType == FormType.Body) {
            return actor.MaxHealth;
        }
        if (Global.LOG && actor.MaxHealth > actor.ParentAttributes.maxHealth) {
            float addMaxHpTotal = actor.MaxHealth - actor.ParentAttributes.maxHealth;
            Debug.Log(string.Format("{0},累计增加血条上限总量:{1} time:{2}", actor.ActorName, addMaxHpTotal, Singleton<TimeManager>.Instance.SystemTimeInt));
        }
        return Mathf.Max(actor.MaxHealth, actor.ParentAttributes.maxHealth);
    }

    /// <summary>
    /// Recomputes maxima as well, whereas the per-stat handlers below update only current values.
    /// </summary>
    private void OnResetAttibute () {
        this.UpdateBarInfo();
    }

    /// <summary>
    /// Matches by character id and stops at the first hit, so body and skeleton forms sharing an Id
    /// grey the same icon.
    /// </summary>
    private void SetCharacterDesaturate (int charId) {
        for (int i = 0; i < this.characterInfoControllerList.Length; i++) {
            CharacterInfoController controller = this.characterInfoControllerList[i];
            if (controller.CharacterId == charId) {
                controller.IsEnabled = false;
                break;
            }
        }
    }

    /// <summary>
    /// Greys the icon and frees the bar but keeps the actor tracked and subscribed. For a skeleton
    /// it also calls OnSkeletonAppear with false, which removes a dead skeleton entry with the same
    /// camp and Id.
    /// </summary>
    private void OnDying (ActorBasicState actor) {
        for (int i = 0; i < this._actorList.Count; i++) {
            ActorBasicState info = this._actorList[i];
            if (info.Id == actor.Id) {
                //变灰设置为暗
                this.SetCharacterDesaturate(actor.Id);
                //解除血条绑定
                this.ResetHpBar(actor);
                break;
            }
        }
        if (actor.FormType == FormType.Skeleton) {
            this.OnSkeletonAppear(actor, false);
        }
    }

    private void ResetHpBar (ActorBasicState actor) {
        for (int i = 0; i < this._hpBarList.Count; i++) {
            HpBar bar = this._hpBarList[i];
            if (bar.Actor == actor) {
                bar.SetActor(null);
                break;
            }
        }
    }

    /// <summary>
    /// 骨骼出现或者消失
    /// </summary>
    /// <param name="targetActor">骨骼依附的玩家角色</param>
    /// <param name="isSpawn">true 骨骼出现 false 骨骼消失</param>
    private void OnSkeletonAppear (ActorBasicState targetActor, bool isSpawn) {
        // On spawn the search targets the dead body the skeleton shares an Id with; on despawn it
        // targets the dead skeleton. Example: body 5 dies and stays tracked; skeleton 5 spawns,
        // and body 5 is unsubscribed, unbound and removed.
        FormType formType = isSpawn ? FormType.Body : FormType.Skeleton;
        for (int i = 0; i < this._actorList.Count; i++) {
            ActorBasicState actor = this._actorList[i];
            //阵营、Id相同且形态匹配，但是处于死亡状态的 (同一ID有可能同时出现主体和骨骼两种形态)
            if (actor.Attack.Camp == targetActor.Attack.Camp
                && actor.Id == targetActor.Id
                && actor.FormType == formType
                && actor.IsAlive == false) {
                // Removes the same handlers AddActor attached, so the dropped actor stops updating
                // this panel.
                actor.OnHealthChangedEvent -= this.OnHealthChanged;
                actor.OnManaChangedEvent -= this.OnManaChanged;
                actor.OnStaminaChangedEvent -= this.OnStaminaChanged;
                actor.OnDyingEvent -= this.OnDying;

                actor.OnTriggerBuffEvent -= this.OnTriggerBuff;
                actor.OnResetAttibuteEvent -= this.OnResetAttibute;
                this.RemoveMiniHpBar(actor);
                // Removal shifts later indices; the loop stops after one match.
                this._actorList.RemoveAt(i);

                if (Global.LOG) {
                    Debug.Log(string.Format("TeamHpBarPanel camp:{0},删除{1}引用", this.camp, actor.ActorName));
                }
                break;
            }
        }
    }

    /// <summary>
    /// Subscriptions come before the list add, and the add comes before AddHpBar.
    /// </summary>
    private void AddActor (ActorBasicState actor) {
        actor.OnHealthChangedEvent += this.OnHealthChanged;
        actor.OnManaChangedEvent += this.OnManaChanged;
        actor.OnStaminaChangedEvent += this.OnStaminaChanged;
        actor.OnDyingEvent += this.OnDying;
        actor.OnTriggerBuffEvent += this.OnTriggerBuff;
        actor.OnResetAttibuteEvent += this.OnResetAttibute;
        this._actorList.Add(actor);

        // AddHpBar also clears the loading icon for this actor's Id once a bar is bound.
        this.AddHpBar(actor);
        // Runs after the add, but the search requires Body form and IsAlive false, so it finds the
        // dead body rather than this skeleton.
        if (actor.FormType == FormType.Skeleton) {
            this.OnSkeletonAppear(actor, true);
        }
        // 初始化被动技能栏信息
        this.InitSkeletonSkillInfo(actor);
        //刷新主面板所有头像和信息
        this.UpdatePanel();
    }

    /// <summary>
    /// If HUDRoot.go or the prefab is missing, it returns before RemoveLoadingIco, so the spawner's
    /// loading icon also stays.
    /// </summary>
    private void AddHpBar (ActorBasicState actor) {
        if (HUDRoot.go == null) {
            if (Global.DEBUG) {
                Debug.LogWarning("Failed to find HUDRoot.");
            }
            return;
        }
        if (this.hpBarPrefab == null) {
            if (Global.DEBUG) {
                Debug.LogWarning("HpBar prefab not bind!");
            }
            return;
        }
        // Unbound bars are reused; a new bar is made only when every existing bar is bound.
        HpBar bar = null;
        for (int i = 0; i < this._hpBarList.Count; i++) {
            if (this._hpBarList[i].Actor == null) {
                bar = this._hpBarList[i];
                break;
            }
        }
        if (bar == null) {
            // Created as a child of HUDRoot and kept in the pool for the panel's lifetime.
            GameObject enemyChild = NGUITools.AddChild(HUDRoot.go, this.hpBarPrefab.gameObject);
            bar = enemyChild.GetComponent<HpBar>();
            this._hpBarList.Add(bar);
        }
        bar.SetActor(actor);

        this.RemoveLoadingIco(actor.Id);
    }

    /// <summary>
    /// Binds one icon per spawner of this camp, using a running index into the pool. Example:
    /// spawners [Self, Enemy, Self] on a Self panel bind icons 0 and 1 to spawners 0 and 2.
    /// </summary>
    private void AddLoadingIco () {
        if (HUDRoot.go == null) {
            if (Global.DEBUG) {
                Debug.LogWarning("Failed to find HUDRoot.");
            }
            return;
        }
        if (this.loadingIco == null) {
            if (Global.DEBUG) {
                Debug.LogWarning("loadingIco prefab not bind!");
            }
            return;
        }
        List<Spawner> spawnerList = Singleton<SpawnManager>.Instance.SpawnerList;
        int index = 0;
        for (int i = 0; i < spawnerList.Count; i++) {
            Spawner spawner = spawnerList[i];
            if (spawner.camp == this.camp) {
                LoadingIco ico = this.GetLoadingIco(index);
                ico.SetSpawner(spawner, this._targetOffset);
                index++;
            }
        }
    }

    /// <summary>
    /// Callers pass indices one by one from zero, so the else branch always appends exactly at the
    /// requested index.
    /// </summary>
    private LoadingIco GetLoadingIco (int index) {
        LoadingIco ico = null;
        if (index < this._loadingIcoList.Count) {
            ico = this._loadingIcoList[index];
        }
        else {
            GameObject icoGo = NGUITools.AddChild(HUDRoot.go, this.loadingIco.gameObject);
            ico = icoGo.GetComponent<LoadingIco>();
            this._loadingIcoList.Add(ico);
        }
        return ico;
    }

    /// <summary>
    /// 每次添加和删除前确保血条绑定已经同步了
    /// </summary>
    /// <param name="charId"></param>
    private void RemoveLoadingIco (int charId) {
        for (int i = 0; i < this._loadingIcoList.Count; i++) {
            LoadingIco ico = this._loadingIcoList[i];
            if (ico.CharId == charId) {
                // Passing a null spawner unbinds the first icon whose CharId matches.
                ico.SetSpawner(null, this._targetOffset);
                break;
            }
        }
    }

    /// <summary>
    /// 每次添加和删除前确保血条绑定已经同步了
    /// </summary>
    /// <param name="actor"></param>
    private void RemoveMiniHpBar (ActorBasicState actor) {
        // Matches by reference and unbinds only the first bar found.
        for (int i = 0; i < this._hpBarList.Count; i++) {
            HpBar bar = this._hpBarList[i];
            if (bar.Actor == actor) {
                //确定该死亡的角色怪物和血条绑定正确
                if (Global.LOG)
                {
                    Debug.LogFormat("移除小血条 : 比对actor -->角色 -> {0} , 阵营 - > {1} ,id -> {2} ,存活 - > {3} <--  实际移除actor -->角色 -> {4} , 阵营 - > {5} ,id -> {6} ,存活 - > {7} <--", actor.ActorName, actor.Attack.Camp, actor.Id, actor.IsAlive, bar.Actor.ActorName, bar.Actor.Attack.Camp, bar.Actor.Id, bar.Actor.IsAlive);
                }

                bar.SetActor(null);
                break;
            }
        }
    }

    /// <summary>
    /// Ignores delta and type and re-sums Health over all tracked actors; only the current value
    /// changes, not the max.
    /// </summary>
    private void OnHealthChanged (float delta, ActorBasicState.HpChangeMiscType type) {
        float hp = 0;
        for (int i = 0; i < this._actorList.Count; i++) {
            ActorBasicState actor = this._actorList[i];
            hp += actor.Health;
        }
        this.hpBarController.Hp = hp;
    }

    /// <summary>
    /// Same re-summing approach as OnHealthChanged, applied to Mana.
    /// </summary>
    private void OnManaChanged (float delta) {
        float mp = 0;
        for (int i = 0; i < this._actorList.Count; i++) {
            ActorBasicState actor = this._actorList[i];
            mp += actor.Mana;
        }
        this.hpBarController.Mp = mp;
    }

    /// <summary>
    /// Same re-summing approach, applied to Stamina.
    /// </summary>
    private void OnStaminaChanged (float delta) {
        float sp = 0;
        for (int i = 0; i < this._actorList.Count; i++) {
            ActorBasicState actor = this._actorList[i];
            sp += actor.Stamina;
        }
        this.hpBarController.Sp = sp;
    }

    /// <summary>
    /// 初始化被动技能栏信息
    /// </summary>
    /// <param name="actor"></param>
    private void InitSkeletonSkillInfo (ActorBasicState actor) {
        // Only skeleton-form actors initialise the passive-skill panel.
        if (actor.FormType != FormType.Skeleton) {
            return;
        }
        if (this.passiveSkillPanel != null) {
            this.passiveSkillPanel.Init(actor);
        }
    }

    /// <summary>
    /// 点击魂值显示魂值面板
    /// </summary>
    public void ShowCharacterSoulSkillPanel () {
        // Passes this panel's camp as the parameter, so the opened panel can tell which side was
        // clicked.
        Singleton<UIManager>.Instance.OpenPanel(PanelType.CharacterSupportSkillPanel, false, this.camp, null);
    }
}
