/*
 * Shows one time-limited global buff. SetBuff stores the id, caches its BuffInfo from BuffMgr and
 * sets the AssistSkill icon. UpdateBuffTime starts a flicker tween when little time remains, and
 * ShowBuffTipsPanel opens the tips panel for this buff id.
 */
using UnityEngine;

public class TimeLimitBuff : MonoBehaviour
{
    public UISprite imgBuff;
    public UIPlayTween buffFlicker;

	public float flickerTime = 1f;

	/// <summary>
	/// Set once the flicker starts, so later updates do not replay the tween.
	/// </summary>
	private bool _isFlickering;
    private int _buffId;
    private BuffInfo _buffInfo;
    
    public int BuffId
    {
        get { return _buffId; }
    }

    private void Awake()
    {
        if (imgBuff == null && Global.DEBUG)
        {
            Debug.LogError("TimeLimitBuff component not bind!");
        }
    }

    /// <summary>
    /// 设置时限Buff
    /// </summary>
    /// <param name="buffId">Buff Id</param>
    public void SetBuff(int buffId)
    {
        _buffId = buffId;
        _buffInfo = Singleton<GameManager>.Instance.BuffMgr
                                            .GetTimeLimitBuffById(buffId);
        ResourceConfig config = null;
        var resource = ResourceConfig.GetResource(
                            ResourceConfig.ResourceType.AssistSkill, 
                            buffId, out config);
        if (resource != null)
        {
            imgBuff.atlas = config.IconAtlas;
            imgBuff.spriteName = resource.iconSprite;
        }
    }

    /// <summary>
    /// 更新剩余时间
    /// </summary>
    public void UpdateBuffTime()
    {
        float leftSec = GlobalBuffManager.GetBuffLeftTime(_buffInfo);
        if (_buffInfo == null || leftSec <= 0f)
        {
            return;
        }
        // With flickerTime at 1, the flicker starts on the first update where less than one
        // second, but more than zero, remains.
        if (leftSec < flickerTime && !_isFlickering)
        {
            buffFlicker.PlayForward();
            _isFlickering = true;
        }
    }
    
    /// <summary>
    /// 显示Buff提示面板
    /// </summary>
    public void ShowBuffTipsPanel()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.BuffTipsPanel,
                                                false, BuffId);
    }
}
