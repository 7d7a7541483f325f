using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A grid that can bring in its children one after another: with delayTime above 0, Reposition
/// places the shown children, hides them, and shows them again one every delayTime seconds
/// (IsRepositioning meanwhile, so a child's OnEnable can tell), then raises
/// OnFinishDelayReposition. onReposition runs after every placing. A UIGridSpecControl can pause
/// the showing.
/// </summary>
public class UIGridSpec : UIGrid
{
    public float delayTime;
    public Callback onReposition;
    public event Callback OnFinishDelayReposition;

    readonly List<Transform> _showList = new List<Transform>();
    int _showIndex;
    float _waited;
    internal bool isPaused;

    public bool IsRepositioning
    {
        get { return _showIndex < _showList.Count; }
    }

    protected override void Start()
    {
        // A Reposition called before Start has already hidden the children it is showing; placing
        // again here would find none of them.
        if (!IsRepositioning)
        {
            base.Start();
        }
    }

    public override void Reposition()
    {
        base.Reposition();
        _showList.Clear();
        _showIndex = 0;
        _waited = 0f;
        isPaused = false;
        if (delayTime > 0f)
        {
            _showList.AddRange(GetChildList());
            for (int i = 0; i < _showList.Count; i++)
            {
                _showList[i].gameObject.SetActive(false);
            }
        }
        if (onReposition != null)
        {
            onReposition();
        }
    }

    protected override void Update()
    {
        base.Update();
        if (!IsRepositioning || isPaused)
        {
            return;
        }
        _waited += Time.unscaledDeltaTime;
        if (_waited < delayTime)
        {
            return;
        }
        _waited = 0f;
        // The child is shown before the index moves on, so its OnEnable still sees
        // IsRepositioning.
        Transform child = _showList[_showIndex];
        if (child != null)
        {
            child.gameObject.SetActive(true);
        }
        _showIndex++;
        if (!IsRepositioning && OnFinishDelayReposition != null)
        {
            OnFinishDelayReposition();
        }
    }
}
