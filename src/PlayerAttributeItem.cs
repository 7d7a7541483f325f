/*
 * Shows one main-player attribute, chosen by attributeType, in a label, with an optional button
 * that opens the matching purchase dialog. The label is refreshed on each enable, when player info
 * arrives, and when the player reports an attribute change. Changes that arrive while the item is
 * inactive are skipped and picked up by the next OnEnable. For Health the label shows current
 * health against the level's MaxEnergy, so a level change refreshes it as well.
 */
using UnityEngine;

public class PlayerAttributeItem : MonoBehaviour
{
    public UILabel lab;
    public UIButton btn;
    public PlayerAttributeType attributeType;

    #region MonoBehaviour

    void Start()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Subscribed in Start, after the first OnEnable has already filled the label once.
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnAttributeChanged;
        gameMgr.MainPlayer.OnPlayerInfoReceivedEvent += OnPlayerInfoReceived;
        if (btn != null)
        {
            EventDelegate.Add(btn.onClick, OnAdd);
        }
    }

    void OnEnable()
    {
        InitAttribute();
    }

    void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnAttributeChanged;
            gameMgr.MainPlayer.OnPlayerInfoReceivedEvent -= OnPlayerInfoReceived;
        }
    }
    #endregion

    void InitAttribute()
    {
        OnAttributeChanged(attributeType, 0);
    }

    #region Event Handler
    void OnPlayerInfoReceived()
    {
        OnAttributeChanged(attributeType, 0);
    }

    void OnAttributeChanged(PlayerAttributeType type, int changeValue)
    {
        // Updates are skipped while this component is not active.
        if (!NGUITools.GetActive(this))
        {
            return;
        }
        // For example, attributeType Health accepts both Health and PlayerLevel events, while
        // attributeType Gold accepts only Gold. The incoming type then selects the branch below,
        // and PlayerLevel shares the Health branch.
        bool isValid = (attributeType == PlayerAttributeType.Health
                && (type == PlayerAttributeType.Health || type == PlayerAttributeType.PlayerLevel))
            || (type == attributeType);
        if(!isValid)
        {
            return;
        }
        MainPlayer player = Singleton<GameManager>.Instance.MainPlayer;
        PlayerBaseInfo info = player.PlayerInfo;
        string strValue = null;
        if(type == PlayerAttributeType.Soul)
        {
            strValue = info.Soul.ToString();
        }
        else if(type == PlayerAttributeType.Gold)
        {
            strValue = info.Gold.ToString();
        }
        else if(type == PlayerAttributeType.Health || type == PlayerAttributeType.PlayerLevel)
        {
            PlayerLevelConfig levelConfig = Singleton<ConfigManager>.Instance.LevelConfig.GetConfigById(info.PlayerLevel);
            if (levelConfig != null)
            {
                // Shows health over max energy through a localized pattern. If there is no level
                // config for the current level, the label keeps its previous text.
                strValue = string.Format(LanUtil.GetLanStr(1004), info.Health, levelConfig.MaxEnergy);
            }
        }
        else if (type == PlayerAttributeType.ArenaPoint)
        {
            strValue = info.ArenaPoint.ToString();
        }
        else if (type == PlayerAttributeType.Contribution)
        {
            strValue = info.GangContribution.ToString();
        }
        else if (type == PlayerAttributeType.TrialPoint)
        {
            strValue = info.TrialPoint.ToString();
        }
        else if(type == PlayerAttributeType.Star)
        {
            strValue = info.Star.ToString();
        }
        else if (type == PlayerAttributeType.RankPoint)
        {
            strValue = info.RankPoint.ToString();
        }
        else if(type == PlayerAttributeType.MillionScore)
        {
            strValue = info.MillionScore.ToString();
        }
		else if(type == PlayerAttributeType.WorldBossPoint)
			{
			strValue = info.WorldBossScore.ToString();
			}


        // Types without a branch leave strValue null and the label unchanged. changeValue is never
        // used; the value is always read fresh from PlayerInfo.
        if (strValue != null)
        {
            lab.text = strValue;
        }
    }

    /// <summary>
    /// Only Gold, Health and Soul open a dialog; a click does nothing for other attribute types.
    /// </summary>
    void OnAdd()
    {
        AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
        if (attributeType == PlayerAttributeType.Gold)
        {
            alertMgr.OpenExchangePanel(ExchangeType.ExchangeGold);
        }
        else if (attributeType == PlayerAttributeType.Health)
        {
            alertMgr.OpenExchangePanel(ExchangeType.ExchangePower);
        }
        else if (attributeType == PlayerAttributeType.Soul)
        {
            alertMgr.OpenRechargeSoul(0);
        }
    }
    #endregion
}
