/*
 * A confirmation dialog for the ten-times training. When it opens, it fills the notice with the
 * gold cost. "OK" starts the many-times training for the current box set's character and buff,
 * shows a tip for the two privilege failures, and closes the dialog; "No" just closes it.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class SpecialTrainingManyConfirmPanel : MonoBehaviour
{
    public UIButton         okBtn;                  // 继续
    public UIButton         noBtn;                  // 取消
    public UILabel          noticeLab;              // 提示
    OpenClosePanel          _openClose;
    #region 系统函数
    /// <summary>
    /// A missing binding leaves the dialog without an open handler or button handlers.
    /// </summary>
    void Awake()
    {
        if (okBtn == null ||
            noBtn == null ||
            noticeLab == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("SpecialTrainingManyConfirmPanel bind error");
            return;
        }

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenPanelStart;
        EventDelegate.Add(okBtn.onClick, OnConfirmTraining);
        EventDelegate.Add(noBtn.onClick, OnNoTraining);
    }

    void OnOpenPanelStart(object param)
    {
        SpecialTrainingMgr mgr = Singleton<GameManager>.Instance.SpecialTrainingMgr;
        noticeLab.text = string.Format(LanUtil.GetLanStr(129382),mgr.GetTenTrainingGold());
    }

    void OnConfirmTraining()
    {
        CharacterTrainingBoxes chaTrainingBoxes = Singleton<GameManager>.Instance.SpecialTrainingMgr.CurCharacterTrainingBoxes;
        // The character and buff ids come from the current single-training box set.
        StartManyTrainingResult result = Singleton<GameManager>.Instance.SpecialTrainingMgr.StartManyTraining(chaTrainingBoxes.CharId, chaTrainingBoxes.BuffId);
        if (result == StartManyTrainingResult.NoVIPPrivilege)
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(129385), null);
        else if (result == StartManyTrainingResult.NoPrivilegeCard)
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(129377), OnOpenRecharge);

        // The dialog closes whatever the result, even right after the recharge offer is shown.
        _openClose.Close(false);
    }

    /// <summary>
    /// Only on "yes": the privilege month card's commodity id selects the recharge page.
    /// </summary>
    void OnOpenRecharge(bool yesOrNo)
    {
        if (!yesOrNo)
            return;
        // 自动跳转到相应月卡充值界面去
        int id = Singleton<GameManager>.Instance.MonthCardMgr.GetMonthCard(MonthCard.MonthCardType.Privilege).CommodityId;
        Singleton<AlertMgr>.Instance.OpenRechargeSoul(id);
    }
    public void OnNoTraining()
    {
        _openClose.Close(false);
    }
    #endregion
}
