/*
 * One type button in the strategy list. It shows the config's button name and, when its toggle
 * turns on, asks StrategyPanel to show that config's content.
 */
using UnityEngine;

public class StrategyTypeItem : MonoBehaviour
{
	//类型名称
	public UILabel typeNameLab;

    public StrategyPanel strategyPanel;
    //配置文件数据
    private StrategyConfig _config;

	private void Awake()
	{
		if( typeNameLab == null )
		{
			if( Global.DEBUG )
				Debug.LogWarning( "StrategyTypeItem bind error" );
			
			return;
		}
	}
	
	public void UpdateTypeItemInfo( StrategyConfig config )
	{
		typeNameLab.text = LanUtil.GetLanStr( config.ButtonNameID );
        _config = config;
	}

    public void UpdateStrategyContent()
    {
        // UIToggle.current is the toggle sending the current notification. Acting only when it is
        // on ignores the deselect notification from the previous button.
        if (UIToggle.current.value == true)
        { 
            //[打开攻略窗口]
            strategyPanel.UpdateStrategyContent(_config);
        }
    }
}
