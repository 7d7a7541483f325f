/*
 * Displays one gang level's number and its description lines, and shows a marker while that level
 * equals the gang's current level. InitGangLevelInfo stores the level that UpdateCurGangLevelTag
 * later compares against, so it must run first.
 */
using UnityEngine;

/// <summary>
/// 角斗场等级特权项
/// </summary>
public class GangLevelPriviegeItem : MonoBehaviour
{
    /// <summary>
    /// 角斗场等级
    /// </summary>
    public UILabel gangLevelLab;

    /// <summary>
    /// 角斗场描述
    /// </summary>
    public UITextList gangLevelDescLab;

    /// <summary>
    /// 当前角斗场等级标签
    /// </summary>
    public GameObject curLevelTagObj;

    /// <summary>
    /// 角斗场等级
    /// </summary>
    private int _gangLevel;

    /// <summary>
    /// 初始化
    /// </summary>
    private void Awake()
    {
        // 绑定检查
        if (gangLevelLab == null ||
            gangLevelDescLab == null ||
            curLevelTagObj == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("GangLevelPriviegeItem bind error");
            }
            return;
        }
    }

    /// <summary>
    /// 初始化角斗场等级信息
    /// </summary>
    /// <param name="gangLevel"></param>
    public void InitGangLevelInfo(int gangLevel)
    {
        // The stored level is what UpdateCurGangLevelTag compares against the gang's current
        // level.
        _gangLevel = gangLevel;

        gangLevelLab.text = string.Format(LanUtil.GetLanStr(4509), gangLevel);

        // 根据角斗场等级查是否有特权
        GangLevelConfig curConfig = ConfigManager.Instance.GangLevelConfig.GetConfigById(gangLevel);
        // The localized description is split at newlines, and each line is added to the text list
        // as a separate paragraph.
        string[] descSplit = LanUtil.GetLanStr(curConfig.GangLevelDesc).Split('\n');
        for (int i = 0; i < descSplit.Length; i++)
        {
            gangLevelDescLab.Add(descSplit[i]);
        }
    }

    /// <summary>
    /// 根据当前角斗场等级更激活tag
    /// </summary>
    public void UpdateCurGangLevelTag()
    {
        // The marker is active only when this item's level equals the gang's current level.
        curLevelTagObj.SetActive(GameManager.Instance.GangLevelMgr.GangLevel == _gangLevel);
    }
}
