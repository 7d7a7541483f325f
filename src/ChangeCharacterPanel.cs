/*
 * Offers a character swap when the player is dying and losing. If the battle still has a fightable
 * character, the panel opens and pauses actors until it starts closing. The change button opens
 * the character select panel, and a selection made while this panel is open is confirmed through a
 * yes-or-no dialog. Confirming swaps the fighting character; declining undoes the selection. Exit
 * asks for confirmation and cancels the level, and a player spawn or level finishing closes both
 * panels.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class ChangeCharacterPanel : MonoBehaviour
{
    public UIButton btnExit;
    public UIButton btnChange;

    OpenClosePanel _openClosePanel;


    int _characterId;

    void Awake()
    {
        EventDelegate.Add(btnExit.onClick, OnExitClick);
        EventDelegate.Add(btnChange.onClick, OnChangeClick);
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnStartOpen;
        _openClosePanel.OnCloseStartEvent += OnStartClose;
        GameManager gm = Singleton<GameManager>.Instance;
        gm.SelectCharacterMgr.SelectCharacterChangedEvent += OnSelectCharacter;
        
        LevelFinishManager ml = Singleton<LevelFinishManager>.Instance;
        // When LevelFinishManager is absent, a dying loss never opens this panel.
        if (ml != null)
        {
            ml.PlayerDyingLoseEvent += OnPlayerDyingLose;
        }

        LevelManager lm = Singleton<LevelManager>.Instance;
        lm.PlayerSpawnEvent += OnPlayerSpawn;
        lm.LevelFinishingEvent += OnLevelFinishing;
    }

    void OnDestroy()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        if (gm != null)
        {
            gm.SelectCharacterMgr.SelectCharacterChangedEvent -= OnSelectCharacter;
        }

        LevelManager lm = Singleton<LevelManager>.Instance;
        if(lm != null)
        {
            lm.LevelFinishingEvent -= OnLevelFinishing;
            lm.PlayerSpawnEvent -= OnPlayerSpawn;
        }

        LevelFinishManager ml = Singleton<LevelFinishManager>.Instance;
        if (ml != null)
        {
            ml.PlayerDyingLoseEvent -= OnPlayerDyingLose;
        }

    }

    void OnStartOpen(object param)
    {
        // Actors stay paused from the start of opening to the start of closing.
        Singleton<LevelManager>.Instance.ActorPause(true, false);
    }

    void OnStartClose()
    {
        Singleton<LevelManager>.Instance.ActorPause(false, false);
    }
    
    void ClosePanel()
    {
        _openClosePanel.Close(false);
        Singleton<UIManager>.Instance.ClosePanel(PanelType.CharacterSelectPanel,false);
    }

    void OnLevelFinishing(bool isSuccess)
    {
        ClosePanel();
    }

    void OnPlayerSpawn(ActorBasicState actor)
    {
        ClosePanel();
    }

    // return show this panel
    bool OnPlayerDyingLose()
    {
        // Returns false, leaving the panel closed, when no character in the battle can still
        // fight.
        BattleMgr battleMgr = Singleton<GameManager>.Instance.Battle;
        if(!battleMgr.HasFightableCharacter())
        {
            return false;
        }

        _openClosePanel.Open(false, null, null);
        return true;
    }

    void OnSelectCharacter(int id, SelectState state)
    {
        // Selections are ignored unless this panel is open and the state is Select, so other uses
        // of the select manager do not trigger a swap.
        if (!_openClosePanel.IsOpened || state != SelectState.Select)
        {
            return;
        }

        BattleMgr battleMgr = Singleton<GameManager>.Instance.Battle;
        if (!battleMgr.IsInBattle || !battleMgr.IsCharacterFightable(id))
        {
            if (Global.DEBUG) Debug.LogWarning(string.Format("Not in battle or character {0} is not fightable!",id));
            return;
        }

        // The id is kept for OnConfirm, which runs only after the dialog is answered.
        _characterId = id;
        CharacterConfig config = Singleton<ConfigManager>.Instance.Character.GetConfigById(_characterId);
        string content = string.Format(LanUtil.GetLanStr(2917), LanUtil.GetLanStr(config.Name));
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(content, OnConfirm);
    }   

    void OnConfirm(bool yes)
    {
        GameManager gm = Singleton<GameManager>.Instance;
        if (yes)
        {
            gm.Battle.ChangeFightCharacter(_characterId);   
        }
        else
        {
            // Declining returns the chosen character to unselected.
            gm.SelectCharacterMgr.UnselectCharacter(_characterId);
        }
    }

    void OnChangeClick()
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        // Does nothing if the select panel is already open.
        if (uiMgr.IsPanelOpend(PanelType.CharacterSelectPanel))
        {
            return;
        }
        GameManager gm = Singleton<GameManager>.Instance;
        SelectCharacterMgr scm = gm.SelectCharacterMgr;
        int idForbid = gm.SoulTrialMgr.CurSoulTrialCharacterId;
        // The current soul-trial character id is passed as the forbidden one, and the list comes
        // from the battle's fight characters.
        scm.Init(SelectCharacterShowType.ShowUnlockUsedHideLimit, idForbid, gm.Battle.FightCharacterList, true, true, 3);
        uiMgr.OpenPanel(PanelType.CharacterSelectPanel, false);
    }

    void OnExitClick()
    {
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(2916), ExitLevel);
    }

    void ExitLevel(bool yesOrNo)
    {
        if (yesOrNo)
        {
            LevelFinishManager levelFinishMgr = Singleton<LevelFinishManager>.Instance;
            // The level is cancelled only when LevelFinishManager exists, but the panel closes
            // either way.
            if (levelFinishMgr != null)
            {
                levelFinishMgr.CancelLevel(true);
            }
            _openClosePanel.Close(false);
        }
    }
}
