/*
 * Shows the player's VIP level, recharge progress toward the next level, one horizontally scrolled
 * page per VIP level, and a portrait taken from the VIP level config. Awake builds all level pages
 * once by cloning the template item, then subscribes to the panel's open event and to three VipMgr
 * events. Opening the panel, or a base-info change while it is open, runs UpdateVipInfo. That call
 * fills the header, refreshes every page, scrolls to the current level's page and picks the
 * portrait. Gift events only refresh gift states on the pages, and a received gift also opens the
 * shared reward panel with that level's gift items.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class VipPanel : MonoBehaviour
{
    public UILabel vipLab;
    public UILabel nextLvLab;
    public UILabel nextLvNeedSoul;
    public UILabel progressLab;
    public UIProgressBar progress;

    public GameObject maxVipObj;

    public UIGrid vipPrivilegeGrid;
    public VipPrivilegeDescItem templateDescItem;
    public UIScrollView uiScrollView;
    /// <summary>
    /// TurnVipDescItem multiplies this by the current VIP level, so it has to match the spacing
    /// between neighbouring pages.
    /// </summary>
    public float descItemMoveDistance; //切换vip页时，vipDescItem左右移动的距离

    public GameObject portraitParentGo;
    public PortraitController portraitController;
    public UILabel portDesLbl;

    /// <summary>
    /// Holds one page per level with index equal to level, 0 through VipMaxLv, and the template
    /// itself sits at index 0.
    /// </summary>
    private List<VipPrivilegeDescItem> _descList;

    private OpenClosePanel _openClosePanel;

    private List<RewardItem> _rewardList = new List<RewardItem>(); //用于显示奖励的rewardItem
    private RewardPanel _rewardPanel; //奖励界面

    private void Awake()
    {
        // With any binding missing, Awake returns before pages are built or events are subscribed,
        // so the panel never reacts to opening or to VipMgr.
        if (vipLab == null ||
            nextLvLab == null ||
            nextLvNeedSoul == null ||
            progressLab == null ||
            progress == null ||
            maxVipObj == null ||

            vipPrivilegeGrid == null ||
            templateDescItem == null ||
            uiScrollView == null ||

            portraitParentGo == null ||
            portraitController == null ||
            portDesLbl == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("VipPanel bind error");
            }
            return;
        }

        //初始化各vip等级详情面板,无论是否获得vip该面板都会显示
        InitVipPrivilegeDesc();

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        GameManager gameMgr = GameManager.Instance;
        gameMgr.VipMgr.OnVipBaseInfoChangeEvent += OnVipBaseInfoChange;
        gameMgr.VipMgr.OnVipGiftsRefreshEvent += OnVipGiftsRefresh;
        gameMgr.VipMgr.OnReceiveVipGiftEvent += OnReceiveVipGift;
    }

    private void OnDestroy()
    {
        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            gameMgr.VipMgr.OnVipBaseInfoChangeEvent -= OnVipBaseInfoChange;
            gameMgr.VipMgr.OnVipGiftsRefreshEvent -= OnVipGiftsRefresh;
            gameMgr.VipMgr.OnReceiveVipGiftEvent -= OnReceiveVipGift;
        }
    }

    #region UI callbacks

    private void OnOpenStart(object param)
    {
        UpdateVipInfo();
    }

    private void OnVipBaseInfoChange(VipMgr.VipAttributeType vipChangedType)
    {
        // Changes that arrive while the panel is closed are dropped, because OnOpenStart rebuilds
        // everything from VipMgr on the next open.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        UpdateVipInfo();
    }

    #endregion

    #region Vip界面

    private void InitVipPrivilegeDesc()
    {
        // SortItem orders the grid's children by their names parsed as integers, which is why
        // every page is named after its level.
        vipPrivilegeGrid.sorting = UIGrid.Sorting.Custom;
        vipPrivilegeGrid.onCustomSort = SortItem;
        _descList = new List<VipPrivilegeDescItem>();

        int vipMaxLv = GameManager.Instance.VipMgr.VipMaxLv;

        Transform descTrans = templateDescItem.transform;

        _descList.Add(templateDescItem);
        templateDescItem.InitVipDescInfo(0);
        templateDescItem.name = "0";

        Transform parentTrans = vipPrivilegeGrid.transform;
        // Runs for levels 1 through VipMaxLv inclusive. For example, VipMaxLv 10 makes 10 clones,
        // which gives 11 pages with the template.
        for (int i = 1; i < vipMaxLv + 1; i++)
        {
            VipPrivilegeDescItem item = Instantiate(templateDescItem, descTrans.position, descTrans.rotation);
            Transform itemTran = item.transform;
            // The clone is created at the template's world position and then reparented under the
            // grid. Scale and local rotation are set again after reparenting.
            itemTran.parent = parentTrans;
            itemTran.localScale = Vector3.one;
            itemTran.localRotation = descTrans.localRotation;
            item.InitVipDescInfo(i);
            item.name = i.ToString();
            _descList.Add(item);
        }
    }

    private void UpdateVipInfo()
    {
        VipMgr vipMgr = GameManager.Instance.VipMgr;
        vipLab.text = vipMgr.CurVipLv.ToString();

        // Below the maximum level the progress widgets are shown. At the maximum they are hidden
        // and the bar is filled.
        if (vipMgr.CurVipLv < vipMgr.VipMaxLv)
        {
            maxVipObj.SetActive(false);
            nextLvLab.gameObject.SetActive(true);
            nextLvNeedSoul.gameObject.SetActive(true);
            progressLab.gameObject.SetActive(true);

            //计算当前充值进度
            float tempValue = vipMgr.GetVipChargeSoulBalance()/100f; //服务器给的钻石已经乘以100
            float nextLevelValue = vipMgr.GetRequiredChargeSoulToUpgrade(vipMgr.CurVipLv, vipMgr.CurVipLv + 1)/100f;
            progress.value = tempValue/nextLevelValue;
            nextLvLab.text = string.Format(LanUtil.GetLanStr(6505), vipMgr.CurVipLv + 1);
            nextLvNeedSoul.text = string.Format(LanUtil.GetLanStr(2441), nextLevelValue - tempValue);
            progressLab.text = string.Format(LanUtil.GetLanStr(6504), tempValue, nextLevelValue);
        }
        else
        {
            maxVipObj.SetActive(true);
            nextLvLab.gameObject.SetActive(false);
            nextLvNeedSoul.gameObject.SetActive(false);
            progressLab.gameObject.SetActive(false);
            progress.value = 1;
        }

        //刷新vip基本信息
        for (int i = 0; i < _descList.Count; i++)
        {
            // Every page is told the current level, so it can color its text and mark itself if it
            // is the current level, and then it refreshes its gift button.
            _descList[i].SetVipStatus(vipMgr.CurVipLv);
            _descList[i].UpdateVipGiftState(); //vip领取状态
        }

        //切换vip描述及信息面板,使之转为当前vip等级对应的描述面板
        TurnVipDescItem();

        UpdatePortrait();
    }

    private void TurnVipDescItem()
    {
        VipMgr vipMgr = GameManager.Instance.VipMgr;
        int curVipLv = vipMgr.CurVipLv;

        // ResetPosition runs first so the relative move always starts from page 0 instead of
        // adding to the previous offset. At level 3 the view moves left by 3 ×
        // descItemMoveDistance.
        uiScrollView.ResetPosition();
        uiScrollView.MoveRelative(new Vector3(-descItemMoveDistance*curVipLv, 0));
    }

    private void UpdatePortrait()
    {
        VipMgr vipMgr = GameManager.Instance.VipMgr;

        int curVip = vipMgr.CurVipLv;
        int vipMaxLevel = vipMgr.VipMaxLv;
        // A ResourceID whose id is 0 means the level has no portrait, which triggers the search
        // below.
        IdPair id = ConfigManager.Instance.VipLevelConfig.GetConfigById(curVip).ResourceID;

        //如果当前vip等级对应的头像id为0，且当前vip等级不为最高vip等级，
        //则显示比当前vip等级最近的vip头像，优先高级；
        //如果当前vip等级对应的头像id为0，且当前vip等级为最高vip等级
        //则显示比当前vip等级低的vip的头像，直到找到为止。
        if (id.id == 0)
        {
            //寻找最近的高级vip形象
            if (curVip < vipMaxLevel)
            {
                // The upward search checks levels above the current one, up to the maximum
                // inclusive. If nothing is found, id is left at 0 and the downward search runs.
                // For example, curVip 3 with a maximum of 5 checks 4 and 5, then 2 and 1.
                for (int i = curVip + 1; i <= vipMaxLevel; i++)
                {
                    id = ConfigManager.Instance.VipLevelConfig.GetConfigById(i).ResourceID;
                    if (id.id != 0)
                    {
                        break;
                    }
                }
            }

            //寻找最近的低级vip形象
            if (id.id == 0)
            {
                // The downward search stops at level 1 (i > 0), so level 0's config is never
                // consulted here.
                for (int i = curVip - 1; i > 0; i--)
                {
                    id = ConfigManager.Instance.VipLevelConfig.GetConfigById(i).ResourceID;
                    if (id.id != 0)
                    {
                        break;
                    }
                }
            }
        }

        //隐藏或显示立绘
        if (id.id == 0)
        {
            portraitParentGo.SetActive(false);
        }
        else
        {
            portraitParentGo.SetActive(true);

            //显示立绘
            portraitController.SetPortraitByCharacterId(id.id, 0, false);

            //描述文字
            CharacterConfig config = ConfigManager.Instance.Character.FindConfigById(id.id);
            // Grades other than C, B or A keep the default "R".
            string grade = "R";
            switch (config.RoleGrade)
            {
                case (int)CharacterGradeType.C:
                    grade = "R";
                    break;
                case (int)CharacterGradeType.B:
                    grade = "SR";
                    break;
                case (int)CharacterGradeType.A:
                    grade = "SSR";
                    break;
            }
            string name = LanUtil.GetLanStr(config.Name);
            // The text always uses the player's current VIP level, even when the portrait was
            // borrowed from another level.
            portDesLbl.text = string.Format(LanUtil.GetLanStr(6593), curVip, grade, name);
        }
    }

    //用于对privilegeItem进行排序
    private static int SortItem(Transform a, Transform b)
    {
        // Every child name must parse as an integer, otherwise Convert.ToInt32 throws. Comparing
        // numbers rather than strings puts "10" after "9".
        int v1 = System.Convert.ToInt32(a.name);
        int v2 = System.Convert.ToInt32(b.name);
        return v1.CompareTo(v2);
    }

    public void OnClose()
    {
        _openClosePanel.Close(false);
    }

    #endregion

    #region 充值界面

    public void OpenChargePanel()
    {
        // This panel closes only when the recharge window actually opened.
        bool opened = AlertMgr.Instance.OpenRechargeSoul(0);
        if (opened)
        {
            OnClose();
        }
    }

    #endregion

    #region Vip礼包

    private void OnVipGiftsRefresh()
    {
        for (int i = 0; i < _descList.Count; i++)
        {
            _descList[i].UpdateVipGiftState();
        }
    }

    private void OnReceiveVipGift(int vipLv)
    {
        //刷新领取状态
        for (int i = 0; i < _descList.Count; i++)
        {
            VipPrivilegeDescItem item = _descList[i];
            // Only the page whose level matches the received gift is refreshed.
            if (item.VipLv == vipLv)
            {
                _descList[i].UpdateVipGiftState();
            }
        }

        //显示领取的奖励
        if (UIManager.Instance.OpenPanel(PanelType.RewardPanel, false, null, null))
        {
            if (_rewardPanel == null)
            {
                OpenClosePanel panel = UIManager.Instance.GetPanel(PanelType.RewardPanel);
                if (panel != null)
                {
                    _rewardPanel = panel.GetComponent<RewardPanel>();
                }

                if (_rewardPanel == null)
                {
                    if (Global.DEBUG)
                    {
                        Debug.LogWarning("RewardPanel is missing");
                    }
                    return;
                }
            }
            VipLevelConfig config = ConfigManager.Instance.VipLevelConfig.GetConfigById(vipLv);
            // The same list instance is cleared and refilled from the level's GiftItem entries on
            // every receipt before it is handed to UpdateReward.
            _rewardList.Clear();
            for (int i = 0; i < config.GiftItem.Length; i++)
            {

                Gift gift = config.GiftItem[i];
                RewardItem reward = new RewardItem
                {
                    itemId = gift.id,
                    itemCount = gift.count
                };
                _rewardList.Add(reward);
            }
            _rewardPanel.UpdateReward(_rewardList, null, null, false);
        }
    }

    #endregion
}
