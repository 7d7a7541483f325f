/*
 * Moves an escort marker along the x axis to match one player's escort progress, and reports that
 * player's id when its button is clicked. Init records the start point and track length and places
 * the marker once. Each later Tick re-reads the progress and moves the marker again.
 */
using UnityEngine;

public class EscorItem : MonoBehaviour
{
    public event Callback<long> SelectEvent;
    public UIEventTrigger btnEscor;

    private long _playerId;

    private float _curPos = 0;
    private float _totalDistance = 0;

    //cache
    private Transform _cacheTans;
    private Vector3 _cachePos;
    private float _cacheStartPos;

    public long PlayerId
    {
        get
        {
            return _playerId;
        }
    }

    void Awake()
    {
        if (btnEscor == null && Global.DEBUG)
        {
            Debug.LogError("EscorItem component not bind!");
        }

        EventDelegate.Add(btnEscor.onClick, OnSelectEscor);
        // Cached here, so Init and Tick work only after Awake has run.
        _cacheTans = transform;
    }

    void OnSelectEscor()
    {
        if (SelectEvent != null)
        {
            SelectEvent(_playerId);
        }
    }

    public void Init(EscortMgr.EscortPlayer info, Vector3 startPos, float totalDistance)
    {
        _playerId = info.Info.PlayerID;
        _cachePos = startPos;
        _cacheStartPos = startPos.x;
        _totalDistance = totalDistance;
        Tick();
    }

    public void Tick()
    {
        float percent = Singleton<GameManager>.Instance.EscortMgr.GetEscortPercent(_playerId);
        // Progress maps linearly to x: a start of -300, a distance of 600 and a percent of 0.5
        // give x = 0. The y and z given to Init stay unchanged.
        _curPos = _cacheStartPos + _totalDistance * percent;
        UpdatePos();
    }

    private void UpdatePos()
    {
        _cachePos.x = _curPos;
        _cacheTans.position = _cachePos;
    }
}
