/*
 * Listens for the battle manager's invalid-battle event and shows a one-button alert. Confirming
 * the alert sets the main-scene system to None and cancels the battle. OnDestroy removes the
 * subscription made in Awake, but only while the GameManager instance still exists.
 */
using UnityEngine;

public class FightInvalidController : MonoBehaviour
{
    void Awake()
    {
        var battle = Singleton<GameManager>.Instance.Battle;
        battle.OnBattleInvalidEvent += OnBattleInvalid;
    }

    void OnDestroy()
    {
        GameManager manager = Singleton<GameManager>.Instance;
        if(manager != null)
        {
            manager.Battle.OnBattleInvalidEvent -= OnBattleInvalid;
        }
    }

    void OnBattleInvalid()
    {
        Singleton<AlertMgr>.Instance.OpenYesPanel(
            LanUtil.GetLanStr(5605), 
            OnReturnMain
        );
    }

    void OnReturnMain(bool yesOrNo)
    {
        if (yesOrNo)
        {
            MainSceneUIManager.SetCurSystem(SystemType.None);
            BattleMgr battleMgr = Singleton<GameManager>.Instance.Battle;
            battleMgr.CancelBattle(BattleMgr.BattleQuitType.None);
        }
    }
}
