/*
 * Writes a player's server, name, level, grading and score into labels and shows their character
 * head. Grading and score arrive as ready-made strings; only the level is formatted through a
 * language string.
 */
using UnityEngine;

public class TopArenaInfoController : MonoBehaviour
{
    public UILabel labelServer;
    public UILabel labelPlayerName;
    public UILabel labelPlayerLevel;
    public UILabel labelGrading;
    public UILabel labelScore;
    public CharacterHeadIcon headIcon;

    void Awake()
    {
        // Missing bindings are only logged, and only when Global.DEBUG is set.
        if (labelServer == null
            || labelPlayerName == null
            || labelGrading == null || headIcon == null || labelScore == null || labelPlayerLevel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("TopArenaInfoController component not bind!");
            }
        }
    }

    public void UpdateTopArenaInfo(string playerName, int playerLevel, string serverName,
        int charId, int stage, int growthLevel, string granding, string score)
    {


        labelServer.text = serverName;
        labelPlayerName.text = playerName;
        labelPlayerLevel.text = string.Format(LanUtil.GetLanStr(102001),playerLevel);
        labelGrading.text = granding;
        labelScore.text = score;

        headIcon.UpdateHead(charId, stage, growthLevel, true);
    }

    
}
