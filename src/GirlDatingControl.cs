/*
 * Drives the dating view for the selected girl. UpdateDatingState fills four attribute lines with
 * base plus an Enhence bonus and shows the bonus percentage. It shows either the growth view and
 * progress bar or, past max dating level, the reward preview, then opens or refreshes the consume
 * sub-panel. It reruns on panel open and, only while open, on selection changes, dating-condition
 * changes and dating interactions. The date button checks costs and calls DatingGirl only on
 * success; reward events open the reward panel while this view is open.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GirlDatingControl : MonoBehaviour
{
    public UILabel fashionAdd;
    public UILabel atked;
    public UILabel defed;
    public UILabel hped;
    public UILabel sped;
    public UIGrid attributesGrid;
    public UISprite progressSpr;

    public GirlDatingGrowth girlGrowth;
    public GirlDatingRewardPreview girlDatingReward;

    public OpenClosePanel linkConsume;
    public GameObject endLinkObj;

    public UIButton btnDating;

    private OpenClosePanel _openClose;

    void Awake()
    {
        // Missing bindings are only logged here; Awake still goes on to subscribe.
        if (fashionAdd == null || atked == null || defed == null || hped == null || sped == null || attributesGrid == null || progressSpr == null
            || girlGrowth == null || girlDatingReward == null || linkConsume == null || endLinkObj == null || btnDating == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("GirlLinkDataControl component not bind!");
            }
        }

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;

        // These girl-manager subscriptions last until OnDestroy, so each handler checks IsOpened
        // itself.
        GirlMgr girlMgr = Singleton<GameManager>.Instance.GirlMgr;
        girlMgr.OnInteractEvent += OnGirlInteract;
        girlMgr.OnGirlSelectChangeEvent += OnGirlSelectChange;
        girlMgr.OnDatingConditonChangeEvent += OnDatingConditonChange;
        girlMgr.OnDatingRewardEvent += OnDatingReward;
        EventDelegate.Add(btnDating.onClick, OnDatingGirl);
    }

    private void OnDestroy()
    {
        if (_openClose != null)
        {
            _openClose.OnOpenStartEvent -= OnOpenStart;
        }

        GameManager gm = Singleton<GameManager>.Instance;
        if (gm != null)
        {
            GirlMgr girlMgr = gm.GirlMgr;
            girlMgr.OnInteractEvent -= OnGirlInteract;
            girlMgr.OnGirlSelectChangeEvent -= OnGirlSelectChange;
            girlMgr.OnDatingConditonChangeEvent -= OnDatingConditonChange;
            girlMgr.OnDatingRewardEvent -= OnDatingReward;
        }
    }

    private void OnOpenStart(object param)
    {
        UpdateDatingState();
    }

    private void OnDatingConditonChange()
    {
        if (!_openClose.IsOpened)
        {
            return;
        }

        UpdateDatingState();
    }

    private void OnGirlInteract(GirlMgr.InteractType interactType, int girlId)
    {
        GameManager gm = Singleton<GameManager>.Instance;
        GirlMgr girlMgr = gm.GirlMgr;

        // Refreshes only for dating interactions on the selected girl; a girlId of 0 is accepted
        // whichever girl is selected.
        if (!_openClose.IsOpened || (interactType != GirlMgr.InteractType.Dating) || (girlId != 0 && girlMgr.SelectGirlId != girlId))
        {
            return;
        }

        UpdateDatingState();
    }

    private void OnGirlSelectChange()
    {
        if (!_openClose.IsOpened)
        {
            return;
        }

        UpdateDatingState();
    }

    private void UpdateDatingState()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        GirlMgr gridMgr = gm.GirlMgr;

        GirlEntity entity = gridMgr.GetGirlInfoById(gridMgr.SelectGirlId);
        // When no entity exists for the selected id, every widget is left as it was.
        if (entity == null)
        {
            return;
        }

        if (entity.Attributes.atk > 0)
        {
            // The bonus is base times Enhence, computed in decimal and then cast to float, and
            // both total and bonus are rounded up. For example, atk 100 with Enhence 0.15 gives
            // 115 and 15; atk 33 with 0.1 gives a 3.3 bonus, shown as 37 and 4.
            float fashionadd = (float)((decimal)entity.Attributes.atk * (decimal)entity.Enhence);
            atked.text = string.Format(LanUtil.GetLanStr(2602), Mathf.CeilToInt(entity.Attributes.atk + fashionadd), Mathf.CeilToInt(fashionadd));
            atked.gameObject.SetActive(true);
        }
        else
        {
            atked.gameObject.SetActive(false);
        }

        if (entity.Attributes.def > 0)
        {
            float fashionadd = (float)((decimal)entity.Attributes.def * (decimal)entity.Enhence);
            defed.text = string.Format(LanUtil.GetLanStr(2603), Mathf.CeilToInt(entity.Attributes.def + fashionadd), Mathf.CeilToInt(fashionadd));
            defed.gameObject.SetActive(true);
        }
        else
        {
            defed.gameObject.SetActive(false);
        }

        if (entity.Attributes.hp > 0)
        {
            float fashionadd = (float)((decimal)entity.Attributes.hp * (decimal)entity.Enhence);
            hped.text = string.Format(LanUtil.GetLanStr(2604), Mathf.CeilToInt(entity.Attributes.hp + fashionadd), Mathf.CeilToInt(fashionadd));
            hped.gameObject.SetActive(true);
        }
        else
        {
            hped.gameObject.SetActive(false);
        }

        // The sped line shows the sta attribute.
        if (entity.Attributes.sta > 0)
        {
            float fashionadd = (float)((decimal)entity.Attributes.sta * (decimal)entity.Enhence);
            sped.text = string.Format(LanUtil.GetLanStr(2605), Mathf.CeilToInt(entity.Attributes.sta + fashionadd), Mathf.CeilToInt(fashionadd));
            sped.gameObject.SetActive(true);
        }
        else
        {
            sped.gameObject.SetActive(false);
        }
        // Re-lays out the grid after lines were shown or hidden.
        attributesGrid.Reposition();

        System.Text.StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        // Shows Enhence as a rounded percentage between two text parts; for example, 0.12 gives
        // 12.
        fashionAdd.text = sb.Append(LanUtil.GetLanStr(2610)).Append((entity.Enhence * 100).RoundToInt()).Append(LanUtil.GetLanStr(2611)).ToString();

        // Past the max dating level, the reward preview replaces the growth view and progress bar.
        if (entity.IsExceedMaxDatingLevel)
        {
            girlGrowth.gameObject.SetActive(false);
            girlDatingReward.gameObject.SetActive(true);
            girlDatingReward.UpdateInfo(entity);
            progressSpr.gameObject.SetActive(false);
        }
        else
        {
            girlGrowth.gameObject.SetActive(true);
            girlGrowth.UpdateInfo(entity);
            girlDatingReward.gameObject.SetActive(false);
            progressSpr.gameObject.SetActive(true);

            GirlConfig config = Singleton<ConfigManager>.Instance.GirlConfig.GetConfigById(entity.Info.GirlId);
            // The fill is BuffLevel over MaxDating; 3 of 10 gives 0.3. The float cast avoids
            // integer division, which would give 0.
            progressSpr.fillAmount = ((float)entity.Info.BuffLevel) / config.MaxDating;
        }

        // The first refresh opens the consume panel, whose own open handler fills it; later
        // refreshes update it directly.
        if (!linkConsume.IsOpened)
        {
            linkConsume.OpenPanel();
        }
        else
        {
            GirlDatingConsume datingConsume = linkConsume.GetComponent<GirlDatingConsume>();
            datingConsume.UpdateDatingConsume();
        }
    }

    private void OnDatingGirl()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        GirlMgr girlMgr = gm.GirlMgr;

        var girlId = girlMgr.SelectGirlId;
        // NoItem shows a tip and NoGold shows the gold exchange notice; any other non-success
        // state does nothing.
        var datingState = girlMgr.IsMeetDatingCost(girlId);
        if (datingState == GirlMgr.DatingCostState.Success)
        {
            girlMgr.DatingGirl(girlId);
        }
        else
        {
            AlertMgr alt = Singleton<AlertMgr>.Instance;
            if (datingState == GirlMgr.DatingCostState.NoItem)
            {
                alt.OpenSimpleTips(LanUtil.GetLanStr(2622), null);
            }
            else if (datingState == GirlMgr.DatingCostState.NoGold)
            {
                alt.NoticeExchangeGold();
            }
        }
    }

    /// <summary>
    /// Acts only while this view is open and the reward panel exists; it opens that panel, then
    /// passes it the reward list.
    /// </summary>
    private void OnDatingReward(List<ItemInfo> rewardList)
    {
        if (!_openClose.IsOpened)
        {
            return;
        }

        var openPanel = Singleton<UIManager>.Instance.GetPanel(PanelType.RewardPanel);
        if (openPanel == null)
        {
            return;
        }
        var rewardPanel = openPanel.GetComponent<RewardPanel>();
        if (rewardPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("RewardPanel is missing");
            }
            return;
        }

        openPanel.Open();
        rewardPanel.UpdateReward(rewardList);
    }
}
