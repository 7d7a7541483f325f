/*
 * Each time it opens, fills the tips label with one of two texts: one when the season is
 * AfterPreseasonGames, the other for any other season.
 */
using UnityEngine;

public class WarriorsTipsPanel : MonoBehaviour
{
    public UILabel labelTips;

    private OpenClosePanel _openClosePanel;
    
    private void Awake()
    {
        if (labelTips== null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("WarriorsTipsPanel component not bind!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
    }

    private void OnDestroy()
    {
        if(_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }
    }

    private void  OnPanelOpenStart(object param)
    {
        WarriorsMgr warriorsMgr = GameManager.Instance.WarriorsMgr;
        var curSeason = warriorsMgr.CurrentSeason;
        string tips = null; 
        if (curSeason == WarriorsMgr.TimeSlot.AfterPreseasonGames)
        {
            tips = LanUtil.GetLanStr(101252);
        }
        else
        {
            tips = LanUtil.GetLanStr(101253);
        }

        labelTips.text = tips;
    }
}
