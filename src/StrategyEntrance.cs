/*
 * Shows a notice about an upcoming feature unlock next to the strategy entry, and opens the
 * strategy panel on request. The notice is computed once in Awake. It is computed again whenever
 * player info arrives or the player level changes; other attribute changes are ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class StrategyEntrance : MonoBehaviour
{
    //功能开启公告        
    public UILabel funOpenNoticeLab;
		
	private void Awake()
    {
        // Without the label, the component stops here and subscribes to no player events.
        if (funOpenNoticeLab == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("StrategyEntrance bind error");

            return;
        }

        //[功能解锁]
        UpdateNotice();

        GameManager gm = GameManager.Instance;
        gm.MainPlayer.OnPlayerInfoReceivedEvent += OnPlayerInfoReceived;
        gm.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
    }

    private void OnDestroy()
    {
        GameManager gm = GameManager.Instance;
        if (gm != null)
        {
            gm.MainPlayer.OnPlayerInfoReceivedEvent -= OnPlayerInfoReceived;
            gm.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        if (type != PlayerAttributeType.PlayerLevel)
            return;

        UpdateNotice();
    }

    private void OnPlayerInfoReceived()
    {
        UpdateNotice();
    }

    private void UpdateNotice()
    {
        List<FuncOpenNoticeConfig> configs = ConfigManager.Instance.FuncOpenNoticeConfig.ConfigList;
        int playerLv = GameManager.Instance.MainPlayer.PlayerInfo.PlayerLevel;
        FuncOpenNoticeConfig curCfg = null;
        for (int i = 0; i < configs.Count; i++ )
        {
            FuncOpenNoticeConfig cfg = configs[i];
            // The level ranges include the start and exclude the end: with StarPromptLevel 10 and
            // EndPromptLevel 15, levels 10 to 14 match and 15 does not. The first matching config
            // in list order is used.
            if (playerLv >= cfg.StarPromptLevel && playerLv < cfg.EndPromptLevel)
            {
                curCfg = cfg;
                break;
            }
        }

        // When no range covers the level, the notice is hidden.
        if (curCfg == null)
        {
            funOpenNoticeLab.gameObject.SetActive(false);
        }
        else 
        { 
            funOpenNoticeLab.gameObject.SetActive(true);
            // SystemID is used as the text ID of the notice.
            funOpenNoticeLab.text = LanUtil.GetLanStr(curCfg.SystemID);
        }
    }

    //打开攻略界面
    public void OpenStrategyPanel()
    {
        SceneSingleton<MainSceneUIManager>.Instance.OpenPanel(PanelType.StrategyPanel);
    }
}
