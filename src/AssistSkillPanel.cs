/*
 * Shows every skill in the Assist manager's list as a card in a grid. tempSkillItem serves as the
 * first card and is cloned when the list grows. Cards are refreshed when the panel starts opening,
 * and again when the selected assist skill changes while the panel is open; the card of the skill
 * in use is centered.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class AssistSkillPanel : MonoBehaviour
{
    public UIGrid gridSkills;
    public AssistSkillItem tempSkillItem;
    public UICenterOnChild centerOnChild;

    private System.Collections.Generic.List<AssistSkillItem> _skillItems;

    private OpenClosePanel _openClosePanel;

    private void Awake()
    {
        // Without these bindings Awake returns early, leaving _skillItems and _openClosePanel null
        // and subscribing to no events.
        if (gridSkills == null || tempSkillItem == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Components not bind properly!");
            }
            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        _skillItems = new System.Collections.Generic.List<AssistSkillItem>();
        // The template itself is the first pooled card, so cloning only covers the difference
        // between the list size and the pool size.
        _skillItems.Add(tempSkillItem);
        Singleton<GameManager>.Instance.Assist.SelectedAssistSkillChangedEvent += OnSelectedAssistSkillChanged;
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }

        // Unsubscribes only while a GameManager instance is still present.
        if (Singleton<GameManager>.Instance)
        {
            Singleton<GameManager>.Instance.Assist.SelectedAssistSkillChangedEvent -= OnSelectedAssistSkillChanged;
        }
    }

    private void OnPanelStartOpen(object param)
    {
        UpdateSkillItemList();
    }

    private void UpdateSkillItemList()
    {
        var manager = Singleton<GameManager>.Instance.Assist;
        var list = manager.AssistSkillList;

        if (list.Count > _skillItems.Count)
        {
            // For example, 5 skills and 2 cards clones 3 more. The pool never shrinks; extra cards
            // are hidden below.
            var count = list.Count - _skillItems.Count;
            for (var i = 0; i < count; i++)
            {
                var item = Instantiate(tempSkillItem, tempSkillItem.transform.position, tempSkillItem.transform.rotation) as AssistSkillItem;
                item.transform.parent = tempSkillItem.transform.parent;
                item.transform.localScale = tempSkillItem.transform.localScale;

                _skillItems.Add(item);
            }
        }

        AssistSkillItem usedSkillItem = null;
        for (var i = 0; i < _skillItems.Count; i++)
        {
            var item = _skillItems[i];
            // Cards past the end of the list are hidden rather than destroyed, so later opens can
            // reuse them.
            if (i > list.Count - 1)
            {
                item.gameObject.SetActive(false);
                continue;
            }
            item.gameObject.SetActive(true);
            var skill = list[i];
            item.SetAssistSkill(skill);

            if (skill.IsUsed)
            {
                usedSkillItem = item;
            }
        }
        gridSkills.Reposition();

        // If several skills report IsUsed, the last one in the list is centered; if none does, the
        // scroll position is left alone.
        if (usedSkillItem != null && centerOnChild != null)
        {
            centerOnChild.CenterOn(usedSkillItem.transform, true, false);
        }
    }

    private void OnSelectedAssistSkillChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        var manager = Singleton<GameManager>.Instance.Assist;
        var list = manager.AssistSkillList;
        // Reuses the existing cards without adding or hiding any, relying on the pool built by
        // UpdateSkillItemList when the panel opened.
        for (var i = 0; i < list.Count; i++)
        {
            var item = _skillItems[i];
            var skill = list[i];
            item.SetAssistSkill(skill);
        }
    }

    /// <summary>
    /// Asks the UI manager to reopen the previous panel, then closes this one.
    /// </summary>
    public void OpenPrePanel()
    {
        Singleton<UIManager>.Instance.OpenPrePanel(_openClosePanel);
        _openClosePanel.Close(false);
    }
}
