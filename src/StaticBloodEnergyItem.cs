/*
 * Formats one energy threshold from three values: the player's current count (full-stage
 * characters for Stage, total stars otherwise), the threshold Key and its Value. It marks the
 * threshold reached once the count meets the Key.
 */
using UnityEngine;

public class StaticBloodEnergyItem : MonoBehaviour {

	public UILabel labEnergy;
    public GameObject reach;

    private void Awake()
    {
        if (labEnergy == null || reach == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("StaticBloodEnergyItem component not bind!");
            }
        }
    }

    public void SetData(StaticBloodEnergy data, StaticBloodEnergyInfo.EnergyType type, bool isLeft = false)
    {
        StaticBloodMgr staticBloodMgr = Singleton<GameManager>.Instance.StaticBloodMgr;
        if (type == StaticBloodEnergyInfo.EnergyType.Stage)
        {
            // The first item of a row uses separate text ids. A Key of 0 picks a template that
            // gets no Key argument.
            if (isLeft)
            {
                if (data.Key == 0)
                {
                    labEnergy.text = string.Format(LanUtil.GetLanStr(101588), staticBloodMgr.FullStageCharCount, data.Value);
                }
                else
                {
                    labEnergy.text = string.Format(LanUtil.GetLanStr(101560), staticBloodMgr.FullStageCharCount, data.Key, data.Value);
                }
            }
            else
            {
                labEnergy.text = string.Format(LanUtil.GetLanStr(101555), staticBloodMgr.FullStageCharCount, data.Key, data.Value);
            }
            // Reached when the count is at least Key, e.g. 7 against a Key of 5. A Key of 0 is
            // reached for any non-negative count.
            reach.SetActive(staticBloodMgr.FullStageCharCount >= data.Key);
        }
        else
        {
            if (isLeft)
            {
                if (data.Key == 0)
                {
                    // For stars, Value is multiplied by Global.INT_TO_FLOAT_FACTOR and then by 100
                    // before formatting. Stage values are shown as stored.
                    labEnergy.text = string.Format(LanUtil.GetLanStr(101589), staticBloodMgr.TotalStarCount, data.Value * Global.INT_TO_FLOAT_FACTOR * 100f);
                }
                else
                {
                    labEnergy.text = string.Format(LanUtil.GetLanStr(101561), staticBloodMgr.TotalStarCount, data.Key, data.Value * Global.INT_TO_FLOAT_FACTOR * 100f);
                }
            }
            else
            {
                labEnergy.text = string.Format(LanUtil.GetLanStr(101556), staticBloodMgr.TotalStarCount, data.Key, data.Value * Global.INT_TO_FLOAT_FACTOR * 100f);
            }
            reach.SetActive(staticBloodMgr.TotalStarCount >= data.Key);
        }
    }
}
