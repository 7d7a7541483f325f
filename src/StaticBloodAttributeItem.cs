/*
 * Fills two labels with the total and base energy of one blood level, each formatted into a
 * localized template string.
 */
using UnityEngine;

public class StaticBloodAttributeItem : MonoBehaviour {

    public UILabel labCurTotalEnergy;
    public UILabel labCurBaseEnergy;

    public UILabel labelTitle;

    private void Awake()
    {
        if (labCurTotalEnergy == null || labCurBaseEnergy == null || labelTitle == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("StaticBllodAttributeItem component not bind");
            }
        }
    }

    public void SetData(int bloodId)
    {
        StaticBloodMgr staticBloodMgr = Singleton<GameManager>.Instance.StaticBloodMgr;

        // Each template receives the energy value as its only format argument, {0}.
        labCurTotalEnergy.text = string.Format(LanUtil.GetLanStr(101558), staticBloodMgr.GetTotalEnergy(bloodId));
        labCurBaseEnergy.text = string.Format(LanUtil.GetLanStr(101559), staticBloodMgr.GetBaseEnergy(bloodId));

    }
}
