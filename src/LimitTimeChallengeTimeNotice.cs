/*
 * Shows a countdown label for the limited-time challenge that the manager reports as having the
 * least time left, and hides the label when that id is -1. Awake hides the label and subscribes to
 * the manager's change event. Start runs the change handler once for the current state. While a
 * challenge is shown, the per-tick event refreshes the text. _isRegist lets the tick handler be
 * attached and removed at most once.
 */
using UnityEngine;

public class LimitTimeChallengeTimeNotice : MonoBehaviour
{
    public UILabel countDownLab;
    private bool _isRegist = false;

	private int _challengeId = -1;


	void Awake()
	{
        if (countDownLab == null)
		{
            if (Global.DEBUG)
			    Debug.LogWarning("LimitTimeChallengeNotice bind error");
            return;
		}

		countDownLab.gameObject.SetActive(false);

		Singleton<GameManager>.Instance.LimitTimeChallengeMgr.OnMinLeftTimeChallengeChangedEvent += OnMinLeftTimeChallengeChanged;
	}

    void OnDestroy()
    {
        var gm = Singleton<GameManager>.Instance;
        // The singleton may already be gone during shutdown, so handlers are only detached while
        // it still exists.
        if (gm != null)
        {
            gm.LimitTimeChallengeMgr.OnMinLeftTimeChallengeChangedEvent -= OnMinLeftTimeChallengeChanged;
            if (_isRegist)
            {
                gm.LimitTimeChallengeMgr.OnLimitTimeChallengeTickEvent -= OnLimitTimeChallengeTick;
                _isRegist = false;
            }
        }
    }

	void Start()
	{
		OnMinLeftTimeChallengeChanged();
	}

	void OnMinLeftTimeChallengeChanged()
	{
		var mgr = Singleton<GameManager>.Instance.LimitTimeChallengeMgr;

		if (mgr.MinLeftTimeChallengeId == -1)
		{
			countDownLab.gameObject.SetActive(false);

            if (_isRegist)
            {
			    mgr.OnLimitTimeChallengeTickEvent -= OnLimitTimeChallengeTick;
                _isRegist = false;
            }
		}
		else
		{
			countDownLab.gameObject.SetActive(true);

			// Each tick keeps querying this id until the next change event replaces it.
			_challengeId = mgr.MinLeftTimeChallengeId;

			UpdateLeftTime();

            if (!_isRegist)
            {
                mgr.OnLimitTimeChallengeTickEvent += OnLimitTimeChallengeTick;
                _isRegist = true;
            }
		}
	}

	void OnLimitTimeChallengeTick()
	{
		UpdateLeftTime();
	}

	void UpdateLeftTime()
	{
		float remainTime = Singleton<GameManager>.Instance.LimitTimeChallengeMgr.GetChallengeLeftTime(_challengeId);
		countDownLab.text = (remainTime + 59f).TimeToString5();
	}
}
