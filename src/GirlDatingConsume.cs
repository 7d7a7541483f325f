/*
 * Shows the cost and availability of dating the selected girl: the required item and gold, today's
 * count against the daily limit, and either a cooldown countdown or the button label.
 * UpdateDatingConsume runs when the panel starts opening and is also called from outside. While a
 * cooldown shows, it subscribes UpdateCDTime to the girl manager's cooldown event; that handler
 * ticks the label until zero and then unsubscribes. The listener is also dropped when closing
 * finishes and on destroy.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GirlDatingConsume : MonoBehaviour
{
    public ItemIconInfo itemIcon;
    public UISprite goldIcon;
    public UILabel goldCount;

    public UIButton linkButton;
    public UILabel linkBtnLabel;
    public GameObject linkEffectObj;

    public UILabel todayLinkCount;

    public GameObject countdownObj;
    public UILabel countdownLabel;

    private OpenClosePanel _openClose;
    /// <summary>
    /// Guards against subscribing UpdateCDTime twice, or removing it when it was never added.
    /// </summary>
    private bool _isRegistCDEvent;

    private void Awake()
    {
        if (itemIcon == null || goldIcon == null || goldCount == null
            || linkButton == null || linkEffectObj == null || linkBtnLabel == null || todayLinkCount == null
            || countdownObj == null || countdownLabel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("GirlLinkConsume bind error");
            }
            // An early return leaves _openClose null with no events subscribed, so the panel never
            // refreshes itself on open.
            return;
        }

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;
        _openClose.OnCloseFinishedEvent += OnCloseFinish;
    }

    private void OnDestroy()
    {
        if (_openClose != null)
        {
            _openClose.OnCloseFinishedEvent -= OnCloseFinish;
            _openClose.OnOpenStartEvent -= OnOpenStart;
        }

        RemoveCDTimeListener();
    }

    private void OnOpenStart(object param)
    {
        UpdateDatingConsume();
    }

    private void AddCDTimeListener()
    {
        if (!_isRegistCDEvent)
        {
            Singleton<GameManager>.Instance.GirlMgr.OnDatingCDChangeEvent += UpdateCDTime;
            _isRegistCDEvent = true;
        }
    }

    private void RemoveCDTimeListener()
    {
        if (_isRegistCDEvent)
        {
            // The GameManager may already be gone during teardown; the flag is cleared either way.
            GameManager gm = Singleton<GameManager>.Instance;
            if (gm != null)
            {
                gm.GirlMgr.OnDatingCDChangeEvent -= UpdateCDTime;
            }
            _isRegistCDEvent = false;
        }
    }

    private void OnCloseFinish()
    {
        RemoveCDTimeListener();
    }

    public void UpdateDatingConsume()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        GirlMgr girlMgr = gm.GirlMgr;
        // Uses the manager's selected girl id, and dereferences the entity and its config without
        // checks.
        GirlEntity entity = girlMgr.GetGirlInfoById(girlMgr.SelectGirlId);

        ConfigManager cm = Singleton<ConfigManager>.Instance;
        GirlConfig config = cm.GirlConfig.GetConfigById(entity.Info.GirlId);

        var itemCount = gm.ItemMgr.GetItemCount(config.NeedItem.itemId);
        itemIcon.SetItem(IconSystemId.Item, config.NeedItem.itemId, itemCount, config.NeedItem.itemCount);

        goldCount.text = string.Format(LanUtil.GetLanStr(2808), config.NeedMoney.ToString());
        // The gold text uses the not-enough colour when the player's gold is below the cost; for
        // example, 900 gold against 1000 needed.
        if (gm.MainPlayer.PlayerInfo.Gold < config.NeedMoney)
        {
            goldCount.color = SceneSingleton<ColorConfig>.Instance.GetColor(ColorConfig.NOT_ENOUGH_COLOR);
        }
        else
        {
            goldCount.color = SceneSingleton<ColorConfig>.Instance.GetColor(ColorConfig.DEFAULT_COLOR);
        }

        // The daily limit comes from the GirlSetting row with id 1.
        GirlSetting setting = cm.GirlSetting.GetConfigById(1);
        todayLinkCount.text = string.Format(LanUtil.GetLanStr(2632), entity.Info.TodayTimes, setting.ContactTimes);

        // There are three states. With times left and a cooldown running, the countdown shows and
        // the label hides; with times left and no cooldown, the label shows one text; with no
        // times left, it shows another.
        if (entity.HasDatingTimes)
        {
            if (entity.CDTime > 0)
            {
                countdownObj.SetActive(true);

                countdownLabel.text = entity.CDTime.TimeToString();
                // Keeps UpdateCDTime subscribed while counting down; AddCDTimeListener ignores
                // repeat calls.
                AddCDTimeListener();

                linkBtnLabel.gameObject.SetActive(false);
            }
            else
            {
                countdownObj.SetActive(false);
                RemoveCDTimeListener();

                linkBtnLabel.gameObject.SetActive(true);
                linkBtnLabel.text = LanUtil.GetLanStr(2625);
            }
        }
        else
        {
            countdownObj.SetActive(false);

            linkBtnLabel.gameObject.SetActive(true);
            linkBtnLabel.text = LanUtil.GetLanStr(2624);
        }

        // Button enablement comes from the girl manager, whichever label branch ran above.
        UpdateDatingButton(entity);
    }

    /// <summary>
    /// Runs on each cooldown change. Once CDTime is no longer positive, it switches to the ready
    /// label, drops its own subscription and re-evaluates the button.
    /// </summary>
    private void UpdateCDTime()
    {
        GirlMgr girlMgr = Singleton<GameManager>.Instance.GirlMgr;
        GirlEntity entity = girlMgr.GetGirlInfoById(girlMgr.SelectGirlId);

        if (entity.CDTime > 0)
        {
            countdownLabel.text = entity.CDTime.TimeToString();
        }
        else
        {
            countdownObj.SetActive(false);
            RemoveCDTimeListener();

            linkBtnLabel.gameObject.SetActive(true);
            linkBtnLabel.text = LanUtil.GetLanStr(2625);

            UpdateDatingButton(entity);
        }
    }

    private void UpdateDatingButton(GirlEntity curEntity)
    {
        bool canDating = Singleton<GameManager>.Instance.GirlMgr.IsCanDatingGirl(curEntity);
        linkButton.isEnabled =  canDating;
        if (linkEffectObj != null)
        {
            linkEffectObj.gameObject.SetActive(canDating);
        }
    }
}
