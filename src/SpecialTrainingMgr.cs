/*
 * Coordinates character training on the client. It keeps a CharacterTraining record for each
 * unlocked character, the ids of characters with a trainable buff, at most one nine-box session
 * and one multi-run result. Public Start, Open and Finish calls check locally and send requests;
 * the protocol handlers apply server results to the session objects and raise events for the UI.
 * Finishing writes the new buff level into the character record, re-evaluates that character's
 * trainability and then clears the session. Init subscribes to messages, OnLogin resets state and
 * OnStart checks the open level. Bomb-removal soul costs come from config and an activity
 * discount.
 */
using System.Collections.Generic;

public class SpecialTrainingMgr : GameSystem
{

    // 格子数量
    public const int MAX_BOX_NUM = 9;

    /// <summary>
    /// Number of runs in a multi-run training, used by the gold and soul estimates below.
    /// </summary>
    public const int SPECIAL_TIMES_TRAINING = 10;

    /// <summary>
    /// The dictionary and the list hold the same CharacterTraining objects and are filled together.
    /// The list gives a stable order when iterating.
    /// </summary>
    private Dictionary<int, CharacterTraining> _characterTrainingDic;
    private List<CharacterTraining> _characterTrainingList;
    /// <summary>
    /// Ids of characters with at least one buff that passes TrainingCheck. The full rebuild adds
    /// each character at most once.
    /// </summary>
    private List<int> _curCanTrainingList;
    /// <summary>
    /// Scratch lists reused by GetRandomOneKeyTrainingBoxList. The returned list is overwritten on
    /// the next call.
    /// </summary>
    private BetterList<int> _oneKeyBoxList = new BetterList<int>();
    private BetterList<int> _randomOneKeyBoxList = new BetterList<int>();


    private CharacterTrainingBoxes _curCharacterTrainingBoxes = null;
    private ManyTimesCharacterTrainingInfo _curCharacterManyTrainings = null;

    private bool _isSystemOpened = false;

    private bool _isAutoFirePlaying;

    /// <summary>
    /// Multiplied by Global.INT_TO_FLOAT_FACTOR when costs are computed. 10000 is the value used
    /// when no discount activity supplies one.
    /// </summary>
    private int _removeBombDiscount = 10000;

    public SpecialTrainingMgr()
    {
        _characterTrainingDic = new Dictionary<int, CharacterTraining>();
        _characterTrainingList = new List<CharacterTraining>();
        _curCanTrainingList = new List<int>();
    }

    public event Callback OnInitCharacterTrainingInfoEvent;
    public event Callback OnStartTrainingEvent;
    public event Callback<int> OnNewTraingBoxEvent;
    public event Callback OnFinishedOpenAllTrainingBoxEvent;
    public event Callback OnTrainingFinishedEvent;
    public event Callback OnCrossBombEvent;
    public event Callback OnCanTrainingChangeEvent;
    public event Callback OnOneKeyTrainingFinishedEvent;
    public event Callback OnRemoveBombDiscountChangedEvent;
    public event Callback<StartManyTrainingResult> OnTenTrainingFinishedEvent;

    public bool IsSystemOpen
    {
        get { return _isSystemOpened; }
    }

    public bool IsAutoFirePlaying
    {
        get
        {
            return _isAutoFirePlaying;
        }
        set
        {
            _isAutoFirePlaying = value;
        }
    }

    public int CurTrainingCharacter
    {
        get
        {
            // Falls back from the box session to the multi-run result, and then to the mission's
            // fighting character.
            if (_curCharacterTrainingBoxes != null)
            {
                return _curCharacterTrainingBoxes.CharId;
            }
            if (_curCharacterManyTrainings != null)
            {
                return _curCharacterManyTrainings.CharacterId;
            }
            return Singleton<GameManager>.Instance.Mission.FightingCharacter;
        }
    }

    /// <summary>
    /// 格子训练数据
    /// </summary>
    public CharacterTrainingBoxes CurCharacterTrainingBoxes
    {
        get {return _curCharacterTrainingBoxes;   }
    }

    public ManyTimesCharacterTrainingInfo CurCharacterManyTraining
    {
        get { return _curCharacterManyTrainings; }
    }

    public bool IsTraining
    {
        get { return _curCharacterTrainingBoxes != null || _curCharacterManyTrainings != null; }
    }

    public BetterList<int> CurRandomOneKeyTrainingBoxList
    {
        get { return _randomOneKeyBoxList; }
    }

    /// <summary>
    /// 是否有可以训练的角色
    /// </summary>
    public bool HasCanTrainingCharacter
    {
        get
        {
            // An active box session counts as trainable even when the can-train list is empty.
            if (_curCharacterTrainingBoxes != null)
            {
                return true;
            }
            return _curCanTrainingList.Count > 0;
        }
    }

    public List<int> CurCanTrainingList
    {
        get { return _curCanTrainingList; }
    }

    /// <summary>
    /// 当前移除炸弹打折
    /// </summary>
    public int RemoveBombDiscount
    {
        get { return _removeBombDiscount; }
        private set
        {
            // The event fires only on a real change.
            if (_removeBombDiscount == value)
            {
                return;
            }
            _removeBombDiscount = value;
            if (OnRemoveBombDiscountChangedEvent != null)
            {
                OnRemoveBombDiscountChangedEvent();
            }
        }
    }

    public override void Destroy()
    {
        UnityNetWork netWork = Singleton<UnityNetWork>.Instance;
        if (netWork != null)
        {
            Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
            protocol.OnResSpecialTrainingInfoMessage -= ResSpecialTrainingInfoMsg;
            protocol.OnResBeginSpecialTrainingMessage -= ResStartSpecialTrainingMsg;
            protocol.OnResOpenSpecialTrainingBoxMessage -= ResOpenSpecialTrainingBoxMsg;
            protocol.OnResFinishSpecialTrainingMessage -= ResFinishSpecialTrainingMsg;
            protocol.OnResUseSubstituteMessage -= ResUseSubstituteMsg;
            protocol.OnResOneKeySpecialTrainingMessage -= ResOneKeySpecialTrainingMsg;
            protocol.OnResTenTimesSpecialTrainingMessage -= ResTenTimesSpecialTrainingMsg;
        }

        GameManager gm = Singleton<GameManager>.Instance;
        if (gm != null)
        {
            gm.MainPlayer.OnCharacterListReceivedEvent -= OnCharacterListReceived;
            gm.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChange;
            gm.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;

            CampMgr campMgr = gm.CampMgr;
            campMgr.OnActivitiesChangeEvent -= OnActivitiesChange;
            campMgr.OnActivityChangeEvent -= OnActivityChange;
        }
    }

    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        // Sessions and records are dropped on a fresh login. Records come back when the character
        // list arrives.
        _curCharacterTrainingBoxes = null;
        _curCharacterManyTrainings = null;
        _isSystemOpened = false;

        _characterTrainingDic.Clear();
        _characterTrainingList.Clear();
        _curCanTrainingList.Clear();
    }

    public override void Init()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResSpecialTrainingInfoMessage += ResSpecialTrainingInfoMsg;
        protocol.OnResBeginSpecialTrainingMessage += ResStartSpecialTrainingMsg;
        protocol.OnResOpenSpecialTrainingBoxMessage += ResOpenSpecialTrainingBoxMsg;
        protocol.OnResFinishSpecialTrainingMessage += ResFinishSpecialTrainingMsg;
        protocol.OnResUseSubstituteMessage += ResUseSubstituteMsg;
        protocol.OnResOneKeySpecialTrainingMessage += ResOneKeySpecialTrainingMsg;
        protocol.OnResTenTimesSpecialTrainingMessage += ResTenTimesSpecialTrainingMsg;

        GameManager gm = Singleton<GameManager>.Instance;
        gm.MainPlayer.OnCharacterListReceivedEvent += OnCharacterListReceived;
        gm.MainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChange;
        gm.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;

        CampMgr campMgr = gm.CampMgr;
        campMgr.OnActivitiesChangeEvent += OnActivitiesChange;
        campMgr.OnActivityChangeEvent += OnActivityChange;
    }

    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        // Reuses the level handler so the open-level check also runs at start. The value argument
        // is not read there.
        OnPlayerAttributeChanged(PlayerAttributeType.Level, 0);
    }

    private void ResSpecialTrainingInfoMsg(Message message)
    {
        ResSpecialTrainingInfoMessage msg = message as ResSpecialTrainingInfoMessage;
        // CharacterId 0 leaves no session to restore. HasNotNeutralizeBox 0 marks the restored
        // session safe.
        if (msg.CharacterId != 0)
        {
            _curCharacterTrainingBoxes = new CharacterTrainingBoxes(msg.CharacterId, msg.BuffId, msg.BombNum,
            msg.HasNotNeutralizeBox == 0, msg.GetBoxInfos());
        }

        if (OnInitCharacterTrainingInfoEvent != null)
        {
            OnInitCharacterTrainingInfoEvent();
        }

        if (OnCanTrainingChangeEvent != null)
        {
            OnCanTrainingChangeEvent();
        }
    }

    private void ResStartSpecialTrainingMsg(Message message)
    {
        ResBeginSpecialTrainingMessage msg = message as ResBeginSpecialTrainingMessage;
        if (msg.Res != 0)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning("New training begin error, ID: " + msg.Res);
            }
            return;
        }

        // A fresh session starts safe, with no opened boxes and the server's bomb count.
        _curCharacterTrainingBoxes = new CharacterTrainingBoxes(msg.CharacterId, msg.BuffId, msg.BombNum, true, null);
        if (Global.LOG)
        {
            UnityEngine.Debug.Log("Start training bomb num: " + msg.BombNum);
        }

        if (OnStartTrainingEvent != null)
        {
            OnStartTrainingEvent();
        }
        if (OnCanTrainingChangeEvent != null)
        {
            OnCanTrainingChangeEvent();
        }
    }

    private void ResOpenSpecialTrainingBoxMsg(Message message)
    {
        ResOpenSpecialTrainingBoxMessage msg = message as ResOpenSpecialTrainingBoxMessage;

        // Responses for another character or buff are dropped so they cannot alter the current
        // session.
        if (msg.CharacterId != _curCharacterTrainingBoxes.CharId || msg.BuffId != _curCharacterTrainingBoxes.BuffId)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(string.Format("Training Box error: character: {0}, buff {1}.", msg.CharacterId, msg.BuffId));
            }
            return;
        }

        _curCharacterTrainingBoxes.AddBox(msg.BoxInfo);
        // A box opened by hand clears the one-key flag, so FinishCurTraining will ask the server
        // to finish.
        _curCharacterTrainingBoxes.IsOneKeyTrainning = false;

        if (OnNewTraingBoxEvent != null)
        {
            OnNewTraingBoxEvent(msg.BoxInfo.Index);
        }

        // The all-opened event fires on the open that makes CanFinish true. OpenTrainingBox sends
        // no further requests after that.
        if (_curCharacterTrainingBoxes.CanFinish)
        {
            if (OnFinishedOpenAllTrainingBoxEvent != null)
            {
                OnFinishedOpenAllTrainingBoxEvent();
            }
        }
    }

    private void ResFinishSpecialTrainingMsg(Message message)
    {
        ResFinishSpecialTrainingMessage msg = message as ResFinishSpecialTrainingMessage;

        if (msg.CharacterId != _curCharacterTrainingBoxes.CharId || msg.BuffId != _curCharacterTrainingBoxes.BuffId)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(string.Format("Finish training error character: {0}, buff: {1}.", msg.CharacterId, msg.BuffId));
            }
            return;
        }

        // The server's level is stored first because FinishCurTrainingImpl reads NewBuffLevel.
        _curCharacterTrainingBoxes.NewBuffLevel = msg.BuffLevel;
        FinishCurTrainingImpl();
    }

    private void ResUseSubstituteMsg(Message message)
    {
        ResUseSubstituteMessage msg = message as ResUseSubstituteMessage;
        if (msg.Result != 0)
        {
            UnityEngine.Debug.LogWarning("Failed to use substitute: " + msg.Result);
            return;
        }

        // The substitute makes the session safe again, which lets OpenTrainingBox continue after a
        // bomb.
        _curCharacterTrainingBoxes.IsSafe = true;
        if (OnCrossBombEvent != null)
        {
            OnCrossBombEvent();
        }
    }
    
    private void ResOneKeySpecialTrainingMsg(Message message)
    {
        ResOneKeySpecialTrainingMessage msg = message as ResOneKeySpecialTrainingMessage;
        if (msg.Result != 0)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning("One Key Special Training error: " + msg.Result);
            }
            return;
        }

        if (msg.CharacterId != _curCharacterTrainingBoxes.CharId || msg.BuffId != _curCharacterTrainingBoxes.BuffId)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(string.Format("Training box error character id: {0}, buff id: {1}.", msg.CharacterId, msg.BuffId));
            }
            return;
        }

        List<BoxInfo> boxes = msg.GetBoxInfos();
        List<int> openedPositions = msg.GetLastOpendPositions();
        for (int i = 0; i < boxes.Count; i++)
        {
            BoxInfo box = boxes[i];
            // Bombs at positions listed in the last-opened list are not applied. Every other box
            // goes through AddBox, which updates the totals, bomb count and CanFinish.
            if (box.Type == (int)TrainingBoxType.Bomb && openedPositions.IndexOf(box.Index) >= 0)
            {
                continue;
            }
            _curCharacterTrainingBoxes.AddBox(box);
        }
        // The result is final here: safe, marked one-key and with the end level stored.
        // FinishCurTraining then applies it locally without a request.
        _curCharacterTrainingBoxes.IsSafe = true;
        _curCharacterTrainingBoxes.IsOneKeyTrainning = true;

        _curCharacterTrainingBoxes.NewBuffLevel = msg.EndBuffLevel;

        if (OnOneKeyTrainingFinishedEvent != null)
        {
            OnOneKeyTrainingFinishedEvent();
        }
    }

    private void ResTenTimesSpecialTrainingMsg(Message message)
    {
        ResTenTimesSpecialTrainingMessage msg = message as ResTenTimesSpecialTrainingMessage;
        // A result object is created only on success, but the event always fires with the result
        // code.
        if (msg.Result == (int) StartManyTrainingResult.Success)
        {
            _curCharacterManyTrainings = new ManyTimesCharacterTrainingInfo(msg.CharacterId, msg.BuffId, msg.GetTrainingInfoList());

            List<OnceSpecialTrainingInfo> list = msg.GetTrainingInfoList();
            for (int i = 0; i < list.Count; i++)
            {
                OnceSpecialTrainingInfo info = list[i];
                UnityEngine.Debug.Log(string.Format("buff Id: {0} level: {1} bomb: {2}", info.BuffId, info.Level, info.CrossBomb));
            }
        }
        if (OnTenTrainingFinishedEvent != null)
        {
            OnTenTrainingFinishedEvent((StartManyTrainingResult)msg.Result);
        }
    }
    
    private void ReqStartSpecialTrainingMsg(int charId, int buffId)
    {
        ReqBeginSpecialTrainingMessage msg = new ReqBeginSpecialTrainingMessage();
        msg.CharacterId = charId;
        msg.BuffId = buffId;
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    /// <summary>
    /// Sends without checks; OpenTrainingBox is the checked entry point.
    /// </summary>
    public void ReqOpenTrainingBox(int index)
    {
        ReqOpenSpecialTrainingBoxMessage msg = new ReqOpenSpecialTrainingBoxMessage();
        msg.BoxIndex = index;
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    /// <summary>
    /// 请求使用道具
    /// </summary>
    public void ReqCrossBomb(RemoveBombType type)
    {
        ReqUseSubstituteMessage msg = new ReqUseSubstituteMessage();
        msg.Type = (int)type;
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    /// <summary>
    /// 请求结束特训
    /// </summary>
    public void ReqFinishTraining()
    {
        ReqFinishSpecialTrainingMessage msg = new ReqFinishSpecialTrainingMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    private void ReqOneKeyTraining()
    {
        ReqOneKeySpecialTrainingMessage msg = new ReqOneKeySpecialTrainingMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    private void ReqTenTimesSpecialTraining(int characterId, int buffId)
    {
        ReqTenTimesSpecialTrainingMessage msg = new ReqTenTimesSpecialTrainingMessage();
        msg.CharacterId = characterId;
        msg.BuffId = buffId;
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    private void OnCharacterInfoChange(Character character, CharacterChangedType changeType)
    {
        if (changeType == CharacterChangedType.Unlock)
        {
            // A record is created only once per character. A repeated unlock is logged and
            // ignored.
            if (_characterTrainingDic.ContainsKey(character.Info.CharId))
            {
                if (Global.DEBUG)
                {
                    UnityEngine.Debug.LogWarning(string.Format(
                        "create charater {0} special training already when character unlock ", character.Info.CharId));
                }
            }
            else
            {
                CharacterTraining charInfo = CreateCharacterTraining(character);
                _characterTrainingDic.Add(character.Info.CharId, charInfo);
                _characterTrainingList.Add(charInfo);

                UpdateCanTrainingState(character.Info.CharId);
            }
        }
        else if (changeType == CharacterChangedType.StageUp)
        {
            // The level cap depends on the character's stage through
            // GetCharacterTrainBuffMaxValue, so a stage change can change trainability.
            UpdateCanTrainingState(character.Info.CharId);
        }
    }

    private void OnCharacterListReceived()
    {
        // Full rebuild from the player's character list; only unlocked characters get a record.
        _characterTrainingDic.Clear();
        _characterTrainingList.Clear();

        GameManager gm = Singleton<GameManager>.Instance;
        List<Character> list = gm.MainPlayer.CharacterList;
        for (int i = 0; i < list.Count; i++)
        {
            Character character = list[i];
            if (!character.IsUnlocked)
            {
                continue;
            }
            CharacterTraining charInfo = CreateCharacterTraining(character);
            _characterTrainingDic.Add(character.Info.CharId, charInfo);
            _characterTrainingList.Add(charInfo);
        }

        UpdateCanTrainingList();
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int val)
    {
        // Before the system opens, a Level change only checks the open level, and that branch does
        // not rebuild the list. Gold changes, and Level changes after opening, rebuild the
        // can-train list. Example: open level 15 and player level 14 keep it closed; reaching 15
        // opens it.
        if (!_isSystemOpened && type == PlayerAttributeType.Level)
        {
            SpecialTrainingSetting setting = Singleton<ConfigManager>.Instance.SpecialTrainingSetting.GetConfigById(1);
            GameManager gm = Singleton<GameManager>.Instance;
            if (setting.OpenLevel <= gm.MainPlayer.PlayerInfo.PlayerLevel)
            {
                _isSystemOpened = true;
                gm.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.SpecialTraining, true, 0);
            }
        }
        else if (type == PlayerAttributeType.Gold || type == PlayerAttributeType.Level)
        {
            UpdateCanTrainingList();
        }
    }

    private CharacterTraining CreateCharacterTraining(Character character)
    {
        // The record starts at level 0 and is then raised to the character's server levels. This
        // also adds those buffs to the global buff manager.
        CharacterTraining info = new CharacterTraining(character.Info.CharId);
        List<SpecialTrainingBuffInfo> trainingBufList = character.SpecialTrainingList;
        for (int i = 0; i < trainingBufList.Count; i++)
        {
            SpecialTrainingBuffInfo buffInfo = trainingBufList[i];
            info.UpdateTrainingBuff(buffInfo.BuffId, buffInfo.Level);
        }
        return info;
    }

    private void OnActivitiesChange()
    {
        UpdateDiscount();
    }

    private void OnActivityChange(CampType type)
    {
        if (type == CampType.SpecialTrainingBombDiscount)
        {
            UpdateDiscount();
        }
    }

    /// <summary>
    /// 更新当前对换折扣
    /// </summary>
    private void UpdateDiscount()
    {
        int discount = 10000;
        int campValue = Singleton<GameManager>.Instance.CampMgr.GetOpenedSystemParam(CampType.SpecialTrainingBombDiscount, -1);
        // -1 is the default passed in, so it means no active discount value and 10000 is kept.
        if (campValue != -1)
        {
            discount = campValue;
        }
        RemoveBombDiscount = discount;
    }
    
    public CharacterTraining GetCharcterTraining(int charId)
    {
        CharacterTraining charInfo = null;
        if (_characterTrainingDic.TryGetValue(charId, out charInfo))
        {
            return charInfo;
        }
        return null;
    }

    public float GetCharacterTrainBuffMaxValue(int charId, int buffId)
    {
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        Character character = mainPlayer.GetCharacterById(charId);

        if (character == null || !character.IsUnlocked)
        {
            return 0;
        }

        ConfigManager config = Singleton<ConfigManager>.Instance;
        CharacterRankupConfig stageSetting = config.CharacterStage.GetConfigById(CharacterRankupConfig.GetConfigId(charId, character.Stage));

        TrainingBuffMaxLv info = stageSetting.GetTrainingMaxLv(buffId);
        SpecialTrainingSetting constantSetting = config.SpecialTrainingSetting.GetConfigById(1);

        // The cap level grows with player level. Example: stage maxLv 10, player level 20 and
        // Levelup 2 give level 50, and the result is the config total at 50. A missing or locked
        // character gives 0.
        int level = info.maxLv + mainPlayer.PlayerInfo.PlayerLevel * constantSetting.Levelup;

        SystemBuffConfig buffConfig = config.SystemBuff.GetConfigById(buffId);
        return buffConfig.GetTotalValue(level);
    }

    private void UpdateCanTrainingList()
    {
        _curCanTrainingList.Clear();
        for (int i = 0; i < _characterTrainingList.Count; i++)
        {
            CharacterTraining info = _characterTrainingList[i];
            for (int j = 0; j < info.BuffInfoList.Count; j++)
            {
                if (TrainingCheck(info.CharId, info.BuffInfoList[j].BuffId) == StartTrainingResult.Success)
                {
                    // The break keeps each character to one entry however many of its buffs pass.
                    _curCanTrainingList.Add(info.CharId);
                    break;
                }
            }
        }

        // The event fires after every rebuild, even when nothing changed.
        if (OnCanTrainingChangeEvent != null)
        {
            OnCanTrainingChangeEvent();
        }
    }

    private void UpdateCanTrainingState(int characterId)
    {
        // Assumes the character already has a record; only membership changes raise the event.
        CharacterTraining info = GetCharcterTraining(characterId);
        bool isCanTraining = false;
        for (int i = 0; i < info.BuffInfoList.Count; i++)
        {
            if (TrainingCheck(info.CharId, info.BuffInfoList[i].BuffId) == StartTrainingResult.Success)
            {
                isCanTraining = true;
                break;
            }
        }

        bool isChanged = false;
        if (isCanTraining)
        {
            if (!_curCanTrainingList.Contains(characterId))
            {
                _curCanTrainingList.Add(characterId);
                isChanged = true;
            }
        }
        else if (_curCanTrainingList.Contains(characterId))
        {
            _curCanTrainingList.Remove(characterId);
            isChanged = true;
        }

        if (isChanged)
        {
            if (OnCanTrainingChangeEvent != null)
            {
                OnCanTrainingChangeEvent();
            }
        }
    }
    
    /// <summary>
    /// 检测除了出战角色之外其他角色是否有特训
    /// </summary>
    public bool IsOtherCharacterCanTraining(int curCharacterId)
    {
        // Zero entries means no one can train. With one entry, the answer depends on whether it is
        // the current character. With two or more, at least one other character is in the list.
        if (CurCanTrainingList.Count == 0)
        {
            return false;
        }

        if (CurCanTrainingList.Count == 1)
        {
            return !CurCanTrainingList.Contains(curCharacterId);
        }

        return true;
    }

    public bool IsCharcterCanTraining( int characterId ) 
    {
        // The character of the active box session counts as trainable.
        if (_curCharacterTrainingBoxes != null && _curCharacterTrainingBoxes.CharId == characterId)
        {
            return true;
        }

        for (int i = 0; i < _curCanTrainingList.Count; i++)
        {
            if (_curCanTrainingList[i] == characterId)
            {
                return true;
            }
        }

        return false;
    }

    public void FinishCurTraining()
    {
        if (_curCharacterTrainingBoxes == null)
        {
            return;
        }
        
        // A one-key session already holds its final level, so it is finished locally. Otherwise
        // the server is asked, and ResFinishSpecialTrainingMsg completes it.
        if (_curCharacterTrainingBoxes.IsOneKeyTrainning)
        {
            FinishCurTrainingImpl();
        }
        else
        {
            ReqFinishTraining();
        }
    }

    private void FinishCurTrainingImpl()
    {
        // Order matters: the level is written to the record, trainability is re-evaluated, and
        // listeners are notified while the session is still readable. The session is cleared last.
        CharacterTraining charTrainInfo = GetCharcterTraining(_curCharacterTrainingBoxes.CharId);
        if (charTrainInfo != null)
        {
            charTrainInfo.UpdateTrainingBuff(_curCharacterTrainingBoxes.BuffId, _curCharacterTrainingBoxes.NewBuffLevel);
            if (Global.LOG)
            {
                UnityEngine.Debug.Log("Training End buff level: " + _curCharacterTrainingBoxes.NewBuffLevel);
            }
        }

        UpdateCanTrainingState(_curCharacterTrainingBoxes.CharId);

        if (OnTrainingFinishedEvent != null)
        {
            OnTrainingFinishedEvent();
        }

        _curCharacterTrainingBoxes = null;
    }

    public RestartOneKeyTrainingResult RestartOneKeyTraining()
    {
        // Only a finished one-key session can be restarted.
        if (_curCharacterTrainingBoxes == null)
        {
            return RestartOneKeyTrainingResult.InvalidState;
        }
        
        if (!_curCharacterTrainingBoxes.CanFinish)
        {
            return RestartOneKeyTrainingResult.CanNotFinish;
        }

        if (!_curCharacterTrainingBoxes.IsOneKeyTrainning)
        {
            return RestartOneKeyTrainingResult.InvalidState;
        }

        int currentCharacter = _curCharacterTrainingBoxes.CharId;
        int currentBuff = _curCharacterTrainingBoxes.BuffId;
        // Finishing first clears the session, so StartTrainingCheck cannot report InTraining and
        // the cap check uses the new level.
        FinishCurTrainingImpl();

        StartTrainingResult trainCheck = StartTrainingCheck(currentCharacter, currentBuff);
        if (trainCheck != StartTrainingResult.Success)
        {
            if (trainCheck == StartTrainingResult.MaxTraining)
            {
                return RestartOneKeyTrainingResult.MaxTraining;
            }
            if (trainCheck == StartTrainingResult.InsufficientGold)
            {
                return RestartOneKeyTrainingResult.InsufficientGold;
            }
            return RestartOneKeyTrainingResult.InvalidState;
        }

        // false is passed because the session is already cleared, so the check prices a full
        // MaxBomb set.
        StartOneKeyTraningResult checkResult = StartOneKeyTrainingCheck(false);
        if (checkResult == StartOneKeyTraningResult.Success)
        {
            // Sends only the begin request for the same character and buff.
            ReqStartSpecialTrainingMsg(currentCharacter, currentBuff);
            return RestartOneKeyTrainingResult.Success;
        }
        
        if (checkResult == StartOneKeyTraningResult.InsufficientSoul)
        {
            return RestartOneKeyTrainingResult.InsufficientSoul;
        }

        return RestartOneKeyTrainingResult.InvalidState;
    }

    /// <summary>
    /// 检测角色是否可以开启特训
    /// </summary>
    private StartTrainingResult TrainingCheck(int characterId, int buffId)
    {
        CharacterTraining trainInfo = GetCharcterTraining(characterId);
        TrainingBuffInfo buffTrainInfo = trainInfo.GetTrainingBuff(buffId);
        // A buff at or above its cap value reports MaxTraining before gold is checked.
        if (buffTrainInfo.CurValue >= GetCharacterTrainBuffMaxValue(characterId, buffId))
        {
            return StartTrainingResult.MaxTraining;
        }

        SpecialTrainingSetting setting = Singleton<ConfigManager>.Instance.SpecialTrainingSetting.GetConfigById(1);
        int gold = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold;
        // The start price is setting id 1's Money, paid in gold.
        if (setting.Money > gold)
        {
            return StartTrainingResult.InsufficientGold;
        }

        return StartTrainingResult.Success;
    }

    public StartTrainingResult StartTrainingCheck(int characterId, int buffId)
    {
        if (!_isSystemOpened)
        {
            return StartTrainingResult.SystemNotOpen;
        }

        // Any active session blocks a start. InTraining is reported for the same character and
        // buff, TrainingInProgress for any other.
        if (_curCharacterTrainingBoxes != null)
        {
            if (_curCharacterTrainingBoxes.CharId == characterId && _curCharacterTrainingBoxes.BuffId == buffId)
            {
                return StartTrainingResult.InTraining;
            }
            else
            {
                return StartTrainingResult.TrainingInProgress;
            }
        }
        
        return TrainingCheck(characterId, buffId);
    }

    public StartTrainingResult StartTraining(int characterId, int buffId)
    {
        StartTrainingResult checkResult = StartTrainingCheck(characterId, buffId);
        if (checkResult != StartTrainingResult.Success)
        {
            return checkResult;
        }

        ReqStartSpecialTrainingMsg(characterId, buffId);
        return checkResult;
    }

    public void OpenTrainingBox(int index)
    {
        // Refuses when no session exists or it can already finish.
        if (_curCharacterTrainingBoxes == null || _curCharacterTrainingBoxes.CanFinish)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning("Not training!");
            }
            return;
        }

        bool isSafe = _curCharacterTrainingBoxes.IsSafe;
        // Also refuses after a bomb until a substitute restores safety, and for a slot that is
        // already opened.
        if (!isSafe || _curCharacterTrainingBoxes.BoxList[index] != null)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(string.Format("Current training is not safe {0}, or box {1} is already opened!", isSafe, index));
            }
            return;
        }

        ReqOpenTrainingBox(index);
    }

    /// <summary>
    /// 检测玩家是否可以移除炸弹
    /// </summary>
    public bool CanRemoveBomb(RemoveBombType type)
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        ConfigManager config = Singleton<ConfigManager>.Instance;
        SpecialTrainingSetting setting = config.SpecialTrainingSetting.GetConfigById(1);

        if (type == RemoveBombType.Replacement)
        {
            // The Replacement type needs at least one save item. Other types pay soul priced by
            // the number of bombs opened so far, which needs an active session.
            return gameManager.ItemMgr.GetItemCount(setting.SaveItem) > 0;
        }
        else
        {
            return GetRemoveBombSoulCost(_curCharacterTrainingBoxes.OpenBomNum) <= gameManager.MainPlayer.PlayerInfo.Soul;
        }
    }

    public int GetRemoveBombSoulCost(int bombNum)
    {
        SpecialTrainingSetting setting = Singleton<ConfigManager>.Instance.SpecialTrainingSetting.GetConfigById(1);
        // Config soul for the bombNum-th removal, times the discount and
        // Global.INT_TO_FLOAT_FACTOR, rounded to an int.
        return MathUtil.RoundToInt(setting.GetCrossBombSoul(bombNum) * _removeBombDiscount * Global.INT_TO_FLOAT_FACTOR);
    }
    
    public StartOneKeyTraningResult StartOneKeyTrainingCheck(bool isCheckNotStartTraining = true)
    {
        if (!CanOneKeyTraining)
        {
            return StartOneKeyTraningResult.OneKeyTrainingNotOpen;
        }
        if (isCheckNotStartTraining && _curCharacterTrainingBoxes == null)
        {
            return StartOneKeyTraningResult.NotStartTraining;
        }

        int bombNum = 0;
        ConfigManager config = Singleton<ConfigManager>.Instance;
        SpecialTrainingSetting constantSetting = config.SpecialTrainingSetting.GetConfigById(1);
        if (_curCharacterTrainingBoxes != null)
        {
            // A session with any opened box cannot switch to one-key.
            if (_curCharacterTrainingBoxes.OpenBoxNum > 0)
            {
                return StartOneKeyTraningResult.Training;
            }
            bombNum = _curCharacterTrainingBoxes.BombNum;
        }
        else
        {
            bombNum = constantSetting.MaxBomb;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        int keepItemCount = gameManager.ItemMgr.GetItemCount(constantSetting.SaveItem);
        // Fewer bombs than save items means no soul is needed. Example: 3 bombs and 1 save item
        // leave 2 bombs, each priced at GetRemoveBombSoulCost(2). When bombs equal items, the loop
        // below runs zero times and the cost is 0.
        if (bombNum < keepItemCount)
        {
            return StartOneKeyTraningResult.Success;
        }
        int needSoulBomb = bombNum - keepItemCount;
        int needSoul = 0;
        for (int i = 0; i < needSoulBomb; i++)
        {
            needSoul += GetRemoveBombSoulCost(keepItemCount + 1);
        }
        if (needSoul <= gameManager.MainPlayer.PlayerInfo.Soul)
        {
            return StartOneKeyTraningResult.Success;
        }
        else
        {
            return StartOneKeyTraningResult.InsufficientSoul;
        }
    }

    /// <summary>
    /// 是否可以一键特训
    /// </summary>
    public bool CanOneKeyTraining
    {
        // The privilege card gates both one-key and multi-run training.
        get { return Singleton<GameManager>.Instance.MonthCardMgr.HasPrivilegeCard; }
    }

    public StartOneKeyTraningResult StartOneKeyTraining()
    {
        StartOneKeyTraningResult result = StartOneKeyTrainingCheck();
        if (result != StartOneKeyTraningResult.Success)
        {
            return result;
        }

        ReqOneKeyTraining();
        return result;
    }

    public BetterList<int> GetRandomOneKeyTrainingBoxList()
    {
        // Collects the indices of opened slots in slot order.
        _oneKeyBoxList.Clear();
        TrainingBoxInfo[] boxList = _curCharacterTrainingBoxes.BoxList;
        for (int i = 0; i < boxList.Length; i++)
        {
            if (boxList[i] != null)
            {
                _oneKeyBoxList.Add(boxList[i].Index);
            }
        }

        _randomOneKeyBoxList.Clear();
        int boxCount = _oneKeyBoxList.size;
        for (int i = 0; i < boxCount; i++)
        {
            // Each pick takes a random remaining index (Range's upper bound is exclusive) and
            // removes it, so the result is a shuffle of the opened slots. Example: slots 1, 4 and
            // 7 come out in some order, each exactly once.
            int randomIndex = UnityEngine.Random.Range(0, _oneKeyBoxList.size);
            _randomOneKeyBoxList.Add(_oneKeyBoxList[randomIndex]);
            _oneKeyBoxList.RemoveAt(randomIndex);
        }
        return _randomOneKeyBoxList;
    }

    public bool IsCurTrainingExceedMaxValue()
    {
        CharacterTraining charTrainInfo = GetCharcterTraining(_curCharacterTrainingBoxes.CharId);
        TrainingBuffInfo buffTrainInfo = charTrainInfo.GetTrainingBuff(_curCharacterTrainingBoxes.BuffId);
        // The stored value plus this session's scaled effect is compared with the cap.
        return buffTrainInfo.CurValue + _curCharacterTrainingBoxes.AllEffectValue >= GetCharacterTrainBuffMaxValue(_curCharacterTrainingBoxes.CharId, _curCharacterTrainingBoxes.BuffId);
    }

    public int GetOnKeyTrainingNoticeSoul()
    {
        SpecialTrainingSetting setting = Singleton<ConfigManager>.Instance.SpecialTrainingSetting.GetConfigById(1);
        int maxBomb = setting.MaxBomb;
        int soul = 0;
        for (int i = 0; i < maxBomb; i++)
        {
            // Full price of removing every bomb in one session. Example: MaxBomb 3 gives cost(1) +
            // cost(2) + cost(3).
            soul += GetRemoveBombSoulCost(i + 1);
        }
        return soul;
    }

    public StartManyTrainingResult StartManyTraining(int charId, int buffId)
    {
        StartManyTrainingResult result = StartManyTrainingCheck();
        if (result == StartManyTrainingResult.Success)
        {
            ReqTenTimesSpecialTraining(charId, buffId);
        }
        return result;
    }

    public StartManyTrainingResult RestartManyTraining()
    {
        if (CurCharacterManyTraining == null)
        {
            return StartManyTrainingResult.InvalidState;
        }

        int charId = CurCharacterManyTraining.CharacterId;
        int buffId = CurCharacterManyTraining.BuffId;
        // Finishing applies the last level and clears both sessions before the re-check.
        FinishManyTraining();

        StartManyTrainingResult result = StartManyTrainingCheck();
        if (result == StartManyTrainingResult.Success)
        {
            ReqTenTimesSpecialTraining(charId, buffId);
        }

        return result;
    }

    public StartManyTrainingResult StartManyTrainingCheck()
    {
        if (!CanOneKeyTraining)
        {
            return StartManyTrainingResult.NoPrivilegeCard;
        }

        return StartManyTrainingResult.Success;
    }

    public int GetTenTrainingGold()
    {
        int count = SPECIAL_TIMES_TRAINING;
        if (_curCharacterTrainingBoxes != null)
        {
            // An active box session counts as one of the runs. Example: Money 100 gives 1000, or
            // 900 during a session.
            count--;
        }
        SpecialTrainingSetting setting = Singleton<ConfigManager>.Instance.SpecialTrainingSetting.GetConfigById(1);
        return setting.Money*count;
    }

    public int GetTenTrainingSoul()
    {
        int soul = 0;
        int currentBomb = 0;
        
        ConfigManager config = Singleton<ConfigManager>.Instance;
        GameManager gameManager = Singleton<GameManager>.Instance;
        SpecialTrainingSetting constantSetting = config.SpecialTrainingSetting.GetConfigById(1);

        int count = SPECIAL_TIMES_TRAINING;

        int keepItemCount = gameManager.ItemMgr.GetItemCount(constantSetting.SaveItem);
        int keepBomb = keepItemCount;

        if (_curCharacterTrainingBoxes != null)
        {
            if(_curCharacterTrainingBoxes.OpenBomNum > 0)
            {
                // Returns -1 once a bomb has been opened in the active session.
                return -1;
            }

            currentBomb = _curCharacterTrainingBoxes.BombNum;
            // Save items first cover the active session's bombs. Any uncovered bomb is priced at
            // keepItemCount + 1, and that session uses up one run.
            if (currentBomb <= keepItemCount)
            {
                keepBomb = keepItemCount - currentBomb;
            }
            else
            {
                keepBomb = 0;
                int needRemoveBomb = currentBomb - keepItemCount;
                for (int i = 0; i < needRemoveBomb; i++)
                {
                    soul += GetRemoveBombSoulCost(keepItemCount + 1);
                }
            }
            count--;
        }

        // Save items left over cover whole sessions first. Example: MaxBomb 3, 4 items and 10 runs
        // give 1 covered run, and the next run pays 2 × cost(2). The remaining 8 runs each pay
        // cost(1) + cost(2) + cost(3).
        int bombNum = keepBomb / constantSetting.MaxBomb;
        int keepNum = keepBomb % constantSetting.MaxBomb;
        if (bombNum < count)
        {
            int remainBomb = constantSetting.MaxBomb - keepNum;
            for (int i = 0; i < remainBomb; i++)
            {
                soul += GetRemoveBombSoulCost(keepNum + 1);
            }
            int singleBombSoul = 0;
            for (int i = 0; i < constantSetting.MaxBomb; i++)
            {
                singleBombSoul += GetRemoveBombSoulCost(i + 1);
            }
            soul += singleBombSoul * (count - bombNum - 1);
        }


        return soul;
    }

    public bool IsCurManyTrainingExceedMaxValue()
    {
        OnceSpecialTrainingInfo lastInfo = _curCharacterManyTrainings.LastTraining;
        SystemBuffConfig buffConfig = Singleton<ConfigManager>.Instance.SystemBuff.GetConfigById(_curCharacterManyTrainings.BuffId);
        buffConfig.GetTotalValue(lastInfo.Level);
        // Compares the config total at the last run's level with the character's cap.
        return buffConfig.GetTotalValue(lastInfo.Level) >= GetCharacterTrainBuffMaxValue(_curCharacterManyTrainings.CharacterId, _curCharacterManyTrainings.BuffId);
    }

    public float GetCurManyTrainingAddValue(int index)
    {
        if (_curCharacterManyTrainings == null)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning("_curCharacterManyTrainings  is null");
            }
            return 0;
        }
        // Delegates to the multi-run result, whose run 0 is compared with the stored level. For
        // that reason this should be read before FinishManyTraining.
        return _curCharacterManyTrainings.GetGrowthValue(index);
    }

    public static float GetTrainingMaxPercent(int charId, int buffId)
    {
        CharacterConfig charConfig = Singleton<ConfigManager>.Instance.Character.GetConfigById(charId);
        // Returns the config's maxPercent for this buff, or 0 when the character has no such
        // training buff.
        for (int i = 0; i < charConfig.TrainingBuff.Length; i++)
        {
            TrainingBuff buffInfo = charConfig.TrainingBuff[i];
            if (buffInfo.buffId == buffId)
            {
                return buffInfo.maxPercent;
            }
        }
        return 0;
    }

    /// <summary>
    /// 结束十连特训
    /// </summary>
    public void FinishManyTraining()
    {
        if (_curCharacterManyTrainings == null)
        {
            return;
        }

        CharacterTraining charTrainInfo = GetCharcterTraining(_curCharacterManyTrainings.CharacterId);
        if (charTrainInfo != null)
        {
            // The final run's level becomes the stored buff level.
            charTrainInfo.UpdateTrainingBuff(_curCharacterManyTrainings.BuffId, _curCharacterManyTrainings.LastTraining.Level);
        }

        UpdateCanTrainingState(_curCharacterManyTrainings.CharacterId);

        if (OnTrainingFinishedEvent != null)
        {
            OnTrainingFinishedEvent();
        }

        _curCharacterManyTrainings = null;
        // Both the multi-run result and any box session are cleared.
        _curCharacterTrainingBoxes = null;
    }
}
