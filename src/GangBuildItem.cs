/*
 * Draws one row of the gang building list. InitGangBuild fills it from configuration as a level-0
 * building, and UpdateBuildInfo later overwrites it with live GangBuildInfo. At max level the
 * upgrade button is hidden and maxLevelObj is shown. Below max level the button text depends on
 * whether the local player is captain. The button opens upConfirmPanel with this row's building
 * id.
 */
using UnityEngine;

public class GangBuildItem : MonoBehaviour {

	public UISprite buildIco;
	public UILabel levelLab;
	public UILabel buildDescLab;
	public UILabel upBtnTextLab;
	public UIButton upgradeBtn;
	public GameObject maxLevelObj;
	public OpenClosePanel upConfirmPanel;

    private int _buildId;

	void Awake()
	{
		if(buildIco == null || levelLab == null || buildDescLab == null || upBtnTextLab == null 
			|| upgradeBtn == null || maxLevelObj == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("GangBuildItem bind error");
			}
			
			// With a binding missing the click handler is never added, so the button has no
			// effect.
			return;
		}

		EventDelegate.Add(upgradeBtn.onClick,OnUpgradeBuildClick);
	}

	public void InitGangBuild(int buidId)
	{
		_buildId = buidId;
        GangBuildConfig buildConfig = Singleton<ConfigManager>.Instance.GangBuildConfig.GetConfigById(buidId);
		
		ResourceConfig auxiliaryBitConfig = null;
        // GetResource fills auxiliaryBitConfig with the atlas source; the icon is changed only
        // when the resource lookup returns a result.
        ResourceConfig.Resource buildSpriteRes = ResourceConfig.GetResource(ResourceConfig.ResourceType.Item, buildConfig.Icon, out auxiliaryBitConfig);
        if (buildSpriteRes != null) {
            this.buildIco.atlas = auxiliaryBitConfig.IconAtlas;
            this.buildIco.spriteName = buildSpriteRes.iconSprite;
        }

        levelLab.text = "0";
        // GetConfigId combines a building id and a level into one config key; level 0 supplies the
        // base description shown before live data arrives.
        int configId = GangBuildLevelConfig.GetConfigId(buidId,0);
        GangBuildLevelConfig gangLevelConfig = Singleton<ConfigManager>.Instance.GangBuildLevelConfig.GetConfigById(configId);
        buildDescLab.text = LanUtil.GetLanStr(gangLevelConfig.DescID);

        maxLevelObj.SetActive(false);
        upgradeBtn.gameObject.SetActive(true);
        upBtnTextLab.text = LanUtil.GetLanStr(4722);
	}

	public void UpdateBuildInfo(GangBuildInfo info)
    {
    	// A null info leaves the level-0 display written by InitGangBuild in place.
    	if(info == null)
    	{
    		return;
    	}

        levelLab.text = info.Level.ToString();
        buildDescLab.text = info.GetDesc();

        bool isMaxLevel = info.IsMaxLevel();
        if (isMaxLevel) {
        	maxLevelObj.SetActive(true);
            upgradeBtn.gameObject.SetActive(false);
        }
        else {
        	maxLevelObj.SetActive(false);
            upgradeBtn.gameObject.SetActive(true);
            if(Singleton<GameManager>.Instance.GangMgr.SelfIsCaptain())
            {
            	upBtnTextLab.text = LanUtil.GetLanStr(4721);
            }else
            {
            	upBtnTextLab.text = LanUtil.GetLanStr(4722);
            }
        }
    }

    void OnUpgradeBuildClick()
    {
    	upConfirmPanel.Open(false, _buildId, null);
    }

    public int BuildId {
    	get {
    		return _buildId;
    	}
    }
}
