/*
 * Shows the result of a lottery draw. It fills a grid of reusable reward cells, shows the cost of
 * drawing again in a colour that depends on whether the player can afford it, and for two lottery
 * types shows how many draws remain before the next multiple of ten. Awake builds ten cells from
 * the template and subscribes to the panel's open event, the grid's delayed-reposition event and
 * two GameManager events; OnDestroy removes only the GameManager subscriptions. UpdateReward
 * disables both buttons, and OnFinishReposition re-enables them once the grid has finished laying
 * out. PointGift and TenGold are paid in gold, and every other type is paid in soul.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class LotteryRewardPanel : MonoBehaviour
{
    /// <summary>
    /// Number of cells prebuilt in Awake. It is also the cycle length used for the draw counters in
    /// OnLotteryInfoChanged.
    /// </summary>
    private const int TEMPLET_COUNT = 10;

    private const int LATE_OPEN_TIME = 1;

    #region 组件引用

    public UIGridSpec itemGrid;

    public CharacterPause templet;

    public UIPlayTween updateRewardPlayTween;

    public UILabel searchText;

    public UIButton againBtn;

    public UIButton backBtn;

    public UILabel rewardNoticeLab;

    public UILabel labelCost;

    public UISprite soulCost;

    public UISprite goldCost;

    #endregion

    private OpenClosePanel _selfOpenClose;

    /// <summary>
    /// Cells are only ever hidden, never removed, so this list grows to the largest reward count
    /// shown so far.
    /// </summary>
    private List<CharacterPause> _cacheItemList = new List<CharacterPause>();

    private void Awake()
    {
        // If any binding is missing, the method returns before building cells or subscribing to
        // events, and _selfOpenClose stays unset.
        if (itemGrid == null
            || templet == null
            || updateRewardPlayTween == null
            || againBtn == null
            || backBtn == null
            || rewardNoticeLab == null
            || labelCost == null
            || soulCost == null
            || goldCost == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("lottery Reward bind error");
            }
            return;
        }

        _selfOpenClose = GetComponent<OpenClosePanel>();
        Transform parentTransform = itemGrid.transform;
        CharacterPause item;
        for (int i = 0; i < TEMPLET_COUNT; i++)
        {
            // Each clone is parented under the grid with zero local position and unit scale, so
            // only the grid's reposition decides where it sits.
            item = Instantiate(templet);
            item.gameObject.name = i.ToString();
            Transform itemTransform = item.transform;
            itemTransform.parent = parentTransform;
            itemTransform.localPosition = Vector3.zero;
            itemTransform.localScale = Vector3.one;
            _cacheItemList.Add(item);
        }

        // The two GameManager subscriptions are undone in OnDestroy; the panel and grid
        // subscriptions are not.
        _selfOpenClose.OnOpenStartEvent += OnOpenStartEvent;
        itemGrid.OnFinishDelayReposition += OnFinishReposition;
        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.Lottery.OnLotteryInfoChanged += OnLotteryInfoChanged;
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
    }

    private void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.Lottery.OnLotteryInfoChanged -= OnLotteryInfoChanged;
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }
    }

    private void OnOpenStartEvent(object obj)
    {
        LotteryType lastType = Singleton<GameManager>.Instance.Lottery.LastType;
        // Picks the currency icon to match the one UpdateCostInfo prices in, so icon and number
        // refer to the same resource.
        bool isGold = lastType == LotteryType.PointGift || lastType == LotteryType.TenGold;
        goldCost.gameObject.SetActive(isGold);
        soulCost.gameObject.SetActive(!isGold);
        UpdateCostInfo();
    }

    /// <summary>
    /// Reuses cells by index, clones extra cells when the reward list is longer than the cache, and
    /// hides the surplus. With 10 cached cells and 3 rewards, cells 0–2 are filled and 3–9 are
    /// hidden. With 12 rewards, two new cells are cloned and cached.
    /// </summary>
    public void UpdateReward(List<LotteryRewardItem> rewardList)
    {
        int nowCount = rewardList.Count;
        int cacheCount = _cacheItemList.Count;

        Transform parentTransform = itemGrid.transform;

        CharacterPause item;
        int i = 0;
        for (; i < nowCount; i++)
        {
            var rewardItem = rewardList[i];

            // A newly cloned cell is named and filled by the shared steps below, just like a
            // reused one.
            if (i >= cacheCount)
            {
                item = Instantiate(templet);
                Transform itemTransform = item.transform;
                itemTransform.parent = parentTransform;
                itemTransform.localPosition = Vector3.zero;
                itemTransform.localScale = Vector3.one;
                _cacheItemList.Add(item);
            }
            else
            {
                item = _cacheItemList[i];
            }

            item.gameObject.SetActive(true);
            item.gameObject.name = i.ToString();
            item.SetItemInfo(rewardItem);
        }

        // i continues from nowCount, so this loop only runs when fewer rewards than cached cells
        // were given.
        for (; i < cacheCount; i++)
        {
            CharacterPause cacheItem = _cacheItemList[i];
            cacheItem.gameObject.SetActive(false);
        }

        updateRewardPlayTween.PlayForward();
        // The delayed reposition finishes later and raises OnFinishDelayReposition, which
        // re-enables the buttons.
        itemGrid.Reposition();

        LotteryType curType = Singleton<GameManager>.Instance.Lottery.LastType;
        // Ten-draw types get one header text and all other types get another.
        searchText.text = (curType == LotteryType.TenGold || curType == LotteryType.TenSoul)
                          ? LanUtil.GetLanStr(2810)
                          : LanUtil.GetLanStr(2809);
        // Only Soul refreshes the milestone notice here. For PointGift the notice is hidden until
        // the lottery manager raises OnLotteryInfoChanged.
        if (curType == LotteryType.Soul)
        {
            OnLotteryInfoChanged();
        }
        else
        {
            rewardNoticeLab.gameObject.SetActive(false);
        }

        // Blocks another draw or leaving the panel while the new grid is still being laid out.
        againBtn.isEnabled = false;
        backBtn.isEnabled = false;
    }


    private void OnFinishReposition()
    {
        againBtn.isEnabled = true;
        backBtn.isEnabled = true;
    }

    public void OnClickSubmit()
    {
        _selfOpenClose.Close();
    }

    /// <summary>
    /// Repeats a draw of the last type. The daily-limit tip is checked first for every type. After
    /// that, gold types suggest exchanging gold and soul types suggest recharging soul. PointGift
    /// and Soul treat Free as success, while TenGold, TenSoul and Special accept only Success. Any
    /// other type shows no prompt.
    /// </summary>
    public void OnLotteryAgain()
    {
        LotteryMgr lotteryMgr = Singleton<GameManager>.Instance.Lottery;
        LotteryType curType = lotteryMgr.LastType;
        StartLotteryResult result = lotteryMgr.StartLottery(curType);
        if (result == StartLotteryResult.TodayTimesLimit)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2817));
            return;
        }
        if (curType == LotteryType.PointGift)
        {
            if (result != StartLotteryResult.Success && result != StartLotteryResult.Free)
            {
                Singleton<AlertMgr>.Instance.NoticeExchangeGold();
            }
        }
        else if (curType == LotteryType.TenGold)
        {
            if (result != StartLotteryResult.Success)
            {
                Singleton<AlertMgr>.Instance.NoticeExchangeGold();
            }
        }
        else if (curType == LotteryType.Soul)
        {
            if (result != StartLotteryResult.Success && result != StartLotteryResult.Free)
            {
                Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
            }
        }
        else if (curType == LotteryType.TenSoul || curType == LotteryType.Special)
        {
            if (result != StartLotteryResult.Success)
            {
                Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
            }
        }
    }

    /// <summary>
    /// For PointGift the A counter is used and for Soul the B counter. The counter modulo ten gives
    /// the draws made in the current cycle. For example, a count of 23 gives 3, and the text is
    /// formatted with 10 − 3 = 7. A count of 30 gives 0, which selects the text without a number.
    /// </summary>
    private void OnLotteryInfoChanged()
    {
        LotteryType curType = Singleton<GameManager>.Instance.Lottery.LastType;
        if (curType == LotteryType.PointGift || curType == LotteryType.Soul)
        {
            rewardNoticeLab.gameObject.SetActive(true);

            LotteryMgr lotteryMgr = Singleton<GameManager>.Instance.Lottery;
            int num = 0;
            if (curType == LotteryType.PointGift)
            {
                num = lotteryMgr.LotteryInfo.ALotteryCount%TEMPLET_COUNT;
                if (num == 0)
                {
                    rewardNoticeLab.text = LanUtil.GetLanStr(2805);
                }
                else
                {
                    rewardNoticeLab.text = string.Format(LanUtil.GetLanStr(2804), TEMPLET_COUNT - num);
                }
            }
            else
            {
                num = lotteryMgr.LotteryInfo.BLotteryCount%TEMPLET_COUNT;
                if (num == 0)
                {
                    rewardNoticeLab.text = LanUtil.GetLanStr(2807);
                }
                else
                {
                    rewardNoticeLab.text = string.Format(LanUtil.GetLanStr(2806), TEMPLET_COUNT - num);
                }
            }


        }
        else
        {
            rewardNoticeLab.gameObject.SetActive(false);
        }
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int changeValue)
    {
        // Every attribute type triggers a refresh, but only while the panel is open.
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }
        UpdateCostInfo();
    }

    private void UpdateCostInfo()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        LotteryMgr lotteryMgr = gameMgr.Lottery;
        LotteryType curType = lotteryMgr.LastType;
        // Compares the cost with gold or soul depending on the type. For example, a cost of 100
        // with 80 gold picks NOT_ENOUGH_COLOR, and 100 or more gold picks ENOUGH_COLOR.
        int cost = lotteryMgr.GetCostInfo(curType).cost;
        bool isGold = (curType == LotteryType.PointGift || curType == LotteryType.TenGold);
        PlayerBaseInfo playerBaseInfo = gameMgr.MainPlayer.PlayerInfo;
        int resCount = isGold ? playerBaseInfo.Gold : playerBaseInfo.Soul;

        labelCost.text = string.Format(LanUtil.GetLanStr(5910), cost);

        ColorConfig cfg = SceneSingleton<ColorConfig>.Instance;
        int colorId = resCount >= cost ? ColorConfig.ENOUGH_COLOR : ColorConfig.NOT_ENOUGH_COLOR;
        labelCost.color = cfg.GetColor(colorId);
    }
}
