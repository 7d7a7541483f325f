/*
 * Button that starts training one buff on one character. It reacts to the manager's result with a
 * notice, a tip, the box panel or a gold exchange prompt.
 */
using UnityEngine;

public class TrainingBtnItem : MonoBehaviour {

    public SpecialTrainingPanel trainingPanel;

    private int _characterId;
    private int _buffId;

    private void Awake()
    {
        if (trainingPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("TrainingBtnItem bind error");
            }
            return;
        }
    }

    /// <summary>
    /// Must run before a click, since the ids otherwise stay 0.
    /// </summary>
    public void UpdateTrainingInfo(int characterId, TrainingBuffInfo buffInfo)
    {
        _characterId = characterId;
        _buffId = buffInfo.BuffId;
    }

    private void OnClick()
    {
        var trainingMgr = Singleton<GameManager>.Instance.SpecialTrainingMgr;
        var result = trainingMgr.StartTraining(_characterId, _buffId);
        switch (result)
        {
            case StartTrainingResult.Success:
                break;
            // Training and OtherTraining both open the box panel, and OtherTraining first shows a
            // notice.
            case StartTrainingResult.Training:
                trainingPanel.ShowTraningBoxPanel();
                break;

            case StartTrainingResult.OtherTraining:
                Singleton<UIManager>.Instance.ShowPopNotice(LanUtil.GetLanStr(5903));
                trainingPanel.ShowTraningBoxPanel();
                break;

            case StartTrainingResult.MaxTraining:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(5902), null);
                break;

            // Insufficient gold opens the AlertMgr gold exchange prompt instead of a plain tip.
            case StartTrainingResult.InsufficientGold:
                Singleton<AlertMgr>.Instance.NoticeExchangeGold();
                break;
            default:
                break;
        }
    }
}
