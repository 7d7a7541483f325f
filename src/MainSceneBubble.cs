/*
 * Drives one HUD bubble that follows a scene transform. For the hot spring system, it shows a
 * random localized line on each spring tick while no bath buff is active. SetBubbleInfo stores the
 * system type, sets the follow target and offset, then subscribes. ReleaseFollowTarget and
 * OnDestroy remove that subscription. A shown bubble is played forward, and a two-second unscaled
 * timer plays it back.
 */
using UnityEngine;

public class MainSceneBubble : MonoBehaviour
{
	public UIFollowTarget target;
	public UIPlayTween bubbleTween;
	public UILabel labelBubble;

    private SystemType _systemType;

    void Awake()
    {
		if(target == null || bubbleTween == null || labelBubble == null)
		{
			if(Global.DEBUG)
			{
				Debug.LogError("MainSceneBubble component not bind!");
			}
		}
    }

    void OnDestroy()
    {
        UnRegisterEvent();
    }

	public void SetBubbleInfo(SystemType systemType, Transform transform, Vector3 offset)
	{
		_systemType = systemType;
		target.Target = transform;
		target.targetOffset = offset;
		RegisterEvent();
	}

	void RegisterEvent()
	{
		if (_systemType == SystemType.HotSpring)
		{
			Singleton<GameManager>.Instance.HotSpringMgr.SpringTickEvent += OnSpringTick;
		}
	}

	void UnRegisterEvent()
	{
		var gm = Singleton<GameManager>.Instance;

		if (gm == null)
		{
			return;
		}

		if (_systemType == SystemType.HotSpring)
		{
			gm.HotSpringMgr.SpringTickEvent -= OnSpringTick;
		}
	}

    public void ReleaseFollowTarget()
    {
        target.Target = null;
        UnRegisterEvent();
    }

    void OnSpringTick()
    {
        // Ticks still arrive while the bubble is inactive in the hierarchy, and they are ignored
        // then.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        bool isHaveBuff = Singleton<GameManager>.Instance.HotSpringMgr.HasSpringBuff;
        if (!isHaveBuff) //已经有泡汤Buff就不显示气泡了
        {
            int[] bubbleTextIds = HotSpringMgr.GetSpringSetting().BubbleText;
            // The int overload of Random.Range excludes its maximum, so the index stays within 0
            // to Length - 1.
            int randomIndex = UnityEngine.Random.Range(0, bubbleTextIds.Length);
            labelBubble.text = LanUtil.GetLanStr(bubbleTextIds[randomIndex]);
            bubbleTween.PlayForward();
            Singleton<TimerEventMgr>.Instance.Add(2, OnHideBubble, TimeType.Unscaled);
        }
    }

    void OnEnable()
    {
        // If the buff is already active, the bubble object is hidden on enable, which matches the
        // tick handler showing nothing in that state.
        if (_systemType == SystemType.HotSpring)
        {
            bool isHaveBuff = Singleton<GameManager>.Instance.HotSpringMgr.HasSpringBuff;
            if(isHaveBuff)
            {
                bubbleTween.gameObject.SetActive(false);
            }
        }
    }

    void OnHideBubble()
    {
        bubbleTween.Play(false);
    }

}
