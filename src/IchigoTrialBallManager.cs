/*
 * Runs the lane-ball trial. On level start, every road index is queued, and a TimerEventMgr timer
 * begins calling Tick. Tick checks where the balls are, sends the queued roads to
 * TrialMgr.ReqNormalBall, and empties the queue. TrialMgr answers through RefreshNormalBallEvent,
 * and OnRefreshBall spawns balls. Ball hits come back to BallCollision, which despawns the ball,
 * plays an effect, reports a click, and queues the road again. The game-over event cancels the
 * timer and clears all three collections.
 */
using UnityEngine;
using System.Collections.Generic;

public class IchigoTrialBallManager : SceneSingleton<IchigoTrialBallManager>
{
    /// <summary>
    /// The comparisons use these as upper bounds: ids up to 4 are plus balls, 5 to 8 are reduction
    /// balls, 9 is the bomb, and 10 is the time ball.
    /// </summary>
    public enum BallType
    {
        Plus = 4,
        Reduction = 8,
        Bomb = 9,
        Time = 10,
    }

    public List<EventDelegate> onLevelStart;

    public string bombFx;
    public string normalPlusFx;

    public float defaultSpace;
    public float defaultHight;
    public int normalDistence;
    public float firstBallLocation;
    public int totalRoad;
    public float timeBallLeft;
    public float timeBallHight;

    private bool _isGameOver;
    private TimerEvent _timeEvent;
    private List<IchigoTrialBall> _ballInfoList = new List<IchigoTrialBall>();
    /// <summary>
    /// Holds the latest RoadBall per road index, written by OnRefreshBall and read by EffectDamage.
    /// </summary>
    private Dictionary<int, RoadBall> _allRoadInfo = new Dictionary<int, RoadBall>();//reqbackball后最新消息
    /// <summary>
    /// Road indices that need a new ball on the next unpaused Tick; a time ball adds -1.
    /// </summary>
    private List<int> _reqRoadIdList = new List<int>();//需要请求的小球列表包括rfeflashball

    protected override void Awake()
    {
        base.Awake();

        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        levelMgr.LevelStartEvent += OnLevelStart;
        levelMgr.LevelLoadedEvent += OnLevelLoaded;
        levelMgr.PlayerDyingEvent += OnPlayerDie;

        TrialMgr trialMgr = Singleton<GameManager>.Instance.TrialMgr;
        trialMgr.RefreshNormalBallEvent += OnRefreshBall;
        trialMgr.OnRecieveGameOverEvnet += OnGameOver;
    }

    protected override void OnDestroy()
    {
        // The singletons may already be null during teardown, so each one is checked before
        // unsubscribing.
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            levelMgr.LevelStartEvent -= OnLevelStart;
            levelMgr.LevelLoadedEvent -= OnLevelLoaded;
            levelMgr.PlayerDyingEvent -= OnPlayerDie;
        }
        GameManager mgr = Singleton<GameManager>.Instance;
        if (mgr != null)
        {
            TrialMgr trialMgr = mgr.TrialMgr;
            trialMgr.RefreshNormalBallEvent -= OnRefreshBall;
            trialMgr.OnRecieveGameOverEvnet -= OnGameOver;
        }
        ClearTimer();
        base.OnDestroy();
    }

    void ClearTimer()
    {
        if (_timeEvent != null)
        {
            _timeEvent.Cancel();
            _timeEvent = null;
        }
    }

    void OnLevelStart()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        _isGameOver = false;
        _reqRoadIdList.Clear();
        for (int i = 0; i < totalRoad; i++)
        {
            _reqRoadIdList.Add(i);
        }

        // The handle is kept so that ClearTimer can cancel it on game over or destroy.
        _timeEvent = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 1f, TimeType.Unscaled);
        EventDelegate.Execute(onLevelStart);
    }

    void OnLevelLoaded()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
    }

    void OnPlayerDie(ActorBasicState actor)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
    }

    void Tick()
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        // While paused, the queue is kept and sent on the first unpaused Tick.
        if (levelMgr.IsActorPaused || levelMgr.IsScenePaused)
        {
            return;
        }
        CheckTimeBall();
        Singleton<GameManager>.Instance.TrialMgr.ReqNormalBall(_reqRoadIdList);
        _reqRoadIdList.Clear();
    }

    void CheckTimeBall()
    {
        for (int i = 0; i < _ballInfoList.Count; i++)
        {
            Vector3 localPosition = _ballInfoList[i].transform.localPosition;
            // Any tracked ball whose local x leaves the range from timeBallLeft to timeBallLeft +
            // defaultSpace * totalRoad is removed as an auto-disappear. For example, -1, spacing 2
            // and 5 roads give the range -1 to 9.
            if (localPosition.x < timeBallLeft || localPosition.x > defaultSpace * totalRoad + timeBallLeft)
            {
                BallCollision(_ballInfoList[i].RoadId, null);
            }
        }
    }

    void OnRefreshBall(List<RoadBall> ballList, bool isRefreshTimeBall, bool isRight, string timeBallUid)
    {
        for (int i = 0; i < ballList.Count; i++)
        {

            RoadBall ball = ballList[i];
            // The list index is the road index. A ball id of 0 means the road gets no ball, and
            // its stored RoadBall is left unchanged.
            if (ball.BallId == 0)
                continue;
            SetAllRoadInfo(i, ball);
            // For example, firstBallLocation 1 and spacing 2 put road 3 at x 7.
            float spawnX = firstBallLocation + defaultSpace * i;
            float spawnY = defaultHight;
            Vector3 posion = new Vector3(spawnX, spawnY, 0f);
            int roadId = i;
            string uId = ball.Uid;
            SpawnBall(ball.BallId, roadId, posion, uId);
        }
        if (isRefreshTimeBall)
        {
            float spawnX = timeBallLeft;
            if (isRight)
            {
                spawnX = defaultSpace * totalRoad + timeBallLeft;
            }
            float spawnY = timeBallHight;
            Vector3 posion = new Vector3(spawnX, spawnY, 0);
            string uId = timeBallUid;
            // Time balls use road -1 and start at the left or right edge of the lane range checked
            // by CheckTimeBall.
            SpawnBall((int)BallType.Time, -1, posion, uId, isRight);
        }
    }

    void SpawnBall(int ballId, int roadId, Vector3 posion, string uId, bool isRight = false)
    {
        ActorSpecialConfig.Config conf = ActorSpecialConfig.GetResource(ActorSpecialConfig.ResourceType.IchigoTrialBall, ballId);
        // If the spawn fails, the ball is not tracked and no handler is attached.
        Transform ballTransform = Singleton<ActorResourceManager>.Instance.Spawn(conf.actorPrefab, posion, true);
        if (ballTransform != null)
        {
            IchigoTrialBall ball = ballTransform.GetComponent<IchigoTrialBall>();
            ball.SetInfo(ballId, roadId, uId, isRight);
            // The handler is removed again on despawn, so reused instances do not collect
            // handlers.
            ball.onCollisionEnter += BallCollision;
            _ballInfoList.Add(ball);
        }
    }

    void SetAllRoadInfo(int roadId, RoadBall ball)
    {
        if (_allRoadInfo.ContainsKey(roadId))
        {
            _allRoadInfo[roadId] = ball;
        }
        else
        {
            _allRoadInfo.Add(roadId, ball);
        }
    }

    void BallCollision(int roadId, Collider2D col)
    {
        if (_isGameOver)
        {
            return;
        }
        bool isAutoDespper = true;
        // A null collider (from CheckTimeBall) or a non-player collider counts as an
        // auto-disappear.
        if (col != null)
        {
            isAutoDespper = col.gameObject.layer != LayerMask.NameToLayer("HurtCollider");
        }
        int ballId = 0;
        string uId = string.Empty;
        Transform actTrans = transform;
        //判断被碰撞小球是否还在
        for (int i = 0; i < _ballInfoList.Count; i++)
        {
            IchigoTrialBall ball = _ballInfoList[i];
            // Only the first tracked ball on this road is removed. If none is found, ballId stays
            // 0 and the effects play at the manager's own position.
            if (ball.RoadId == roadId)
            {
                ballId = ball.BallId;
                uId = ball.UId;
                ball.onCollisionEnter -= BallCollision;
                Singleton<ActorResourceManager>.Instance.Despawn(_ballInfoList[i].transform);
                actTrans = _ballInfoList[i].transform;
                _ballInfoList.RemoveAt(i);
                break;
            }
        }
        EffectManager effMgr = Singleton<EffectManager>.Instance;
        if (ballId == (int)BallType.Bomb)
        {
            effMgr.PlayEffect(bombFx, actTrans.position, actTrans.rotation);
        }
        else if (ballId <= (int)BallType.Plus && !isAutoDespper)
        {
            effMgr.PlayEffect(normalPlusFx, actTrans.position, actTrans.rotation);
        }
        TrialMgr trialMgr = Singleton<GameManager>.Instance.TrialMgr;
        bool isDefending = Singleton<LevelManager>.Instance.MainPlayer.IsDefending;
        // Only player hits are reported. While the player is defending, only a bomb hit is
        // reported.
        if (!isAutoDespper)
        {
            if (!isDefending||ballId==(int)BallType.Bomb)
            {
                trialMgr.ReqNormalBallClick(uId, isDefending);
            }
        }
        // The road is queued again in every case, so Tick asks for a new ball on it.
        SetReqRoadList(roadId);
    }

    void SetReqRoadList(int roadIndex)
    {
        // -2 is rejected with a warning; -1 from time balls is accepted.
        if (roadIndex == -2)
        {
            Debug.LogWarning("can't find roadIndex ");
            return;
        }
        _reqRoadIdList.Add(roadIndex);
    }

    void DespawnAll()
    {
        for (int i = 0; i < _ballInfoList.Count; i++)
        {
            IchigoTrialBall ball = _ballInfoList[i];
            ball.onCollisionEnter -= BallCollision;
            Singleton<ActorResourceManager>.Instance.Despawn(ball.transform);
        }
        _ballInfoList.Clear();
        _allRoadInfo.Clear();
    }

    void OnGameOver()
    {
        _isGameOver = true;
        ClearTimer();
        DespawnAll();
    }

    public void EffectDamage(Transform transform)
    {
        if (!_isGameOver)
        {
            float distenceX = transform.position.x;
            // Maps an x position to a lane with floor(x / defaultSpace), e.g. x 5.5 and spacing 2
            // gives lane 2; a lane with no stored ball is ignored.
            int roadId = Mathf.FloorToInt(distenceX / defaultSpace);
            RoadBall ball;
            if (!_allRoadInfo.TryGetValue(roadId, out ball))
            {
                return;
            }
            bool isDefending = Singleton<LevelManager>.Instance.MainPlayer.IsDefending;
            // Uses the RoadBall last stored for the lane, which stays in _allRoadInfo until
            // DespawnAll.
            Singleton<GameManager>.Instance.TrialMgr.ReqNormalBallClick(ball.Uid, isDefending);
        }
    }
}
