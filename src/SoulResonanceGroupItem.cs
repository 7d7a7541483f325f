/*
 * Fills one resonance group row from a SoulResonanceGroupInfo: the configured name, the level, the
 * description, one icon per skillIcoList entry, and a background color picked by the group id
 * modulo 4.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoulResonanceGroupItem : MonoBehaviour
{
    public UISprite backSpr;
    public UILabel nameLab;
    public UILabel levelLab;
    public UILabel effectDecLab;
    public List<SoulResonanceIco> skillIcoList;


    private void Awake()
    {
        if (this.backSpr == null
            || this.nameLab == null
            || this.levelLab == null
            || this.effectDecLab == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("SoulResonance Item Bind error");
            }
            // The early return only ends the logging path; no setup follows it.
            return;
        }
    }


    public void UpdateSoulResonanceGroup(SoulResonanceGroupInfo groupInfo)
    {
        SoulResonanceGroupConfig config = Singleton<ConfigManager>.Instance.SoulResonanceGroupConfig.GetConfigById(groupInfo.Id);

        this.nameLab.text = LanUtil.GetLanStr(config.Name);
        this.levelLab.text = string.Format(LanUtil.GetLanStr(102001), groupInfo.Level);

        this.effectDecLab.text = groupInfo.GetSoulResonanceGroupDesc();
        // groupInfo.SoulResonanceList must hold at least as many entries as skillIcoList, because
        // each icon reads the entry at its own index.
        for (int i = 0; i < this.skillIcoList.Count; i++)
        {
            this.skillIcoList[i].UpdateSoulResonance(groupInfo.SoulResonanceList[i]);
        }

        this.backSpr.color = SceneSingleton<ColorConfig>.Instance.GetColor(GetColorId(groupInfo.Id));
    }

    /// <summary>
    /// Example: id 6 gives remainder 2, so color 63; id 8 gives 0, so color 65. A negative id gives
    /// a negative remainder and keeps 0.
    /// </summary>
    private int GetColorId(int groupId)
    {
        int colorId = 0;
        int type = groupId % 4;
        if (type == 1)
        {
            colorId = 62;
        }
        else if (type == 2)
        {
            colorId = 63;
        }
        else if (type == 3)
        {
            colorId = 64;
        }
        else if (type == 0)
        {
            colorId = 65;
        }
        return colorId;
    }
}
