/*
 * Shows one sub-group of days-gold entries as a row of reward boxes and a single exchange button
 * that claims every Reached entry at once. Init stores the sub-group list, lays out the boxes, and
 * sets the button and a days label from the first entry. UpdateInfo refreshes box states when a
 * changed entry belongs to this row. Box objects are pooled from the grid's children and cloned
 * from the reward template as needed.
 */
using System.Collections.Generic;
using UnityEngine;

public class RechargeDaysGoldVoPanel : MonoBehaviour
{
    public UIButton btnExchange;
    public UILabel exchangeLab;
    public UIGrid GridReward;
    public UILabel daysLab;
    public RechargeDaysGoldVoItem reward;
    public string[] boxSpriteList;

    private bool _isCanReward;
    private List<CampVoExtend> _infoList = new List<CampVoExtend>();
    private List<CampVoExtend> _canRewardList = new List<CampVoExtend>();
    private List<RechargeDaysGoldVoItem> _rewardInfoList = new List<RechargeDaysGoldVoItem>();

    private void Awake()
    {
        if (btnExchange == null || GridReward == null || daysLab == null || boxSpriteList.Length == 0 || exchangeLab==null)
        {
            if (Global.DEBUG) Debug.LogError("RechargeDaysGoldVoPanel component not bind!");
        }
        GridReward.GetComponentsInChildren(_rewardInfoList);
        EventDelegate.Add(btnExchange.onClick, OnExchange);
    }

    public void Init(List<CampVoExtend> subInfoList)
    {
        // The list reference is stored as given, and UpdateInfo later checks changed entries
        // against it.
        _infoList = subInfoList;
        _isCanReward = false;
        for (int i = 0; i < _infoList.Count; i++)
        {
            if (_infoList[i].RewardState == CampRewardState.Reached)
            {
                _isCanReward = true;
                break;
            }
        }
        SetRewardGrid();
        SetButtonState(_isCanReward);
        // The days text uses the first entry's Denominator, so the list must hold at least one
        // entry.
        daysLab.text = string.Format(LanUtil.GetLanStr(101305), _infoList[0].Denominator);
    }

    private void SetRewardGrid()
    {
        int index = 0;

        for (; index < _infoList.Count; index++)
        {
            RechargeDaysGoldVoItem info = GetReward(index);
            // Sprites are chosen by position and clamped to the last one: 3 sprites and 5 entries
            // give the fourth and fifth boxes the third sprite.
            string boxSprite = index < boxSpriteList.Length ? boxSpriteList[index] : boxSpriteList[boxSpriteList.Length - 1];
            info.Init(_infoList[index], boxSprite);
        }
        // Boxes beyond the entry count are hidden and kept for reuse.
        for (int i = _rewardInfoList.Count; index < i; index++)
        {
            _rewardInfoList[index].gameObject.SetActive(false);
        }
        GridReward.Reposition();
    }

    private RechargeDaysGoldVoItem GetReward(int index)
    {
        RechargeDaysGoldVoItem item = null;
        if (index < _rewardInfoList.Count)
        {
            item = _rewardInfoList[index];
        }
        else
        {
            Transform trans = this.reward.transform;
            item = Instantiate(this.reward, trans.position, trans.rotation);
            item.transform.parent = trans.parent;
            item.transform.localScale = trans.localScale;
            _rewardInfoList.Add(item);
        }
        item.gameObject.SetActive(true);
        return item;
    }

    public void UpdateInfo(CampVoExtend info)
    {
        // Contains uses the list's equality check, so only entries held by this row cause a
        // refresh.
        if (_infoList.Contains(info))
        {
            _isCanReward = false;
            for (int i = 0; i < _infoList.Count; i++)
            {
                if (_infoList[i].RewardState == CampRewardState.Reached)
                {
                    _isCanReward = true;
                }
                // _rewardInfoList[i] pairs with _infoList[i] because SetRewardGrid filled the
                // boxes in the same order.
                _rewardInfoList[i].SetRewardedState(_infoList[i].RewardState);
            }
            SetButtonState(_isCanReward);
        }
    }

    private void OnExchange()
    {
        CampSpecialMgr campSpecialMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
        _canRewardList.Clear();
        for (int i = 0; i < _infoList.Count; i++)
        {
            if (_infoList[i].RewardState == CampRewardState.Reached)
            {
                _canRewardList.Add(_infoList[i]);
            }
        }
        // Every Reached entry in this row is sent in a single request; the button is disabled
        // locally only when the result is Success.
        CampGetRewardResultExtend result = campSpecialMgr.ReqExchangeList(_canRewardList);
        if(result == CampGetRewardResultExtend.Success)
        {
            _isCanReward = false;
            SetButtonState(_isCanReward);
        }
    }

    private void SetButtonState(bool isCanReward)
    {
        btnExchange.isEnabled = isCanReward;
        for (int i = 0; i < _infoList.Count; i++)
        {
            // Any entry not yet Rewarded gives the first text; the second text appears only when
            // all entries are Rewarded, or when the list is empty.
            if (_infoList[i].RewardState != CampRewardState.Rewarded)
            {
                exchangeLab.text = LanUtil.GetLanStr(4822);
                return;
            }
        }
        exchangeLab.text = LanUtil.GetLanStr(6811);
    }
}
