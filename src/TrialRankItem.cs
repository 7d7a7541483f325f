/*
 * Fills one ranking row with the rank number, player name and score, a background striped by rank,
 * and a top tag sprite taken from the owning TrialPanel's list.
 */
using UnityEngine;

public class TrialRankItem : MonoBehaviour {
    public UILabel rankLabel;
    public UILabel nameLabel;
    public UILabel scoreLabel;
    public UISprite topSpecialTagSpr;
    public TrialPanel trialPanel;
    public GameObject backGround;
	// Use this for initialization
	void Awake ()
    {
        if (rankLabel == null || nameLabel == null || scoreLabel == null || topSpecialTagSpr == null || trialPanel == null || backGround == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("TrialRankItem component not bind!");
            }
        }
    }

    public void SetInfo(TrialRankBean rankInfo, int rank)
    {
        rankLabel.text = rank.ToString();
        nameLabel.text = rankInfo.PlayerName;
        scoreLabel.text = rankInfo.Score.ToString();
        // Ranks 1, 3 and 5 show the background, and even ranks hide it.
        backGround.SetActive(!(rank % 2 == 0));
        // With three tag names, ranks 1 to 3 use entries 0 to 2 and rank 4 hides the tag; rank
        // must be at least 1.
        if (rank <= trialPanel.topSpecialTagSprString.Count)
        {
            topSpecialTagSpr.gameObject.SetActive(true);
            topSpecialTagSpr.spriteName = trialPanel.topSpecialTagSprString[rank-1];
        }
        else
        {
            topSpecialTagSpr.gameObject.SetActive(false);
        } 
    }
}
