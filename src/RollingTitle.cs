/*
 * Scrolls a label leftwards like a marquee and fires OnFinishRolling once the label has moved past
 * the label width plus the posTag width. Add sets new text and restarts from x = 0.
 */
using UnityEngine;

public class RollingTitle : MonoBehaviour {
	public UIWidget posTag;
	public UILabel label;
	public float speed = 10;
	private Vector3 pos = new Vector3(0,0,0);
	private Transform _labTransform;

    private bool _isFinish = false;
    public event Callback OnFinishRolling;

    #region MonoBehaviour

    void Awake()
    {
        if (posTag == null || label == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("RollingTitle bind error");
            }
        }
        _labTransform = label.transform;
    }

    void Update()
    {
        if (_isFinish)
        {
            return;
        }
        // For example, label width 300, posTag width 200 and speed 10 stop after 50 unscaled
        // seconds. Only x moves, while y and z stay at 0. Unscaled time keeps the title moving
        // while timeScale is zero.
        if (pos.x > -(label.width + posTag.width))
        {
            pos.x -= speed * Time.unscaledDeltaTime;
            _labTransform.localPosition = pos;
        }
        else
        {
            _isFinish = true;
            if (OnFinishRolling != null)
            {
                OnFinishRolling();
            }
        }
    }
    #endregion


    public void Add(string text)
    {
        label.text = text;
        Init();
    }

    void Init()
    {
        _isFinish = false;
        pos.x = 0;
        _labTransform.localPosition = pos;
    }

}
