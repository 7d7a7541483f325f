/*
 * Confirmation dialog for upgrading one gang building. Its open parameter is the building id.
 * Opening fills the effect text from the current level's config and the title from the next
 * level's number and BuildExp, and shows OK only to the captain. OK asks GangBuildMgr to upgrade,
 * shows a tip for the two handled failures and then closes the dialog in every case.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GangBuildUpConfimPanel : MonoBehaviour {

	public UILabel titleLab;
	public UILabel upEffectLab;
	public UIButton cancelBtn;
	public UIButton okBtn;
	public UIGrid grid;

	private OpenClosePanel _openClose;
	private int _gangBuidId;


	void Awake()
	{
		if(titleLab == null || upEffectLab == null || cancelBtn == null|| okBtn == null || grid == null)
		{
			if (Global.DEBUG)
		    {
		        Debug.LogWarning("GangBuildUpConfirmPanel bind error");
		    }
		    
		    return;
		}

		_openClose = GetComponent<OpenClosePanel>();
		_openClose.OnOpenStartEvent += OnPanelOpenStart;

		EventDelegate.Add(cancelBtn.onClick,OnCancelClick);
		EventDelegate.Add(okBtn.onClick,OnOkClick);
	}

	void OnPanelOpenStart(object param)
	{
		// The parameter must be a boxed int; any other value makes this cast throw.
		_gangBuidId = (int)param;

		GangBuildInfo info = Singleton<GameManager>.Instance.GangBuildMgr.GetBuildInfo(_gangBuidId);
		int configId = GangBuildLevelConfig.GetConfigId(_gangBuidId,info.Level);
		GangBuildLevelConfig levelConfig = Singleton<ConfigManager>.Instance.GangBuildLevelConfig.GetConfigById(configId);
		upEffectLab.text = LanUtil.GetLanStr(levelConfig.EffectDesc);

		// Example: for a building at level 3, the effect text comes from the key (id, 3) and the
		// title shows 4 together with BuildExp from the key (id, 4).
		configId = GangBuildLevelConfig.GetConfigId(_gangBuidId,info.Level + 1);
		levelConfig = Singleton<ConfigManager>.Instance.GangBuildLevelConfig.GetConfigById(configId);
		titleLab.text = string.Format(LanUtil.GetLanStr(4913), info.Level + 1,levelConfig.BuildExp);

		// Non-captains can only cancel.
		okBtn.gameObject.SetActive(Singleton<GameManager>.Instance.GangMgr.SelfIsCaptain());

		grid.repositionNow = true;
	}

	void OnCancelClick()
	{
		_openClose.Close();
	}

	void OnOkClick()
	{
		GangBuildUpgradeResult result = Singleton<GameManager>.Instance.GangBuildMgr.UpgradeBuild(_gangBuidId);
		// Any other result closes the dialog without a tip.
		if(result == GangBuildUpgradeResult.NoGangLevel)
		{
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4955));
		}else if(result == GangBuildUpgradeResult.NoBuildPoint)
		{
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4954));
		}

		_openClose.Close();
	}
}
