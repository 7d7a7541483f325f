/*
 * Plays world boss scene effects from the WorldBossFX pool at configured anchor transforms. Start
 * plays every lingYaList effect and keeps their AutoDespawn components, then checks the boss
 * opening countdown once to play or hide the effList entries. Playing an effList effect schedules
 * its paired object to be hidden after one unscaled second. OnDespawn despawns the kept effects
 * and shows every paired object again.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldBossSelfEffectMgr : MonoBehaviour {

    [System.Serializable]
    public struct effData
    {
        public string effName;

        public Transform pointObj;

        public GameObject needHideObj;
    }
    /// <summary>
    /// Pool name passed to EffectManager for every effect here.
    /// </summary>
    public const string WORLDBOSSFX_POOL = "WorldBossFX";

    /// <summary>
    /// Entries 0 and 1 are the two countdown effects, addressed by index, so at least two entries
    /// are needed once CheckTime reaches its branches.
    /// </summary>
    public List<effData> effList = new List<effData>();

    public List<effData> lingYaList = new List<effData>();

    List<AutoDespawn> lingyaAutoList = new List<AutoDespawn>();

    void Awake()
    {

    }

    void Start () {
        PlayLingYaEffect();

        CheckTime();
    }


    void CheckTime()
    {
        WorldBossMgr mgr = Singleton<GameManager>.Instance.WorlBossMgr;

        // CeilToInt rounds up, so 34.2 becomes 35, which matches no branch. A time of 40 plays
        // entry 0, 30 hides entry 0's object, 20 plays entry 1, and 5 hides the objects of entries
        // 1 and 0.
        int time = Mathf.CeilToInt(mgr.OpenLeftTime);

        // Each check plays or hides one effect for this frame only. The branches are evaluated in
        // order, so a time below 35 takes the first hide branch only while it is at least 29.
        if (time <= 60)
        {
            if (time > 35 && time < 58)
                PlayEffect(effList[0].effName);
            else if (time < 35 && time >= 29)
                HideObjByName(effList[0].effName);
            else if (time < 29 && time > 8)
                PlayEffect(effList[1].effName);
            else if (time < 8)
                HideObjByName(effList[1].effName);
        }
    }

    void OnDestroy()
    {
    }

    public void OnDespawn()
    {
        foreach (var autoD in lingyaAutoList)
        {
            autoD.Despawn();
        }

        foreach(var eff in effList)
        {
            // Shows every paired object again, including those hidden by the countdown.
            eff.needHideObj.SetActive(true);
        }
    }

    void PlayLingYaEffect()
    {
        // Cleared first so that only the effects from this call are kept.
        lingyaAutoList.Clear();

        for (int i = 0; i < lingYaList.Count; i++)
        {
            var tr = Singleton<EffectManager>.Instance.PlayEffect(WorldBossSelfEffectMgr.WORLDBOSSFX_POOL, 
                lingYaList[i].effName, lingYaList[i].pointObj.position, lingYaList[i].pointObj.rotation, null);
            // Effects that failed to spawn are not recorded.
            if (tr != null)
            {
                lingyaAutoList.Add(tr.gameObject.GetComponent<AutoDespawn>());
            }
            
        }
    }

    public void PlayEffect(string effName)
    {
        for(int i = 0; i < effList.Count; i ++)
        {
            if(effList[i].effName == effName)
            {
                Singleton<EffectManager>.Instance.PlayEffect(WorldBossSelfEffectMgr.WORLDBOSSFX_POOL,
                effName, effList[i].pointObj.position, effList[i].pointObj.rotation, null);

                // The effect name is passed to the timer as its argument. One unscaled second
                // later, HideObj casts it back to a string and hides the matching object.
                Singleton<TimerEventMgr>.Instance.Add(1f, HideObj, effList[i].effName, TimeType.Unscaled);

                break;
            }
        }
    }

    public void HideObjByName(string effName)
    {
        for (int i = 0; i < effList.Count; i++)
        {
            if (effList[i].effName == effName)
            {
                effList[i].needHideObj.SetActive(false);

                // Hiding entry 1 also hides entry 0's object, so both are gone once the second
                // countdown effect ends.
                if (i == 1)
                {
                    effList[0].needHideObj.SetActive(false);
                }
                
                break;
            }
        }
    }

    void HideObj(object obj)
    {
        // Timer callback: after the cast it hides the same objects as HideObjByName does for that
        // name.
        string effName = (string)obj;

        for (int i = 0; i < effList.Count; i++)
        {
            if (effList[i].effName == effName)
            {
                effList[i].needHideObj.SetActive(false);

                if (i == 1)
                {
                    effList[0].needHideObj.SetActive(false);
                }

                break;
            }
        }

    }
}
