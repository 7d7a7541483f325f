/*
 * Skill point widget that shows the current points against the recovery cap, or a recovery
 * countdown once points reach zero, and opens the buy dialog from its add button. UpdateSkillPoint
 * picks which labels are visible and fills them. UpdateSkillPointTime only rewrites the countdown
 * text, so it relies on an earlier UpdateSkillPoint call having set visibility for the same zero
 * or non-zero state. Both read the point count and cooldown from the soul ability manager on every
 * call.
 */
using UnityEngine;

public class SkillPoint : MonoBehaviour
{	
	public UILabel pointLabel;
	public UILabel refreshTimeLabel;
	public UILabel refreshTimeLabelOnZero;
    public UIButton AddSkillPointBtn;
    public OpenClosePanel buySkillPointPanel;

    void Awake()
	{
        // On a missing binding Awake returns early, so the add button gets no click handler.
        if (pointLabel == null || refreshTimeLabel == null || refreshTimeLabelOnZero == null
            || AddSkillPointBtn == null || buySkillPointPanel == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("SkillPoint bind error");
			}
			return;
		}

        this.AddSkillPointBtn.onClick.Add(new EventDelegate(OnClickBuySkillPoint));
	}
	
	public void UpdateSkillPoint()
	{
		SoulAbilityMgr mgr = Singleton<GameManager>.Instance.SoulAbilityMgr;
        float time = mgr.RefreshSkillPointCD;
        // There are three display states: zero points shows only the zero-state countdown, points
        // below the cap show the count plus the countdown, and at or above the cap (for example 10
        // of 10) the countdown is hidden.
        if (mgr.SkillPoint > 0)
        {
           this.refreshTimeLabelOnZero.gameObject.SetActive(false);
           this.pointLabel.gameObject.SetActive(true);

           SoulAbilitySetting abilitySetting = Singleton<ConfigManager>.Instance.SoulAbilitySetting.GetConfigById(1);
           this.pointLabel.text = string.Format(LanUtil.GetLanStr(2435),mgr.SkillPoint, abilitySetting.RecoverMaxSkillpoint).ToString();
            if (mgr.SkillPoint >= abilitySetting.RecoverMaxSkillpoint)
            {
                this.refreshTimeLabel.gameObject.SetActive(false);
            }
            else
            {
                this.refreshTimeLabel.gameObject.SetActive(true);
                this.refreshTimeLabel.text = string.Format(LanUtil.GetLanStr(2437), StringBuilderExtension.TimeToString2(time)).ToString();
            }
        }
        else
        {
            this.refreshTimeLabelOnZero.gameObject.SetActive(true);
            this.refreshTimeLabel.gameObject.SetActive(false);
            this.pointLabel.gameObject.SetActive(false);
            this.refreshTimeLabelOnZero.text = string.Format(LanUtil.GetLanStr(2436), StringBuilderExtension.TimeToString2(time)).ToString();
        }
	}
    
    public void UpdateSkillPointTime()
    {
        SoulAbilityMgr mgr = Singleton<GameManager>.Instance.SoulAbilityMgr;
        float time = mgr.RefreshSkillPointCD;
        // This method never switches label visibility, so call UpdateSkillPoint instead when the
        // count may have crossed zero.
        if (mgr.SkillPoint > 0)
        {
            this.refreshTimeLabel.text = string.Format(LanUtil.GetLanStr(2437), StringBuilderExtension.TimeToString2(time)).ToString();
        }
        else
        {
            this.refreshTimeLabelOnZero.text = string.Format(LanUtil.GetLanStr(2436), StringBuilderExtension.TimeToString2(time)).ToString();
        }
    }

	private void OnClickBuySkillPoint()
	{
        // This only checks eligibility, so failures are reported before the dialog opens; the
        // purchase itself happens in the dialog's OK handler.
        BuySkillPointResult result = Singleton<GameManager>.Instance.SoulAbilityMgr.CanBuySkillPoint();
        if (result == BuySkillPointResult.Successful)
        {
            buySkillPointPanel.Open();
        }
        else if (result == BuySkillPointResult.ExceedMaxSkillPoint)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2452));
        }
        else if (result == BuySkillPointResult.NoEnoughSoul)
        {
            Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
        }
	}
}
