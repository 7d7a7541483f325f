/*
 * Displays one joinable gang as a list row: name, level, member count against the level's maximum,
 * and the Active value, plus either a join button or an already-applied icon. The info button
 * shows the gang in the shared GuildJoinInfoPanel. The join button first sends an application by
 * GangId, then does the same.
 */
using System.Text;
using UnityEngine;

public class JoinableGangInfoItem : MonoBehaviour
{
    public UIButton gangInfoBtn;
    public UIButton joinBtn;
    public UILabel joinBtnText;
    public Transform alreadyApplyIcon;
    public UILabel gangNameLbl;
    public UILabel gangLevelLbl;
    public UILabel gangMemberCount;
    public UILabel gangPowerLbl;
    public GuildJoinInfoPanel guildJoinInfoPanel;

    private GangInfo ganginfo;

    /// <summary>
    /// Returns 0 until a gang is assigned; GuildListPanel matches rows by this value.
    /// </summary>
    public long QueryId
    {
        get
        {
            if (ganginfo == null)
            {
                return 0;
            }
            return ganginfo.QueryId;
        }
    }

    private void Awake()
    {
        // With any binding missing, Awake returns before the buttons get their click handlers.
        if (gangInfoBtn == null ||
            joinBtn == null ||
            joinBtnText == null ||
            alreadyApplyIcon == null ||
            gangNameLbl == null ||
            gangLevelLbl == null ||
            gangMemberCount == null ||
            gangPowerLbl == null ||
            guildJoinInfoPanel == null)
        {

            if (Global.DEBUG)
            {
                Debug.LogWarning("(GangInfoOnJoinPanel)Bind Error: bind objects can not be null.");
            }
            return;
        }

        EventDelegate.Add(joinBtn.onClick, OnJoinClick);
        EventDelegate.Add(gangInfoBtn.onClick, OnGangInfoClick);
    }

    private void OnJoinClick()
    {
        if (ganginfo != null)
        {
            Singleton<GameManager>.Instance.GangMgr.GangJoinMgr.ApplyJoinGang(ganginfo.GangId);
        }
        // The details are refreshed after the application request is sent.
        OnGangInfoClick();
    }

    private void OnGangInfoClick()
    {
        if (ganginfo != null)
        {
            guildJoinInfoPanel.RefreshUI(ganginfo);
        }
    }

    public void UpdateGangInfo(GangInfo gangInfo)
    {
        ganginfo = gangInfo;

        // The button and the icon are both hidden first, and exactly one of them is shown below.
        joinBtn.gameObject.SetActive(false);
        alreadyApplyIcon.gameObject.SetActive(false);
        StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        gangNameLbl.text = gangInfo.Name;
        gangLevelLbl.text = gangInfo.GangLevel.ToString();

        //帮会人数上线值
        int MaxMemberNum = Singleton<GameManager>.Instance.GangLevelMgr.GetMaxGangMemberNum(gangInfo.GangLevel);
        // The format string receives the current member count and the maximum for the gang's
        // level; for example, Num 12 and a level maximum of 30 are passed as 12 and 30.
        gangMemberCount.text = string.Format(LanUtil.GetLanStr(101503), gangInfo.Num, MaxMemberNum);

        gangPowerLbl.text = gangInfo.Active.ToString();

        // Applyed 1 shows only the applied icon. Any other value shows the join button, whose text
        // depends on ApplyFlag.
        if (gangInfo.Applyed == 1)
        {
            alreadyApplyIcon.gameObject.SetActive(true);
            joinBtn.gameObject.SetActive(false);
        }
        else
        {
            alreadyApplyIcon.gameObject.SetActive(false);
            joinBtn.gameObject.SetActive(true);
            if (gangInfo.ApplyFlag == 1)
            {   //“申请”
                joinBtnText.text = LanUtil.GetLanStr(4623);
            }
            else
            {   //“接受”
                joinBtnText.text = LanUtil.GetLanStr(4624);
            }
        }
    }
}
