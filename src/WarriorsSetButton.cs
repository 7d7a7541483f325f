/*
 * Drives the Warriors button bar: the treasure box, its locked variant, the super star and records
 * buttons. UpdateBtnInfo maps the manager's TreasureState onto which box objects are visible. It
 * is public, and it runs again when the login reward arrives, followed by the reward panel in
 * receive mode. Clicking the treasure during preseason opens the reward panel in tips mode;
 * otherwise it requests the login reward.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WarriorsSetButton : MonoBehaviour
{
    public GameObject treasureBox;
    public GameObject treasureBoxGot;
    public UIButton btnTreasure;
    public UIButton btnTreasureNon;
    public UIButton btnSuperStar;
    public UIButton btnRecords;

    public OpenClosePanel warriorsOpenClose;

    private void Awake()
    {
        if (treasureBox == null 
            || treasureBoxGot == null
            || btnTreasure == null
            || btnTreasureNon == null
            || btnSuperStar == null
            || btnRecords == null
            || warriorsOpenClose == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("WarriorsSetButton component not bind!");
            }
        }

        EventDelegate.Add(btnTreasure.onClick, OnTreasureClick);
        EventDelegate.Add(btnTreasureNon.onClick, OnTreasureNonClick);
        EventDelegate.Add(btnSuperStar.onClick, OnSuperStarClick);
        EventDelegate.Add(btnRecords.onClick, OnOpenRecordsPanel);

        GameManager.Instance.WarriorsMgr.LoginRewardRecievedEvent += OnRecievedLoginReward;
    }

    private void OnDestroy()
    {
        GameManager gameMgr = GameManager.Instance;
        if(gameMgr != null)
        {
            gameMgr.WarriorsMgr.LoginRewardRecievedEvent -= OnRecievedLoginReward;
        }
    }

    public void UpdateBtnInfo()
    {
        WarriorsMgr warriorsMgr = GameManager.Instance.WarriorsMgr;
        WarriorsMgr.TreasureState state = warriorsMgr.openState();

        // None and NotRewarded show the closed box, Open shows the received box, and NotSatisfy
        // shows the locked button; any other state hides all three.
        treasureBox.SetActive(state == WarriorsMgr.TreasureState.None || state == WarriorsMgr.TreasureState.NotRewarded);
        treasureBoxGot.SetActive(state == WarriorsMgr.TreasureState.Open);
        btnTreasureNon.gameObject.SetActive(state == WarriorsMgr.TreasureState.NotSatisfy);
    }

    private void OnTreasureClick()
    {
        WarriorsMgr warriorsMgr =GameManager.Instance.WarriorsMgr;

        if(warriorsMgr.IsInPreseasonGames)
        {
            UIManager.Instance.OpenPanel(PanelType.WarriorsRewardPanel, false, WarriorsMgr.RewardPanelType.LoginRewardTips);
        }
        else
        {
            warriorsMgr.onReqLoginReward();
        }
    }

    private void OnTreasureNonClick()
    {
        AlertMgr.Instance.OpenYesPanel(LanUtil.GetLanStr(101256));
    }

    private void OnSuperStarClick()
    {
        List<PeerlessSuperStar> superInfoList = GameManager.Instance.WarriorsMgr.SuperInfoList;
        if (superInfoList.Count == 0)
        {
            AlertMgr.Instance.OpenYesPanel(LanUtil.GetLanStr(101257));
            return;
        }

        // The entry count is passed as the open parameter, and WarriorsSuperStarPanel casts it
        // back to int for its navigation buttons.
        UIManager.Instance.OpenPanelClosePrePanel(PanelType.WarriorsSuperStarPanel, false, superInfoList.Count, warriorsOpenClose);
    }

    private void OnOpenRecordsPanel()
    {
        UIManager.Instance.OpenPanel(PanelType.WarriorsRecordsPanel, false, null,null);
    }

    private void OnRecievedLoginReward()
    {
        UpdateBtnInfo();

        UIManager.Instance.OpenPanel(PanelType.WarriorsRewardPanel, false, WarriorsMgr.RewardPanelType.LoginRewardReceive);
    }
}
