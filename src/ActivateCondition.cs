/*
 * Marks a task condition as met when a girl has been met, a friendship level config is active, or
 * an assist skill is active, depending on the chosen type and id. OnEnable first checks the
 * current state and sets IsSuccess at once if the condition already holds. Otherwise it subscribes
 * one game-manager event for that type and records the subscription in a flag. Each handler
 * re-checks its own criterion and only ever sets IsSuccess to true. OnDisable removes just the
 * handlers whose flag is set and clears those flags.
 */
using UnityEngine;

public class ActivateCondition : TaskCondition
{
    public enum ActivateType
    {
        Friend,
        Girl,
        AssistSkill,
    }

    /// <summary>
    /// Each flag records that OnEnable subscribed the matching handler, so OnDisable removes only
    /// what was added.
    /// </summary>
    private bool _isRegistFriendEvent = false;
    private bool _isRegistGirlEvent = false;
    private bool _isRegisterAssistSkillEvent = false;

    private ActivateType _activateType = ActivateType.Friend;
    
    /// <summary>
    /// Read as a girl id, a friendship level config id or an assist skill id, according to
    /// _activateType.
    /// </summary>
    private int _activateId = 0;

    public ActivateCondition()
    {
    }

    public ActivateCondition(ActivateType type, int id, bool isAlwaysCheck = false)
    {
        _activateType = type;
        _activateId = id;
        IsAlwaysCheck = isAlwaysCheck;
    }

    public int Id
    {
        get { return _activateId; }
        set { _activateId = value; }
    }

    public ActivateType Type
    {
        get { return _activateType; }
        set { _activateType = value; }
    }

    protected override void OnEnable()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (_activateType == ActivateType.Girl)
        {
            // When the condition already holds, the method returns before subscribing, so no flag
            // is set and OnDisable has nothing to remove.
            if (gameMgr.GirlMgr.IsMetGirl(_activateId))
            {
                IsSuccess = true;
                return;
            }

            _isRegistGirlEvent = true;
            gameMgr.GirlMgr.OnInteractEvent += OnGirlInteract;
        }
        else if (_activateType == ActivateType.Friend)
        {
            bool isCan = IsCanUnLockFriendship();
            if (isCan)
            {
                IsSuccess = true;
                return;
            }

            _isRegistFriendEvent = true;
            gameMgr.MainPlayer.OnCharacterInfoChangedEvent += OnUnlockCharactersChanged;
        }
        else if (_activateType == ActivateType.AssistSkill)
        {
            if (gameMgr.Assist.IsAssistSkillActived(_activateId))
            {
                IsSuccess = true;
                return;
            }

            _isRegisterAssistSkillEvent = true;
            gameMgr.Assist.OnAssistSkillActiveEvent += OnAssistSkillActive;
        }
    }

    private void OnUnlockCharactersChanged(Character character, CharacterChangedType type)
    {
        // Other change kinds are ignored. On an unlock the whole friendship check is rerun rather
        // than looking at the changed character.
        if (type != CharacterChangedType.Unlock)
        {
            return;
        }
        
        bool isCan = IsCanUnLockFriendship();
        if (isCan)
        {
            IsSuccess = true;
        }
    }

    /// <summary>
    /// An id with no friendship level config yields false, so the condition keeps waiting on unlock
    /// events.
    /// </summary>
    private bool IsCanUnLockFriendship()
    {
        FriendshipLevelConfig cfg = Singleton<ConfigManager>.Instance.FriendshipLevel.GetConfigById(_activateId);
        if (cfg == null)
        {
            return false;
        }

        return Character.IsFriendshipLevelActived(cfg);
    }

    private void OnAssistSkillActive(int skillId)
    {
        // Only the activation of this exact skill id counts; events for other skills leave
        // IsSuccess untouched.
        if (_activateId == skillId)
        {
            IsSuccess = true;
        }
    }

    private void OnGirlInteract(GirlMgr.InteractType type, int girlId)
    {
        // Needs both the Randezvous interaction type and a matching girl id; other interactions
        // with the same girl do not count.
        if (type == GirlMgr.InteractType.Randezvous && _activateId == girlId)
        {
            IsSuccess = true;
        }
    }

    protected override void OnDisable()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (_isRegisterAssistSkillEvent)
        {
            gameMgr.Assist.OnAssistSkillActiveEvent -= OnAssistSkillActive;
            _isRegisterAssistSkillEvent = false;
        }
        if (_isRegistGirlEvent)
        {
            _isRegistGirlEvent = false;
            gameMgr.GirlMgr.OnInteractEvent -= OnGirlInteract;
        }
        if (_isRegistFriendEvent)
        {
            _isRegistFriendEvent = false;
            gameMgr.MainPlayer.OnCharacterInfoChangedEvent -= OnUnlockCharactersChanged;
        }
    }
}
