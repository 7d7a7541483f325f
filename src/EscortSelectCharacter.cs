/*
 * Keeps the three-slot team strip of the escort panel in step with the shared character selection
 * manager. EscortShowTweenPanel calls InitDiscoveryCharacterStatus when it opens; that clears the
 * heads, hands the selection manager the escort candidates and the already used characters, opens
 * the character select panel and shows the team ability. After that, SelectCharacterChangedEvent
 * updates both EscortMgr's team and the head slots, and clicking a head asks the selection manager
 * to drop that character. EscortFightCharChangedEvent refreshes the ability label. Both manager
 * handlers return at once while the escort panel is closed.
 */
using System.Collections.Generic;
using UnityEngine;

public class EscortSelectCharacter : MonoBehaviour
{
    public List<EscortSelectHead> headList;
    public UILabel abilityValue;
    public UIButton btnRandom;
    /// <summary>
    /// Reused buffers: InitSelectCharacterManager clears and refills them each time, then passes
    /// them to SelectCharacterMgr.Init.
    /// </summary>
    private List<int> _discoveryCharacters = new List<int>(); 
    private List<CharacterExtra> _usedCharactes = new List<CharacterExtra>();

    void Start()
    {
        // The three-slot check matches the limit of 3 passed to SelectCharacterMgr.Init; a
        // mismatch is only logged in debug builds, and setup carries on.
        if (headList == null || headList.Count != 3 || abilityValue == null || btnRandom == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("EscortSelectCharacter is not bind properly!");
            }
        }

        var gameMgr = Singleton<GameManager>.Instance;
        gameMgr.SelectCharacterMgr.SelectCharacterChangedEvent += OnSelectCharacterChanged;
        gameMgr.EscortMgr.EscortFightCharChangedEvent += OnEscortFightCharChanged;
        EventDelegate.Add(btnRandom.onClick, OnRandomClick);

        for (int i = 0; i < headList.Count; i++)
        {
            headList[i].onClickHead += OnCharacterHeadClick;
        }
    }

    void OnDestroy()
    {
        var gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.SelectCharacterMgr.SelectCharacterChangedEvent -= OnSelectCharacterChanged;
            gameMgr.EscortMgr.EscortFightCharChangedEvent -= OnEscortFightCharChanged;
        }

        for (int i = 0; i < headList.Count; i++)
        {
            headList[i].onClickHead -= OnCharacterHeadClick;
        }

    }

    private void OnRandomClick()
    {
        var escortMgr = Singleton<GameManager>.Instance.EscortMgr;

        // Only a true result rebuilds the heads and the selection manager from EscortMgr's lists;
        // false shows a tip instead.
        if (escortMgr.RandomSelectCharacters())
        {
            // 刷新选择的角色面板
            InitSelectCharacterManager();

        }
        else
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(101524), null);
        }
    }

    private void OnCharacterHeadClick(int charId)
    {
        // The head is not cleared here; RemoveCharacterHead runs only when
        // OnSelectCharacterChanged receives the unselect.
        Singleton<GameManager>.Instance.SelectCharacterMgr.UnselectCharacter(charId);
    }

    private void OnSelectCharacterChanged(int charId, SelectState state)
    {
        if (!Singleton<UIManager>.Instance.IsPanelOpend(PanelType.EscortPanel))
        {
            return;
        }

        var escortMgr = Singleton<GameManager>.Instance.EscortMgr;
        // A select adds the character to EscortMgr and then fills the first empty head; any other
        // state removes it from both.
        if (state == SelectState.Select)
        {
            escortMgr.AddCharacter(charId);

            AddCharacterHead(charId);
        }
        else
        {
            escortMgr.RemoveCharacter(charId);

            RemoveCharacterHead(charId);
        }
    }

    private void OnEscortFightCharChanged()
    {
        if (!Singleton<UIManager>.Instance.IsPanelOpend(PanelType.EscortPanel))
        {
            return;
        }

        UpdateCurSeletedCharactesStatus();
    }

    public void InitDiscoveryCharacterStatus()
    {
        InitSelectCharacterManager();

        UpdateCurSeletedCharactesStatus();

    }
        
    private void InitSelectCharacterManager()
    {
        // An id of 0 marks a head as empty, which is the slot AddCharacterHead looks for.
        for (int i = 0; i < headList.Count; i++)
        {
            headList[i].UpdateHead(0, 0, 0);
        }

        var gameMgr = Singleton<GameManager>.Instance;
        var escortMgr = gameMgr.EscortMgr;

        _discoveryCharacters.Clear();
        _discoveryCharacters.AddRange(escortMgr.EscortCharList);

        var normalUsedCharactes = escortMgr.EscortMainDetailInfo.GetUsedCharactes();

        _usedCharactes.Clear();
        // Each used character becomes a CharacterExtra flagged as used, with full hp (1f) and no
        // extra state.
        for (int i = 0; i < normalUsedCharactes.Count; i++)
        {
            var usedChara = new CharacterExtra();
            usedChara.isUsed = true;
            usedChara.hp = 1f;
            usedChara.charId = normalUsedCharactes[i];
            usedChara.state = CharacterExtraState.None;
            _usedCharactes.Add(usedChara);
        }

        var selectCharacterMgr = gameMgr.SelectCharacterMgr;
        // The final 3 matches the three head slots Start expects.
        selectCharacterMgr.Init(SelectCharacterShowType.ShowUnlockUsedLimit, _discoveryCharacters, _usedCharactes, false, false, 3);

        var uiMgr = Singleton<UIManager>.Instance;
        if (uiMgr.IsPanelOpend(PanelType.EscortPanel))
        {
            uiMgr.OpenPanel(PanelType.CharacterSelectPanel, false, null, null);
        }
    }

    private void UpdateCurSeletedCharactesStatus()
    {        
        var gameMgr = Singleton<GameManager>.Instance;
        var escortMgr = gameMgr.EscortMgr;

        // CeilToInt rounds the ability up before formatting, e.g. 1234.2 shows as 1235.
        abilityValue.text = string.Format(LanUtil.GetLanStr(3606), Mathf.CeilToInt(escortMgr.EscortFightAbility));

    }

    private void AddCharacterHead(int characterId)
    {
        for (int i = 0; i < headList.Count; i++)
        {
            EscortSelectHead head = headList[i];
            // If all three slots are filled, the added character gets no head.
            if (head.CharacterId == 0)//找到空位置
            {
                Character chara = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(characterId);
                head.UpdateHead(characterId, chara.Stage, chara.GrowthLevel);
                break;
            }
        }
    }

    private void RemoveCharacterHead(int characterId)
    {
        for (int i = 0; i < headList.Count; i++)
        {
            EscortSelectHead head = headList[i];
            // Only the first head holding this id is cleared.
            if (head.CharacterId == characterId)//找到位置
            {
                head.UpdateHead(0, 0, 0);
                break;
            }
        }
    }
}
