/*
 * Succeeds the first time a chosen system operation happens. Lottery reward, shop purchase and
 * sign-info change events complete it directly, while girl interactions are filtered by
 * interaction type. OnEnable and OnDisable use matching switches on the operation type, so a case
 * added to one must be added to the other. Success is never reset in this class.
 */
using UnityEngine;

/// <summary>
/// 检查系统操作相关的任务条件是否达成
/// </summary>
public class SystemOperationCondition : TaskCondition
{
    #region Member

    private SystemOperationType _operationType;
    private bool _isRegistEvent;

    #endregion

    #region Interface

    public SystemOperationType OperationType
    {
        get { return _operationType; }
        set { _operationType = value; }
    }

    #endregion

    #region Init

    public SystemOperationCondition() { }

    public SystemOperationCondition(SystemOperationType systemMgrType)
    {
        // Values outside 0 to 7 as integers are rejected. A warning is logged only when
        // Global.DEBUG is set, and _operationType keeps its default value.
        if ((int)systemMgrType < 0 || (int)systemMgrType > 7)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("SystemOperationCondition's param SystemMgrType is error!");
            }
            return;
        }
        _operationType = systemMgrType;
    }

    protected override void OnEnable()
    {
        GameManager ins = GameManager.Instance;
        switch (_operationType)
        {
            case SystemOperationType.Lottery:
                ins.Lottery.OnLotteryRewardEvent += OnOperationInvok;
                break;
            // GirlLink and GirlMeet share one handler on the same event; OnGirlInteract tells them
            // apart by the interaction type.
            case SystemOperationType.GirlLink:
                ins.GirlMgr.OnInteractEvent += OnGirlInteract;
                break;
            case SystemOperationType.GirlMeet:
                ins.GirlMgr.OnInteractEvent += OnGirlInteract;
                break;
            case SystemOperationType.Shopping:
                ins.Shop.OnShopBuyEvent += OnOperationInvok;
                break;
            case SystemOperationType.Sign:
                ins.Sign.OnSignInfoChangeEvent += OnOperationInvok;
                break;
        }

        // Set even when the type matches no case; OnDisable's switch then also removes nothing.
        _isRegistEvent = true;
    }

	#endregion
	
    #region Logic

    private void OnOperationInvok()
    {
        IsSuccess = true;
    }

    protected override void OnDisable()
    {
        // Skips teardown when no handler has been attached since the last OnDisable.
        if (!_isRegistEvent)
        {
            return;
        }

        GameManager ins = GameManager.Instance;
        switch (_operationType)
        {
            case SystemOperationType.Lottery:
                ins.Lottery.OnLotteryRewardEvent -= OnOperationInvok;
                break;
            case SystemOperationType.GirlLink:
                ins.GirlMgr.OnInteractEvent -= OnGirlInteract;
                break;
            case SystemOperationType.GirlMeet:
                ins.GirlMgr.OnInteractEvent -= OnGirlInteract;
                break;
            case SystemOperationType.Shopping:
                ins.Shop.OnShopBuyEvent -= OnOperationInvok;
                break;
            case SystemOperationType.Sign:
                ins.Sign.OnSignInfoChangeEvent -= OnOperationInvok;
                break;
        }
        _isRegistEvent = false;
    }

    private void OnGirlInteract(GirlMgr.InteractType interactType, int girlId)
    {
        // GirlLink requires a Dating interaction and GirlMeet an Accept interaction. The girl id
        // is ignored, so an interaction with any girl counts.
        if ((_operationType == SystemOperationType.GirlLink && interactType == GirlMgr.InteractType.Dating ||
            _operationType == SystemOperationType.GirlMeet && interactType == GirlMgr.InteractType.Accept))
        {
            OnOperationInvok();
        }
    }

    #endregion
}
