/*
 * Pages through the manager's SuperInfoList one entry at a time. It shows the entry's name and
 * fight teams, its worship state and remaining worship count, and the year and month of its Time
 * drawn as digit sprites. The panel is opened with the entry count as an int parameter and always
 * starts at index 0. PreStar moves to higher indices and NextStar to lower ones. The worship
 * button sends a request, and the reward event refreshes the count and shows the rewards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WarriorsSuperStarPanel : MonoBehaviour
{     
    /// <summary>
    /// Indexed by a single digit 0–9, so it needs ten entries.
    /// </summary>
    public string[] numSprite;
    public UILabel superNameLabel;
    public UILabel residueLabel;
    public UIButton worshipBtn;
    public UIButton nextBtn;
    public UIButton preBtn;
    public UISprite qianSp;
    public UISprite baiSp;
    public UISprite shiSp;
    public UISprite geSp;
    public UISprite monthSp;
    public UISprite monthTwoSp;
    public UISprite monthOneSp;

    public List<WarriorsOpponent> oppents ;

    private OpenClosePanel _openClosePanel;
    private int _index = 0;
    /// <summary>
    /// The current entry's Time in seconds from 1970-01-01; it is used both for CanWorship and for
    /// the worship request.
    /// </summary>
    private int _time = 0;

    private void Awake()
    {
        if ( superNameLabel == null 
            || worshipBtn == null
            || qianSp == null
            || baiSp == null
            || shiSp == null
            || geSp == null
            || monthSp == null
            || monthTwoSp == null
            || monthOneSp == null
            || numSprite == null
            || oppents == null
            || residueLabel == null
            || preBtn == null
            || nextBtn == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogError("WarriorsSuperStarPanel component not bind");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
       
        EventDelegate.Add(worshipBtn.onClick, OnWorship);
        
        EventDelegate.Add(nextBtn.onClick, NextStar);
        EventDelegate.Add(preBtn.onClick, PreStar);

        GameManager.Instance.WarriorsMgr.WorshipRewardRecievedEvent += OnGetWroshipReward;
    }

    private void OnDestroy()
    {
        if(_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }

        GameManager gameMgr = GameManager.Instance;
        if(gameMgr != null)
        {
            gameMgr.WarriorsMgr.WorshipRewardRecievedEvent -= OnGetWroshipReward;
        }
    }

    private void OnPanelOpenStart(object prame)
    {
        _index = 0;

        nextBtn.gameObject.SetActive(false);
        // Unboxing needs an int parameter; any other type throws InvalidCastException.
        int count = (int)prame;
        // At index 0 only the higher-index button can apply, and only when there is more than one
        // entry.
        preBtn.gameObject.SetActive(count > 1);

        UpdatePlayerInfo(_index);
    }

    private void UpdatePlayerInfo(int index)
    {
        WarriorsMgr warriorsMgr = GameManager.Instance.WarriorsMgr;
        List<PeerlessSuperStar> oInfoList = warriorsMgr.SuperInfoList;
        PeerlessSuperStar oInfo = oInfoList[index];

        superNameLabel.text = oInfo.SuperStar.PlayerName;

        //玩家阵容信息
        OnRefreshSuperStarTeamInfos(oInfo); 

        // The manager is given the entry before SetWorshipData asks it about worship state.
        warriorsMgr.InitSuperStar(oInfo);
        _time = oInfo.Time;
        SetWorshipData();

        DateTime time = DateTime.MinValue;
        // Only the year and month of the resulting date are used, for the digit sprites.
        time = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)).AddSeconds(_time);
        int year =time.Year;
        int month = time.Month;
        SetData(year, month);
    }

    //膜拜情况显示
    private void SetWorshipData()
    {
        WarriorsMgr warriorsMgr = GameManager.Instance.WarriorsMgr;
        WarriorsMgr.WorshipState state = warriorsMgr.CanWorship(_time);
        worshipBtn.gameObject.SetActive(state == WarriorsMgr.WorshipState.Success);
        // With 3 total worships and 1 used, 2 and 3 are formatted; a remainder above 0 uses the
        // unlocked color, otherwise the locked color.
        int residueCount = warriorsMgr.TotalWorshipTimes - warriorsMgr.WorshipTimes;
        residueLabel.text = string.Format(LanUtil.GetLanStr(1004), residueCount, warriorsMgr.TotalWorshipTimes);
        residueLabel.color = residueCount>0? Global.UNLOCKED_COLOR:Global.LOCKED_COLOR;
    }


    private void SetData(int year,int month)
    {
        // Splits the year into digits by repeated division: 2024 gives 2, then 24 gives 0, then 2
        // and 4.
        int qian = year / 1000; 
        year = year % 1000;
        qianSp.spriteName = numSprite[qian];

        int bai = year / 100; 
        year = year % 100;
        baiSp.spriteName = numSprite[bai];

        int shi = year / 10; 
        year = year % 10;
        shiSp.spriteName = numSprite[shi];

        int ge = year;
        geSp.spriteName = numSprite[ge];

        int m = month;
        // Months 1–9 use the single sprite; months 10–12 use two sprites whose tens digit is
        // always 1, so 12 shows 1 and 2.
        if (m / 10 == 0)
        {
            monthSp.gameObject.SetActive(true);
            monthTwoSp.gameObject.SetActive(false);
            monthSp.spriteName = numSprite[m];
        }
        else
        {
            monthSp.gameObject.SetActive(false);
            monthTwoSp.gameObject.SetActive(true);
            monthTwoSp.spriteName = numSprite[1];
            int ones = m % 10;
            monthOneSp.spriteName = numSprite[ones];
        }
    }

    private void OnWorship()
    {
        GameManager.Instance.WarriorsMgr.OnReqWorship(_time);
    }

    private void OnRefreshSuperStarTeamInfos(PeerlessSuperStar superInfo)
    {
        List<TopArenaRankingFightTeamInfo> fightTeams = superInfo.SuperStar.GetFightTeamInfos();
        for (int i = 0; i < oppents.Count; ++i)
        {
            WarriorsOpponent warriorsOpponent = oppents[i];
            if (i < fightTeams.Count)
            {
                warriorsOpponent.gameObject.SetActive(true);
                warriorsOpponent.SetOpponentData(fightTeams[i]);
            }
            else
            {
                warriorsOpponent.gameObject.SetActive(false);
            }
        }
    }

    private void Close()
    {
        _openClosePanel.Close(false);
    }

    private void OnGetWroshipReward()
    {
        SetWorshipData();

        UIManager uiMgr = UIManager.Instance;

        // The reward list is filled in only when the tips panel actually opens.
        if (uiMgr.OpenPanel(PanelType.TotalRewardTipsPanel))
        {
            List<ItemInfo> rewardItemList =GameManager.Instance.WarriorsMgr.WorshipRewardList;
            TotalRewardPanel panel = uiMgr.GetPanel(PanelType.TotalRewardTipsPanel).GetComponent<TotalRewardPanel>();
            panel.Init(rewardItemList, LanUtil.GetLanStr(101254));
        }
      
    }
    private void PreStar()
    {
        _index++;
        // With 3 entries, moving from 1 to 2 reaches the last index, hides this button and shows
        // the other.
        if (_index == GameManager.Instance.WarriorsMgr.SuperInfoList.Count - 1)
        {
            preBtn.gameObject.SetActive(false);
            nextBtn.gameObject.SetActive(true);
        }
        else
        {
            preBtn.gameObject.SetActive(true);
            nextBtn.gameObject.SetActive(true);
        }

        UpdatePlayerInfo(_index);
    }
    private void NextStar()
    {
        _index--;
        // Returning to index 0 hides the lower-index button and shows the higher-index one.
        if (_index == 0)
        {
            preBtn.gameObject.SetActive(true);
            nextBtn.gameObject.SetActive(false);
        }
        else
        {
            preBtn.gameObject.SetActive(true);
            nextBtn.gameObject.SetActive(true);
        }

        UpdatePlayerInfo(_index);
    }
    public void ReturnBtnClick()
    {
        // Closes this panel and hands it to UIManager.OpenPrePanel to bring back the panel it was
        // opened from.
        _openClosePanel.ClosePanel();
        UIManager.Instance.OpenPrePanel(_openClosePanel);
    }
}
