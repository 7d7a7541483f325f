/*
 * Shows a scrollable list of FAQ entries, either all of them or only those of one type, with a
 * heading that names the choice. A pool of FAQItem objects starts with the assigned template and
 * grows by cloning it. Items past the needed count are hidden, not destroyed. Each shown item is
 * renamed to its FAQ id so the table's custom sort orders items by id. Opening the attached
 * OpenClosePanel refreshes the view with the full list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class FAQContent : MonoBehaviour {

    /// <summary>
    /// Serves as the first pooled item and as the source for every clone.
    /// </summary>
    public FAQItem templateFaqItem;
    public UITable faqTab;
    public UIScrollView scrollView;
    public UILabel typeNameLab;

    private Transform _faqTabTransform;
    private List<FAQItem> _faqItemList;
    private OpenClosePanel _openClosePanel;

    private void Awake()
    {
        if (templateFaqItem == null || faqTab == null || scrollView == null || typeNameLab == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("FAQContent bind error");
            }
            return;
        }

        // Pool rule: index 0 is the template and later entries are clones. The list exists only
        // when all four references are bound, and UpdateFAQ depends on it.
        _faqItemList = new List<FAQItem>();
        _faqItemList.Add(templateFaqItem);

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        faqTab.sorting = UITable.Sorting.Custom;
        faqTab.onCustomSort = SortFAQ;
        _faqTabTransform = faqTab.transform;
    }

    private void OnOpenStart(object param)
    {
        UpdateFAQ(-1);
    }

    public void UpdateFAQ(int type)
    {
        ConfigManager configManager = Singleton<ConfigManager>.Instance;
        List<FAQConfig> configList = null;
        // -1 means no type filter, the same value FAQSelectItem uses for its all-types entry.
        if (type == -1)
        {
            configList = configManager.FaqConfig.ConfigList;
        }
        else
        {
            configList = configManager.FaqConfig.GetConfigyByType(type);
        }
        int needCount = configList.Count;

        // Example: with a pool of 3 and 5 configs, 2 clones are added. With a pool of 5 and 2
        // configs, none are added and items 2 to 4 are hidden below.
        CloneItem(needCount);

        for (int i = 0; i < _faqItemList.Count; ++i)
        {
            FAQItem item = _faqItemList[i];
            if (i < needCount)
            {
                item.gameObject.SetActive(true);
                FAQConfig config = configList[i];
                item.UpdateFAQInfo(config);
                // SortFAQ parses this name as an integer.
                item.gameObject.name = config.FAQID.ToString();
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }
        faqTab.Reposition();
        scrollView.ResetPosition();

        if (type != -1)
        {
            FAQTypeConfig typeConfig = configManager.FaqTypeConfig.GetConfigById(type);
            typeNameLab.text = LanUtil.GetLanStr(typeConfig.NameID);
        }
        else
        {
            typeNameLab.text = LanUtil.GetLanStr(100502);
        }
    }

    private void CloneItem(int count)
    {
        int curCount = _faqItemList.Count;
        if (curCount < count)
        {
            Transform template = templateFaqItem.transform;
            int needAddCount = count - curCount;
            for (int i = 0; i < needAddCount; ++i)
            {
                FAQItem item = Instantiate(templateFaqItem, template.position, template.rotation);
                Transform itemTransform = item.transform;
                itemTransform.parent = _faqTabTransform;
                itemTransform.localScale = Vector3.one;
                itemTransform.localRotation = template.localRotation;
                _faqItemList.Add(item);
            }
        }
    }

    /// <summary>
    /// Orders by the numeric value of object names, so 12 comes before 105, which a string compare
    /// would reverse. A non-numeric name makes Convert.ToInt32 throw FormatException.
    /// </summary>
    private static int SortFAQ(Transform a, Transform b)
    {
        int aId = Convert.ToInt32(a.name);
        int bId = Convert.ToInt32(b.name);
        return aId.CompareTo(bId);
    }
}
