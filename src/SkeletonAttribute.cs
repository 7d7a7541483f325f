/*
 * Fills stat labels for one skeleton id. HP, stamina, attack and defence come from
 * SoulSkeletonMgr.GetAttributes and are rounded up. Crit uses one of two format strings, and the
 * percent label comes from the skeleton's righteousness config.
 */
using UnityEngine;

public class SkeletonAttribute : MonoBehaviour
{
    public UILabel hpLabel;
    public UILabel staLabel;

    public UILabel atkLabel;
    public UILabel defLabel;
    public UILabel critLabel;
    public UILabel percentLabel;

    void Awake()
    {
        if (hpLabel == null || staLabel == null || atkLabel == null || defLabel == null || critLabel == null|| percentLabel == null)
        {
            if (Global.DEBUG) Debug.LogError("SkeletonAttribute bind error");
        }
    }

    public void Init(int skeletonId)
    {
        var soulSkeletonMgr = Singleton<GameManager>.Instance.SoulSkeletonMgr;
        CharacterAttributesMin att =  soulSkeletonMgr.GetAttributes(skeletonId);


        // The builder is a shared global, so each label clears it first; without Clear, the
        // previous label's text would carry over.
        System.Text.StringBuilder builder = Global.defaultStringBuilder;
        builder.Clear();
        hpLabel.text = builder.Append(LanUtil.GetLanStr(10)).AppendNumber(Mathf.CeilToInt(att.hp)).ToString();

        builder.Clear();
        staLabel.text = builder.Append(LanUtil.GetLanStr(15)).AppendNumber(Mathf.CeilToInt(att.sta)).ToString();

        builder.Clear();
        atkLabel.text = builder.Append(LanUtil.GetLanStr(12)).AppendNumber(Mathf.CeilToInt(att.atk)).ToString();

        builder.Clear();
        defLabel.text = builder.Append(LanUtil.GetLanStr(14)).AppendNumber(Mathf.CeilToInt(att.def)).ToString();

        builder.Clear();

        // Picks key 32 when crit has no third decimal digit, else 34. For example, crit 0.15 gives
        // 150 % 10 = 0, so key 32, while 0.155 gives 155, so key 34.
        int critPercentKey = Mathf.RoundToInt(att.crit * 1000f) % 10 == 0 ? 32 : 34;
        critLabel.text = builder.AppendFormat(LanUtil.GetLanStr(critPercentKey), att.crit).ToString();

        percentLabel.text = string.Format(LanUtil.GetLanStr(4004), SoulSkeletonMgr.GetSkeletonRighteousnessConfig(skeletonId).Percentage.atk/100);
    }       
}
