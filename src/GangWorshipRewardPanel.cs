/*
 * Shows one shared reward popup for several gang events: worship, being worshipped, support, gang
 * bag energy, gang bag money and a successful bag send. Each handler resets curIndex, fills icons
 * from the front with ShowIcon, hides the unused ones with HideRestIcon, sets the two description
 * labels and opens the panel. After a bag send, a one-shot close handler opens the gang bag
 * panel's rob action.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GangWorshipRewardPanel : MonoBehaviour 
{
    public List<IconController> iconList;                               //Icons

    public UILabel topDescriptionLabel;                                 //第一行描述
    public UILabel bottomDescriptionLabel;                              //第二行描述

    public UIGrid grid;                                                 //grid控件
    
    private OpenClosePanel _selfOpenClosePanel;
    
    /// <summary>
    /// Next free slot in iconList; every handler resets it to 0 before calling ShowIcon, and
    /// HideRestIcon hides everything from it onward.
    /// </summary>
    private int curIndex;

    //注册事件
    private void Awake()
    {
        if (topDescriptionLabel == null || bottomDescriptionLabel == null || grid == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Bind Error: bind objects can not be null.");
            }
            // With missing bindings Awake returns before subscribing, so none of the handlers will
            // ever open this panel.
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();

        //注册帮会祭祀领取奖励事件
        GangManager gm = Singleton<GameManager>.Instance.GangMgr;
        gm.OnGetGangWorshipRewardEvent += OnGetGangWroshipReward;

        //注册被祭祀领取奖励事件
        gm.OnGetBeWorshipRewardEvent += OnGetBeWorshipReward;

        //注册领取帮朋友事件
        gm.OnGetSupportRewardEvent += OnGetGangSupportReward;


        GangBagMgr gangBagMgr = gm.GangBagMgr;
        //注册福袋领取事件
        gangBagMgr.OnGetGangBagHealthRewardEvent += OnGetGangBagHealth;

        //注册点击领取福袋事件
        gangBagMgr.OnGetReceiveGangBagRewardEvent += OnGetReceiveGangBagReward;

        gangBagMgr.OnGangBagSendSuccssedEvent += OnGangBagSendSuccssed;

    }

    //回收事件
    private void OnDestroy()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        if (gm != null)
        {
            GangManager gangMgr = gm.GangMgr;
            //回收帮会祭祀领取奖励事件
            gangMgr.OnGetGangWorshipRewardEvent -= OnGetGangWroshipReward;

            //回收被祭祀领取奖励事件
            gangMgr.OnGetBeWorshipRewardEvent -= OnGetBeWorshipReward;

            //回收领取帮朋友事件
            gangMgr.OnGetSupportRewardEvent -= OnGetGangSupportReward;


            var bagMgr = gangMgr.GangBagMgr;
            //回收福袋领取事件
            bagMgr.OnGetGangBagHealthRewardEvent -= OnGetGangBagHealth;

            //回收点击领取福袋事件
            bagMgr.OnGetReceiveGangBagRewardEvent -= OnGetReceiveGangBagReward;

            bagMgr.OnGangBagSendSuccssedEvent -= OnGangBagSendSuccssed;

        }
    }

    //收到祭祀获得奖励事件 打开面板
    private void OnGetGangWroshipReward()
    {
        GangManager gm = Singleton<GameManager>.Instance.GangMgr;

        //面板上方显示能量和金钱
        GangManager.WorshipReward reward = gm.CurWorshipReward;
        // Restarting at slot 0 overwrites icons left over from the previous reward.
        curIndex = 0;
        ShowIcon(7, reward.health);
        ShowIcon(2, reward.money);

        HideRestIcon();

        topDescriptionLabel.text = LanUtil.GetLanStr(4817);
        topDescriptionLabel.gameObject.SetActive(true);

        // The total is MaxHealth times the worship factor times INT_TO_FLOAT_FACTOR, rounded; the
        // label shows total minus healthCanGet over total, so a total of 500 with healthCanGet 200
        // shows 300 and 500.
        int totalCanGet = MathUtil.RoundToInt(Singleton<ConfigManager>.Instance.GangSetting.MaxHealth * gm.WorshipRewardFactor * Global.INT_TO_FLOAT_FACTOR);

        bottomDescriptionLabel.text = string.Format(LanUtil.GetLanStr(4814), totalCanGet - reward.healthCanGet, totalCanGet);
        bottomDescriptionLabel.gameObject.SetActive(true);

        _selfOpenClosePanel.OpenPanel();
    }

    //收到被祭祀获得奖励事件 打开面板
    private void OnGetBeWorshipReward(GangManager.WorshipReward reward)
    {
        //领取祭祀奖励面板上方显示能量和祭祀次数
        curIndex = 0;
        ShowIcon(7, reward.health);
        ShowIcon(8, reward.contribute);

        HideRestIcon();

        topDescriptionLabel.text = string.Format(LanUtil.GetLanStr(4816), reward.worshipedNum);
        topDescriptionLabel.gameObject.SetActive(true);

        int rewardFactor = Singleton<GameManager>.Instance.GangMgr.WorshipRewardFactor;
        // Same total as the worship case, with explicit float casts before rounding.
        int totalCanGet = MathUtil.RoundToInt((float)Singleton<ConfigManager>.Instance.GangSetting.MaxHealth * (float)rewardFactor * Global.INT_TO_FLOAT_FACTOR);

        bottomDescriptionLabel.text = string.Format(LanUtil.GetLanStr(4814), totalCanGet - reward.healthCanGet, totalCanGet);
        bottomDescriptionLabel.gameObject.SetActive(true);

        _selfOpenClosePanel.OpenPanel();
    }

    //收到领取帮朋友事件 打开面板
    private void OnGetGangSupportReward(int money, int supportTimes)
    {
        curIndex = 0;
        ShowIcon(2, money);
        HideRestIcon();

        topDescriptionLabel.text = LanUtil.GetLanStr(4818);
        topDescriptionLabel.gameObject.SetActive(true);

        bottomDescriptionLabel.text = string.Format(LanUtil.GetLanStr(4819), supportTimes);
        // The second line is hidden when supportTimes is 0.
        bottomDescriptionLabel.gameObject.SetActive(supportTimes > 0);

        _selfOpenClosePanel.OpenPanel();
    }

    //收到领取福袋健康事件 打开面板
    private void OnGetGangBagHealth(int health, int memberCount)
    {
        curIndex = 0;
        ShowIcon(7, health);
        HideRestIcon();

        topDescriptionLabel.text = string.Format(LanUtil.GetLanStr(4837), memberCount);
        topDescriptionLabel.gameObject.SetActive(true);

        bottomDescriptionLabel.gameObject.SetActive(false);

        _selfOpenClosePanel.OpenPanel();
    }

    //收到获取帮会福袋金币成功事件 显示面板
    private void OnGetReceiveGangBagReward(int money)
    {
        curIndex = 0;

        ShowIcon(2, money);
        HideRestIcon();

        topDescriptionLabel.text = LanUtil.GetLanStr(4838);
        topDescriptionLabel.gameObject.SetActive(true);

        bottomDescriptionLabel.gameObject.SetActive(false);

        _selfOpenClosePanel.OpenPanel();
    }

    //收到发送帮会福袋成功事件 显示面板
    private void OnGangBagSendSuccssed(int bagId)
    {
        // An unknown bagId leaves the panel closed.
        GangBagConfig gangBagConfig = Singleton<ConfigManager>.Instance.GangBagConfig.GetConfigById(bagId);
        if(gangBagConfig == null)
        {
            return;
        }

        curIndex = 0;

        ShowIcon(7, gangBagConfig.AddEnergy);
        ShowIcon(8, gangBagConfig.ContributionReward);

        GangSetting gangSetting = Singleton<ConfigManager>.Instance.GangSetting;

        HideRestIcon();


        topDescriptionLabel.text = LanUtil.GetLanStr(4857);
        topDescriptionLabel.gameObject.SetActive(true);

        bottomDescriptionLabel.text = LanUtil.GetLanStr(4858);
        bottomDescriptionLabel.gameObject.SetActive(true);

        _selfOpenClosePanel.OpenPanel();
        // Added on every send; the handler removes itself on the first close, so it runs once per
        // send.
        _selfOpenClosePanel.OnCloseFinishedEvent += OnCloseFinishedEvent;
    }


    /// <summary>
    /// Unsubscribes first, then calls RobGangBagBtnClick on the gang bag panel if that panel and
    /// its component can be found.
    /// </summary>
    private void OnCloseFinishedEvent()
    {
        _selfOpenClosePanel.OnCloseFinishedEvent -= OnCloseFinishedEvent;

        //打开帮会福袋面板
        OpenClosePanel gangPanel = Singleton<UIManager>.Instance.GetPanel(PanelType.GangBagPanel);
        if (gangPanel != null)
        {
            GangBagPanel panel = gangPanel.GetComponent<GangBagPanel>();
            if (panel != null)
            {
                panel.RobGangBagBtnClick();
            }
        }
    }

    //显示图标和数值
    private void ShowIcon(int itemId, int num)
    {
        // iconList needs at least as many entries as ShowIcon calls per handler, which is two at
        // most here.
        iconList[curIndex].SetIcon(itemId, num, LanUtil.GetLanStr(3406));
        iconList[curIndex].gameObject.SetActive(true);
        curIndex += 1;
    }

    //将图标背板图标藏起来
    private void HideRestIcon()
    {
        for (int i = curIndex; i < iconList.Count; i++)
        {
            iconList[i].gameObject.SetActive(false);
        }
        // Asks the grid to lay out again so the visible icons close up after the hidden ones.
        grid.repositionNow = true;
    }
}
