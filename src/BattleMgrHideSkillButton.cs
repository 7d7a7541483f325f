using UnityEngine;

/// <summary>
/// Hide or show battle manager skill button
/// </summary>
public class BattleMgrHideSkillButton : MonoBehaviour 
{
    /// <summary>
    /// Hide Skill Button
    /// </summary>
    public void HideSkillButton()
    {
        // Each call only sets the Battle.HideSkillButton flag, so the last call wins.
        Singleton<GameManager>.Instance.Battle.HideSkillButton = true;
    }
    /// <summary>
    /// Show Skill Button
    /// </summary>
    public void ShowSkillButton()
    {
        Singleton<GameManager>.Instance.Battle.HideSkillButton = false;
    }
}
