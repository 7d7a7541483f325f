/*
 * Shows one rank row with its rank number and player name. Ranks 1 to 3 get an icon, and odd ranks
 * get a visible background, so rows alternate.
 */
using UnityEngine;

/// <summary>
/// 充值项
/// </summary>
public class RechargeRankItem : MonoBehaviour 
{
    public UILabel labelRank;
    public UILabel labelPlayerName;
    public UISprite TopIcon;
    public GameObject back;


    void Awake()
    {
        if (labelRank == null || labelPlayerName == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("RechargeRankItem component not bind!");
            }
        }
    }

    //=-------for NGUI WrapList
    public void SetRankInfo(int rank, string name)
    {
        labelRank.text = rank.ToString();
        labelPlayerName.text = name;

        if (rank <=3)
        {
            TopIcon.gameObject.SetActive(true);
            // The sprite name is built from the rank, e.g. rank 2 gives ico_ranking_No2.
            TopIcon.spriteName = string.Format("ico_ranking_No{0}", rank);
        }
        else
        {
            TopIcon.gameObject.SetActive(false);
        }


        //设置背景显隐
        back.SetActive((rank % 2) == 1);
    }
}
