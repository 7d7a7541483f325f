/*
 * Shows a row of strategy links, one StrategyLinkItem per TextTargetSystem, using a pool that
 * holds templateLink and clones of it. Init reuses or clones one item per entry, rewrites Levels
 * targets to point at the latest normal-difficulty level, hides leftover pooled items and
 * repositions the grid horizontally.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 攻略Link的组
/// </summary>
public class CampLinkGroup : MonoBehaviour
{
    public UIGrid linkGrid;
    public StrategyLinkItem templateLink;

    private List<StrategyLinkItem> _linkList = new List<StrategyLinkItem>();

    private void Awake()
    {
        if (linkGrid == null || templateLink == null)
        {
            if (Global.DEBUG)
                Debug.LogError("linkGrid component not bind!");
        }

        // The template itself is pool slot 0, so the first link reuses it instead of cloning.
        _linkList.Add(templateLink);
    }

    public void Init(List<TextTargetSystem> linkList)
    {
        int linkCount = linkList.Count;
        int i = 0;
        for (; i < linkCount; ++i)
        {
            StrategyLinkItem link = GetItemIcon(i);
            TextTargetSystem target = GetTargetSystem(linkList[i]);
            link.UpdateLinkInfo(target);
        }

        // i continues from the entry count and hides every pooled item past it; an empty list
        // hides all of them, the template included.
        for (; i < _linkList.Count; i++)
        {
            _linkList[i].gameObject.SetActive(false);
        }

        if (_linkList.Count > 1)
        {
            linkGrid.sorting = UIGrid.Sorting.Horizontal;
            linkGrid.Reposition ();
        }
    }

    private TextTargetSystem GetTargetSystem(TextTargetSystem target)
    {
        // Levels targets get a fresh copy with param1 replaced by Mission's last Normal-difficulty
        // level id, so the caller's object is left unchanged.
        if (target.systemType == (int)SystemType.Levels)
        {
            return new TextTargetSystem() {
                systemType = target.systemType,
                param1 = Singleton<GameManager>.Instance.Mission.GetLastLevelDifficultId(LevelDifficulty.Normal),
                param2 = target.param2,
                param3 = target.param3,
                param4 = target.param4
            };
        }
        return target;
    }

    private StrategyLinkItem GetItemIcon(int index)
    {
        StrategyLinkItem item = null;
        if (index < _linkList.Count)
        {
            item = _linkList[index];
        }

        else
        {
            Transform template = templateLink.transform;
            // Clones share the template's parent, position, rotation and scale so the grid lays
            // them out alike.
            item = Instantiate(templateLink, template.position, template.rotation);
            item.transform.parent = template.parent;
            item.transform.localScale = template.localScale;

            _linkList.Add(item);
        }
        item.gameObject.SetActive(true);

        return item;
    }
}
