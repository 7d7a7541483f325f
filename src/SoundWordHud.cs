/*
 * Shows short-lived atlas sprites as words at world positions; each one pops in, drifts outward in
 * a random direction and fades. Add takes a pooled or new Entry from Create, then sets its sprite
 * and position. Update animates every live entry from three curves and returns expired entries to
 * the pool through Delete. Positions are recomputed each frame by projecting the entry's world
 * point through the main camera and then the UI camera, so each word follows its point on screen.
 * OnDisable recycles all live entries.
 */
using System;
using UnityEngine;

public class SoundWordHud : MonoBehaviour
{
    protected class Entry
    {
        /// <summary>
        /// Creation time of the entry; scale is measured from this moment.
        /// </summary>
        public float time = 0f;
        /// <summary>
        /// Delay after time before movement and fading begin.
        /// </summary>
        public float stay = 0f;
        /// <summary>
        /// Current distance along direction, taken from offsetCurve.
        /// </summary>
        public float offset = 0f;
        public UISprite sprite;
        public Vector2 direction = Vector2.zero;
        public Vector3 pos = Vector3.zero;

        public float movementStart
        {
            get
            {
                return time + stay;
            }
        }
    }
    private Camera gameCamera;
    private Camera uiCamera;

    public UIAtlas uiAtlas;

    int counter = 0;

    /// <summary>
    /// With the default curve, a word moves from 0 to 40 units along its direction during its first
    /// second of movement.
    /// </summary>
    public AnimationCurve offsetCurve = new AnimationCurve(
        new Keyframe(0f, 0f),
        new Keyframe(1f, 40f));
    public AnimationCurve alphaCurve = new AnimationCurve(
            new Keyframe(1f, 1f),
            new Keyframe(1f, 0f));
    public AnimationCurve scaleCurve = new AnimationCurve(
            new Keyframe(0f, 0f),
            new Keyframe(0.25f, 1f));

    /// <summary>
    /// Live entries are in mList and recycled ones in mUnused; recycled entries keep their sprites
    /// for reuse.
    /// </summary>
    BetterList<Entry> mList = new BetterList<Entry>();
    BetterList<Entry> mUnused = new BetterList<Entry>();

    public bool isVisible { get { return mList.size > 0; } }

    void Start()
    {
        uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
    }

    void OnEnable()
    {
        gameCamera = Camera.main;
    }

    Entry Create()
    {
        int count = mUnused.size;

        if (count > 0)
        {
            // Reuses the most recently freed entry; only the timing fields are reset here, and Add
            // overwrites the rest.
            Entry ent = mUnused[count - 1];
            mUnused.RemoveAt(count - 1);
            ent.time = Time.realtimeSinceStartup;
            ent.offset = 0f;
            mList.Add(ent);
            return ent;
        }

        Entry e = new Entry();
        e.time = Time.realtimeSinceStartup;
        e.sprite = NGUITools.AddWidget<UISprite>(gameObject);
        e.sprite.name = counter.ToString();
        // A new sprite starts at a tiny scale until the first Update applies scaleCurve.
        e.sprite.cachedTransform.localScale = new Vector3(0.001f, 0.001f, 0.001f);

        mList.Add(e);
        counter++;
        return e;
    }

    void Delete(Entry ent)
    {
        // The sprite stays attached and is hidden only by alpha, so Create can reuse it without
        // adding another widget.
        ent.sprite.alpha = 0.004f;
        mList.Remove(ent);
        mUnused.Add(ent);
    }

    public void Add(string soundWord, Vector3 pos, float stay = 0f)
    {
        if (uiAtlas == null)
        {
            Debug.Log("The Atals is null!");
            return;
        }
        // An unknown sprite name is logged and ignored, and no entry is created.
        UISpriteData sprite = uiAtlas.GetSprite(soundWord);
        if (sprite == null)
        {
            Debug.Log("Invalid Sprite: " + soundWord);
            return;
        }

        Entry ent = Create();
        ent.stay = stay;
        ent.pos = pos;

        ent.sprite.atlas = uiAtlas;
        ent.sprite.spriteName = soundWord;

        ent.sprite.width = sprite.width;
        ent.sprite.height = sprite.height;

        // A random point in the unit circle scaled to unit length, so the value from offsetCurve
        // is the distance moved.
        ent.direction = UnityEngine.Random.insideUnitCircle;
        ent.direction.Normalize();
    }

    void OnDisable()
    {
        int i = mList.size;
        // Walks backwards because Delete removes each entry from mList.
        while (i > 0)
        {
            Entry e = mList[--i];
            Delete(e);
        }
    }

    void Update()
    {
        float time = RealTime.time;

        float offsetEndTime = offsetCurve[offsetCurve.length - 1].time;
        float alphaEndTime = alphaCurve[alphaCurve.length - 1].time;
        float scaleEndTime = scaleCurve[scaleCurve.length - 1].time;

        // An entry expires once its movement time passes the latest final key among the three
        // curves.
        float endTime = Mathf.Max(scaleEndTime, Mathf.Max(offsetEndTime, alphaEndTime));
        int i = mList.size;
        while (i > 0)
        {
            Entry e = mList[--i];
            // Negative during the stay; for an entry created at 10.0 with stay 0.5, this is -0.2
            // at 10.3, and offset and alpha are evaluated at that time.
            float movementTime = time - e.movementStart;
            e.offset = offsetCurve.Evaluate(movementTime);
            e.sprite.alpha = alphaCurve.Evaluate(movementTime) + 0.004f;

            // Scale runs from creation and ignores stay; with the default curve the word grows to
            // full size over 0.25 s, and it is clamped to at least 0.001.
            float sc = scaleCurve.Evaluate((time - e.time));
            if (sc < 0.001f)
            {
                sc = 0.001f;
            }
            e.sprite.cachedTransform.localScale = new Vector3(sc, sc, sc);
            if (movementTime > endTime)
            {
                Delete(e);
            }
        }

        // A second pass positions only the entries that survived the first.
        int j = mList.size;
        while (j > 0)
        {
            Entry e = mList[--j];
            Vector3 pos = gameCamera.WorldToViewportPoint(e.pos);

            pos = uiCamera.ViewportToWorldPoint(pos);
            Transform tran = e.sprite.transform;
            // Keeps the sprite's current depth, then adds the offset in the UI plane.
            pos.z = tran.position.z;
            Vector3 offset = (Vector3)(e.offset * e.direction);
            tran.position = pos + offset;

            // Local x and y are floored to whole units and z is set to zero.
            pos = tran.localPosition;
            pos.x = Mathf.FloorToInt(pos.x);
            pos.y = Mathf.FloorToInt(pos.y);
            pos.z = 0f;
            tran.localPosition = pos;
        }
        
    }
}
