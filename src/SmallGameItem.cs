/*
 * Runs a butterfly-catching minigame inside a panel. On open it resets the score, restores each
 * butterfly's start position, registers Tick with the timer manager and starts the butterflies.
 * Each one gets a ButterflyInfo holding a random path, a leg duration and score from the small
 * game manager's rate list, and a countdown. The first leg tweens at once. Later legs start from
 * OnMoveKill, which runs when a move tween is killed or when Tick sees a countdown reach zero. A
 * click plays the fade-out and adds the score, and the total is sent when the panel starts
 * closing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class SmallGameItem : MonoBehaviour {

    public Transform[] leftButterfly;
    public Transform[] rightButterfly;

    /// <summary>
    /// This switch is separate from the panel state: opening the panel resets nothing and Tick does
    /// nothing unless it is true.
    /// </summary>
    public bool isOpened = false;
    public OpenClosePanel _openClose;
    public string butterflySprite = null;
    public string fadeOutSprite = null;
	public UnifiedHudText defaultText = null;
    public UILabel score = null;
    public Ease rollEase = Ease.Linear;
    /// <summary>
    /// Final path points sit at x = ±screenWide. A butterfly within 10 units of that x at its last
    /// point is sent flying again. Inner points stay within half of screenWide and screenHight.
    /// </summary>
    public int screenWide = 650;
    public int screenHight = 300;

    private TimerEvent _timerEvent = null;
    private int _score = 0;
    /// <summary>
    /// Seconds between butterfly starts in initValue; it stays 0 here, so starts are separated only
    /// by the yield.
    /// </summary>
    float rate = 0f;
    private Vector3[] beforeleftButterfly;
    private Vector3[] beforerightButterfly;
    private List<ButterflyInfo> _butterflyInfo = new List<ButterflyInfo>();
    /// <summary>
    /// Keeps the sprite animation coroutine for each transform so that a new animation can stop the
    /// old one.
    /// </summary>
    private Dictionary<Transform, Coroutine> _flyAnimations = new Dictionary<Transform, Coroutine>();
    private float _lastTickTime = 0f;

    private Vector3 _position = Vector3.zero;
    public enum FlyState {
        None,
        Flying,
        Click,
        Complate,
    }

    private void Awake() {
	    if (leftButterfly.Length == 0 || rightButterfly.Length == 0 || _openClose == null || defaultText == null || score == null
            || butterflySprite == null || fadeOutSprite == null) {
			if (Global.DEBUG) {
				Debug.LogError("LoadingPanel SmallGameItem component not bind!");
			}
        }
        _openClose.OnOpenStartEvent += OnPanelStartOpen;
        _openClose.OnCloseStartEvent += OnPanelStartClose;

        // Start positions are saved once here and restored on every open.
        beforeleftButterfly = new Vector3[leftButterfly.Length];
        beforerightButterfly = new Vector3[rightButterfly.Length];
        for (int i = 0; i < leftButterfly.Length; i++) {
            beforeleftButterfly[i] = leftButterfly[i].localPosition;
        }
        for (int i = 0; i < rightButterfly.Length; i++) {
            beforerightButterfly[i] = rightButterfly[i].localPosition;
        }
    }

    private void OnPanelStartOpen(object param) {
        if (!isOpened) {
            return;
        }
        ClearButterflyInfo();   
        _score = 0;
        score.text = _score.ToString();
        // Entries are cleared field by field before the list itself is emptied.
        _butterflyInfo.Clear();
        _lastTickTime = Singleton<TimeManager>.Instance.SystemTime;
        _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 1, TimeType.Unscaled);

        for (int i = 0; i < leftButterfly.Length; i++) {
            leftButterfly[i].localPosition = beforeleftButterfly[i];
        }
        for (int i = 0; i < rightButterfly.Length; i++) {
            rightButterfly[i].localPosition = beforerightButterfly[i];
        }
		StartCoroutine(initValue(leftButterfly));
		StartCoroutine(initValue(rightButterfly));
    }

    private void OnPanelStartClose() {
        
		Singleton<GameManager>.Instance.SmallGameMgr.ReqSmallgameScore(_score);
    }

    private void Tick() {
        // _lastTickTime is updated before the open check, so time spent closed is not applied as
        // one large step on the next open tick.
        float now = Singleton<TimeManager>.Instance.SystemTime;
        float deltaTime = now - _lastTickTime;
        _lastTickTime = now;
        if (!_openClose.IsOpened || !isOpened)
            return;
        // The system time elapsed since the last tick is subtracted as the step; the result is
        // clamped at zero so time never goes negative. A butterfly whose wait ends here moves on,
        // as a finished move would move it on.
        bool isWaitOver = false;
        for (int i = 0; i < _butterflyInfo.Count; i++) {
            isWaitOver |= _butterflyInfo[i].time > 0 && _butterflyInfo[i].time <= deltaTime;
            _butterflyInfo[i].time = Mathf.Max(0, _butterflyInfo[i].time - deltaTime);
        }
        if (isWaitOver) {
            OnMoveKill();
        }
    }

    private void ClearButterflyInfo() {
        foreach (ButterflyInfo item in _butterflyInfo) {
            item.Clear();
        }
    }

    private void PlayAnimationFly(Transform trans, string spriteName) {
        Coroutine running;
        if (_flyAnimations.TryGetValue(trans, out running) && running != null) {
            StopCoroutine(running);
        }
        _flyAnimations[trans] = StartCoroutine(AnimationFly(trans, spriteName));
    }

    IEnumerator AnimationFly(Transform trans, string spriteName) {
        while (true) {
            // Sets frames spriteName1 to spriteName4, one per end of frame. The flying sprite
            // loops forever; the fade-out sprite plays once and then hides the butterfly.
            for (int index = 1; index <= 4; index++) {
                yield return new WaitForEndOfFrame();
                trans.GetComponent<UISprite>().spriteName = string.Format(spriteName+"{0}", index);
            }
            if (spriteName == fadeOutSprite) {
                trans.gameObject.SetActive(false);
                yield break;
            }
        }
    }

    IEnumerator initValue(Transform[] Butterfly) {
		foreach (var trans in Butterfly) {
			ButterflyFly(trans);
			yield return new WaitForSeconds(rate);
		}
    }
  
    void ButterflyFly(Transform trans) {
        if (!_openClose.IsOpened)
            return;
        PlayAnimationFly(trans, butterflySprite);
        // The integer overload of Random.Range excludes the upper bound, so the delay is 3.
        int dalayTime = Random.Range(3, 4);
        Vector3[] path = GetPathPositon(5);

        // Once every butterfly has flown, the list holds one entry per butterfly, so later flights
        // reuse the entry for this transform. Before that, a new entry is added, and its rate
        // score index is the current list count.
        if (_butterflyInfo.Count == leftButterfly.Length + rightButterfly.Length) {
            foreach (ButterflyInfo item in _butterflyInfo) {
                if (item.trans == trans) {
                    item.trans = trans;
                    item.state = FlyState.Flying;
                    // Example: duration 2, delay 3 gives time 5.
                    item.time = item.duration + dalayTime;
                    item.path = path;
                    item.no = 0;
                }
            }
        } else {
            RateScore rateScore = GetRateScore(_butterflyInfo.Count);
            ButterflyInfo butterflyInfo = new ButterflyInfo();
            butterflyInfo.trans = trans;
            butterflyInfo.state = FlyState.Flying;
            // Without a rate score, duration stays 0, and the GetDurationByTrans check below then
            // returns before any move starts.
            if (rateScore != null) {
                butterflyInfo.duration = rateScore.Rate;
                butterflyInfo.score = rateScore.Score;
            }
            butterflyInfo.time = butterflyInfo.duration + dalayTime;
            butterflyInfo.path = path;
            butterflyInfo.no = 0;
            _butterflyInfo.Add(butterflyInfo);
        }

        float duration = GetDurationByTrans(trans);
        if (duration == 0) {
            return;
        }
        StartCoroutine(OnDoRotate(trans, path, 0, duration));
    }

    IEnumerator OnDoRotate(Transform trans, Vector3[] path, int no, float duration) {
        // The butterfly turns 180 degrees around y when the target lies to its right; otherwise
        // its rotation is reset.
        if (!CanRotate(trans.localPosition, path[no])) {
            trans.localRotation = Quaternion.Euler(0, 0, 0);
        } else {
            trans.localRotation = Quaternion.Euler(0, 180, 0);
        }
        yield return StartCoroutine(OnDoMove(trans, path, no, duration));
    }

    IEnumerator OnDoMove(Transform trans, Vector3[] path, int no, float duration) {
        yield return new WaitForFixedUpdate();
        // The tween kills itself when done, and its kill callback OnMoveKill starts the next leg.
        Tweener _tweeenMove = trans.DOLocalMove(path[no], duration).SetAutoKill(true).OnKill(OnMoveKill);
    }

    bool CanRotate(Vector3 origin, Vector3 destination) {
        if (origin.x < destination.x) {
            return true;
        }
        return false;
    }

    void OnRotateKill() {
    }

    void OnMoveKill() {
        if (!_openClose.IsOpened)
            return;
        for (int i = 0; i < _butterflyInfo.Count; i++) {
            float time = _butterflyInfo[i].time;
            Transform trans = _butterflyInfo[i].trans;
            // Example: with screenWide 650, a butterfly at its last point with x = 645 passes the
            // 640 edge test, is reactivated and starts a new flight.
            if (time <= 0) {
                if (trans.localPosition.x >= screenWide - 10 || trans.localPosition.x <= -screenWide + 10) {
                    if (_butterflyInfo[i].no == _butterflyInfo[i].path.Length - 1) {
                        trans.gameObject.SetActive(true);
                        ButterflyFly(trans);
                        _butterflyInfo[i].state = FlyState.Complate;
                        continue;
                    }
                }
            }
            // Otherwise an expired countdown advances no and starts the leg to the next point,
            // until the last point is reached.
            if (time <= 0 && _butterflyInfo[i].no < _butterflyInfo[i].path.Length - 1) {
                StartCoroutine(OnDoRotate(trans, _butterflyInfo[i].path, ++_butterflyInfo[i].no, _butterflyInfo[i].duration));
            }
        }
    }

    private RateScore GetRateScore(int index) {
        SmallGameMgr smallGameMgr = Singleton<GameManager>.Instance.SmallGameMgr;
        List<RateScore> rateScoreList = smallGameMgr.RateScoreList;
        // Past the end, the index is shifted back by 3. With 4 entries, index 5 uses entry 2,
        // while index 7 becomes 4 and gets null.
        if (index > rateScoreList.Count - 1) {
            index = index - 3;
        }

        if (rateScoreList.Count == 0 || index < 0 || index >= rateScoreList.Count) {
            return null;
        }
       
        return rateScoreList[index];
    }

    public void OnClickButterfly(GameObject butterfly) {
        if (!_openClose.IsOpened)
            return;
        PlayAnimationFly(butterfly.transform, fadeOutSprite);
        for (int i = 0; i < _butterflyInfo.Count; i++) {
            // The Click state stops the same butterfly from scoring again until its state is
            // changed back.
            if (butterfly.transform == _butterflyInfo[i].trans && _butterflyInfo[i].state != FlyState.Click) {
                _butterflyInfo[i].state = FlyState.Click;
                // Every entry matching the clicked transform and not caught yet adds its score and
                // shows a floating number at the butterfly.
                _score += _butterflyInfo[i].score;
                score.text = _score.ToString();
                defaultText.Add(_butterflyInfo[i].score, defaultText.defaultColor, defaultText.defaultFontScale, defaultText.defaultDuration, butterfly.transform.localPosition);
            }
        }
    }

    /// <summary>
    /// time is the countdown in seconds before the next leg may start, and no is the index of the
    /// current target in path. Clear leaves duration and score unchanged.
    /// </summary>
    public class ButterflyInfo {
        public Transform trans;
        public FlyState state;
        public float duration;
        public int score;
        public float time;
        public Vector3[] path;
        public int no;

        public void Clear() {
            trans = null;
            state = FlyState.None;
            time = 0;
            path = null;
            no = 0;
        }
    }

   private float GetDurationByTrans(Transform trans) {
       for (int i = 0; i < _butterflyInfo.Count; i++) {
           if (trans == _butterflyInfo[i].trans) {
               return _butterflyInfo[i].duration;
           }
       }
       return 0;
   }

   private Vector3[] GetPathPositon(int pathNum) {
       // The integer Random.Range excludes pathNum, so pathNum 5 gives 1 to 4 points, and the last
       // point is always an edge position.
       int value = Random.Range(1, pathNum);
       Vector3[] path = new Vector3[value];
       for (int i = 0; i < value - 1; i++) {
           path[i] = GetRandomPosition(path[i]);
       }
       path[value - 1] = GetRandomFinalPostion(path[value - 1]);
       return path;
   }

   Vector3 GetRandomPosition(Vector3 pos) {
       pos.x = Random.Range(-screenWide * 0.5f, screenWide * 0.5f);
       pos.y = Random.Range(-screenHight * 0.5f, screenHight * 0.5f);
       return pos;
   }

   Vector3 GetRandomFinalPostion(Vector3 pos) {
       int[] positionX = { screenWide, -screenWide };
       int[] positionY = { -screenHight, screenHight };
       pos.x = positionX[Random.Range(0, 2)];
       // The final point's y is an integer from -screenHight up to screenHight - 1.
       pos.y = Random.Range(positionY[0], positionY[1]);
       return pos;
   }

}
