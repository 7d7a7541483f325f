/*
 * Fills a player summary card with the name, the level formatted through a localized string, score
 * and ranking texts, and a head icon. Missing bindings are only logged in debug builds.
 */
using UnityEngine;

public class WarriorsInfoController : MonoBehaviour
{
    public UILabel labelPlayerName;
    public UILabel labelPlayerLevel;
    public UILabel labelScore;
    public UILabel labelRanking;
    public CharacterHeadIcon headIcon;

    private void Awake()
    {
        if (labelPlayerName == null || headIcon == null || labelScore == null || labelPlayerLevel == null || labelRanking == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogError("WarriorsInfoController component not bind!");
            }
        }
    }

    /// <summary>
    /// Score and ranking arrive as ready strings and are shown unchanged.
    /// </summary>
    public void UpdateTopArenaInfo(string playerName, int playerLevel, string serverName, int charId, int stage, int growthLevel, string score,string ranking)
    {
        labelPlayerName.text = playerName;
        labelPlayerLevel.text = string.Format(LanUtil.GetLanStr(5402), playerLevel);
        labelScore.text = score;
        labelRanking.text = ranking;
        headIcon.UpdateHead(charId, stage, growthLevel);
    }

}
