/*
 * Fills one row of the character win-rate ranking. The head icon and name are always shown. If the
 * character has fights, the row then shows the rank, fight count, fight ratio, win ratio and the
 * rank-change indicator from a CharacterRankingBean. If not, it shows the same labels formatted
 * with a placeholder. All text is built in the shared Global.defaultStringBuilder, which is
 * cleared before each format.
 */
using UnityEngine;

public class CharacterWinRankItem : MonoBehaviour
{
    public CharacterHeadIcon headIcon;
    public UILabel rankNumLab;
    public UILabel fightNumLab;
    public UILabel characterNameLab;
    public UILabel fightRatioLab;
    public UILabel winRatioLab;
    public UILabel upOrDownLab;
    public GameObject upObj;
    public GameObject downObj;


    void Awake()
    {
        // A missing binding is only logged, and only under Global.DEBUG; it does not stop later
        // calls.
        if (headIcon == null 
            || rankNumLab == null
            || fightNumLab == null
            || characterNameLab == null
            || fightRatioLab == null
            || winRatioLab == null
            || upOrDownLab == null
            || upObj == null
            || downObj == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("CharacterWinRankItem bind error");
            return;
        }
    }

    /// <summary>
    /// rankId is the 1-based display rank supplied by the panel, whereas rank holds the character's
    /// fight statistics.
    /// </summary>
    public void UpdateRankInfo(int rankId, CharacterRankingBean rank)
    {
        int characterGrowthLev = ExceedGrowthMgr.GetDefaultGrowthLevel(rank.CharacterId);
        // The head always uses stage 0 and the default growth level, whether or not the character
        // has fights.
        headIcon.UpdateHead(rank.CharacterId, 0, characterGrowthLev, true);

        CharacterConfig cfg = Singleton<ConfigManager>.Instance.Character.GetConfigById(rank.CharacterId);
        characterNameLab.text = LanUtil.GetLanStr(cfg.Name);

        // A FightTime of zero or less switches every statistic label to the placeholder form.
        if (rank.FightTime > 0)
        {
            var sb = Global.defaultStringBuilder;
            sb.Clear();

            rankNumLab.text = sb.AppendFormat(LanUtil.GetLanStr(6901), rankId).ToString();
            sb.Clear();

            fightNumLab.text = sb.AppendFormat(LanUtil.GetLanStr(6903), rank.FightTime).ToString();
            sb.Clear();

            // Ratios arrive as integers and are scaled by Global.INT_TO_FLOAT_FACTOR before
            // formatting into strings 6904 and 6902.
            float ratio = ((float)rank.FightTimeRatio * Global.INT_TO_FLOAT_FACTOR);
            fightRatioLab.text = sb.AppendFormat(LanUtil.GetLanStr(6904), ratio).ToString();
            sb.Clear();

            ratio = ((float)rank.WinRatio * Global.INT_TO_FLOAT_FACTOR);
            winRatioLab.text = sb.AppendFormat(LanUtil.GetLanStr(6902), ratio).ToString();
     
            // The sign of DeltaRank selects the arrow and its magnitude is shown. For example, -3
            // shows "3" with downObj active and upObj hidden, and 0 hides the label.
            if (rank.DeltaRank == 0)
            {
                upOrDownLab.gameObject.SetActive(false);
            }
            else
            {
                upOrDownLab.gameObject.SetActive(true);
                upOrDownLab.text = Mathf.Abs(rank.DeltaRank).ToString();
                upObj.SetActive(rank.DeltaRank > 0);
                downObj.SetActive(rank.DeltaRank < 0);
            }      
        }
        else
        {
            DefaultCharacterData();
        }
    }

    /// <summary>
    /// The format strings are the same ones that filled rows use, each given placeholder 6809, so
    /// empty rows keep the same layout.
    /// </summary>
    void DefaultCharacterData()
    {
        var sb = Global.defaultStringBuilder;
        var noInfo = LanUtil.GetLanStr(6809);

        sb.Clear();
        rankNumLab.text = sb.AppendFormat(LanUtil.GetLanStr(6901), noInfo).ToString();
       
        sb.Clear();
        fightNumLab.text = sb.AppendFormat(LanUtil.GetLanStr(6903), noInfo).ToString();
        
        sb.Clear();
        fightRatioLab.text = sb.AppendFormat(LanUtil.GetLanStr(6904), noInfo).ToString();
        sb.Clear();
       
        winRatioLab.text = sb.AppendFormat(LanUtil.GetLanStr(6902), noInfo).ToString();
        // The rank-change label is hidden because a character with no fights has no movement to
        // show.
        upOrDownLab.gameObject.SetActive(false);
    }
}
