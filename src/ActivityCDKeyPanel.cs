/*
 * Lets the player type a redemption code and send it with CampMgr.ReqExchangeCodeReward, then
 * shows an alert for the numeric result that CampMgr sends back through OnExchangeCodeRewardEvent.
 * Awake wires the two buttons, the panel's open event and the result event, and OnDestroy removes
 * the two event subscriptions. Each time the panel starts to open, the input is cleared. If any of
 * the three widgets is unassigned, Awake returns before wiring anything, so the panel does
 * nothing.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class ActivityCDKeyPanel : MonoBehaviour
{
    public UIInput cdKeyLab;

    public UIButton okBtn;

    public UIButton cancelBtn;

    private OpenClosePanel _selfOpenClose;
    /// <summary>
    /// The numeric values are the result codes given to OnExchangeCodeRewardEvent, which casts the
    /// int straight to this enum.
    /// </summary>
    private enum CodeResultType
    {
        Success = 0,		//成功
        CodeNotExist = 1,	//开服礼包兑换码不存在
        RewardHasGot = 2,	//兑换的奖励之前已经兑换过
        CodeCannotUse = 3,	//兑换码不是本账号的
        CodeHasUsed = 4,	//兑换码已使用（只能用于开服礼包兑换次数1的兑换码）
        CodeHasExpired = 5,	//兑换码已过期,暂时无用
    }

    void Awake()
    {
        // On this early return _selfOpenClose stays null, so OnDestroy skips removing the open
        // handler that was never added.
        if (cdKeyLab == null || okBtn == null || cancelBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ActivityOverPanel bind error");
            }

            return;
        }
        GameManager gameMgr = GameManager.Instance;
        _selfOpenClose = GetComponent<OpenClosePanel>();

        //绑定
        _selfOpenClose.OnOpenStartEvent += OnOpenStart;
        gameMgr.CampMgr.OnExchangeCodeRewardEvent += OnExchangeCodeRewardEvent;
        EventDelegate.Add(okBtn.onClick, OnSendCDKey);
        EventDelegate.Add(cancelBtn.onClick, OnCancel);
    }

    void OnDestroy()
    {
        GameManager gameMgr = GameManager.Instance;

        if (gameMgr != null)
        {
            gameMgr.CampMgr.OnExchangeCodeRewardEvent -= OnExchangeCodeRewardEvent;
        }

        if (_selfOpenClose != null)
        {
            _selfOpenClose.OnOpenStartEvent -= OnOpenStart;
        }
    }

    void OnOpenStart(object param)
    {
        UpdateSetting();
    }

    void UpdateSetting()
    {
        // Runs on every open start, so a code typed during an earlier opening never shows again.
        cdKeyLab.value = string.Empty;
        cdKeyLab.isSelected = false;
    }

    //发送cdkey
    void OnSendCDKey()
    {
        // An empty field sends no request and gives no feedback.
        if (string.IsNullOrEmpty(cdKeyLab.value))
        {
            return;
        }
        GameManager.Instance.CampMgr.ReqExchangeCodeReward(cdKeyLab.value);
    }

    //取消
    void OnCancel()
    {
        _selfOpenClose.Close();
    }

    //锥子提示框
    void OnExchangeCodeRewardEvent(int result)
    {
        string str = string.Empty;
        // Example: result 2 becomes RewardHasGot and shows string 101202. A value outside 0 to 5
        // matches no case, so str stays empty and the alert still opens.
        CodeResultType crt = (CodeResultType)result;
        switch (crt)
        {
            case CodeResultType.Success:
                str = LanUtil.GetLanStr(101200);
                break;
            case CodeResultType.CodeNotExist:
                str = LanUtil.GetLanStr(101201);
                break;
            case CodeResultType.RewardHasGot:
                str = LanUtil.GetLanStr(101202);
                break;
            case CodeResultType.CodeCannotUse:
                str = LanUtil.GetLanStr(101203);
                break;
            case CodeResultType.CodeHasUsed:
                str = LanUtil.GetLanStr(101204);
                break;
            case CodeResultType.CodeHasExpired:
                str = LanUtil.GetLanStr(101205);
                break;
        }
        AlertMgr.Instance.OpenYesPanel(str, null);
    }

}
