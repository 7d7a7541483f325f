/*
 * Shows a sequence of dialogue bubbles that switch between a left and a right speaker.
 * UpdateTargetPosition supplies the BubbleInfo array and places the bubbles. When the
 * OpenClosePanel starts opening, the index resets to 0 and the first entry is shown. Each OnClick
 * shows the next entry, and the click after the last entry closes the panel.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class BubblePanel : MonoBehaviour 
{
    public UIPlayTween showLeftBubble;
    public UIPlayTween hideLeftBubble;
    public UIPlayTween showRightBubble;
    public UIPlayTween hideRightBubble;
    public UILabel labLeft;
    public UILabel labRight;

    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Must be set by UpdateTargetPosition before the panel opens, because OnPanelStartOpen reads
    /// it right away.
    /// </summary>
    private BubbleInfo[] _bubbInfo;
    private int _curTextIndex;

    private void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();

        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
    }

    //点击显示
    public void OnClick()
    {
        SetTextBubble();
    }

    //显示下一条气泡文字
    private void SetTextBubble()
    {
        // Example: with 3 entries, opening shows index 0, two clicks show indexes 1 and 2, and the
        // third click reaches this branch and closes the panel.
        if (_curTextIndex >= _bubbInfo.Length)
        {
            _openClosePanel.Close(false);
            return;
        }

        BubbleInfo bubbInfo = _bubbInfo[_curTextIndex];
        // Side 0 fills the left label and side 1 the right one. Any other side shows nothing but
        // still uses up the entry through the increment below.
        if (bubbInfo.side == 0)
        {
            labLeft.text = LanUtil.GetLanStr(bubbInfo.textId);
            showLeftBubble.gameObject.SetActive(true);

            // Showing one side also plays the other side's hide tween.
            showLeftBubble.Play(true);
            hideRightBubble.Play(true);
        }
        else if (bubbInfo.side == 1)
        {
            labRight.text = LanUtil.GetLanStr(bubbInfo.textId);
            showRightBubble.gameObject.SetActive(true);

            hideLeftBubble.Play(true);
            showRightBubble.Play(true);
        }

        _curTextIndex++;
    }

    /// <summary>
    /// 更改两边气泡的位置
    /// </summary>
    public void UpdateTargetPosition(Transform[] targetTransformList, BubbleInfo[] bubbleInfo, BubblePosition[] bubblePosition)
    {
        // Both arrays need at least two entries: index 0 for the left bubble and 1 for the right.
        // Otherwise the bubbles keep their current positions, but the bubble data below is still
        // replaced.
        if( targetTransformList.Length > 1 && bubblePosition.Length > 1 )
        {
            // The bubble first takes the target's world position, then the configured offset is
            // added in local space.
            hideLeftBubble.transform.position = targetTransformList[0].position;
            hideLeftBubble.transform.localPosition += new Vector3( bubblePosition[0].offsetX, bubblePosition[0].offsetY, 0 );

            hideRightBubble.transform.position = targetTransformList[1].position;
            hideRightBubble.transform.localPosition += new Vector3( bubblePosition[1].offsetX, bubblePosition[1].offsetY, 0 );
        }

        //更新数据
        _bubbInfo = bubbleInfo;
    }

    private void OnDestory()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }

    //面板开始显示
    private void OnPanelStartOpen(object param)
    {
        _curTextIndex = 0;

        SetTextBubble();
    }

    //关闭面板
    public void OnClose()
    {
        _openClosePanel.Close(false);
    }
}
