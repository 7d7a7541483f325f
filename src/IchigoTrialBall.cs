/*
 * Drives one ball in the lane trial. SetInfo makes a ball with id 9 or lower fall straight down,
 * and a ball with a higher id (a time ball) roll sideways and spin. While timeBallDistence is
 * nonzero, Update stops the time ball once it passes its stored x. After timeBallStayTime,
 * TimeBallBack sends it back the other way. Trigger hits are reported to the manager through
 * onCollisionEnter. A hit from the player's HurtCollider is reported at once. Other hits are
 * reported at once, after a random delay, or not at all, depending on the ball id.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class IchigoTrialBall : MonoBehaviour
{
    public float timeBallStayTime;
    public float timeBallDistence;
    public Rigidbody2D rb2d;
    public GameObject timeBallRotate;
    /// <summary>
    /// Holds the x at which a time ball stops and the side it was spawned from; Update and
    /// TimeBallBack both read it.
    /// </summary>
    private struct TimeBall
    {
        float xPosition;
        bool isRight;
        public float XPosition { get { return xPosition; } set { xPosition = value; } }
        public bool IsRight { get { return isRight; } set { isRight = value; } }
    }

    Transform _transform;
    private int _ballId;
    private int _roadId;
    private string _uId;
    private Collider2D _col;
    /// <summary>
    /// The time ball's travel time in seconds, so its speed equals timeBallDistence (for example,
    /// distance 4 gives 4 units per second).
    /// </summary>
    private const float _timeBallTime = 1;
    private TimeBall _timeBall;
    /// <summary>
    /// The per-frame Rotate vector for the spinning child; it is zeroed while the ball stands
    /// still.
    /// </summary>
    private Vector3 _rotateTrans;
    private float _timeBallR;
    /// <summary>
    /// The first argument is filled with RoadId, which the manager matches against each ball's
    /// RoadId.
    /// </summary>
    public delegate void CollisionTrigger(int ballId, Collider2D col);
    public event CollisionTrigger onCollisionEnter;
    public int BallId
    {
        get
        {
            return _ballId;
        }
        set { _ballId = value; }
    }
    public int RoadId
    {
        get
        {
            return _roadId;
        }
        set { _roadId = value; }
    }
    public string UId
    {
        get
        {
            return _uId;
        }
        set { _uId = value; }
    }

    void Awake()
    {
        _transform = transform;
    }

    void Update()
    {
        // The stop, wait and return cycle runs only on prefabs with a nonzero timeBallDistence.
        if (timeBallDistence != 0)
        {
            float curX = gameObject.transform.position.x;
            // A ball spawned on the right moves left, so it stops once its x falls below the
            // stored x. A ball from the left stops once its x exceeds it.
            if (_timeBall.IsRight)
            {
                if (curX < _timeBall.XPosition)
                {
                    rb2d.velocity = Vector2.zero;
                    _rotateTrans = Vector3.zero;
                    Invoke("TimeBallBack", timeBallStayTime);
                }
            }
            else
            {
                if (curX > _timeBall.XPosition)
                {
                    rb2d.velocity = Vector2.zero;
                    _rotateTrans = Vector3.zero;
                    Invoke("TimeBallBack", timeBallStayTime);
                }
            }
            timeBallRotate.transform.Rotate(_rotateTrans);
        }
    }

    /// <summary>
    /// Reverses the time ball's direction: a right-spawned ball now moves right again, with a
    /// matching spin direction of speed divided by radius.
    /// </summary>
    void TimeBallBack()
    {
        Vector2 trans;
        float speed = timeBallDistence / _timeBallTime;
        if (_timeBall.IsRight)
        {
            trans = Vector2.right * speed;
            _rotateTrans = Vector3.back * (speed / _timeBallR);
        }
        else
        {
            trans = -Vector2.right * speed;
            _rotateTrans = Vector3.forward * (speed / _timeBallR);
        }
        rb2d.velocity = trans;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Player hits are ignored while the main player is dashing or still invincible, so the
        // ball keeps moving.
        if (col.gameObject.layer == LayerMask.NameToLayer("HurtCollider"))
        {
            ActorBasicState player = Singleton<LevelManager>.Instance.MainPlayer;
            if (player.CurState == ActorBaseState.Dash || player.InvincibleTime > 0)
            {
                return;
            }
        }
        //以下不碰撞判定导致出击以后没有速度停止了
        rb2d.velocity = Vector2.zero;
        // The collider is kept so that a delayed DisPatchCollision can still pass it along.
        _col = col;
        if (col.gameObject.layer == LayerMask.NameToLayer("HurtCollider"))
        {
            DisPatchCollision();
        }
        else
        {
            AutoDispper();
        }
    }

    void AutoDispper()
    {
        // Ids of 4 or less, and the bomb id 9, report at once. Ids 5 to 8 report after a random
        // delay of 0 to 1 second. Higher ids (time balls) are not reported here.
        if (_ballId <= (int)IchigoTrialBallManager.BallType.Plus || _ballId == (int)IchigoTrialBallManager.BallType.Bomb)
        {
            DisPatchCollision();
        }
        else if (_ballId <= (int)IchigoTrialBallManager.BallType.Reduction)
        {
            float random = Random.Range(0f, 1f);
            Invoke("DisPatchCollision", random);
        }
    }

    void DisPatchCollision()
    {
        if (onCollisionEnter != null)
        {
            onCollisionEnter(RoadId, _col);
        }
    }

    /// <summary>
    /// Called by the manager right after spawning. It sets the ids and starts the ball moving:
    /// sideways for a time ball, straight down otherwise.
    /// </summary>
    public void SetInfo(int ballId, int roadIndex, string uId, bool isRight = false)
    {
        BallId = ballId;
        RoadId = roadIndex;
        UId = uId;

        // The drop time in milliseconds is cut down to whole seconds; for example, 2500 gives 2.
        int downSpeed = Singleton<GameManager>.Instance.TrialMgr.GetBallDropTime(ballId) / 1000;
        IchigoTrialBallManager ballMgr = SceneSingleton<IchigoTrialBallManager>.Instance;
        Vector2 trans;
        if (ballId > 9)
        {
            // Clears the spin angle left on the object, so each spawn starts level.
            Vector3 rotateAngle = timeBallRotate.transform.localEulerAngles;
            rotateAngle.z = 0;
            timeBallRotate.transform.localEulerAngles = rotateAngle;
            float distenceX = 0;
            float speed = timeBallDistence / _timeBallTime;
            BoxCollider2D bc = gameObject.transform.gameObject.GetComponent<BoxCollider2D>();
            float size = bc.size.x;
            // Radius is half the box collider's width. For example, width 1 and distance 4 give a
            // spin of 4 / 0.5 = 8 per frame.
            _timeBallR = size / 2;
            if (!isRight)
            {
                distenceX = this.timeBallDistence;
                trans = Vector2.right * speed;
                _rotateTrans = Vector3.back * (speed / _timeBallR);
            }
            else
            {
                // The right-side stop point is timeBallDistence to the left of the spawn x. The
                // left-side one is timeBallDistence itself.
                distenceX = this._transform.position.x - this.timeBallDistence;
                trans = -Vector2.right * speed;
                _rotateTrans = Vector3.forward * (speed / _timeBallR);
            }
            rb2d.velocity = trans;
            _timeBall.XPosition = distenceX;
            _timeBall.IsRight = isRight;
        }
        else
        {
            // Both operands are ints, so the speed is truncated; for example, 10 / 3 gives 3 units
            // per second downward.
            trans = -Vector2.up * (ballMgr.normalDistence / downSpeed);
            rb2d.velocity = trans;
        }
    }
}
