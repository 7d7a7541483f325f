/*
 * Confirmation dialog for buying skill points. Each time the attached OpenClosePanel starts
 * opening, the notice text is rebuilt from the current point count and from the recharge cost and
 * amount in soul ability setting 1. While the panel is open, the text is rebuilt again whenever
 * the manager reports a point change. OK asks the manager to buy and turns two of the failed
 * results into a tip or a recharge notice, while cancel just closes the panel. Awake subscribes to
 * the manager's event and OnDestroy removes that subscription.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class BuySkillPointPanel : MonoBehaviour
{
    public UILabel noticeLab;
    public UIButton cancelBtn;
    public UIButton okBtn;
    
    private OpenClosePanel _openClose;

    void Awake()
    {
        // The binding check only logs, and only when Global.DEBUG is set; setup continues either
        // way.
        if (noticeLab == null || cancelBtn == null || okBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("BuySkillPointPanel bind error");
            }
        }
        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;
        this.okBtn.onClick.Add(new EventDelegate(OnBuySkillPoint));
        this.cancelBtn.onClick.Add(new EventDelegate(OnCancelBuy));
        Singleton<GameManager>.Instance.SoulAbilityMgr.OnSkillPointChangeEvent += OnSkillPointChange;
    }

    private void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // The null check lets teardown go on when the GameManager instance is null, skipping the
        // unsubscribe.
        if(gameMgr != null)
        {
            gameMgr.SoulAbilityMgr.OnSkillPointChangeEvent -= OnSkillPointChange;
        }
    }
    
    private void OnOpenStart(object param)
	{
        UpdateSkillPointInfo();
	}
    
    private void OnSkillPointChange()
    {
        // Changes while closed are ignored, because OnOpenStart refreshes the text on the next
        // open anyway.
        if (_openClose.IsOpened)
        {
            UpdateSkillPointInfo();
        }
    }

    private void UpdateSkillPointInfo()
    {
        SoulAbilityMgr ability = Singleton<GameManager>.Instance.SoulAbilityMgr;
        SoulAbilitySetting abilitySetting = Singleton<ConfigManager>.Instance.SoulAbilitySetting.GetConfigById(1);
        // The format arguments are, in order, the current points, the cost of one recharge, and
        // how many points that recharge grants.
        this.noticeLab.text = string.Format(LanUtil.GetLanStr(2451), ability.SkillPoint,
        abilitySetting.RechargeSkillpointCost, abilitySetting.RechargeSkillpoint);
    }

    private void OnBuySkillPoint()
    {
        BuySkillPointResult result = Singleton<GameManager>.Instance.SoulAbilityMgr.BuySkillPoint();
        // A successful buy shows nothing here and leaves the panel open; any refresh of the label
        // comes through OnSkillPointChange.
        if (result == BuySkillPointResult.ExceedMaxSkillPoint)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2452));
        }
        else if (result == BuySkillPointResult.NoEnoughSoul)
        {
            Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
        }
    }
    
    private void OnCancelBuy()
    {
        _openClose.Close();
    }
}
