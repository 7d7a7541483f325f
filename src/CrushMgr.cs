/*
 * Keeps the client-side state of a tile-swap board activity and its score-exchange shop, all
 * filled from server responses. The constructor subscribes to those responses, and Destroy removes
 * the same handlers. The handlers store the step count, score, board map and shop list, then raise
 * events so listeners can redraw. OnReqPopExchange remembers the requested commodity id so that
 * the later reward response can find its item list; a lock timeout on that request clears the id.
 * Activity changes set IsOpen, which the red-dot check combines with the step count and score.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CrushMgr : GameSystem
{
    #region 用到的枚举
    /// <summary>
    /// Server result codes are cast straight to this enum in OnResPopExchange, so the member order
    /// must match those codes. OK is only an alias for Success.
    /// </summary>
    public enum ExChangeResult
    {
        Success,        //0
        NotOpen,        //1
        IdError,        //2
        SourceLess,     //3
        CountMax,       //4
        SourceLessAndMaxLess,//5
        OK = Success,
    }
    /// <summary>
    /// OnResSwapResult casts the server's integer Result to this enum, so the member order must
    /// match the server codes.
    /// </summary>
    public enum SwapeResult
    {
        Success,        //0
        StepLess,        //1
        Faild,           //2
        OtherErr         //3
    }
    #endregion
    /// <summary>
    /// Snapshot of the board state. OnResPopInfo sets all four fields, OnResSwapResult replaces
    /// step, score and map, and AddSource changes score locally.
    /// </summary>
    public class CrushInfo
    {
        public int _stepNum;
        public int _score;
        public int _payStepRatio;
        /// <summary>
        /// Each server update reassigns this to what the message's GetMapInfo returns; Clear
        /// empties whichever list is current at the time.
        /// </summary>
        public List<int> _mapInfo = new List<int>();

        public void Clear()
        {
            _stepNum = 0;
            _score = 0;
            _mapInfo.Clear();
            _payStepRatio = 0;
        }
    }

    public event Callback OnCrushMapUpdateEvent;
    public event Callback OnResPopExchangeInfoListEvent;
    public event Callback<ExChangeResult> OnPopExchangeResultEvent;
    public event Callback<List<ItemInfo>> OnRewardItemShowEvent;
    public event Callback<SwapeResult> OnSwapeResultEvent;
    public event Callback OnCrushCloseEvent;
    public event Callback OnCrushOpenEvent;
    public event Callback OnStepOrSourceChangeEvent;

    /// <summary>
    /// Set to Crush in the constructor and used as the key when looking up this activity's camp
    /// entries.
    /// </summary>
    private CampEntranceType _entranceType;
    public CampEntranceType EntranceType
    {
        get { return _entranceType; }
        private set { _entranceType = value; }
    }

    private string ruleStr;
    public string RuleStr
    {
        get { return ruleStr; }
        private set { ruleStr = value; }
    }

    private string durationStr;
    public string DurationStr
    {
        get { return durationStr; }
        private set { durationStr = value; }
    }

    private bool isOpen = false;
    public bool IsOpen
    {
        get { return isOpen; }
        private set { isOpen = value; }
    }

    private bool isDie = false;
    public bool IsDie
    {
        get { return isDie; }
    }

    /// <summary>
    /// Reassigned on every swap response and read through SwapeResultStepList, which holds the new
    /// steps once OnSwapeResultEvent fires.
    /// </summary>
    private List<PopStepInfo> _swapeResultStepList = new List<PopStepInfo>();

    public List<PopStepInfo> SwapeResultStepList
    {
        get { return _swapeResultStepList; }
    }


    private CrushInfo _crushInfo = new CrushInfo();
    public CrushInfo CrushInfomation
    {
        get { return _crushInfo; }
    }

    private List<PopExchangeInfo> _exchangeInfoList = new List<PopExchangeInfo>();
    public List<PopExchangeInfo> ExchangeInfoList
    {
        get { return _exchangeInfoList; }
    }

    public bool StepOrSourceBigThanZero
    {
        get { return ExclamationMark(); }
    }


    /// <summary>
    /// Every handler added here has a matching removal in Destroy. The UnityNetWork and GameManager
    /// singletons must already exist when this runs.
    /// </summary>
    public CrushMgr()
    {
        EntranceType = CampEntranceType.Crush;
        UnityNetWork unityNetWork = Singleton<UnityNetWork>.Instance;
        Protocol pT = unityNetWork.Protocol;
        pT.OnResPopInfoMessage += OnResPopInfo;
        pT.OnResSwapResultMessage += OnResSwapResult;
        pT.OnResPopExchangeInfoListMessage += OnResPopExchangeInfoList;
        pT.OnResPopExchangeMessage += OnResPopExchange;
        pT.OnResRewardResultMessage += OnResRewardResultMsg;
        unityNetWork.OnLockMsgTimeOutEvent += OnLockMsgTimeOut;

        CampMgr campMgr = Singleton<GameManager>.Instance.CampMgr;
        campMgr.OnActivitiesChangeEvent += OnActiveitiesChange;
        campMgr.OnActivityChangeEvent += OnActivityChange;
    }

    /// <summary>
    /// Empties the board snapshot on each login, so nothing from an earlier session remains before
    /// the server sends a new ResPopInfoMessage.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        _crushInfo.Clear();
        base.OnLogin(isInit);
    }

    public override void Init() { }
    public override void Destroy()
    {
        base.Destroy();
        UnityNetWork unityNetWork = Singleton<UnityNetWork>.Instance;
        // Only the network singleton is null-checked here; the CampMgr lookup below runs
        // unconditionally.
        if (unityNetWork != null)
        {
            unityNetWork.OnLockMsgTimeOutEvent -= OnLockMsgTimeOut;
            Protocol pT = unityNetWork.Protocol;
            pT.OnResPopInfoMessage -= OnResPopInfo;
            pT.OnResSwapResultMessage -= OnResSwapResult;
            pT.OnResPopExchangeInfoListMessage -= OnResPopExchangeInfoList;
            pT.OnResPopExchangeMessage -= OnResPopExchange;
            pT.OnResRewardResultMessage -= OnResRewardResultMsg;
        }

        CampMgr campMgr = Singleton<GameManager>.Instance.CampMgr;
        campMgr.OnActivitiesChangeEvent -= OnActiveitiesChange;
        campMgr.OnActivityChangeEvent -= OnActivityChange;
    }

    /// <summary>
    /// Handles closing only. When no entries remain for this entrance, it marks the activity closed
    /// and fires the close event; otherwise IsOpen and the texts are left unchanged.
    /// </summary>
    private void OnActivityChange(CampType type)
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        var dic = gameManager.CampMgr.FindInfoDicByEntranceType(EntranceType);
        if (dic == null || dic.Count == 0)
        {
            IsOpen = false;
            if (OnCrushCloseEvent != null) { OnCrushCloseEvent(); }
            return;
        }
    }

    private void OnActiveitiesChange()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        var dic = gameManager.CampMgr.FindInfoDicByEntranceType(EntranceType);
        if (dic == null || dic.Count == 0)
        {
            IsOpen = false;
            if (OnCrushCloseEvent != null) { OnCrushCloseEvent(); }
            return;
        }
        else
        {
            IsOpen = true;
        }
        // Example: with values [[voA, voB]], voA's start and over times fill DurationStr and its
        // Describe fills RuleStr. If the first group is empty, IsOpen is already true but the open
        // event does not fire.
        var list = dic.Values.ToList();
        if (list.Count == 0) { return; }
        var secList = list[0];
        if (secList.Count == 0) { return; }
        CampVo vo = secList[0];
        DurationStr = string.Format(LanUtil.GetLanStr(129432), Global.TimeLongToString(vo.StartTime), Global.TimeLongToString(vo.OverTime));
        RuleStr = vo.Describe;
        if (OnCrushOpenEvent != null) { OnCrushOpenEvent(); }
    }

    private void OnResPopInfo(Message msg)
    {
        ResPopInfoMessage message = msg as ResPopInfoMessage;
        _crushInfo._stepNum = message.StepNum;
        _crushInfo._score = message.Score;
        _crushInfo._mapInfo = message.GetMapInfo();
        _crushInfo._payStepRatio = message.PayStepRatio;
        if (OnCrushMapUpdateEvent != null) { OnCrushMapUpdateEvent(); }
        // Fired after the map event, and only once the step count and score are stored, so red-dot
        // listeners read the new values.
        if (OnStepOrSourceChangeEvent != null) { OnStepOrSourceChangeEvent(); }
    }

    private void OnLockMsgTimeOut(LockMsgInfo arg1)
    {
        Type type = arg1.MsgType;
        if (type == typeof(ReqPopExchangeMessage))
        {
            // With the id back at zero, OnResRewardResultMsg ignores a reward response that
            // arrives late.
            _curCommodityId = 0;
        }
    }

    /// <summary>
    /// Zero means no exchange request is in flight. It is set when a request is sent and cleared on
    /// timeout.
    /// </summary>
    private int _curCommodityId;

    /// <summary>
    /// Local pre-check against the first entry whose Id matches. It returns IdError if no entry
    /// matches and CountMax once ExchangedTimes reaches Conut. Otherwise it compares score with
    /// Price. Example: Conut 3, ExchangedTimes 2, Price 50, score 40 gives SourceLess. NotOpen and
    /// SourceLessAndMaxLess never come from here.
    /// </summary>
    private ExChangeResult CanPopExhange(int commodityId)
    {
        ExChangeResult result = ExChangeResult.IdError;
        for (int i = 0; i < _exchangeInfoList.Count; i++)
        {
            PopExchangeInfo info = _exchangeInfoList[i];
            if (info.Id == commodityId)
            {
                if (info.ExchangedTimes < info.Conut)
                {
                    result = CrushInfomation._score < info.Price ? ExChangeResult.SourceLess : ExChangeResult.Success;
                }
                else
                {
                    result = ExChangeResult.CountMax;
                }
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// 商品兑换
    /// 返回值判断是否发送兑换消息
    /// </summary>
    public ExChangeResult OnReqPopExchange(int commodityId)
    {
        ExChangeResult result = CanPopExhange(commodityId);
        // A request is sent only on Success; other results return at once, so the caller can react
        // without a server round-trip.
        if (result == ExChangeResult.Success)
        {
            _curCommodityId = commodityId;
            ReqPopExchangeMessage message = new ReqPopExchangeMessage();
            message.CommodityId = commodityId;
            Singleton<UnityNetWork>.Instance.SendMessage(message, false);
        }
        return result;
    }

    /// <summary>
    /// 商品兑换结果返回
    /// </summary>
    private void OnResPopExchange(Message arg)
    {
        ResPopExchangeMessage resPopMsg = arg as ResPopExchangeMessage;
        // Only failure codes are raised here; a successful exchange shows up through the reward
        // response handled in OnResRewardResultMsg.
        if (resPopMsg.Result != (int)ExChangeResult.Success)
        {
            if (OnPopExchangeResultEvent != null) { OnPopExchangeResultEvent((ExChangeResult)resPopMsg.Result); }
        }
    }

    /// <summary>
    /// 奖励物品领取返回
    /// </summary>
    private void OnResRewardResultMsg(Message arg)
    {
        ResRewardResultMessage resMsg = arg as ResRewardResultMessage;
        // Reward responses from other systems arrive through the same message, so only the Pop
        // system type is handled.
        if (resMsg.SystemType != (int)SystemType.Pop) { return; }

        if (_curCommodityId == 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarningFormat("receive ResRewardResultMessage but curCommodityID is zero!");
            }
            return;
        }
        // If the remembered id is no longer in the shop list, the event is raised with a null item
        // list.
        List<ItemInfo> itemList = null;
        for (int i = 0; i < ExchangeInfoList.Count; i++)
        {
            if (ExchangeInfoList[i].Id == _curCommodityId)
            {
                itemList = ExchangeInfoList[i].GetItemList();
                break;
            }
        }
        if (OnRewardItemShowEvent != null) { OnRewardItemShowEvent(itemList); }
    }

    /// <summary>
    /// 向服务器发送是否可消除
    /// </summary>
    public void SendSwapMessage(List<int> list)
    {
        ReqSwapMessage msg = new ReqSwapMessage();
        msg.SetIndexList(list);
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    public int AddSource(int source)
    {
        // Local change only; the next ResPopInfo or swap response overwrites the score with the
        // server's value. Returns the new total.
        _crushInfo._score += source;
        return _crushInfo._score;
    }

    /// <summary>
    /// 返回交换元素状态
    /// </summary>
    private void OnResSwapResult(Message msg)
    {
        _swapeResultStepList.Clear();
        ResSwapResultMessage message = msg as ResSwapResultMessage;

        _swapeResultStepList = message.GetClearStepList();

        SwapeResult result = (SwapeResult)message.Result;
        _crushInfo._stepNum = message.StepNum;
        _crushInfo._score = message.Score;
        _crushInfo._mapInfo = message.GetMapInfo();
        // A value of 1 sets IsDie; any other value clears it.
        isDie = message.Die == 1 ? true : false;

        if (OnSwapeResultEvent != null) { OnSwapeResultEvent(result); }
    }

    /// <summary>
    /// 返回商品信息
    /// </summary>
    private void OnResPopExchangeInfoList(Message msg)
    {
        ResPopExchangeInfoListMessage message = msg as ResPopExchangeInfoListMessage;
        _exchangeInfoList = message.GetExchangeInfoList();
        // After sorting, the list is in ascending Id order for listeners of the list event.
        _exchangeInfoList.Sort(exchangeSort);
        if (OnResPopExchangeInfoListEvent != null) { OnResPopExchangeInfoListEvent(); }
    }

    private int exchangeSort(PopExchangeInfo left,PopExchangeInfo right)
    {
        // Returns -1 when the left Id is smaller and 1 otherwise.
        return left.Id < right.Id ? -1 : 1;
    }

    /// <summary>
    /// Main通过此函数来判断红点是否显示
    /// </summary>
    private bool ExclamationMark()
    {
        // A closed activity never shows the red dot. Example: open, with 0 steps and a score of 5,
        // returns true.
        if (!isOpen) { return false; }

        if (_crushInfo._stepNum > 0 || _crushInfo._score > 0)
        {
            return true;
        }
        return false;
    }
}
