/*
 * Keeps the gang's list of join applicants and a cache of per-applicant detail, and keeps both
 * current from server messages and from gang detail changes. Init subscribes the handlers and
 * Destroy detaches them. Incoming add, delete and delete-all messages edit the list and raise
 * OnApplyerListChangeEvent. GetApplyerDetail serves cached detail only while it is fresh;
 * otherwise it sends a request and returns null, and the later response fills the cache and raises
 * ApplyerDetailUpdateEvent so callers can ask again. Approve and reject decisions go straight to
 * the server, and the list changes only when the server answers.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class GangApplyerMgr : GameSystem
{
    /// <summary>
    /// Raised after the list gains, replaces, loses or clears entries, but not when InitApplyerList
    /// swaps in a new list.
    /// </summary>
    public event Callback OnApplyerListChangeEvent;
    public event Callback<GangOperationResult, long> OnDealApplyResultEvent;

    /// <summary>
    /// Carries the player id whose detail was just stored, so a second GetApplyerDetail call for
    /// that id now finds a fresh entry.
    /// </summary>
    public event Callback<long> ApplyerDetailUpdateEvent;

    /// <summary>
    /// InitApplyerList reassigns this field, so a reference taken earlier through ApplyerInfoList
    /// may no longer be the list held here.
    /// </summary>
    private List<GangApplyerInfo> _applyerList = new List<GangApplyerInfo>();
    public List<GangApplyerInfo> ApplyerInfoList
    {
        get { return _applyerList; }
    }
    public bool HasApplyer
    {
        get { return _applyerList.Count > 0; }
    }

    /// <summary>
    /// Detail cache keyed by player id; DeleteApplyer drops an entry together with its list row.
    /// </summary>
    private Dictionary<long, ApplyerDetail> _applyerDetailDic = new Dictionary<long, ApplyerDetail>();

    # region Init and ReConnect

    public override void Init()
    {
        SubscribeEvent();
    }

    /// <summary>
    /// Only on a reconnect (isInit false) are both caches emptied, so stale applicants from the old
    /// session are not shown.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        if (isInit)
        {
            return;
        }
        _applyerList.Clear();
        _applyerDetailDic.Clear();
    }

    public override void Destroy()
    {
        UnsubscribeEvent();
    }

    # endregion

    # region Subscribe registry

    /// <summary>
    /// Must run once, through Init, before any applicant message arrives; UnsubscribeEvent removes
    /// these same handlers by building equal delegates over the same methods.
    /// </summary>
    private void SubscribeEvent()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResDelGangApplyMessage += new MessageEvent.MessageDelegate(ResDeleteGangApplyer);
        protocol.OnResAddGangApplyMessage += new MessageEvent.MessageDelegate(ResAddGangApplyer);
        protocol.OnResDelAllGangApplysMessage += new MessageEvent.MessageDelegate(ResDeleteAllGangApplyer);
        protocol.OnResGangApplyerDetailInfoMessage += new MessageEvent.MessageDelegate(ResGangApplyerDetailInfo);

        GangManager mgr = Singleton<GameManager>.Instance.GangMgr;
        mgr.OnGangDetailChangeEvent += new Callback(InitApplyerList);
        mgr.OnDealApplyResultEvent += new Callback<GangOperationResult, long>(OnDealApplyResult);
    }

    /// <summary>
    /// Each singleton is checked for null, and a missing one only skips its own group of
    /// detachments.
    /// </summary>
    private void UnsubscribeEvent()
    {
        UnityNetWork unet = Singleton<UnityNetWork>.Instance;
        if (unet != null)
        {
            unet.Protocol.OnResDelGangApplyMessage -= new MessageEvent.MessageDelegate(ResDeleteGangApplyer);
            unet.Protocol.OnResAddGangApplyMessage -= new MessageEvent.MessageDelegate(ResAddGangApplyer);
            unet.Protocol.OnResDelAllGangApplysMessage -= new MessageEvent.MessageDelegate(ResDeleteAllGangApplyer);
            unet.Protocol.OnResGangApplyerDetailInfoMessage -= new MessageEvent.MessageDelegate(ResGangApplyerDetailInfo);
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.GangMgr.OnGangDetailChangeEvent -= new Callback(InitApplyerList);
            gameMgr.GangMgr.OnDealApplyResultEvent -= new Callback<GangOperationResult, long>(OnDealApplyResult);
        }
    }
    # endregion

    # region Init and trigger new event

    /// <summary>
    /// Runs on every gang detail change and replaces the whole list with the gang detail's
    /// applicants.
    /// </summary>
    private void InitApplyerList()
    {
        _applyerList = Singleton<GameManager>.Instance.GangMgr.GangDetail.GetApplyers();
    }

    private void OnDealApplyResult(GangOperationResult result, long gangId)
    {
        if (OnDealApplyResultEvent != null)
        {
            OnDealApplyResultEvent(result, gangId);
        }
    }

    #endregion

    # region Server Response

    /// <summary>
    /// Removes only the first row with that id and raises the change event once; an unknown id
    /// changes nothing and only logs in debug builds.
    /// </summary>
    private void DeleteApplyer(long playerId)
    {
        for (int i = 0; i < _applyerList.Count; i++)
        {
            if (_applyerList[i].PlayerId == playerId)
            {
                _applyerList.RemoveAt(i);
                _applyerDetailDic.Remove(playerId);

                if (OnApplyerListChangeEvent != null)
                {
                    OnApplyerListChangeEvent();
                }

                return;
            }
        }
        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Cannot Find GangApplyer {0}", playerId));
        }
    }

    /// <summary>
    /// Creates the cache entry on first use, then stamps it with Time.unscaledTime, which ignores
    /// time scaling, so the freshness check in GetApplyerDetail uses real seconds.
    /// </summary>
    private void UpdateApplyerDetailInfo(GangApplyerDetailInfo info)
    {
        long playerId = info.ApplyerInfo.PlayerId;
        ApplyerDetail cacheDetail;
        if (!_applyerDetailDic.TryGetValue(playerId, out cacheDetail))
        {
            cacheDetail = new ApplyerDetail();
            _applyerDetailDic.Add(playerId, cacheDetail);
        }

        cacheDetail.detailInfo = info;
        cacheDetail.lastRefreshTime = Time.unscaledTime;

        // Detail also carries the basic info, so the list row is refreshed too, and that raises
        // the list change event.
        UpdateApplyerBasicInfo(info.ApplyerInfo);
    }

    /// <summary>
    /// Replaces a matching row in place, keeping its position, or appends a new one at the end; the
    /// change event fires in both cases.
    /// </summary>
    private void UpdateApplyerBasicInfo(GangApplyerInfo info)
    {
        bool isExist = false;
        for (int i = 0; i < _applyerList.Count; i++)
        {
            if (_applyerList[i].PlayerId == info.PlayerId)
            {
                _applyerList[i] = info;
                isExist = true;
                break;
            }
        }

        if (!isExist)
        {
            _applyerList.Add(info);
        }
        if (OnApplyerListChangeEvent != null)
        {
            OnApplyerListChangeEvent();
        }
    }
    # endregion

    # region function for manager
    private bool IsApplyer(long playerId)
    {
        for (int i = 0; i < _applyerList.Count; i++)
        {
            if (_applyerList[i].PlayerId == playerId)
            {
                return true;
            }
        }
        return false;
    }
    # endregion

    # region out-reach methods

    /// <summary>
    /// Nothing is removed locally; the row goes away only when the server's delete message arrives.
    /// </summary>
    public void DealApplyer(bool isApproved, long playerID)
    {
        ReqDealGangApply(isApproved, playerID);
    }

    /// <summary>
    /// The same decision for every applicant in the list, one request each.
    /// </summary>
    public void DealApplyer(bool isApproved)
    {
        // The list is not edited in this loop, so one request is sent for each entry present at
        // the call.
        for (int i = 0; i < _applyerList.Count; i++)
        {
            ReqDealGangApply(isApproved, _applyerList[i].PlayerId);
        }
    }

    /// <summary>
    /// Returns null for a non-applicant, and also when detail is missing or stale. With RefreshTime
    /// 30 and a refresh at 100 s, a call at 131 s sees 31 &gt; 30, sends a request and returns
    /// null, while a call at 130 s returns the cached entry.
    /// </summary>
    public ApplyerDetail GetApplyerDetail(long playerId)
    {
        if (!IsApplyer(playerId))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Player {0} is not a GangApplyer", playerId));
            }
            return null;
        }

        ApplyerDetail info;
        _applyerDetailDic.TryGetValue(playerId, out info);

        if (info == null ||
            Time.unscaledTime - info.lastRefreshTime > Singleton<ConfigManager>.Instance.GangSetting.RefreshTime)
        {
            long gangId = Singleton<GameManager>.Instance.GangMgr.GangDetail.Info.GangId;
            ReqGangApplyerDetailInfo(playerId, gangId);
            return null;
        }

        return info;
    }

    # endregion

    #region out-going msg

    private void ReqDealGangApply(bool isApproved, long playerID)
    {
        ReqGangApplyDealMessage message = new ReqGangApplyDealMessage();
        // Approval is sent as 1 and rejection as 2.
        message.Type = (byte)(isApproved ? 1 : 2);
        message.PlayerId = playerID;

        Singleton<UnityNetWork>.Instance.SendMessage(message, false);
    }

    private void ReqGangApplyerDetailInfo(long applyerId, long gangId)
    {
        ReqGangApplyerDetailInfoMessage message = new ReqGangApplyerDetailInfoMessage();
        message.ApplyerId = applyerId;
        message.GangId = gangId;
        Singleton<UnityNetWork>.Instance.SendMessage(message, false);
    }

    # endregion

    #region incoming msg

    private void ResDeleteGangApplyer(Message msg)
    {
        // Relies on the protocol delivering this exact message type to this handler.
        ResDelGangApplyMessage res = msg as ResDelGangApplyMessage;

        DeleteApplyer(res.PlayerId);
    }

    private void ResAddGangApplyer(Message msg)
    {
        ResAddGangApplyMessage res = msg as ResAddGangApplyMessage;
        UpdateApplyerBasicInfo(res.ApplyerInfo);
    }

    private void ResDeleteAllGangApplyer(Message msg)
    {
        _applyerList.Clear();

        if (OnApplyerListChangeEvent != null)
        {
            OnApplyerListChangeEvent();
        }
    }

    private void ResGangApplyerDetailInfo(Message msg)
    {
        ResGangApplyerDetailInfoMessage res = msg as ResGangApplyerDetailInfoMessage;
        long playerId = res.ApplyerDetailInfo.ApplyerInfo.PlayerId;
        // A Res of 1 is handled as the applicant no longer existing: the row is deleted and no
        // detail event is raised.
        if (res.Res == 1)
        {
            DeleteApplyer(playerId);
            return;
        }

        UpdateApplyerDetailInfo(res.ApplyerDetailInfo);
        if (ApplyerDetailUpdateEvent != null)
        {
            ApplyerDetailUpdateEvent(playerId);
        }
    }

    # endregion
}
