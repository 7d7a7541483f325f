/*
 * Moves a highlight around a ring of million items, easing from a start cell to a target cell
 * along an angle that grows each Tick by a curve-driven step. Active stores the curve, cells and
 * finish callback and lights the start item. Tick is called from outside, and it advances the
 * angle and lights the item the angle now falls in. Deactive clears all of this. Leaving the
 * running state fires the finish callback once, and IndexChangedEvent reports each move to a new
 * item.
 */
using UnityEngine;

public class MillionRunInfo : MonoBehaviour {
    public event Callback IndexChangedEvent;

    private Callback _onRunningFinished;

    public OneTimeEffect runEffect;

    private MillionPanel _millionaPanel;
    private AnimationCurve _curve;
    private int _curMillionIndex;
    private float _curAngle;
    private float _targetAngle;
    private float _distance;

    private bool _isActive;
    private bool _isRunning;
    private bool _isSpecialReward;

    public bool IsSpecialReward
    {
        get { return _isSpecialReward; }
    }

    public bool IsActive
    {
        get { return _isActive; }
    }

    public bool IsRunning
    {
        get { return _isRunning; }
        // The callback is cleared before it is invoked, so it runs at most once per activation,
        // even if it re-enters this class.
        private set
        {
            if (_isRunning == value) {
                return;
            }
            _isRunning = value;
            if (!_isRunning) {
                Callback onFinished = _onRunningFinished;
                _onRunningFinished = null;
                if (onFinished != null) {
                    onFinished.Invoke();
                }
            }
        }
    }

    public int CurMillionIndex {
        get { return _curMillionIndex; }
    }

    private void SetCurMillionIndex(int index, bool isInit = false) {
        // isInit forces the update when the index is unchanged, for example when activating at
        // index 0 after Deactive has reset the stored index to 0.
        if (_curMillionIndex == index && !isInit) {
            return;
        }

        MillionItem[] items = _millionaPanel.MillionItemList;
        items[_curMillionIndex].IsLighting = false;

        _curMillionIndex = index;
        MillionItem runningItem = items[_curMillionIndex];
        runningItem.IsLighting = true;

        transform.position = runningItem.transform.position;

        if (IndexChangedEvent != null) {
            IndexChangedEvent();
        }
    }

    public void Active(AnimationCurve curve, int startMillionIndex, int targetMillionIndex, MillionPanel millionPanel, Callback onRunningFinished = null, bool isSpecialReward = false) {
        int millionCount = millionPanel.MillionCount;
        if (startMillionIndex < 0 || startMillionIndex > millionCount || targetMillionIndex < 0) {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format("Invalid million index {0},{1}.", startMillionIndex, targetMillionIndex));
            }
            return;
        }
        if (_isActive) {
            if (Global.DEBUG) {
                Debug.LogWarning("MillionRunInfo is already active!");
            }
            return;
        }
        _isActive = true;
        _curve = curve;
        _onRunningFinished = onRunningFinished;
        _isSpecialReward = isSpecialReward;

        _millionaPanel = millionPanel;
        // The target has no upper bound, so extra cells mean extra laps. For example, with 12
        // cells, start 2 and target 29, the highlight passes item 0 twice and stops on item 5.
        SetCurMillionIndex(startMillionIndex % millionCount, true);

        _curAngle = startMillionIndex * _millionaPanel.CellAngle;
        _targetAngle = targetMillionIndex * _millionaPanel.CellAngle;
        _distance = _targetAngle - _curAngle;

        // The field is set first so the property sees a change; if start is not below target, the
        // run ends at once and the finish callback fires.
        _isRunning = true;
        IsRunning = _curAngle < _targetAngle;

        runEffect.PlayEffect();
    }

    public void Deactive() {
        if(!_isActive) {
            return;
        }
        _isActive = false;

        if (_millionaPanel != null) {
            _millionaPanel.MillionItemList[_curMillionIndex].IsLighting = false;
        }
        _millionaPanel = null;

        _curve = null;
        _curMillionIndex = 0;
        _isRunning = false;
        _onRunningFinished = null;
        _isSpecialReward = false;

        runEffect.StopEffect();
    }

    public void Tick() {
        if (!IsRunning) {
            return;
        }

        _curAngle += GetAngleSpeed(_curve, _curAngle, _targetAngle, _distance);
        // The cell is the angle divided by CellAngle, truncated and then wrapped by the item
        // count; for example, CellAngle 30 and angle 95 give cell 3.
        SetCurMillionIndex(((int)(_curAngle / _millionaPanel.CellAngle)) % _millionaPanel.MillionCount);

        IsRunning = _curAngle < _targetAngle;
    }

    private static float GetAngleSpeed(AnimationCurve curve, float curAngle, float endAngle, float distance) {
        // Called only while the angle is below target, so distance is positive here. x goes from 0
        // at the start to 1 at the target; for example, distance 300 with 60 left gives 0.8. The
        // curve value is the angle added this tick, so the curve must stay above zero up to x = 1
        // for the run to end.
        float x = 1 - (endAngle - curAngle) / distance;
        return curve.Evaluate(x);
    }
}
