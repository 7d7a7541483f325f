/*
 * Shows the outcome summary each time the give-up panel starts to open: the win and loss counts
 * from the current battle times, and a rolling number for the score change. Awake hooks
 * OpenClosePanel's open-start event and OnDestroy removes the hook.
 */
using UnityEngine;
[RequireComponent(typeof(OpenClosePanel))]
public class TopArenaGiveUpPanel : MonoBehaviour
{
    public UILabel labelFightResult;
    public TextRoll scoreRoll;
    public float increaseDuration;

    OpenClosePanel _selfOpenClosePanel;

    public OpenClosePanel OpenClosePanel { get { return _selfOpenClosePanel; } }

    void Awake()
    {
        if (scoreRoll == null || labelFightResult == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            // Returning here leaves _selfOpenClosePanel null, so the panel never refreshes and
            // OnDestroy skips the unsubscribe.
            return;
        }
        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnOpenPanelStart;
    }

    void OnDestroy() {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnOpenPanelStart;
        }
    }

    void OnOpenPanelStart(object param)
    {
        UpdateChangeScoreRoll();
    }

    void UpdateChangeScoreRoll() {
        TopArenaMgr mgr = Singleton<GameManager>.Instance.TopArenaMgr;
        TopArenaMgr.BattleTimes battleTimes = mgr.GetCurBattleTimes();
        labelFightResult.text = string.Format(LanUtil.GetLanStr(104522), battleTimes.win, battleTimes.lose);

        // A positive change uses text 104510, and zero or a negative change uses 104511. The roll
        // shows the magnitude, so CurScore 1200 with PreScore 1250 gives -50, takes 104511 and
        // rolls to 50.
        int changeScore = mgr.CurScore - mgr.PreScore;
        string score = changeScore > 0 ? LanUtil.GetLanStr(104510) : LanUtil.GetLanStr(104511);

        scoreRoll.UpdateAttibute(Mathf.Abs(changeScore), score, increaseDuration, 0);
    }
}
