/*
 * Sizes a label to its text up to maxWidth: it measures the text on one unbounded line, then
 * either wraps it at maxWidth or shrinks the label to the measured width. After that, the text is
 * passed to the emoji label.
 */
using UnityEngine;

public class UILimitWidthLabel : MonoBehaviour
{
    public int maxWidth;
    public UILabel lab;
    public UILabelEmoji labelEmoji;

    private string _contentText;

    private void Awake()
    {
        if (lab == null || labelEmoji == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("UILimitWidthLabel bind error");
            }
        }
    }

    public string Text
    {
        get
        {
            return lab.text;
        }
        set
        {
            _contentText = value;
            UpdateText();
        }

    }

    /// <summary>
    /// UpdateNGUIText loads this label's settings into NGUIText's shared static state, so it must
    /// come before the widths are overridden and the text is measured.
    /// </summary>
    private void UpdateText()
    {
        lab.UpdateNGUIText();
        // The very wide area keeps the measurement from wrapping, so v2.x is the full single-line
        // width.
        NGUIText.rectWidth = 1000000;
        NGUIText.regionWidth = 1000000;

        Vector2 v2 = NGUIText.CalculatePrintedSize(_contentText);
        Transform trans = lab.transform;
        Vector3 oldPos = trans.localPosition;

        // For example, with maxWidth 300, a measured 420 gives width 300 with ResizeHeight so the
        // text wraps, and a measured 180.4 gives width 180 with ResizeFreely.
        if (v2.x > maxWidth)
        {
            lab.overflowMethod = UILabel.Overflow.ResizeHeight;
            lab.width = maxWidth;
        }
        else
        {
            lab.overflowMethod =UILabel.Overflow.ResizeFreely;
            lab.width = Mathf.RoundToInt(v2.x);
        }
        // The position saved before resizing is put back, so changing width and overflow does not
        // move the label.
        trans.localPosition = oldPos;
        labelEmoji.InitLabel(_contentText);
    }
}
