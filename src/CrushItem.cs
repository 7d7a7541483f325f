/*
 * One board tile: it holds its grid index with the derived row and column, its sprite and type,
 * forwards button clicks, and runs DOTween moves and timed effects. Each animation ends by raising
 * an event: swap moves report the tile itself, while drops, clears, refills and score flights
 * raise parameterless events that the board uses to count finished animations. Close finishes or
 * cancels whatever is in flight.
 */
using UnityEngine;

using DG.Tweening;

public class CrushItem : MonoBehaviour
{
    private UISprite _icon;
    private int _type;
    /// <summary>
    /// Units per 0.15 s for drops and score flights; with 80, a 160-unit fall takes 160 / 80 * 0.15
    /// = 0.3 s.
    /// </summary>
    public float speed = 80;
    private const int RowNum = 7;
    /// <summary>
    /// Depth given to the first tile of a swapped pair while it moves; OnComplete restores
    /// StandDepth.
    /// </summary>
    private const int MoveBackDepth = 8;
    private const int StandDepth = 9;

    public UIButton btn;

    private int _index = -1;

    private int _rowIdex;

    private int _columnIndex;

    public event Callback<CrushItem> OnClickBtnEvent;

    public event Callback<CrushItem> OnMoveComplateEvent;
    public event Callback OnDropComplateEvent;
    public event Callback OnBoomComplateEvent;
    public event Callback OnNewRestComplateEvent;
    public event Callback OnSourceFollowComplateEvent;

    private Tweener _activityTweener;
    private Tweener _sourceTweener;
    /// <summary>
    /// Marks _activityTweener as a drop, so Close raises the matching completion event.
    /// </summary>
    private bool _isDropTween;

    private float _MoveDuration = 0.1f;
    private Ease activityRollEase = Ease.Linear;

    private UIWidget _widget;

    public string boomEffectName;
    public string sourceFollowEffectName;

    public Transform sourcePoint;
    public int Type
    {
        get
        {
            return _type;
        }
    }

    private bool _isShow;

    Transform boomTrans;
    Transform sourceTrans;

    public bool IsShow
    {
        get
        {
            return _isShow;
        }
        set
        {
            _isShow = value;
        }
    }

    /// <summary>
    /// Setting Index recomputes RowIdex and ColumnIndex, so moving a tile to a new cell only needs
    /// its new index.
    /// </summary>
    public int Index
    {
        get
        {
            return _index;
        }

        set
        {
            _index = value;
            FixRowAndCol();
        }
    }

    public int RowIdex
    {
        get
        {
            return _rowIdex;
        }

        set
        {
            _rowIdex = value;
        }
    }

    public int ColumnIndex
    {
        get
        {
            return _columnIndex;
        }

        set
        {
            _columnIndex = value;
        }
    }

    /// <summary>
    /// Local position; the board uses it both as the tile's current spot and, through GridInfo, as
    /// a cell's home.
    /// </summary>
    public Vector3 Postion
    {
        get
        {
            return transform.localPosition;
        }
    }

    private void Awake()
    {
        _icon = GetComponent<UISprite>();
        EventDelegate.Add(btn.onClick, OnClickBtn);
        _widget = GetComponent<UIWidget>();
    }

    public void initValue(string iconName, int type, Transform point)
    {
        _icon.spriteName = iconName;
        btn.normalSprite = iconName;
        _type = type;
        sourcePoint = point;
    }

    /// <summary>
    /// Seven columns per row: index 23 gives row 3, column 2.
    /// </summary>
    private void FixRowAndCol()
    {
        _rowIdex = _index / RowNum;
        _columnIndex = _index % RowNum;
    }

    private void OnClickBtn()
    {
        if (OnClickBtnEvent != null)
        {
            OnClickBtnEvent(this);
        }
    }

    /// <summary>
    /// Neighbours share a row and differ by one column, or share a column and differ by one row;
    /// same or diagonal cells return false.
    /// </summary>
    internal bool Isneighbor(CrushItem crushItem)
    {
        if (RowIdex == crushItem.RowIdex)
        {
            return Mathf.Abs(crushItem.ColumnIndex - ColumnIndex) == 1;
        }
        else if (ColumnIndex == crushItem.ColumnIndex)
        {
            return Mathf.Abs(crushItem.RowIdex - RowIdex) == 1;
        }
        return false;
    }

    /// <summary>
    /// A tile already at the target returns without raising OnMoveComplateEvent. Otherwise the
    /// running tween is killed, the new index is taken first, and a 0.1 s linear tween ends in
    /// OnComplete.
    /// </summary>
    internal void MoveTo(Vector3 targetPosion, int index, bool isback = false)
    {
        if (targetPosion == Postion)
        {
            return;
        }

        if (_activityTweener != null)
        {
            _activityTweener.Kill();
        }
        if (isback)
        {
            SetDepth(MoveBackDepth);
        }
        Index = index;

        _isDropTween = false;
        _activityTweener = transform.DOLocalMove(targetPosion, _MoveDuration).SetEase(activityRollEase).SetAutoKill(true).OnComplete(OnComplete);
    }

    internal void DropTo(Vector3 targetPosion, int index)
    {
        if (targetPosion == Postion)
        {
            return;
        }

        if (_activityTweener != null)
        {
            _activityTweener.Kill();
        }
        Index = index;

        // Duration grows with fall height; see speed.
        float time = Mathf.Abs(targetPosion.y - transform.localPosition.y) / speed * 0.15f;
        _isDropTween = true;
        _activityTweener = transform.DOLocalMove(targetPosion, time).SetEase(activityRollEase).SetAutoKill(true).OnComplete(OnDropComplete);
    }

    void SetDepth(int d)
    {
        _widget.depth = d;
    }

    void OnComplete()
    {
        _activityTweener = null;
        SetDepth(StandDepth);
        if (OnMoveComplateEvent != null)
        {
            OnMoveComplateEvent(this);
        }
    }

    void OnDropComplete()
    {
        _activityTweener = null;
        if (OnDropComplateEvent != null)
        {
            OnDropComplateEvent();
        }
    }

    internal void MoveBack(bool isBack = false)
    {
        if (transform.position == Postion)
        {
            return;
        }

        if (_activityTweener != null)
        {
            _activityTweener.Kill();
        }
        if (isBack)
        {
            SetDepth(MoveBackDepth);
        }
        _isDropTween = false;
        _activityTweener = transform.DOLocalMove(Postion, _MoveDuration).SetEase(activityRollEase).SetAutoKill(true).OnComplete(OnComplete);
    }

    private TimerEvent _timer;

    /// <summary>
    /// Marks the tile hidden, spawns the clear effect unparented at its world position and
    /// schedules OnBoomComplete through TimerEventMgr in unscaled time.
    /// </summary>
    public void Boom()
    {
        _isShow = false;
        boomTrans = Singleton<EffectManager>.Instance.PlayEffect(boomEffectName, transform.position, transform.rotation, null);
        // The completion callback is scheduled even when the effect did not spawn, so
        // OnBoomComplateEvent always fires and the board's counter reaches zero.
        _timer = Singleton<TimerEventMgr>.Instance.Add(1, OnBoomComplete,TimeType.Unscaled);
    }

    /// <summary>
    /// The score effect is parented to the tile's parent, so it keeps flying after the tile is
    /// deactivated; if no effect spawns, no score-follow event is raised.
    /// </summary>
    private void PlaySoruceEffect()
    {
        sourceTrans = Singleton<EffectManager>.Instance.PlayEffect(sourceFollowEffectName, transform.position, transform.rotation, transform.parent);
        if (sourceTrans != null)
        {
            float time = (sourcePoint.localPosition - transform.localPosition).magnitude / speed * 0.15f;
            _sourceTweener = sourceTrans.DOLocalMove(sourcePoint.localPosition, time).SetEase(activityRollEase).SetAutoKill(true).OnComplete(OnSourComplate);
        }
    }

    /// <summary>
    /// Gives a reused tile a new cell, sprite and type.
    /// </summary>
    internal void ReSetInfo(PopElementInfo info)
    {
        Index = info.Index;
        string name = string.Format("ico_xiaoxiaole{0}", info.Value);
        _icon.spriteName = name;
        btn.normalSprite = name;
        _type = info.Value;
    }

    /// <summary>
    /// Placing a refill has no tween, so its completion event is raised at once.
    /// </summary>
    internal void ShowAtPostion(Vector3 postion)
    {
        _isShow = true;
        transform.localPosition = postion;
        gameObject.SetActive(true);
        if (OnNewRestComplateEvent != null)
        {
            OnNewRestComplateEvent();
        }
    }

    /// <summary>
    /// The board's counter drops first, then the score effect starts from the tile's spot, and only
    /// then is the tile reset to the origin and deactivated.
    /// </summary>
    private void OnBoomComplete()
    {
        _timer = null;
        if (boomTrans != null)
        {
            boomTrans.GetComponent<AutoDespawn>().Despawn();
            boomTrans = null;
        }
        if (OnBoomComplateEvent != null)
        {
            OnBoomComplateEvent();
        }
        PlaySoruceEffect();
        transform.localPosition = Vector3.zero;
        gameObject.SetActive(false);
    }

    private void OnSourComplate()
    {
        _sourceTweener = null;
        if (sourceTrans != null)
        {
            sourceTrans.GetComponent<AutoDespawn>().Despawn();
            sourceTrans = null;
        }
        if (OnSourceFollowComplateEvent != null)
        {
            OnSourceFollowComplateEvent();
        }
    }

    /// <summary>
    /// Killed tweens do not run their OnComplete, so Close calls the handlers itself and the board
    /// still gets its drop, move or score events. A pending clear timer is cancelled, so that boom
    /// event is not raised.
    /// </summary>
    internal void Close()
    {
        if (_sourceTweener != null)
        {
            _sourceTweener.Kill();
            _sourceTweener = null;
            OnSourComplate();
        }
        if (_activityTweener != null)
        {
            _activityTweener.Kill();
            _activityTweener = null;
            if (_isDropTween)
            {
                OnDropComplete();
            }
            else
            {
                OnComplete();
            }
        }

        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
        if (sourceTrans != null)
        {
            sourceTrans.GetComponent<AutoDespawn>().Despawn();
            sourceTrans = null;
        }

        if (boomTrans != null)
        {
            boomTrans.GetComponent<AutoDespawn>().Despawn();
            boomTrans = null;
        }
    }
}
