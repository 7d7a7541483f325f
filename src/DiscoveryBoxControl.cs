/*
 * Switches a treasure box between its locked and unlocked objects. The open effect plays only when
 * a box that was explicitly locked is later unlocked, and only once per lock.
 */
using UnityEngine;

public class DiscoveryBoxControl : MonoBehaviour
{
    public GameObject lockObj;
    public GameObject unLockObj;
    public OneTimeEffect openEffect;
    bool bassigned = false;
    bool locked = true;
    public void SetLock(bool bLock)
    {
        if (bLock)
        {
            bassigned = locked = true;
        }
        else
        {
            locked = false;
        }
        OnUpdataStatus();
    }

    void OnUpdataStatus()
    {
        if (locked)
        {
            lockObj.SetActive(true);
            unLockObj.SetActive(false);
        }
        else
        {
            lockObj.SetActive(false);
            unLockObj.SetActive(true);
        }
        if (!locked && bassigned)
        {
            openEffect.PlayEffect();
            bassigned = false;
        }
    }
}
