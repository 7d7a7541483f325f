/*
 * Settlement screen at the end of a trial. Init opens the win panel, shows the score and lays out
 * one icon per reward in a grid sorted by item id. Icons already under the grid when Awake runs
 * form a pool; extra rewards clone the template, and unused pool entries are hidden. Closing
 * returns to the main scene through the trial HUD manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class IchigoTrialSettlement : MonoBehaviour {
    public UILabel scoreLabel;
    public UIGrid gridReward;

    public ItemIconInfo rewardTemple;

    public MissionWinPanel winPanel;

    public List<EventDelegate> BeforePanelOpenEvent;

    private OpenClosePanel _selfOpenClosePanel;

    private List<ItemIconInfo> _rewardList = new List<ItemIconInfo>();

    private List<AvatarInfo> _avatarList = new List<AvatarInfo>();

    void Awake()
    {
        if (scoreLabel == null || gridReward == null || rewardTemple == null || winPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("IchigoTrialSettlement: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();

        // Collects the icons already placed in the grid as the starting pool.
        gridReward.GetComponentsInChildren(_rewardList);
    }

    void OnDestroy()
    {
        if (gridReward != null)
        {
            gridReward.onCustomSort -= OnSortItem;
        }

    }

    public void Init(List<ItemInfo> rewardList,int score)
    {
        OpenWinPanel();
        scoreLabel.text = score.ToString();

        int i = 0;
        int count = rewardList.Count;
        // i carries over into the next loop, so that loop hides only the pool entries past the
        // last reward. With 5 pooled icons and 3 rewards, icons 3 and 4 are hidden; with 7
        // rewards, 2 clones are added and nothing is hidden.
        for (; i < count;i++ )
        {
            ItemInfo info = rewardList[i];
            ItemIconInfo iconInfo = GetItemIcon(i);
            iconInfo.SetItem((int)info.ItemId, info.ItemCount);
        }

        count = _rewardList.Count;
        for (; i < count;i++ )
        {
            _rewardList[i].gameObject.SetActive(false);
        }

        // Custom sorting makes Reposition order the icons through OnSortItem.
        gridReward.sorting = UIGrid.Sorting.Custom;
        gridReward.onCustomSort += OnSortItem;
        gridReward.Reposition();        
    }

    void OpenWinPanel()
    {
        _avatarList.Clear();
        // Runs the inspector-assigned delegates before the win panel opens, then records each
        // fighter in the player's group as an avatar entry.
        EventDelegate.Execute(BeforePanelOpenEvent);
        List<FighterMin> fList = GameManager.Instance.BattlePrepareMgr.SelfGroup.FighterList;
        for (int i = 0; i < fList.Count; i++)
        {
            FighterMin f = fList[i];
            _avatarList.Add(new AvatarInfo() { characterId = f.Id, characterStage = f.Stage });
        }
        // The open goes through the timer manager with zero delay on unscaled time instead of
        // being called directly.
        TimerEventMgr.Instance.Add(0f, winPanel.OpenClosePanel.OpenPanel, TimeType.Unscaled);

    }

    ItemIconInfo GetItemIcon(int index)
    {
        ItemIconInfo info = null;
        if (index < _rewardList.Count)
        {
            info = _rewardList[index];
        }
        else
        {
            Transform child = rewardTemple.transform;
            // The clone takes the template's world position, rotation, parent and local scale, and
            // joins the pool for reuse.
            info = (ItemIconInfo)Instantiate(rewardTemple, child.position, child.rotation);
            info.transform.parent = child.parent;
            info.transform.localScale = child.localScale;
            _rewardList.Add(info);
        }
        info.gameObject.SetActive(true);
        return info;
    }

    public void ClosePanel()
    {
        SceneSingleton<IchigoTrialHudManager>.Instance.OnReturnMainScene();

    }

    int OnSortItem(Transform a, Transform b)
    {
        ItemIconInfo aInfo = a.GetComponent<ItemIconInfo>();
        ItemIconInfo bInfo = b.GetComponent<ItemIconInfo>();
        return SortItem(aInfo, bInfo);
    }
    int SortItem(ItemIconInfo a, ItemIconInfo b)
    {
        // Orders icons by ascending ItemId.
        return (a.ItemId < b.ItemId) ? -1 : 1;
    }
}
