/*
 * Overlay reporting that a limited-time challenge ran out. It shows the challenge name for the id
 * given to UpdateTimeOverChallenge and sends confirmation of that same id to the manager.
 */
using UnityEngine;

public class LimitTimeChallengeTimeOverPanel : MonoBehaviour {

    public UILabel challengeNameLab;
    public UIButton confirmBtn;

    /// <summary>
    /// Stored so OnConfirm reports the challenge that is currently displayed.
    /// </summary>
    private int _challengeId;

    private void Awake()
    {
        if (challengeNameLab == null || confirmBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("LimitTimeChallengeTimeOverPanel bind error");
            }
            return;
        }

        EventDelegate.Add(confirmBtn.onClick, OnConfirm);
    }

    public void UpdateTimeOverChallenge(int challengeId)
    {
        _challengeId = challengeId;

        LimitTimeChallengeConfig config = Singleton<ConfigManager>.Instance.LimitTimeChallengeConfig.GetConfigById(challengeId);
        // The localized challenge name is inserted into format string 101501.
        challengeNameLab.text = string.Format(LanUtil.GetLanStr(101501), LanUtil.GetLanStr(config.Name));
    }

    private void OnConfirm()
    {
        Singleton<GameManager>.Instance.LimitTimeChallengeMgr.ConfirmChallengeTimeOver(_challengeId);
    }
}
