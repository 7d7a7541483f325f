/*
 * Fills the soul trial battle header each time its panel starts opening, with the current trial's
 * configured name and the opponent's player name, both read through SoulTrialMgr.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class SoulTrialBattle : MonoBehaviour 
{
    public UILabel trailTimes;
    public UILabel playerName;

    private OpenClosePanel _openClosePanel;

    #region Unity Events
    public void Awake()
    {
        if (trailTimes == null || playerName == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("soulTrailPanel bind error!");
            }
            // Returning before the subscription means the labels are never filled while either one
            // is unassigned.
            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
    }
    #endregion

    private void OnPanelOpenStart(object param)
    {
        SoulTrialMgr stMgr = Singleton<GameManager>.Instance.SoulTrialMgr;
        SoulTrialConfig stConfig = ConfigManager.Instance.SoulTrial.GetConfigById(stMgr.CurSoulTrialId);
        trailTimes.text = LanUtil.GetLanStr(stConfig.Name);
        playerName.text = string.Format(LanUtil.GetLanStr(StaticLanguageID.Common_3821), stMgr.SoulTrialOppenentInfo.PlayerName);
    }
}
