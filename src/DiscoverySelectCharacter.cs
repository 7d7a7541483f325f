/*
 * Drives the character-pick area of the discovery screen, which holds up to three chosen
 * characters. InitDiscoveryCharacterStatus clears the labels and head slots, then hands off to
 * InitSelectCharacterManager. That method loads the chosen and today's already-used characters
 * from DiscoveryMgr and sets up the shared SelectCharacterMgr in ShowUnlockUsedLimit mode with a
 * limit of 3. Picks from the selector arrive through OnSelectCharacterChanged, and clicks on a
 * filled head slot remove that character. Both paths update DiscoveryMgr and the head slots, then
 * recompute the displayed total fight ability and success chance, which fight ability changes also
 * trigger.
 */
using UnityEngine;
using System.Text;
using System.Linq;
using System.Collections.Generic;


/// <summary>
/// 寻宝角色选择
/// </summary>
public class DiscoverySelectCharacter : MonoBehaviour {

    /// <summary>
    /// Expected to hold exactly three slots, matching the limit passed to SelectCharacterMgr.Init;
    /// a slot whose CharacterId is 0 counts as empty.
    /// </summary>
    public List<DiscoverySelectCharacterHead> headList;
    public UILabel abilityValue;
    public UILabel consumeTimes;
    public UILabel probabilityValue;
    public UIButton btnDiscovery;
    public UIButton btnRandom;

    //在选择角色界面中需要显示为已选角色
    private List<int> _discoveryCharacters = new List<int>();

    //已经出战过的角色
    private List<CharacterExtra> _usedCharactes = new List<CharacterExtra>();

    void Start() {
        if (headList == null || headList.Count != 3 || abilityValue == null || consumeTimes == null
            || probabilityValue == null || btnDiscovery == null || btnRandom == null) {
            if (Global.DEBUG) {
                Debug.LogWarning("DiscoverySelectCharacter is not bind properly!");
            }
        }
        GameManager gm = GameManager.Instance;
        // Both subscriptions are removed in OnDestroy; the handlers do nothing unless the
        // discovery panel is open.
        gm.SelectCharacterMgr.SelectCharacterChangedEvent += OnSelectCharacterChanged;
        gm.MainPlayer.OnFightAbilityChangedEvent += OnFightAbilityChange;
        InitSelectCharacterHead();
    }

    void OnDestroy() {
        GameManager gm = GameManager.Instance;
        if (gm != null) {
            gm.SelectCharacterMgr.SelectCharacterChangedEvent -= OnSelectCharacterChanged;
            gm.MainPlayer.OnFightAbilityChangedEvent -= OnFightAbilityChange;
        }
    }

    private void InitSelectCharacterHead() {
        for (int i = 0; i < headList.Count; ++i) {
            DiscoverySelectCharacterHead head = headList[i];
            head.onClickHead += OnCharacterHeadClick;
        }
    }

    //点击上方角色头像删除
    private void OnCharacterHeadClick(int charId) {
        // The character is removed from DiscoveryMgr and the selector before the totals are
        // recomputed, because UpdateCurSeletedCharactesStatus reads the character list back from
        // DiscoveryMgr.
        GameManager gm = GameManager.Instance;
        gm.DiscoveryMgr.DeleteDiscoveryCharacterById(charId);
        gm.SelectCharacterMgr.UnselectCharacter(charId);
        UpdateCurSeletedCharactesStatus();
        RemoveCharacterHead(charId);
    }

    //选择改变时,同步寻宝角色和上方头像
    private void OnSelectCharacterChanged(int charId, SelectState state) {
        // Selection events also come from other screens, so they are handled only while the
        // discovery panel is open and the selector is in the ShowUnlockUsedLimit mode set by
        // InitSelectCharacterManager; the equipment panel, for example, uses ShowUnlock.
        if (!UIManager.Instance.IsPanelOpend(PanelType.DiscoveryPanel)) {
            return;
        }
        GameManager gm = GameManager.Instance;
        if (gm.SelectCharacterMgr.ShowType != SelectCharacterShowType.ShowUnlockUsedLimit) {
            return;
        }

        DiscoveryMgr mgr = gm.DiscoveryMgr;
        if (state == SelectState.Select) {
            mgr.AddCharacter2Discovery(charId);
            AddCharacterHead(charId);
        } else {
            mgr.DeleteDiscoveryCharacterById(charId);
            RemoveCharacterHead(charId);
        }
        UpdateCurSeletedCharactesStatus();
    }

    private void OnFightAbilityChange(int changeType) {
        UpdateCurSeletedCharactesStatus();
    }

    //整个界面中都没有数据的时候初始化
    public void InitDiscoveryCharacterStatus() {
        DiscoveryMgr mgr = GameManager.Instance.DiscoveryMgr;
        if (mgr.CurDiscoveryStatus != DiscoveryStatus.EnableDiscovery) { return; }
        StringBuilder content = Global.defaultStringBuilder;
        content.Clear();
        // The consume time is divided by 60 before formatting, so 5400 is shown as 90.
        consumeTimes.text = content.AppendFormat(LanUtil.GetLanStr(3607), mgr.DiscoveryConsumeTime / 60f).ToString();
        for (int i = 0; i < headList.Count; ++i) {
            // Resets every slot to id 0, which lets AddCharacterHead reuse it and makes
            // OnClickCharacterHead ignore it.
            headList[i].UpdateHead(0, 0, 0);
        }
        content.Clear();
        probabilityValue.text = content.AppendFormat(LanUtil.GetLanStr(3608), 0).ToString();
        content.Clear();
        abilityValue.text = content.AppendFormat(LanUtil.GetLanStr(3606), 0).ToString();
        InitSelectCharacterManager();
    }

    public void InitSelectCharacterManager() {
        DiscoveryMgr mgr = GameManager.Instance.DiscoveryMgr;
        if (mgr.CurDiscoveryStatus != DiscoveryStatus.EnableDiscovery) { return; }
        DiscoveryInfo info = mgr.CurDiscoveryInfo;
        // Both lists are kept as fields and cleared first, so repeated initialisation does not
        // stack duplicate entries.
        _discoveryCharacters.Clear();
        List<int> disCharList = info.GetDiscoveryCharacters();
        _discoveryCharacters.AddRange(disCharList);

        //为了显示已选已出战过的角色，构建该数据
        List<int> disUsedCharList = info.GetDiscoveryTodayUsedCharacters();
        _usedCharactes.Clear();
        for (int i = 0; i < disUsedCharList.Count; ++i) {
            // Every member of the struct is assigned before it is added; entries are marked used
            // with hp 1 so they can be shown as already deployed.
            CharacterExtra extra;
            extra.isUsed = true;
            extra.hp = 1;
            extra.charId = disUsedCharList[i];
            extra.state = CharacterExtraState.None;
            _usedCharactes.Add(extra);
        }

        GameManager.Instance.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.None, 0, 0, null);

        SelectCharacterMgr selectCharacterMgr = GameManager.Instance.SelectCharacterMgr;
        // ShowUnlockUsedLimit is the mode OnSelectCharacterChanged checks for, and 3 matches the
        // three head slots.
        selectCharacterMgr.Init(SelectCharacterShowType.ShowUnlockUsedLimit,
            _discoveryCharacters, _usedCharactes, false, false, 3);

        UIManager um = UIManager.Instance;
        // The selection panel is opened only when the discovery panel is already showing.
        if (um.IsPanelOpend(PanelType.DiscoveryPanel)) {
            um.OpenPanel(PanelType.CharacterSelectPanel, false);
        }
    }

    //增加角色头像,放入第一个空栏位
    private void AddCharacterHead(int characterId) {
        // Takes the first empty slot; if all three are filled the character gets no head.
        for (int i = 0; i < headList.Count; ++i) {
            DiscoverySelectCharacterHead head = headList[i];
            if (head.CharacterId == 0) {
                Character temCharacterInfo = GameManager.Instance.MainPlayer.GetCharacterById(characterId);
                head.UpdateHead(characterId, temCharacterInfo.Stage, temCharacterInfo.GrowthLevel);
                break;
            }
        }
    }

    private void RemoveCharacterHead(int characterId) {
        for (int i = 0; i < headList.Count; ++i) {
            DiscoverySelectCharacterHead head = headList[i];
            if (head.CharacterId == characterId) {
                head.UpdateHead(0, 0, 0);
                break;
            }
        }
    }

    //更新当前选择角色的战力,在战力变化时刷新
    private void UpdateCurSeletedCharactesStatus() {
        if (!UIManager.Instance.IsPanelOpend(PanelType.DiscoveryPanel)) {
            return;
        }
        GameManager gm = GameManager.Instance;
        DiscoveryMgr mgr = gm.DiscoveryMgr;
        // Fight ability is summed over the list held by DiscoveryMgr, skipping ids the player has
        // no character for, and the total is rounded up for display.
        List<int> disCharList = mgr.CurDiscoveryInfo.GetDiscoveryCharacters();
        float sumFightAbility = 0;
        for (int i = 0; i < disCharList.Count; ++i) {
            int charId = disCharList[i];
            Character charInfo = gm.MainPlayer.GetCharacterById(charId);
            if (charInfo != null) {
                sumFightAbility += charInfo.FightAbility;
            }
        }

        //更新当前战力
        StringBuilder content = Global.defaultStringBuilder;
        content.Clear();
        abilityValue.text = content.AppendFormat(LanUtil.GetLanStr(3606), Mathf.CeilToInt(sumFightAbility)).ToString();

        //计算概率
        float chance = 0;
        DiscoveryConfig config = mgr.CurDiscoveryConfig;
        // TresureChance is the lowest total that gives any chance, and ChanceMaxAttack is the
        // total at which the chance stops growing. TresureChanceMax is stored in ten-thousandths.
        int minAttack = config.TresureChance;
        int maxAttack = config.ChanceMaxAttack;
        float maxChance = config.TresureChanceMax / 10000f;
        // Below the minimum the chance stays 0; above it the chance rises linearly up to the cap.
        // Example: minimum 1000, maximum 5000 and TresureChanceMax 5000 (0.5). A total of 3000
        // gives p = 0.5 and a chance of 0.25, while 6000 gives p = 1.25 and the cap of 0.5.
        if (sumFightAbility >= minAttack) {
            float p = (sumFightAbility - minAttack) / (maxAttack - minAttack);
            chance = p < 1f ? p * maxChance : maxChance;
        }
        content.Clear();
        probabilityValue.text = content.AppendFormat(LanUtil.GetLanStr(3608), chance).ToString();
    }

}
