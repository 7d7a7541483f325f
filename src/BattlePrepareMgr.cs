/*
 * Keeps the player's and the enemy's fighter data for the battle-preparation screen and raises
 * events when it changes. A ResetPrepareBattle overload starts each session. It stores the battle
 * system type first, because the fight power, assist power and soul resonance lookups all read it.
 * It then fills the self group (one fighter, or a list of ids) and the enemy group. After that,
 * attribute-change, soul-resonance and assist-confirm notifications from other managers come in
 * through the handlers hooked up in Init, and these refresh the group data and re-raise change
 * events. The groups and id list are exposed by reference, so UI reads the live data.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattlePrepareMgr : GameSystem
{
    public event Callback OnSelfFightPowerChangeEvent;
    public event Callback OnSelfSoulResonanceChangeEvent;
    /// <summary>
    /// Raised by both SetEnemyFighter overloads with the caller's isSpecial flag.
    /// </summary>
    public event Callback<bool> OnEnemyInfoChangedEvent; // bool-是否停留检查（目前略过了Character和SoulResonance的限制）
    /// <summary>
    /// Raised only by the two single-fighter ResetPrepareBattle overloads that take enemy stats or
    /// just ids; the list and named-enemy overloads do not raise it.
    /// </summary>
    public event Callback<BattleSystemType> OnResetPlayerEvent;

    /// <summary>
    /// Defaults to Mission until a ResetPrepareBattle call replaces it.
    /// </summary>
    private BattleSystemType _systemType = BattleSystemType.Mission;
    private readonly FighterGroup _selfGroup;
    /// <summary>
    /// Holds the single selected fighter; its Id is what the attribute handler and
    /// UpdateSelfFighterPower rely on to find the current character.
    /// </summary>
    private FighterMin _selfFighterMin;
    private readonly List<int> _selfFighterIds; //保存长度>1的上阵的佣兵id数
    private readonly FighterGroup _enemyGroup;
    private FighterMin _enemyFighterMin;
    private List<CharacterExtra> _selectCharacterExtra; //只有选中的佣兵，才传该数据，否则镇传null

    public BattlePrepareMgr()
    {
        _selfGroup = new FighterGroup(FighterGroupType.Self);
        _selfFighterIds = new List<int>();
        _enemyGroup = new FighterGroup(FighterGroupType.Enemy);
    }

    /// <summary>
    /// Hooks three manager events; Destroy removes the same three handlers.
    /// </summary>
    public override void Init()
    {
        GameManager game = Singleton<GameManager>.Instance;

        game.MainPlayer.OnCharacterAttributeChangedEvent += OnCharacterAttributeChanged;
        game.SoulResonanceMgr.OnSelectedSoulResonanceChangedEvent += OnSelectedSoulResonanceChanged;
        game.AssistCharacterMgr.OnConfirmAssistFigherCharacterEvent += OnUpdateAssistFightPower;
    }


    public override void Destroy()
    {
        GameManager game = Singleton<GameManager>.Instance;
        // The GameManager may already be gone during shutdown, so unsubscribing is skipped rather
        // than dereferencing null.
        if (game != null)
        {
            game.MainPlayer.OnCharacterAttributeChangedEvent -= OnCharacterAttributeChanged;
            game.SoulResonanceMgr.OnSelectedSoulResonanceChangedEvent -= OnSelectedSoulResonanceChanged;
            game.AssistCharacterMgr.OnConfirmAssistFigherCharacterEvent -= OnUpdateAssistFightPower;
        }
    }

    public override void OnLogin(bool isInit)
    {
        if (!isInit) return;
    }

    private void OnCharacterAttributeChanged(Character character, int changeType)
    {
        // Changes to any character other than the selected one are ignored.
        if (_selfFighterMin.Id != character.Info.CharId) return;

        // Only changes with the 2 bit set trigger a recompute; for example, changeType 3 passes
        // while 4 or 1 returns here.
        if ((changeType & 2) == 0)
        {
            return;
        }

        UpdateSelfFighterPower();
    }

    private void OnSelectedSoulResonanceChanged()
    {
        // Rebuilds the self group's resonance list before notifying, so listeners see the new
        // selection.
        SetSelfSoulResonanceList();

        if (OnSelfSoulResonanceChangeEvent != null)
        {
            OnSelfSoulResonanceChangeEvent();
        }
    }

    private void OnUpdateAssistFightPower(BattleSystemType type)
    {
        // Assist confirmations for another battle system do not change this session's power.
        if (type != _systemType)
        {
            return;
        }

        UpdateSelfFighterPower();
    }

    /// <summary>
    /// Looks the character up on the main player; an unknown id clears both the fighter and the
    /// self group, so the screen shows no fighter.
    /// </summary>
    public void SetSelfFighter(int charId)
    {
        GameManager game = Singleton<GameManager>.Instance;
        var ch = game.MainPlayer.GetCharacterById(charId);
        if (ch == null)
        {
            _selfFighterMin.Clear();
            _selfGroup.Clear();
            return;
        }

        // Power is the character's own fight ability, plus the assist character's power when the
        // system config allows support. For example, 1000 plus an assist of 250 is stored as 1250.
        float power = ch.FightAbility;
        SystemGlobalConfig data = SystemGlobalConfigs.GetSystemGlobalConfig(_systemType);
        if (data.SupportCharacter == 1)
        {
            power += game.AssistCharacterMgr.GetAssistFightCharacterPower(_systemType);
        }

        // The last two arguments are zero here; the multi-fighter path in SetSelfFighters fills
        // them with soul ability data.
        _selfFighterMin.Set(charId, ch.Stage, ch.GrowthLevel, power, 0,0);
        _selfGroup.SetFigherInfo(_selfFighterMin, game.MainPlayer.PlayerInfo.PlayerLevel);
    }

    /// <summary>
    /// Named-enemy variant: passes a display name and level to the group, and is used by the
    /// ResetPrepareBattle overload that takes enemyName.
    /// </summary>
    private void SetEnemyFighter(int charId, string name, int lv, int stage=0, int growthLevel=0, int power=0, bool isSpecial = false)
    {
        _enemyFighterMin.Set(charId, stage, growthLevel, power, 0, 0);
        _enemyGroup.SetFigherInfo(_enemyFighterMin, name, lv);

        if (OnEnemyInfoChangedEvent != null)
        {
            OnEnemyInfoChangedEvent.Invoke(isSpecial);
        }
    }

    /// <summary>
    /// Unnamed variant: the group receives only the level, and all stats default to 0, as when only
    /// an enemy id is given.
    /// </summary>
    private void SetEnemyFighter(int charId, int stage=0, int growthLevel=0, int power=0, int lv=0, bool isSpecial = false)
    {
        _enemyFighterMin.Set(charId, stage, growthLevel, power, 0, 0);
        _enemyGroup.SetFigherInfo(_enemyFighterMin, lv);

        if (OnEnemyInfoChangedEvent != null)
        {
            OnEnemyInfoChangedEvent.Invoke(isSpecial);
        }
    }

    public void ResetPrepareBattle(BattleSystemType systemType, int selfId, int enemyId, int stage, int growthLevel, int power, int lv, List<CharacterExtra> selectCharacterExtra = null, bool isSpecial = false) 
    {
        // Must be set before the calls below, since SetSelfFighter and SetSelfSoulResonanceList
        // read _systemType.
        _systemType = systemType;

        SetSelfFighter(selfId);
        SetSelfSoulResonanceList();
        SetEnemyFighter(enemyId, stage, growthLevel, power, lv, isSpecial);
        _selectCharacterExtra = selectCharacterExtra;

        if (OnResetPlayerEvent != null)
        {
            OnResetPlayerEvent(systemType);
        }
    }


    public void ResetPrepareBattle(BattleSystemType systemType, int selfId, int enemyId, List<CharacterExtra> selectCharacterExtra = null)
    {
        _systemType = systemType;

        SetSelfFighter(selfId);
        SetSelfSoulResonanceList();
        SetEnemyFighter(enemyId);
        _selectCharacterExtra = selectCharacterExtra;

        if (OnResetPlayerEvent != null)
        {
            OnResetPlayerEvent(systemType);
        }
    }


    /// <summary>
    /// Returns true unless an entry for the selected fighter has hp below 1.0. A null or empty
    /// list, or no selected fighter (Id &lt;= 0), also gives true. For example, an entry with hp
    /// 0.6 gives false; 1.0 gives true.
    /// </summary>
    public bool IsCurrentCharacterHPFull()
    {
        bool ret = true;
        if (_selectCharacterExtra == null || _selectCharacterExtra.Count == 0 || _selfFighterMin.Id <= 0)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.Log(string.Format("currentCharacterid-> {0}, but _selectCharacterExtra is empty!", _selfFighterMin.Id));
            }
            return ret;
        }
        for (int i = 0; i < _selectCharacterExtra.Count; i++)
        {
            if (_selectCharacterExtra[i].charId == _selfFighterMin.Id)
            {
                if (_selectCharacterExtra[i].hp < 1.0f)
                {
                    ret = false;
                    break;
                }
                else
                {
                    ret = true;
                }
            }
        }
        return ret;
    }


    /// <summary>
    /// Rebuilds the self fighter from its current Id so that fight ability and assist power are
    /// read again, then notifies listeners.
    /// </summary>
    public void UpdateSelfFighterPower()
    {
        SetSelfFighter(_selfFighterMin.Id);

        if (OnSelfFightPowerChangeEvent != null)
        {
            OnSelfFightPowerChangeEvent.Invoke();
        }
    }

    /// <summary>
    /// Multi-fighter setup: the id list is copied in rather than kept, so later changes to the
    /// caller's list do not affect this manager.
    /// </summary>
    public void ResetPrepareBattle(BattleSystemType systemType, List<int> selfFighterIds, FighterGroup enemyFighter, List<CharacterExtra> selectCharacterExtra=null)
    {
        _systemType = systemType;

        _selfFighterIds.Clear();
        _selfFighterIds.AddRange(selfFighterIds);
        SetSelfFighters();
        SetSelfSoulResonanceList();

        // _enemyGroup is readonly, so the passed group is cloned into it instead of replacing the
        // reference.
        _enemyGroup.DeepClone(enemyFighter);
        _selectCharacterExtra = selectCharacterExtra;
    }

    public void ResetPrepareBattle(BattleSystemType systemType, int selfId, int enemyId, string enemyName, int enemyLv, List<CharacterExtra> selectCharacterExtra = null)
    {
        _systemType = systemType;

        SetSelfFighter(selfId);
        SetSelfSoulResonanceList();
        SetEnemyFighter(enemyId, enemyName, enemyLv);
        _selectCharacterExtra = selectCharacterExtra;
    }

    /// <summary>
    /// Resizes the self group's fighter list to match _selfFighterIds. Surplus entries are cut from
    /// the end, existing slots are reused, and new ones are appended. Ids with no matching
    /// character are skipped without adding an entry. For example, ids [5,7,9] with one old entry
    /// and no character for 7: slot 0 is reused for 5, and 9 is appended at slot 1.
    /// </summary>
    private void SetSelfFighters()
    {
        List<FighterMin> originFighterList = _selfGroup.FighterList;
        int originCount = originFighterList.Count;
        int count = _selfFighterIds.Count;           

        if (originCount > count)
        {
            originFighterList.RemoveRange(count, originCount - count);
        }

        GameManager game = Singleton<GameManager>.Instance;
        MainPlayer player = game.MainPlayer;
        Character ch = null;
        for (int i = 0; i < count; i++)
        {
            int charId = _selfFighterIds[i];
            ch = player.GetCharacterById(charId);
            if (ch == null) continue;           
            FighterMin minFighter;
            int slot = i;
            if (originCount > i)
            {
                minFighter = originFighterList[i];
            }
            else
            {
                minFighter = new FighterMin();
                originFighterList.Add(minFighter);
                // An appended entry lands at the list's end, which is earlier than i when an
                // earlier id was skipped.
                slot = originFighterList.Count - 1;
            }

            // Each fighter carries its assist soul ability's effect id and the player's level in
            // that ability.
            SoulAbilityConfig soulAbility = SoulAbilityMgr.GetCharacterAssistSoulAbility(charId);
            SoulAbilityInfo info = game.SoulAbilityMgr.GetSoulAbilityInfo(charId, soulAbility.ID);

            minFighter.Set(_selfFighterIds[i],ch.Stage, ch.GrowthLevel, ch.FightAbility, soulAbility.EffectId, info.SoulAbilityLevel);
            // Writing back keeps the list entry in step with minFighter whether FighterMin is a
            // value or reference type.
            originFighterList[slot] = minFighter;
        }

        // Group-level info (player level, name, soul skeleton stage) is set once after all
        // fighters.
        _selfGroup.SetFigherInfo(player.PlayerInfo.PlayerLevel, player.PlayerInfo.PlayerName, game.SoulSkeletonMgr.CurStage);
    }

    private void SetSelfSoulResonanceList()
    {
        // Cleared first, so a mode without resonance support ends up with an empty list rather
        // than stale entries.
        _selfGroup.ClearSoulResonanceList();

        //不支持魂共鸣的模式，不显示魂共鸣
        if (!SoulResonanceMgr.IsSupport(_systemType))
        {
            return;
        }

        GameManager game = Singleton<GameManager>.Instance;
        SoulResonanceMgr manager = game.SoulResonanceMgr;
        List<int> selectIds = _systemType == BattleSystemType.GangBattle
            ? game.GangBattleMgr.SoulResonanceIds
            : manager.SelectSoulResonanceList; //帮派战获取固定的魂共鸣，不获取历史组队情况。

        for (int i = 0; i < selectIds.Count; i++)
        {
            _selfGroup.AddSoulResonace(manager.GetSoulResonance(selectIds[i]));
        }
    }

    /// <summary>
    /// Duplicate ids are ignored; otherwise the whole group is rebuilt.
    /// </summary>
    public void AddSelfFighter(int charId)
    {
        if (_selfFighterIds.IndexOf(charId) != -1) return;

        _selfFighterIds.Add(charId);
        SetSelfFighters();
    }


    /// <summary>
    /// Unknown ids are ignored; removal rebuilds the group, so fighters shift down one slot.
    /// </summary>
    public void RemoveSelfFighter(int charId)
    {
        int index = _selfFighterIds.IndexOf(charId);
        if (index == -1) return;

        _selfFighterIds.RemoveAt(index);
        SetSelfFighters();
    }

    public BattleSystemType SystemType { get { return _systemType; } }
    public List<CharacterExtra> SelectCharacterExtra { get { return _selectCharacterExtra; } }
    public FighterGroup EnemyGroup { get { return _enemyGroup; } }
    public FighterGroup SelfGroup { get { return _selfGroup; } }
    /// <summary>
    /// Returns the live list; editing it directly does not rebuild the group until SetSelfFighters
    /// runs.
    /// </summary>
    public List<int> SelfFighterIds { get { return _selfFighterIds; } }
    public int SelfFighterId { get { return _selfGroup.FighterId; } }
}
