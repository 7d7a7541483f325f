/*
 * Points a tutorial arrow and a text label at a target transform. SetGuildArrow places both at the
 * target's world position plus separate local offsets. It picks which of them to show from
 * ArrowContentType. It also remembers the target, so AutoGame can click it for the player when
 * auto play is on.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GuideArrowPanel : MonoBehaviour
{
	public Transform _arrowTransform;
	public Transform _labelTransform;
	public Transform[] arrowDires;
	public UILabel _text;

    /// <summary>
    /// Set by SetGuildArrow; AutoGame needs it assigned first.
    /// </summary>
    private Transform _target;

    void Start()
    {
		if (_arrowTransform == null || _text == null || arrowDires == null || _labelTransform == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Arrow widget not bind properly.");
            }
            return;
        }
    }

	//箭头设置
	public void SetGuildArrow(Transform target, Vector2 screenOffsetEffect, Vector2 screenOffsetText, 
	                          ArrowDirection arrowDir, ArrowContentType contentType, int contentText)
    {
        if (_arrowTransform == null)
        {
            return;
        }

        _target = target;

        //箭头坐标
		Vector3 v = target.position;
		_arrowTransform.position = v;
		_labelTransform.transform.position = v;

		//箭头位置微调
		_arrowTransform.localPosition += new Vector3(screenOffsetEffect.x, screenOffsetEffect.y, 0);
		_labelTransform.transform.localPosition += new Vector3(screenOffsetText.x, screenOffsetText.y, 0);

		//箭头显示类型
		if (contentType == ArrowContentType.Effect)
		{
			_arrowTransform.gameObject.SetActive(true);
			_labelTransform.gameObject.SetActive(false);
		}
		else if (contentType == ArrowContentType.All)
		{
			_arrowTransform.gameObject.SetActive(true);
			_labelTransform.gameObject.SetActive(true);
		}
		else 
		{
			_arrowTransform.gameObject.SetActive(false);
            _labelTransform.gameObject.SetActive(true);
        }

		// Direction children and text are refreshed only when the label is visible; for Effect the
		// label is hidden again.
		if (contentType != ArrowContentType.Effect)
        {
            //箭头方向
            for (int i = 0; i < arrowDires.Length; i++)
            {
                // Only the child whose index equals the direction value stays active.
                if (i == (int)arrowDir)
                {
                    arrowDires[i].gameObject.SetActive(true);
                }
                else
                {
                    arrowDires[i].gameObject.SetActive(false);
                }
            }

            //设置提示文字
			_labelTransform.gameObject.SetActive(true);
			_text.text = LanUtil.GetLanStr(contentText);
        }
		else 
		{
			_labelTransform.gameObject.SetActive(false);
		}
    }

    public void AutoGame()
    {
        if (!AutoGameManager.Instance.IsAutoGame)
        {
            return;
        }

        // Skips the click while the target is inactive. SendMessage with DontRequireReceiver does
        // not fail when the target has no OnClick handler.
        if (NGUITools.GetActive(_target.gameObject))
        {
            _target.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        }
    }
}
