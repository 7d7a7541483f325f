/*
 * Drives a three-slot team picker for an exploration mission, along with the clickable head slots
 * that display the chosen members. Opening the panel with an ExplorationMissionData whose state is
 * 0 does three things. It splits the player's characters into candidates kept locally and
 * characters passed to the shared select-character manager as used. It then initialises that
 * manager and subscribes to its selection events. Each select or unselect is mirrored into the
 * exploration manager's current team ids, fills or clears a head slot, and moves the id out of or
 * back into the candidate list. Head clicks, the random button and the start button all act on
 * that same team list, and the quality, bonus and duration labels fill only once three members are
 * chosen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ExplorationMissionSelectCharacter : MonoBehaviour
{
    /// <summary>
    /// OpenClosePanel on the same object; its open-start, open-finished and close-start events
    /// drive this panel, and it stays null if Awake finds a missing binding.
    /// </summary>
    private OpenClosePanel _selfOpenClose;

    #region Bind variable
    //---------------------------------------------------------------------
    // extern object
    //---------------------------------------------------------------------


    //---------------------------------------------------------------------
    // extern value
    //---------------------------------------------------------------------
    public List<ExplorationMissionSelectCharacterHead> _headList;

    //---------------------------------------------------------------------
    // extern ui
    //---------------------------------------------------------------------
    public GameObject _btnExploration;
    public GameObject _btnRandom;
    public GameObject _btnClose;

    /// <summary>
    /// These three labels are blanked on open and whenever fewer than three members are selected,
    /// and filled by UpdateCurSeletedCharactesStatus.
    /// </summary>
    public UILabel _teamQualityLbl;
    public UILabel countDownLbl;
    public UILabel additionLbl;
    #endregion
    //---------------------------------------------------------------------
    // private object
    //---------------------------------------------------------------------
    private ExplorationMissionData _data;
    /// <summary>
    /// Ids that passed the mission filters and are not sitting in a head slot; OnRandom draws from
    /// it, AddCharacterHead removes ids and RemoveCharacterHead puts them back.
    /// </summary>
    private List<int> _canusedCharacters = new List<int>();
    /// <summary>
    /// Characters handed to the select manager as unavailable; rebuilt from scratch on every open.
    /// </summary>
    private List<CharacterExtra> _usedCharactes = new List<CharacterExtra>();
    //---------------------------------------------------------------------
    // private function
    //---------------------------------------------------------------------
    private void Awake()
    {
        //假如还没有bindvariable
        if (_headList == null || _headList.Count != 3 ||
            _btnExploration == null ||
            _btnRandom == null ||
            _btnClose == null ||
            _teamQualityLbl == null ||
            countDownLbl == null ||
            additionLbl == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ExplorationMissionSelectCharacter bind error");
            }
            // Returning here leaves _selfOpenClose null and binds no events, so the panel never
            // reacts to opening; a head list of any size other than three also counts as a failed
            // binding.
            return;
        }
        _selfOpenClose = GetComponent<OpenClosePanel>();
        // Only open-start, open-finished and close-start are hooked; the lifecycle starts at
        // OnOpenStart, which needs the mission data as its parameter.
        _selfOpenClose.OnOpenStartEvent += OnOpenStart;
        _selfOpenClose.OnOpenFinishedEvent += OnOpenFinishe;
        _selfOpenClose.OnCloseStartEvent += OnCloseStartEvent;


        // UIEventListener.onClick is assigned, not added to, so any earlier click handler on these
        // buttons is replaced.
        UIEventListener.Get(_btnExploration).onClick = OnStartExploration;
        UIEventListener.Get(_btnRandom).onClick = OnRandom;
        UIEventListener.Get(_btnClose).onClick = OnClose;
        // A fight ability change recalculates the team labels; this handler is removed in
        // OnDestroy.
        GameManager.Instance.MainPlayer.OnFightAbilityChangedEvent += OnFightAbilityChange;
        //-------------
        InitSelectCharacterHead();
    }

    private void OnOpenStart(object param)
    {
        _data = param as ExplorationMissionData;
        // Only a mission in state 0 can be staffed; a null parameter, another type, or any other
        // state closes the panel straight away.
        if (_data == null || _data.Data.state != 0)
        {
            _selfOpenClose.Close();
            return;
        }

        _teamQualityLbl.text = string.Empty;
        countDownLbl.text = string.Empty;
        additionLbl.text = string.Empty;
        //
        InitSelectCharacterManager();

    }

    /// <summary>
    /// 
    /// 筛选
    /// 我们的探索队伍还没有被探索
    /// 还没有出现
    /// </summary>
    private void InitSelectCharacterManager()
    {
        //放一下避免出现null的情况
        GameManager.Instance.ExplorationMissionMgr.AddMissionCharactorIdClear();
        // Id 0 marks an empty slot, so every head is reset to the unknown icon before selection
        // starts.
        for (int i = 0; i < _headList.Count; i++)
        {
            _headList[i].UpdateHead(0, 0, 0);
        }

        // Both lists are cleared so nothing from a previously opened mission carries over.
        _usedCharactes.Clear();
        _canusedCharacters.Clear();


        List<int> _usedIds = GameManager.Instance.ExplorationMissionMgr.UsedCharacters;

        List<Character> _characterList = GameManager.Instance.MainPlayer.CharacterList;
        int characterType = _data.MissionConfig.CharacterType;
        int sex = _data.MissionConfig.SexType;

        for (int i = 0; i < _characterList.Count; i++)
        {
            Character curCharacter = _characterList[i];
            int charId = curCharacter.Info.CharId;
            CharacterConfig characterConfig = ConfigManager.Instance.Character.GetConfigById(charId);

            // A character is excluded when it is locked, does not match the mission's character
            // type (0 accepts any type), does not match its sex (-1 accepts either), is in the
            // manager's used ids, or is already on an exploration. For example, type 2 with sex -1
            // makes every unlocked, unused type-2 character a candidate.
            if (!curCharacter.IsUnlocked
                || (characterType != 0 && characterType != characterConfig.CharacterType)
                || (sex != -1 && sex != characterConfig.Sex)
                || _usedIds.Contains(charId)
                || (GameManager.Instance.ExplorationMissionMgr.MissionPanelData.IsExplorationCharId(charId))
                )
            {
                CharacterExtra extra = new CharacterExtra();
                extra.isUsed = true;
                extra.hp = 1;
                extra.charId = curCharacter.Info.CharId;
                // Only characters already on an exploration get the ExplorationCharacter state;
                // every other excluded character gets None.
                extra.state = GameManager.Instance.ExplorationMissionMgr.MissionPanelData.IsExplorationCharId(charId) ? CharacterExtraState.ExplorationCharacter : CharacterExtraState.None;

                _usedCharactes.Add(extra);
            }
            else
            {
                _canusedCharacters.Add(curCharacter.Info.CharId);
            }
        }

        GameManager.Instance.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.None, 0, 0, null);

        var mgr = GameManager.Instance.SelectCharacterMgr;
        // The select manager is given the same CurrentSelectTeamIds list that OnStartExploration,
        // OnRandom and the label update read, plus the excluded characters built above.
        mgr.Init(SelectCharacterShowType.ShowUnlockUsedLimit, GameManager.Instance.ExplorationMissionMgr.CurrentSelectTeamIds, _usedCharactes, false, false, 3);


        // This is subscribed on every open and removed in OnCloseStartEvent, so each open adds one
        // handler and each close takes it away.
        GameManager.Instance.SelectCharacterMgr.SelectCharacterChangedEvent += OnSelectCharacterChanged;
    }

    /// <summary>
    /// The character select panel is opened only if the exploration mission panel is still open
    /// when this panel finishes opening.
    /// </summary>
    private void OnOpenFinishe()
    {
        var ui = Singleton<UIManager>.Instance;
        if (ui.IsPanelOpend(PanelType.ExplorationMisstionPanel))
        {
            ui.OpenPanel(PanelType.CharacterSelectPanel);
        }
    }

    /// <summary>
    /// 开始探索
    /// </summary>
    /// <param name="go"></param>
    private void OnStartExploration(GameObject go)
    {
        // A full team of three is required; with fewer, tip 3602 is shown and nothing is sent.
        if (GameManager.Instance.ExplorationMissionMgr.CurrentSelectTeamIds.Count < 3)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(3602));
            return;
        }

        // The state is checked again because the mission may have left state 0 since the panel
        // opened.
        if (_data.Data.state != 0)
            return;

        // The panel closes only when the request call returns true; on false it stays open with
        // the team intact.
        bool op = GameManager.Instance.ExplorationMissionMgr.ReqAcceptExplorationMissionsMessage(_data.Data.missionId);
        if (op)
            this.OnClose(null);
    }

    /// <summary>
    /// 随机按钮点击
    /// </summary>
    /// <param name="go"></param>
    private void OnRandom(GameObject go)
    {
        // The current team is copied first, so the unselect loop walks a fixed snapshot rather
        // than the live team list.
        List<int> lastSelected = new List<int>();
        for (int i = 0; i < GameManager.Instance.ExplorationMissionMgr.CurrentSelectTeamIds.Count; i++)
        {
            lastSelected.Add(GameManager.Instance.ExplorationMissionMgr.CurrentSelectTeamIds[i]);
        }

        for (int i = 0; i < lastSelected.Count; i++)
        {
            GameManager.Instance.SelectCharacterMgr.UnselectCharacter(lastSelected[i]);
        }
        GameManager.Instance.ExplorationMissionMgr.CurrentSelectTeamIds.Clear();

        // At least three candidates are needed; otherwise the team stays cleared and tip 3601 is
        // shown.
        if (_canusedCharacters.Count >= 3)
        {
            for (int i = 0; i < 3; i++)
            {
                // Random.Range with int arguments excludes the upper bound, so five candidates
                // give an index from 0 to 4. The draw uses the candidate list as it stands on each
                // of the three passes.
                int index = UnityEngine.Random.Range(0, _canusedCharacters.Count);
                int charId = _canusedCharacters[index];
                GameManager.Instance.SelectCharacterMgr.SelectCharacter(charId);
            }
            // The resulting team ids are written back into the mission data.
            _data.Data.SetTeamIds(GameManager.Instance.ExplorationMissionMgr.CurrentSelectTeamIds);
        }
        else
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(3601));
        }
    }

    /// <summary>
    /// Closes this panel, drops the mission data, and closes the character select panel opened in
    /// OnOpenFinishe.
    /// </summary>
    private void OnClose(GameObject go)
    {
        _selfOpenClose.Close();
        _data = null;
        UIManager.Instance.ClosePanel(PanelType.CharacterSelectPanel);
    }

    /// <summary>
    /// 初始化头像事件
    /// </summary>
    private void InitSelectCharacterHead()
    {
        for (int i = 0; i < _headList.Count; i++)
        {
            ExplorationMissionSelectCharacterHead item = _headList[i];
            item.onClickHead += OnCharacterHeadClick;
        }
    }

    /// <summary>
    /// 头像被点击
    /// </summary>
    /// <param name="charId"></param>
    private void OnCharacterHeadClick(int charId)
    {
        // Unselects through the manager, refreshes the labels, then clears the slot and returns
        // the id to the candidates.
        GameManager.Instance.SelectCharacterMgr.UnselectCharacter(charId);
        UpdateCurSeletedCharactesStatus();
        RemoveCharacterHead(charId);
    }

    /// <summary>
    /// 当角色选中状态改变的时候
    /// </summary>
    /// <param name="charId"></param>
    /// <param name="state"></param>
    private void OnSelectCharacterChanged(int charId, SelectState state)
    {
        // The select manager is shared, so events are ignored unless the exploration mission panel
        // is open and the manager is in the ShowUnlockUsedLimit mode this panel's Init sets.
        if (!Singleton<UIManager>.Instance.IsPanelOpend(PanelType.ExplorationMisstionPanel))
            return;

        GameManager gm = GameManager.Instance;
        if (gm.SelectCharacterMgr.ShowType != SelectCharacterShowType.ShowUnlockUsedLimit)
            return;
        DiscoveryMgr mgr = gm.DiscoveryMgr;

        // A select adds the id to the mission team and fills a slot; any other state removes the
        // id and clears the slot. The labels are then recomputed either way.
        if (state == SelectState.Select)
        {
            GameManager.Instance.ExplorationMissionMgr.AddMissionCharactorId(charId);
            AddCharacterHead(charId);
        }
        else
        {
            GameManager.Instance.ExplorationMissionMgr.RemoveMissionCharatorId(charId);
            RemoveCharacterHead(charId);
        }

        UpdateCurSeletedCharactesStatus();
    }

    private void OnFightAbilityChange(int changeType)
    {
        UpdateCurSeletedCharactesStatus();
    }

    /// <summary>
    /// 添加队伍成员
    /// </summary>
    /// <param name="characterId"></param>
    private void AddCharacterHead(int characterId)
    {
        // The first slot with id 0 gets the character. If all three slots are taken, no slot
        // changes, but the id is still removed from the candidates.
        for (int i = 0; i < _headList.Count; i++)
        {
            ExplorationMissionSelectCharacterHead item = _headList[i];
            if (item.CharacterId == 0)
            {
                Character character = GameManager.Instance.MainPlayer.GetCharacterById(characterId);
                item.UpdateHead(characterId, character.Stage, character.GrowthLevel);
                break;
            }
        }

        if (_canusedCharacters.Contains(characterId))
        {
            _canusedCharacters.Remove(characterId);
        }
    }


    /// <summary>
    /// 移除玩家头像
    /// </summary>
    /// <param name="charId"></param>
    private void RemoveCharacterHead(int charId)
    {
        // Only the first slot holding this id is cleared. The id is then returned to the
        // candidates unless it is already there, so it never appears twice.
        for (int i = 0; i < _headList.Count; i++)
        {
            ExplorationMissionSelectCharacterHead item = _headList[i];
            if (item.CharacterId == charId)
            {
                item.UpdateHead(0, 0, 0);
                break;
            }
        }

        if (!_canusedCharacters.Contains(charId))
        {
            _canusedCharacters.Add(charId);
        }
    }

    /// <summary>
    /// 更新当前的选中的角色状态
    /// </summary>
    private void UpdateCurSeletedCharactesStatus()
    {
        List<int> selectedIds = GameManager.Instance.ExplorationMissionMgr.CurrentSelectTeamIds;
        // With fewer than three members, all three labels are blanked rather than showing a
        // partial team.
        if (selectedIds.Count < 3)
        {
            _teamQualityLbl.text = string.Empty;
            countDownLbl.text = string.Empty;
            additionLbl.text = string.Empty;
        }
        else
        {
            // Quality scores come from each member's RoleGrade and are summed. For example, scores
            // 2, 3 and 3 give 8, which GetEarningsPlusRatioByScore turns into a named tier and
            // bonus ratio.
            int score = 0;
            for (int i = 0, len = selectedIds.Count; i < len; i++)
            {
                CharacterConfig config = ConfigManager.Instance.Character.GetConfigById(selectedIds[i]);
                score += GameManager.Instance.ExplorationMissionMgr.GetCharacterQualityScore(config.RoleGrade);
            }
            EarningsPlusRadio e = GameManager.Instance.ExplorationMissionMgr.GetEarningsPlusRatioByScore(score);
            _teamQualityLbl.text = LanUtil.GetLanStr(e.Config.NameID);
            additionLbl.text = string.Format(LanUtil.GetLanStr(4004), e.Radio.ToString());
            // The duration label needs the mission config, so it is left as it was when _data is
            // null.
            if (_data != null)
            {
                countDownLbl.text = string.Format(LanUtil.GetLanStr(200034), _data.MissionConfig.Time.ToString());
            }
        }
    }

    /// <summary>
    /// Stops listening for selection changes as soon as closing starts.
    /// </summary>
    private void OnCloseStartEvent()
    {
        GameManager gm = GameManager.Instance;
        if (gm != null)
        {
            gm.SelectCharacterMgr.SelectCharacterChangedEvent -= OnSelectCharacterChanged;
        }
    }

    /// <summary>
    /// Removes the fight ability handler and the open-start handler that were added in Awake.
    /// </summary>
    private void OnDestroy()
    {
        GameManager gm = GameManager.Instance;
        if (gm != null)
        {
            gm.MainPlayer.OnFightAbilityChangedEvent -= OnFightAbilityChange;
        }

        if (_selfOpenClose != null)
        {
            _selfOpenClose.OnOpenStartEvent -= OnOpenStart;
        }
    }
}

/// <summary>
/// A clickable head slot that holds one character id, with 0 meaning the slot is empty.
/// </summary>
public class ExplorationMissionSelectCharacterHead : MonoBehaviour
{
    public delegate void OnClickHead(int id);
    /// <summary>
    /// Raised with the held id on click, but only when the slot is not empty.
    /// </summary>
    public event OnClickHead onClickHead;

    private CharacterHeadIcon _headIcon;
    private int _characterId;

    void Awake()
    {
        UIEventListener.Get(gameObject).onClick = OnClickCharacterHead;
    }

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// 更新英雄头像
    /// </summary>
    public void UpdateHead(int charId, int stage, int growthLevel)
    {
        this._characterId = charId;
        // The CharacterHeadIcon is fetched lazily, because UpdateHead can run before any other
        // setup on this object.
        if (_headIcon == null)
        {
            _headIcon = GetComponent<CharacterHeadIcon>();
        }

        // Id 0 shows the unknown state; any other id draws that character with its stage and
        // growth level.
        if (charId == 0)
        {
            _headIcon.SetUnknowState();
        }
        else
        {
            _headIcon.UpdateHead(charId, stage, growthLevel, true);
        }
    }

    private void OnClickCharacterHead(GameObject go)
    {
        if (_characterId == 0)
            return;

        if (onClickHead != null)
        {
            onClickHead(_characterId);
        }
    }

    public int CharacterId
    {
        get
        {
            return this._characterId;
        }
    }
}
