/*
 * Shows the countdown until eat times refresh. It listens to the cook manager's tick only while
 * shown: the handler is added when the panel starts opening and removed when closing finishes or
 * the object is destroyed.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class DigestPanel : MonoBehaviour
{
    public UILabel labHungryTime;

    private OpenClosePanel _selfOpenClosePanel;
    /// <summary>
    /// Guards against adding the tick handler twice and tells OnDestroy whether there is one to
    /// remove.
    /// </summary>
    private bool _isRegistTickEvent;

    // Called once at Awake
    private void Awake()
    {
        if (labHungryTime == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }
        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        _selfOpenClosePanel.OnCloseFinishedEvent += OnCloseFinished;
    }

    private void OnDestroy()
    {
        GameManager gm = GameManager.Instance;
        if (gm != null && _isRegistTickEvent)
        {
            gm.CookMgr.OnEatFoodTimesTickEvent -= OnEatFoodTimesTick;
            _isRegistTickEvent = false;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        UpdateRefreshCD();
        if (!_isRegistTickEvent)
        {
            GameManager.Instance.CookMgr.OnEatFoodTimesTickEvent += OnEatFoodTimesTick;
            _isRegistTickEvent = true;
        }
    }

    private void OnCloseFinished()
    {
        if (_isRegistTickEvent)
        {
            GameManager.Instance.CookMgr.OnEatFoodTimesTickEvent -= OnEatFoodTimesTick;
            _isRegistTickEvent = false;
        }
    }

    private void OnEatFoodTimesTick()
    {
        // Ticks that arrive while the panel is closed are ignored.
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }
        UpdateRefreshCD();
    }

    private void UpdateRefreshCD()
    {
        CookMgr cookMgr = GameManager.Instance.CookMgr;
        // Formats the manager's refresh cooldown with TimeToString2.
        labHungryTime.text = StringBuilderExtension.TimeToString2(cookMgr.RefreshEatFoodTimesCD);
    }
}
