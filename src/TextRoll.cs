using UnityEngine;

/// <summary>
/// A number label that counts from a start value up (or down) to its value over a given number of
/// seconds, written through an optional format ("{0}"); whole numbers are shown without decimals.
/// </summary>
public class TextRoll : MonoBehaviour
{
    public UILabel label;

    float _from;
    float _to;
    float _duration;
    float _elapsed;
    string _format;
    bool _isRolling;

    public void UpdateAttibute(float value, string format, float duration, float startValue)
    {
        if (label == null)
        {
            label = GetComponent<UILabel>();
        }
        _from = startValue;
        _to = value;
        _format = format;
        _duration = duration;
        _elapsed = 0f;
        _isRolling = true;
        Show(duration > 0f ? startValue : value);
    }

    void Update()
    {
        if (!_isRolling)
        {
            return;
        }
        _elapsed += Time.unscaledDeltaTime;
        float t = _duration > 0f ? Mathf.Clamp01(_elapsed / _duration) : 1f;
        Show(Mathf.Lerp(_from, _to, t));
        _isRolling = t < 1f;
    }

    void Show(float current)
    {
        bool whole = _from == Mathf.Floor(_from) && _to == Mathf.Floor(_to);
        object shown = whole ? (object)Mathf.RoundToInt(current) : current;
        label.text = string.IsNullOrEmpty(_format) ? shown.ToString() : string.Format(_format, shown);
    }
}
