/*
 * Shows a running discovery: a head icon for each of the three characters, the remaining time, and
 * the progress as a percentage and a bar. When no time is left, the progress area is swapped for a
 * claim button, whose click raises OnGetRewardEvent for DiscoveryPanel.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class DiscoveryProgress : MonoBehaviour
{
    /// <summary>
    /// 剩余时间
    /// </summary>
    public UILabel timeLabel;
    /// <summary>
    /// 当前进度百分比
    /// </summary>
    public UILabel progressLabel;
    /// <summary>
    /// 进度条
    /// </summary>
    public UISprite progressBar;
    /// <summary>
    /// 结束后领取奖励的按钮
    /// </summary>
    public UIButton getRewardBtn;

    /// <summary>
    /// 含有进度条的根节点
    /// </summary>
    public GameObject progressRoot;

    /// <summary>
    /// 探险人物头像
    /// </summary>
    public List<CharacterHeadIcon> headList;

    /// <summary>
    /// 获取探险奖励的回调函数
    /// </summary>
    public event Callback OnGetRewardEvent;

    private void Start()
    {
        if (timeLabel == null || progressLabel == null || progressBar == null
            || getRewardBtn == null|| progressRoot == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("DiscoveryProgress bind error");
            }
            return;
        }

        // Without exactly three heads the claim button is never wired, so it raises nothing.
        if (headList == null || headList.Count != 3)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Discovery head list count is not equal to the discovery character count!");
            }
            return;
        }

        EventDelegate.Add(getRewardBtn.onClick, OnGetRewardClick);
    }

    public void InitDiscoveryProgress()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        MainPlayer player = gameManager.MainPlayer;
        DiscoveryMgr discoveryMgr = gameManager.DiscoveryMgr;
        var discoveryInfo = discoveryMgr.CurDiscoveryInfo;

        List<int> discoveryIds = discoveryInfo.GetDiscoveryCharacters();

        // On a count mismatch, the heads and the time are both left unchanged.
        if (discoveryIds.Count != headList.Count)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Discovery head list count:{0} is not equal to the discovery character count:{1}!",
                                                headList.Count, discoveryIds.Count));
            }
            return;
        }

        for (int i = 0; i < discoveryIds.Count; i++)
        {
            int characterId = discoveryIds[i];
            Character character = player.GetCharacterById(characterId);
            // A character the player does not have leaves that head showing its previous content.
            if (character == null)
                continue;
            headList[i].UpdateHead(characterId, character.Stage, character.GrowthLevel, true);
        }

        UpdateTime(discoveryMgr.DiscoveryLeftTime, discoveryMgr.DiscoveryConsumeTime);
    }

    public void UpdateDiscoveryProgress()
    {
        DiscoveryMgr discoveryMgr = Singleton<GameManager>.Instance.DiscoveryMgr;
        UpdateTime(discoveryMgr.DiscoveryLeftTime, discoveryMgr.DiscoveryConsumeTime);
    }

    /// <summary>
    /// Any remaining time greater than 0 shows progress, while zero or negative remaining time
    /// shows the claim button.
    /// </summary>
    private void UpdateTime(float surplusTime, float consumeTime)
    {
        if (surplusTime > 0)
        {
            StringBuilder strBuilder = Global.defaultStringBuilder;
            strBuilder.Clear();
            progressRoot.SetActive(true);
            getRewardBtn.gameObject.SetActive(false);
            string str = StringBuilderExtension.TimeToString3(surplusTime);
            // An empty formatted time keeps the previous label text.
            if (!string.IsNullOrEmpty(str))
            {
                timeLabel.text = str;
            }
            // The percentage is rounded up. For example, 900 left of 3600 gives 75%, and 3599 left
            // shows 1% rather than 0%. The bar uses the same fraction without rounding.
            int percent = Mathf.CeilToInt((1 - surplusTime / consumeTime) * 100);
            strBuilder.Clear();
            strBuilder.Append(percent).Append("%");
            progressLabel.text = strBuilder.ToString();
            progressBar.fillAmount = 1 - surplusTime / consumeTime;
        }
        else
        {
            progressRoot.SetActive(false);
            getRewardBtn.gameObject.SetActive(true);
        }
    }

    private void OnGetRewardClick()
    {
        // Both views are hidden before the event is raised, so the claim cannot be clicked again
        // while the request is in progress.
        getRewardBtn.gameObject.SetActive(false);
        progressRoot.SetActive(false);
        if (OnGetRewardEvent != null)
            OnGetRewardEvent();
    }
}
