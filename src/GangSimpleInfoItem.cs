/*
 * Fills one gang summary row from a GangInfo: its flag, its name with level and member count, its
 * query id, daily activity, captain name, captain offline time and notice. Awake only reports
 * missing bindings.
 */
using UnityEngine;
using System.Text;

public class GangSimpleInfoItem : MonoBehaviour {

	public GangFlagInfo gangFlag;
	public UILabel gangNameAndCountLab;
	public UILabel queryIdLab;
	public UILabel gangDescLab;
	public UILabel activationLab;
	public UILabel captainNameLab;
	public UILabel offLineLab;

	void Awake()
	{
		if(gangFlag == null || gangNameAndCountLab == null || gangDescLab == null || activationLab == null 
			|| queryIdLab == null || captainNameLab == null || offLineLab == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("GangSimpleInfo bind error");
			}
			
			return;
		}
	}

	public void UpdateGangInfo(GangInfo gangInfo)
	{
        gangFlag.Init(gangInfo.Flag);

        // The shared global builder is cleared before each label, because it may still hold text
        // from earlier use.
        StringBuilder sb = Global.defaultStringBuilder;
		sb.Clear();
		// Member capacity comes from the gang's level; the format receives the name, the level,
		// the current member count and that capacity, in that order.
		int maxGangMemberNum = Singleton<GameManager>.Instance.GangLevelMgr.GetMaxGangMemberNum(gangInfo.GangLevel);
		gangNameAndCountLab.text = sb.AppendFormat(LanUtil.GetLanStr(4859),gangInfo.Name,gangInfo.GangLevel,gangInfo.Num,maxGangMemberNum).ToString();
		
		sb.Clear();
		queryIdLab.text = sb.AppendFormat(LanUtil.GetLanStr(4865),gangInfo.QueryId).ToString();

		sb.Clear();
		activationLab.text = sb.AppendFormat(LanUtil.GetLanStr(4861),gangInfo.DayActive).ToString();

		sb.Clear();
		captainNameLab.text = sb.AppendFormat(LanUtil.GetLanStr(4862),gangInfo.CaptainName).ToString();

		offLineLab.text = GangJoinMgr.GetGangOffLineTime(gangInfo.CaptainOfflineTime);

		gangDescLab.text = gangInfo.Notice;
	}
}
