/*
 * Draws one day cell of the monthly sign-in calendar from SignMgr state and that day's configured
 * reward. A click is routed to signing, to replenishing, or to a reward tip.
 */
using UnityEngine;
using System.Collections.Generic;

public class SignDayItem : MonoBehaviour {
    public ItemIconInfo rewardItemIcon;
    public UILabel labDay;
    public GameObject selectTipGo;
    public GameObject signedGo;
    public GameObject vipTagObj;
    public UILabel labVipLv;
    public GameObject patchGo;
    public EventDelegate signEffect;
    private int _rewardId;
    private bool _isReplenish = false;
    private bool _isReceiveReward = true;

    private void Awake() {
        UIEventListener.Get(gameObject).onClick = OnGameObjClick;
    }

    /// <summary>
    /// SignPanel passes today's day of month as maxDay. Example: SignedDays 5, today 9 and already
    /// signed today, so day 6 shows the patch marker. If today were not yet signed, day 6 would
    /// show the select tip instead.
    /// </summary>
    public void UpdateData(int month, int day, bool isSign, int maxDay) {
        SignMgr signMgr = Singleton<GameManager>.Instance.Sign;
        labDay.text = string.Format(LanUtil.GetLanStr(2703), day);

        signedGo.SetActive(signMgr.SignedDays >= day);
        _isReceiveReward = !signMgr.IsSignedToday && (signMgr.SignedDays + 1) == day;
        selectTipGo.SetActive(_isReceiveReward);

        _isReplenish = signMgr.IsSignedToday && (signMgr.SignedDays + 1) == day && signMgr.SignedDays < maxDay;
        patchGo.SetActive(_isReplenish);
        // Plays the sign effect only on the cell that SignedDays has just reached after a sign.
        if (isSign && signMgr.SignedDays == day && signEffect != null) {
            signEffect.Execute();
        }

        SignInConfig signInCfg = Singleton<ConfigManager>.Instance.SignConfig.GetConfigById(day);

        SignRewardItem sRewardItem = signInCfg.GetCurMonthReward(month);
        _rewardId = sRewardItem.itemId;
        rewardItemIcon.SetItem(_rewardId, sRewardItem.itemCount, (List<RewardItem>)null, 0);
        // A vipLv of 0 means the reward has no VIP tag. Otherwise the tag shows the VIP level and
        // the multiplier.
        if (sRewardItem.vipLv == 0)
        {
            vipTagObj.SetActive(false);
        }
        else
        {
            vipTagObj.SetActive(true);
            labVipLv.text = string.Format(LanUtil.GetLanStr(160024), sRewardItem.vipLv, sRewardItem.multiply);
        }
    }

    /// <summary>
    /// Claiming today takes priority over replenishing. Any other cell just shows the reward tip.
    /// </summary>
    private void OnGameObjClick(GameObject go) {
        if (_isReceiveReward) {
            if (SignPanel.Instance != null)
            {
                SignPanel.Instance.OnSignClick();
            }
        } else if (_isReplenish) {
            if (SignPanel.Instance != null)
            {
                SignPanel.Instance.OnReplenish();
            }
        } else {
            ShowTips();
        }
    }

    private void ShowTips() {
        ItemIconInfo.ShowTipsPanel(ItemTipsType.SimpleTips, _rewardId, 0, null);
    }
}
