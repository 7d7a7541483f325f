/*
 * Shows one strategy entry: a localized title and description, a table of its FAQ items and a grid
 * of link items. Both lists use the same pool scheme. The template is element 0, clones are added
 * when a config needs more, and surplus items are hidden rather than destroyed, so the pools only
 * grow. FAQ items are looked up by id, and links pass through GetTargetSystem before they are
 * displayed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class StrategyContent : MonoBehaviour {

    public UILabel strategyTitleLab;
    public UILabel strategyDescLab;
    public FAQItem templateFaqItem;
    private List<FAQItem> _faqItemList;
    public UITable contentTab;
    public UIScrollView uiScrollView;
    public StrategyLinkItem templateLinkItem;
    public UIGrid linkGrid;
    private List<StrategyLinkItem> _linkList;

    private void Awake()
    {
        if (strategyTitleLab == null || strategyDescLab == null || templateFaqItem == null 
            || contentTab == null || templateLinkItem == null || linkGrid == null || uiScrollView == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("StrategyContent bind error");
            }
            return;
        }

        // The pools exist only when every reference is bound, and UpdateContent depends on them.
        _faqItemList = new List<FAQItem>();
        _faqItemList.Add(templateFaqItem);
        _linkList = new List<StrategyLinkItem>();
        _linkList.Add(templateLinkItem);
    }

    public void UpdateContent(StrategyConfig config)
    {
        strategyTitleLab.text = LanUtil.GetLanStr(config.StrategyTitleID);
        strategyDescLab.text = LanUtil.GetLanStr(config.StrategyContentID);
        Transform rootTransform = templateFaqItem.transform;

        int needAddCount = 0;
        int copyCount = 0;
        // Example: 2 pooled items and 5 FAQ ids add 3 clones. A later config with 1 id shows item
        // 0 and hides items 1 to 4.
        if (_faqItemList.Count < config.UseFAQ.Length)
        {
            needAddCount = config.UseFAQ.Length - _faqItemList.Count;
            for (; copyCount < needAddCount; ++copyCount)
            {
                FAQItem item = Instantiate(templateFaqItem, rootTransform.position, rootTransform.rotation);
                Transform copyTransform = item.transform;
                copyTransform.parent = contentTab.transform;
                copyTransform.localScale = Vector3.one;
                copyTransform.localRotation = rootTransform.localRotation;
                _faqItemList.Add(item);
            }
        }

        for (copyCount = 0; copyCount < _faqItemList.Count; ++copyCount)
        {
            FAQItem item = _faqItemList[copyCount];
            if (copyCount < config.UseFAQ.Length)
            {
                item.gameObject.SetActive(true);
                item.UpdateFAQInfo(config.UseFAQ[copyCount]);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
            
            // Names run 1, 2, 3 over every pooled item, hidden ones included.
            item.gameObject.name = (copyCount + 1).ToString();
        }
        // The table is laid out first, then the scroll view returns to its start.
        contentTab.Reposition();
        uiScrollView.ResetPosition();

	    //句子链接
        rootTransform = templateLinkItem.transform;
        if (_linkList.Count < config.FAQTargetSystem.Length)
        {
            // copyCount is reset here because the FAQ loop left it at the FAQ pool size.
            needAddCount = config.FAQTargetSystem.Length - _linkList.Count;
            for (copyCount = 0; copyCount < needAddCount; ++copyCount)
            {
                StrategyLinkItem item = Instantiate(templateLinkItem, rootTransform.position, rootTransform.rotation);
                Transform copyTransform = item.transform;
                copyTransform.parent = linkGrid.transform;
                copyTransform.localScale = Vector3.one;
                copyTransform.localRotation = rootTransform.localRotation;
                _linkList.Add(item);
            }
        }

        for (copyCount = 0; copyCount < _linkList.Count; ++copyCount)
        {
            StrategyLinkItem item = _linkList[copyCount];
            if (copyCount < config.FAQTargetSystem.Length)
            {
                item.gameObject.SetActive(true);
                item.UpdateLinkInfo(GetTargetSystem(config.FAQTargetSystem[copyCount]));
            }
            else
            {
                item.gameObject.SetActive(false);
            }
            // Link items are named from 0, unlike the FAQ items, which start at 1.
            item.gameObject.name = copyCount.ToString();
        }
        linkGrid.Reposition();
    }

    /// <summary>
    /// For Levels links, param1 is replaced with the last Normal difficulty level id from the
    /// current mission state, and the other params are copied. Any other system type is returned as
    /// given.
    /// </summary>
    private TextTargetSystem GetTargetSystem(TextTargetSystem target)
    {
        if (target.systemType == (int)SystemType.Levels)
        {
            return new TextTargetSystem
            {
                systemType = target.systemType,
                param1 = Singleton<GameManager>.Instance.Mission.GetLastLevelDifficultId(LevelDifficulty.Normal),
                param2 = target.param2,
                param3 = target.param3,
                param4 = target.param4,
            };
        }
        return target;
    }

    public void ResetScrollView()
    {
        uiScrollView.ResetPosition();
    }
    
    /// <summary>
    /// Orders transforms by their object names parsed as integers, so 10 sorts after 9. A
    /// non-numeric name throws FormatException.
    /// </summary>
    private int SortItem(Transform a, Transform b)
    {
        int aId = Convert.ToInt32(a.gameObject.name);
        int bId = Convert.ToInt32(b.gameObject.name);

        return aId.CompareTo(bId);
    }
}
