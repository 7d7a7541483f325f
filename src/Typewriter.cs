using UnityEngine;

/// <summary>
/// Writes its Text into the label a few characters at a time (charsPerSecond); FastForward shows
/// the rest at once.
/// </summary>
public class Typewriter : MonoBehaviour
{
    public UILabel label;
    public float charsPerSecond = 20f;

    string _text = string.Empty;
    float _shown;

    public string Text
    {
        get { return _text; }
        set
        {
            _text = value ?? string.Empty;
            _shown = 0f;
            Show();
        }
    }

    public bool IsTyping
    {
        get { return (int)_shown < _text.Length; }
    }

    public void FastForward()
    {
        _shown = _text.Length;
        Show();
    }

    void Update()
    {
        if (!IsTyping)
        {
            return;
        }
        _shown = Mathf.Min(_shown + charsPerSecond * Time.unscaledDeltaTime, _text.Length);
        Show();
    }

    void Show()
    {
        if (label == null)
        {
            label = GetComponent<UILabel>();
        }
        label.text = _text.Substring(0, (int)_shown);
    }
}
