/*
 * Holds a girl id and draws her half portrait. A met girl uses her current fashion; any other girl
 * uses the first configured fashion, with the final SetPortrait flag set. Start passes the id to
 * an optional SystemInform component.
 */
using UnityEngine;

public class GirlController : MonoBehaviour
{
    public PortraitController girlHalf;
    /// <summary>
    /// Defaults to -1 unless set on the component; the Awake log and the Start copy both read it.
    /// </summary>
    public int girlId = -1;

    public int GirlId
    {
        get { return this.girlId; }
    }

    void Awake()
    {
        if (girlHalf == null && Global.DEBUG)
        {
            Debug.LogError(string.Format("Girl {0} protrait controller not bind!", girlId));
        }
    }

    void Start()
    {
        SystemInform inform = GetComponent<SystemInform>();
        if (inform != null)
        {
            inform.GirlId = girlId;
        }
    }

    public void UpdateStatus()
    {
        GirlMgr mgr = Singleton<GameManager>.Instance.GirlMgr;
        bool isAwing = mgr.MetGirlIdList.Contains(girlId);
        int fashion = 0;
        if (isAwing)
        {
            GirlEntity entity = mgr.GetGirlInfoById(girlId);
            fashion = entity.CurFashion;
        }
        else
        {
            GirlConfig config = Singleton<ConfigManager>.Instance.GirlConfig.GetConfigById(girlId);
            // An unmet girl shows the first entry of her configured Fashion list.
            fashion = config.Fashion[0];
        }

        girlHalf.SetPortrait(PortraitController.ResourceConfigType.ResourceConfig, ResourceConfig.ResourceType.None, fashion, 0, 0, !isAwing);
    }
}
