/*
 * Shows the characters that can assist in battle, split into the player's own group and the gang
 * group, inside a recycling wrap content. Awake subscribes to the panel opening, the manager's
 * list and fight-selection events, and the player's attribute changes. While the panel is open,
 * each of these reloads the current group through UpdateCurAssistCharacter, which either resizes
 * the wrap content or forces it to redraw. The wrap content then calls OnInitializeItem for each
 * visible row, and the item components it pools are kept in a list parallel to its own item list.
 * Rows showing characters named in the guide setting also have their transform registered in a
 * SpecTransformList.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssistCharacterPanel : MonoBehaviour
{
    public UIScrollView uIScrollView;
    public UIWrapContent assistCharacterContent;


    private OpenClosePanel _openClosePanel;
    private AssistCharacterGroup _curSelectType;
    private BattleSystemType _curSystemType;
    private List<AssistCharacter> _curAssistList;
    private List<AssistCharacterItem> _assistCharacterItemList = new List<AssistCharacterItem>();
    /// <summary>
    /// Character ids from the guide setting; an id's position in this list decides which appended
    /// SpecTransformList slot its row takes.
    /// </summary>
    private List<int> _guideChaIdList = new List<int>();
    public SpecTransformList specTransformList;
    /// <summary>
    /// Entry count of specTransformList before the guide slots were appended, so guide id i lives
    /// at slot (this count + i).
    /// </summary>
    private int _specTransOriginCount;

    private void Awake()
    {
        if (uIScrollView == null || assistCharacterContent == null || specTransformList == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("AssistCharacterPanel bind error!");
            }
            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();

        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        GameManager gameManager = Singleton<GameManager>.Instance;
        gameManager.AssistCharacterMgr.OnAssitCharacterListChangeEvent += OnAssitCharacterSelectListChange;
        gameManager.AssistCharacterMgr.OnAssitFightCharacterChangeEvent += OnAssistFightCharacterChange;
        gameManager.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChange;

        assistCharacterContent.onInitializeItem += OnInitializeItem;
        assistCharacterContent.OnInitItemList += OnInitItemList;
        assistCharacterContent.OnAddItemEvent += OnAddItem;
        var guideSetting = Singleton<ConfigManager>.Instance.CharacterSetting.FindConfigById(1);
        _guideChaIdList.Clear();
        _guideChaIdList.AddRange(guideSetting.GuideSupport);
        // Recorded before the loop adds entries; otherwise the offset would also count the guide
        // slots.
        _specTransOriginCount = specTransformList.specTransformList.Count;
        for (int i = 0, imax = _guideChaIdList.Count; i < imax; i++)
        {
            // Placeholder entry named after the id with no transform yet; OnInitializeItem sets
            // the transform when a matching row is drawn.
            var specTran = new SpecTransformList.SpecTransform();
            specTran.Name = _guideChaIdList[i].ToString();
            specTran.SpecObjTran = null;
            specTransformList.specTransformList.Add(specTran);
        }
    }

    private void OnDestroy()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.AssistCharacterMgr.OnAssitCharacterListChangeEvent -= OnAssitCharacterSelectListChange;
            gameManager.AssistCharacterMgr.OnAssitFightCharacterChangeEvent -= OnAssistFightCharacterChange;
            if (gameManager.MainPlayer != null)
            {
                gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChange;
            }
        }

        if (assistCharacterContent != null)
        {
            assistCharacterContent.onInitializeItem -= OnInitializeItem;
            assistCharacterContent.OnInitItemList -= OnInitItemList;
            assistCharacterContent.OnAddItemEvent -= OnAddItem;
        }
    }

    /// <summary>
    /// Each opening takes the battle system type the manager currently holds, so later fight-change
    /// events for other systems are ignored.
    /// </summary>
    private void OnPanelStartOpen(object param)
    {
        // 记录下面板原始状况
        GameManager gameManager = Singleton<GameManager>.Instance;
        _curSystemType = gameManager.AssistCharacterMgr.CurSystemType;

        // 每次打开都重置到默认界面
        _curSelectType = AssistCharacterGroup.SelfCharacter;
        UpdateCurAssistCharacter();

        uIScrollView.ResetPosition();
    }

    public void UpdateAssistCharacterInfo()
    {
        // 记录下面板原始状况
        GameManager gameManager = Singleton<GameManager>.Instance;
        _curSystemType = gameManager.AssistCharacterMgr.CurSystemType;

        // 每次打开都重置到默认界面
        _curSelectType = AssistCharacterGroup.SelfCharacter;
        UpdateCurAssistCharacter();

        uIScrollView.ResetPosition();
    }

    /// <summary>
    /// wrapIndex picks the pooled row and realIndex picks the character in the current list. For a
    /// guide character, the row transform goes to its guide slot: with 3 original entries and guide
    /// ids listed as 101 then 205, a row showing 205 is stored at slot 4.
    /// </summary>
    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (_openClosePanel.IsOpened)
        {
            _assistCharacterItemList[wrapIndex].UpdateAssistCharacter(_curAssistList[realIndex]);
        }
        var instanceItem = _assistCharacterItemList[wrapIndex];
        var chaId = instanceItem.AssistCharacter.CharacterId;
        var guideIndex = _guideChaIdList.IndexOf(chaId);
        if (guideIndex >= 0)
        {
            specTransformList.SetTransform(instanceItem.transform, guideIndex + _specTransOriginCount);
        }
    }

    /// <summary>
    /// Rebuilt from the wrap content's own list so that position wrapIndex means the same row in
    /// both; OnAddItem extends it in the same order.
    /// </summary>
    private void OnInitItemList()
    {
        _assistCharacterItemList.Clear();
        List<Transform> items = assistCharacterContent.ItemList;
        for (int i = 0; i < items.Count; ++i)
        {
            Transform item = items[i];
            AssistCharacterItem itemGroup = item.GetComponent<AssistCharacterItem>();
            _assistCharacterItemList.Add(itemGroup);
        }
    }

    private void OnAddItem(Transform item)
    {
        AssistCharacterItem itemGroup = item.GetComponent<AssistCharacterItem>();
        _assistCharacterItemList.Add(itemGroup);
    }

    /// <summary>
    /// Toggle callback; checking UIToggle.current.value lets only the toggle being turned on switch
    /// the group.
    /// </summary>
    public void ShowSelfAssistCharacterList()
    {
        if (UIToggle.current.value && _openClosePanel.IsOpened)
        {
            _curSelectType = AssistCharacterGroup.SelfCharacter;
            UpdateCurAssistCharacter();

            uIScrollView.ResetPosition();
        }
    }

    public void ShowGangAssistCharacterList()
    {
        if (UIToggle.current.value && _openClosePanel.IsOpened)
        {
            _curSelectType = AssistCharacterGroup.GangCharacter;
            UpdateCurAssistCharacter();

            uIScrollView.ResetPosition();
        }
    }

    public void GoFight(AssistCharacter character, bool isFight)
    {
        if (character == null)
        {
            return;
        }

        if (isFight)
        {
            Singleton<GameManager>.Instance.AssistCharacterMgr.AddAssistFightCharacter(character);
        }
        else
        {
            Singleton<GameManager>.Instance.AssistCharacterMgr.DelAssistFightCharacter(character);
        }
    }

    private void OnAssitCharacterSelectListChange(AssistCharacterGroup type)
    {
        if (!_openClosePanel.IsOpened || _curSelectType != type)
        {
            return;
        }

        UpdateCurAssistCharacter();
        uIScrollView.ResetPosition();
    }

    /// <summary>
    /// Unlike a list change, this does not reset the scroll position, so a selection change leaves
    /// the view where it is.
    /// </summary>
    private void OnAssistFightCharacterChange(BattleSystemType systemType)
    {
        if (!_openClosePanel.IsOpened || _curSystemType != systemType)
        {
            return;
        }

        UpdateCurAssistCharacter();
    }

    /// <summary>
    /// Gold matters here because each row colours its gold cost against the player's current gold.
    /// </summary>
    private void OnPlayerAttributeChange(PlayerAttributeType type, int value)
    {
        if (!_openClosePanel.IsOpened || type != PlayerAttributeType.Gold)
        {
            return;
        }

        UpdateCurAssistCharacter();
    }

    /// <summary>
    /// MaxIndex is the last data index, so 6 characters give 5. When it already matches, the rows
    /// are redrawn in place through ForceUpdateItemList; otherwise only the new MaxIndex is
    /// assigned.
    /// </summary>
    private void UpdateCurAssistCharacter()
    {
        AssistCharacterMgr assistCharacterMgr = Singleton<GameManager>.Instance.AssistCharacterMgr;
        _curAssistList = assistCharacterMgr.GetAssistCharacterList(_curSelectType);

        if (_curAssistList.Count - 1 == assistCharacterContent.MaxIndex)
        {
            assistCharacterContent.ForceUpdateItemList();
            return;
        }
        assistCharacterContent.MaxIndex = _curAssistList.Count - 1;
    }

    public void ClosePanel()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.Close();
        }
    }
}
