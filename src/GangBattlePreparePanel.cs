/*
 * Drives the pre-fight screen of a gang battle. On open it reads SelfGroup and EnemyGroup from
 * BattlePrepareMgr, which the fight panel resets just before opening this one. It then fills two
 * GangBattleGroupShow widgets and two soul resonance icon rows. The fight button first checks for
 * the hot spring buff: without it, a yes/no dialog either sends the player to the hot spring
 * system or starts the fight anyway. GangBattleFight turns each failed StartGangBattle result into
 * a tip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GangBattlePreparePanel : MonoBehaviour
{
	public GangBattleGroupShow selfInfoShow = null;
	public GangBattleGroupShow enemyInfoShow = null;

    public GameObject selfSoulResonanceObj = null;
    public List<SoulResonanceIco> selfSoulResonanceIcoList;
    public GameObject enemySoulResonanceObj = null;
    public List<SoulResonanceIco> enemySoulResonanceIcoList;

	public UIButton btnFight = null;
    
    public UIEventTrigger selfSoulResonance = null;
    public UIEventTrigger opponentSoulResonance = null;
    public UIEventTrigger selfCharacter = null;

    private OpenClosePanel _openClosePanel;

	private void Awake()
	{
		_openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
		EventDelegate.Add(btnFight.onClick, OnFight);
        EventDelegate.Add(selfSoulResonance.onClick, OnShowSoulResonance);
        EventDelegate.Add(opponentSoulResonance.onClick, OnShowSoulResonance);
        EventDelegate.Add(selfCharacter.onClick, OnSelectCharacter);
    }

	void OnDestroy()
	{
		if (_openClosePanel != null)
		{
			_openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
		}
	}

	/// <summary>
	/// Both sides are rebuilt on every open, so the panel always reflects the groups
	/// BattlePrepareMgr held at that moment.
	/// </summary>
	void OnPanelStartOpen(object param)
	{
        BattlePrepareMgr battleMgr = GameManager.Instance.BattlePrepareMgr;
		selfInfoShow.SetFighterGroup(battleMgr.SelfGroup);
		enemyInfoShow.SetFighterGroup(battleMgr.EnemyGroup);
        
        UpdateSelfSouLResonanceInfo(battleMgr.SelfGroup);
        UpdateEnemySoulResonanceInfo(battleMgr.EnemyGroup);
	}

    /// <summary>
    /// The resonance triggers and the character trigger all show the same tip string 4555.
    /// </summary>
    void OnShowSoulResonance()
    {
        AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4555));
    }

    void OnSelectCharacter()
    {
        AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(4555));
    }

	void OnFight()
	{
		if(!GameManager.Instance.HotSpringMgr.HasSpringBuff)
		{
            // The fight is not started here; it starts only from OnGotoSpringCallBack when the
            // player answers no.
            AlertMgr.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(4024), OnGotoSpringCallBack, LanUtil.GetLanStr(4026), LanUtil.GetLanStr(4025), false);
		}
		else
		{
			GangBattleFight();
		}
	}

	void OnGotoSpringCallBack(bool yesOrNo)
	{
		// Answering yes navigates to the hot spring system and skips the fight; answering no
		// fights without the buff.
		if(yesOrNo)
		{
			MainSceneUIManager mainSceneUIMgr = MainSceneUIManager.Instance;
			if (mainSceneUIMgr != null)
			{
				TargetSystem targetInfo = new TargetSystem();
				targetInfo.systemType = (int) SystemType.HotSpring;
				mainSceneUIMgr.OpenTargetSystem(targetInfo);
			}

		}
		else
		{
			GangBattleFight();
		}
	}

	void GangBattleFight()
	{
		GameManager gameManager = GameManager.Instance;
		GangBattleMgr.StartGangBattleResult result = gameManager.GangBattleMgr.StartGangBattle();
		// Only failures are handled here; a NoError result shows nothing from this method.
		if(result != GangBattleMgr.StartGangBattleResult.NoError)
		{
			string failedMsg = string.Empty;
			switch(result)
			{
			case GangBattleMgr.StartGangBattleResult.NotOpen:
				failedMsg = LanUtil.GetLanStr(4888);
				break;
			case GangBattleMgr.StartGangBattleResult.NotApply:
				failedMsg = LanUtil.GetLanStr(4723);
				break;
			case GangBattleMgr.StartGangBattleResult.PeriodInvalid:
				failedMsg = LanUtil.GetLanStr(4884);
				break;
			case GangBattleMgr.StartGangBattleResult.ExceedMaxFightTimes:
				failedMsg = LanUtil.GetLanStr(2506);
				break;
			case GangBattleMgr.StartGangBattleResult.InvalidOpponent:
				failedMsg = LanUtil.GetLanStr(4894);
				break;
			default:
				// Results without a case of their own only log a warning, and only in debug
				// builds.
				if(Global.DEBUG)
					Debug.LogWarning(string.Format("StartGangBattle Failed failedType:{0}", result));
				break;
			}

            AlertMgr.Instance.OpenSimpleTips(failedMsg);
		}
	}

    public void ShowCharacterSoulSkillPanel()
    {
        UIManager uiManager = UIManager.Instance;
        // Opens the support skill panel with Camp.Enemy as its parameter.
        uiManager.OpenPanel(PanelType.CharacterSupportSkillPanel, false, Camp.Enemy);
    }

    private void UpdateSelfSouLResonanceInfo(FighterGroup selfGroup)
    {
        GameManager gameManager = GameManager.Instance;
        // The player's own resonance row is shown only when the soul resonance system is open. The
        // enemy row is filled on every open without that check.
        if(gameManager.SoulResonanceMgr.IsSystemOpen)
        {
            selfSoulResonanceObj.gameObject.SetActive(true);
            UpdateSoulResonanceList(selfSoulResonanceIcoList, selfGroup.SoulResonaceList);
        }
        else
        {
            selfSoulResonanceObj.gameObject.SetActive(false);
        }
    }

    private void UpdateEnemySoulResonanceInfo(FighterGroup enemyGroup)
    {
        UpdateSoulResonanceList(enemySoulResonanceIcoList, enemyGroup.SoulResonaceList);
    }

    /// <summary>
    /// Icons line up with data indexes, and icons beyond the data are reset to empty. With four
    /// icons and two resonances, two icons are filled and two are reset.
    /// </summary>
    private void UpdateSoulResonanceList(List<SoulResonanceIco> soulResonanceIcoList, List<SoulResonance> datalist)
    {
        for (int i = 0; i < soulResonanceIcoList.Count; i++)
        {
            if(i < datalist.Count)
            {
                soulResonanceIcoList[i].UpdateSoulResonance(datalist[i]);
            }
            else
            {
                soulResonanceIcoList[i].ResetEmptySkill();
            }
        }
    }
}
