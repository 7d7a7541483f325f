/*
 * Opens the arena result screen when the arena manager reports a finish. This container opens
 * first, then the multiple-win panel after delayOpenTime, or the multiple-lose panel at once.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class ArenaWinController : MonoBehaviour
{

    public MultipleWinPanel multipleWin;
    public MultipleLosePanel multipleLosePanel;
    public float delayOpenTime;

    private OpenClosePanel _selfOpenClosePanel;

    void Awake()
    {
        // If either panel is unbound, Awake returns before subscribing, so this object never shows
        // arena results.
        if (multipleWin == null || multipleLosePanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        GameManager gm = Singleton<GameManager>.Instance;


        gm.ArenaMgr.OnArenaFinishedEvent += OnArenaFinished;
    }

    void OnDestroy()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;

        UnsubscribePanelEvent();

        if (gameManager != null)
        {
            gameManager.ArenaMgr.OnArenaFinishedEvent -= OnArenaFinished;
        }
    }

    private void UnsubscribePanelEvent()
    {
    }

    private void OnArenaFinished(bool isSucess)
    {
        _selfOpenClosePanel.OpenPanel();

        if (isSucess)
        {
            OpenWinPanel();
        }
        else
        {
            multipleLosePanel.OpenClosePanel.OpenPanel();
        }

    }

    private void OpenWinPanel()
    {

        // The timer manager counts the delay in unscaled time, while the loss path opens
        // immediately.
        Singleton<TimerEventMgr>.Instance.Add(delayOpenTime, new Callback(multipleWin.OpenClosePanel.OpenPanel), TimeType.Unscaled);
    }
}
