/*
 * Keeps the team entry's game object visible while at least one of Reactor, DeathPower or
 * SoulResonance is unlocked, and re-evaluates whenever the unlock manager reports a change to one
 * of those three.
 */
using UnityEngine;

public class DevelopTeam : MonoBehaviour
{
    /// <summary>
    /// The entry starts shown while any of the three systems is unlocked.
    /// </summary>
    void Start()
    {
        SystemUnlockMgr sysUnLockMgr = GameManager.Instance.SystemUnLockMgr;
        bool show = sysUnLockMgr.IsSystemUnlock(SystemType.Reactor, 0) || sysUnLockMgr.IsSystemUnlock(SystemType.DeathPower, 0) || sysUnLockMgr.IsSystemUnlock(SystemType.SoulResonance, 0);
        gameObject.SetActive(show);
        sysUnLockMgr.OnSystemUnlockStateChangedEvent += OnSystemUnlockStateChanged;
    }
    void OnDestroy()
    {
        // Unsubscribes only when GameManager.Instance is still non-null.
        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            gameMgr.SystemUnLockMgr.OnSystemUnlockStateChangedEvent -= OnSystemUnlockStateChanged;
        }
    }
    void OnSystemUnlockStateChanged(SystemType type, bool isUnlock, int offset)
    {
        if (type == SystemType.DeathPower || type == SystemType.Reactor || type == SystemType.SoulResonance)
        {
            // An unlock can only make the entry visible; a lock re-checks all three, since another
            // system may still be unlocked.
            if (isUnlock) gameObject.SetActive(true);
            else
            {
                //show or dispear
                SystemUnlockMgr sysUnLockMgr = GameManager.Instance.SystemUnLockMgr;
                gameObject.SetActive((sysUnLockMgr.IsSystemUnlock(SystemType.Reactor, 0) ||
                    sysUnLockMgr.IsSystemUnlock(SystemType.DeathPower, 0) ||
                    sysUnLockMgr.IsSystemUnlock(SystemType.SoulResonance, 0)));
            }
        }
    }
}
