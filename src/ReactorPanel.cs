/*
 * Runs the reactor screen, which switches between a compose subpanel and a decompose subpanel over
 * one shared pool of item cells. Choosing a mode rebuilds the cells from that mode's config list,
 * grows the pool from the template when needed, and loads the first cell's item into the active
 * subpanel. When ReactorMgr reports a reward, a blocking panel opens and the effects play. A timer
 * then closes the block, refreshes the subpanel and shows the reward. Item count changes update
 * the matching cells.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//  桓雄界面
[RequireComponent(typeof(OpenClosePanel))]
public class ReactorPanel : MonoBehaviour
{
    //bind数据
    public ReactorItem templateReactorItem;
    public UIGrid grid;
    public UIScrollView scrollView;
    public OpenClosePanel composePanel;
    public OpenClosePanel decomposePanel;
    public UIToggle composeToggle;
    public UIToggle decomposeToggle;
    public List<OneTimeEffect> composeEffect;
    public float composeEffectTime;
    public List<OneTimeEffect> decomposeEffect;
    public float decomposeEffectTime;

    public UIButton soulResonanceBtn;


    //内部数据
    List<ReactorItem> _reactorList = new List<ReactorItem>();
    private OpenClosePanel _openClose;
    private ItemDecomposePanel _itemDecomposePanel;
    private ItemComposePanel _itemComposePanel;
    private TimerEvent _timer;

    RewardPanel _rewardPanel;
    List<RewardItem> _rewardList = new List<RewardItem>();

    ReactorType _curReactorType;


    //接口
    void Awake()
    {
        if (templateReactorItem == null || grid == null || scrollView == null || composePanel == null ||
            decomposePanel == null || composeToggle == null || decomposeToggle == null ||
            soulResonanceBtn == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("ReactorPanel bind error");
            return;
        }

        // The template itself becomes the first pooled cell, so _reactorList[0] exists for
        // ShowReactorPanel.
        _reactorList = new List<ReactorItem>();
        _reactorList.Add(templateReactorItem);

        grid.sorting = UIGrid.Sorting.Custom;
        // Cells are named with their list index and SortItem parses those names, so the grid
        // follows config order numerically: 10 comes after 9, not after 1.
        grid.onCustomSort = SortItem;

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += new Callback<object>(OnPanelOpen);

        _itemComposePanel = composePanel.GetComponent<ItemComposePanel>();
        _itemDecomposePanel = decomposePanel.GetComponent<ItemDecomposePanel>();

        EventDelegate.Add(composeToggle.onChange, OnShowComposePanel);
        EventDelegate.Add(decomposeToggle.onChange, OnShowDecomposePanel);
        EventDelegate.Add(soulResonanceBtn.onClick, OnOpenSoulResonancePanel);

        GameManager game = Singleton<GameManager>.Instance;
        // These handlers are removed in OnDestroy with matching delegates.
        game.ReactorMgr.OnReactorRewardEvent += new Callback<ReactorType, ItemInfo>(OnReactorReward);
        game.ItemMgr.OnItemInfoChangedEvent += new Callback<ItemInfo, int>(OnItemInfoChange);
        game.ItemMgr.OnItemListReceivedEvent += new Callback(OnItemListReceived);
    }

    void OnDestroy()
    {
        GameManager game = Singleton<GameManager>.Instance;
        if (game != null)
        {
            game.ReactorMgr.OnReactorRewardEvent -= new Callback<ReactorType, ItemInfo>(OnReactorReward);
            game.ItemMgr.OnItemInfoChangedEvent -= new Callback<ItemInfo, int>(OnItemInfoChange);
            game.ItemMgr.OnItemListReceivedEvent -= new Callback(OnItemListReceived);
        }
    }

    void OnPanelOpen(object param)
    {
        // If compose is already selected, that mode is shown directly; otherwise turning the
        // toggle on runs OnShowComposePanel, so each open starts in compose mode.
        if(composeToggle.value)
        {
            ShowReactorPanel(ReactorType.Compose);
        }
        else
        {
            composeToggle.value = true;
        }

        bool isUnlock = Singleton<GameManager>.Instance.SystemUnLockMgr.IsSystemUnlock(SystemType.SoulResonance);
        // The soul resonance button is shown only once that system is unlocked.
        soulResonanceBtn.gameObject.SetActive(isUnlock);
    }


    void OnItemInfoChange(ItemInfo item, int oldCount)
    {
        // Updates every cell that shows the changed item, whether the cell is active or hidden.
        for (int i = 0; i < _reactorList.Count; i++)
            if (_reactorList[i].ItemId == item.ItemId)
                _reactorList[i].UpdateItemCount();
    }

    void OnItemListReceived()
    {
        if (!_openClose.IsOpened)
            return;

        for (int i = 0; i < _reactorList.Count; i++)
            _reactorList[i].UpdateItemCount();

        // After a full item list arrives, the active subpanel is reloaded for its current item,
        // which also resets its count to 1.
        if (_curReactorType == ReactorType.Compose)
            _itemComposePanel.SetComposeItem(_itemComposePanel.ComposeItemId);
        else
            _itemDecomposePanel.SetDecomposeItem(_itemDecomposePanel.DecomposeItemId);
    }

    void OnReactorReward(ReactorType type, ItemInfo item)
    {
        if (!_openClose.IsOpened)
            return;

        // A pending timer from an earlier reward is cancelled, so only the latest reward finishes
        // the sequence.
        if(_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }

        UIManager ui = Singleton<UIManager>.Instance;
        // GuideBlock stays open until OnFinishEffect closes it.
        ui.OpenPanel(PanelType.GuideBlock);

        if (type == ReactorType.Compose)
        {
            for (int i = 0; i < composeEffect.Count; i++)
                composeEffect[i].ForcePlayEffect();
        }
        else
        {
            for (int i = 0; i < decomposeEffect.Count; i++)
                decomposeEffect[i].ForcePlayEffect();
        }

        // The reward item is passed as the timer's argument and comes back to OnFinishEffect.
        // Unscaled time keeps the delay independent of the time scale.
        _timer = Singleton<TimerEventMgr>.Instance.Add(composeEffectTime, OnFinishEffect, item, TimeType.Unscaled);
    }

    void OnFinishEffect(object item)
    {
        // The field is cleared first, so a later reward does not cancel a timer that has already
        // fired.
        _timer = null;

        UIManager ui = Singleton<UIManager>.Instance;
        ui.ClosePanel(PanelType.GuideBlock);

        if (_curReactorType == ReactorType.Compose)
            _itemComposePanel.SetComposeItem(_itemComposePanel.ComposeItemId);
        else
            _itemDecomposePanel.SetDecomposeItem(_itemDecomposePanel.DecomposeItemId);

        ShowReward(item as ItemInfo);
    }

    void ShowReward(ItemInfo item)
    {
        UIManager ui = Singleton<UIManager>.Instance;
        if (ui.OpenPanel(PanelType.RewardPanel))
        {
            // The RewardPanel component is looked up once, after the panel first opens, and then
            // cached.
            if (_rewardPanel == null)
            {
                OpenClosePanel panel = ui.GetPanel(PanelType.RewardPanel);
                if (panel != null)
                    _rewardPanel = panel.GetComponent<RewardPanel>();
            }

            // The list is reused between rewards and holds only the current item.
            _rewardList.Clear();
            _rewardList.Add(new RewardItem() { itemId = item.ItemId, itemCount = item.ItemCount });
            _rewardPanel.UpdateReward(_rewardList, null, null, false);
        }
    }

    //点击 打开合成界面
    void OnShowComposePanel()
    {
        if (UIToggle.current.value)
            ShowReactorPanel(ReactorType.Compose);
    }

    //点击 打开分解界面
    void OnShowDecomposePanel()
    {
        if (UIToggle.current.value)
            ShowReactorPanel(ReactorType.Decompose);
    }

    //选择了桓雄物品
    public void OnSelectItem(int itemId)
    {
        // The selected id goes to the subpanel that matches the current mode.
        if (_curReactorType == ReactorType.Compose)
        {
            _itemComposePanel.SetComposeItem(itemId);
        }
        else
        {
            _itemDecomposePanel.SetDecomposeItem(itemId);
        }
    }

    //打开桓雄界面
    void ShowReactorPanel(ReactorType type)
    {
        _curReactorType = type;

        if (type == ReactorType.Compose)
        {
            // The other subpanel is closed, so only the active mode is visible.
            composePanel.Open(false);
            decomposePanel.Close(false);

            //刷新合成道具
            UpdateComposeItems();

            //显示合成物
            _itemComposePanel.SetComposeItem(_reactorList[0].ItemId);
        }
        else
        {
            composePanel.Close(false);
            decomposePanel.Open(false);

            //刷新合成物品
            UpdateDecomposeItems();

            //显示分解物
            _itemDecomposePanel.SetDecomposeItem(_reactorList[0].ItemId);
        }
    }

    //刷新合成物列表
    void UpdateComposeItems()
    {
        List<ItemComposeConfig> itemList = Singleton<ConfigManager>.Instance.ItemComposeConfig.GetItemComposeList();

        // The pool is grown first so every config entry has a cell; cells beyond the entry count
        // are hidden, not destroyed.
        CheckItemNums(itemList.Count);

        for (int i = 0; i < _reactorList.Count; i++)
        {
            ReactorItem reactorItem = _reactorList[i];

            if (i < itemList.Count)
            {
                reactorItem.gameObject.SetActive(true);
                reactorItem.SetItem(itemList[i].ID);
                // SortItem reads this name, so cell 12 is named "12".
                reactorItem.name = i.ToString();
            }
            else
            {
                reactorItem.gameObject.SetActive(false);
            }
        }

        // The visible cells are laid out again after the active set changes, and the scroll view
        // returns to its start.
        grid.Reposition();
        scrollView.ResetPosition();
    }

    //刷新分解物列表
    void UpdateDecomposeItems()
    {
        List<ItemDecomposeConfig> itemList = Singleton<ConfigManager>.Instance.ItemDecomposeConfig.GetItemDecomposeList();

        CheckItemNums(itemList.Count);

        for (int i = 0; i < _reactorList.Count; i++)
        {
            ReactorItem reactorItem = _reactorList[i];
            
            if (i < itemList.Count)
            {
                reactorItem.gameObject.SetActive(true);
                reactorItem.SetItem(itemList[i].ID);
                reactorItem.name = i.ToString();
            }
            else
            {
                reactorItem.gameObject.SetActive(false);
            }
        }

        grid.Reposition();
        scrollView.ResetPosition();
    }

    //检查物品实例个数
    void CheckItemNums(int itemCount)
    {
        // The pool only grows, and a shorter list later reuses the existing cells: 3 cells and 8
        // entries instantiate 5 clones.
        if (itemCount > _reactorList.Count)
        {
            int add = itemCount - _reactorList.Count;

            Transform template = templateReactorItem.transform;
            Transform root = grid.transform;
            for (int i = 0; i < add; i++)
            {
                ReactorItem item = (UnityEngine.Object.Instantiate(templateReactorItem, template.position, template.rotation) as ReactorItem);
                Transform tf = item.transform;
                // Assigning parent keeps the world transform, so local scale is reset to one and
                // local rotation is copied from the template.
                tf.parent = root;
                tf.localScale = Vector3.one;
                tf.localRotation = template.localRotation;

                _reactorList.Add(item);
            }
        }
    }

    public void OnOpenMainPanel()
    {
        MainSceneUIManager ui = SceneSingleton<MainSceneUIManager>.Instance;
        if (ui != null)
            ui.ClosePanel(PanelType.ReactorPanel);
    }

    public void OnOpenSoulResonancePanel()
    {
        _openClose.Close(false);
        Singleton<UIManager>.Instance.OpenPanel(PanelType.SoulResonancePanel);
    }

    static int SortItem(Transform a, Transform b)
    {
        // Convert.ToInt32 throws on a non-numeric name, so every sorted cell must first be named
        // by UpdateComposeItems or UpdateDecomposeItems.
        int indexA = Convert.ToInt32(a.name);
        int indexB = Convert.ToInt32(b.name);
        return indexA.CompareTo(indexB);
    }
}
