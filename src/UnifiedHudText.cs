/*
 * Shows floating HUD text from a pool of UILabel entries under this GameObject. Add formats a
 * value or takes text, and Create hands back a pooled entry or clones the template. Update
 * animates each entry with offset, alpha and scale curves, stacks entries vertically, and can pin
 * their x to a world position. Finished entries go back to mUnused through Delete and are not
 * destroyed. mList is re-sorted by movementStart after each add.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 接管Hud的飘字显示功能
/// </summary>
public class UnifiedHudText : MonoBehaviour
{
    /// <summary>
    /// One floating text. stay delays the offset and alpha curves, and movementStart (time + stay)
    /// drives both sorting and that animation.
    /// </summary>
    protected class Entry
    {
        public float time;            // Time when the entry was created
        public float stay;            // How long to stay
        public float offset;        // Position offset
        public UILabel label;        // Label used for display
        /// <summary>
        /// World position followed when isKeepWorldPosition is set.
        /// </summary>
        public Vector3 pos = Vector3.zero;

        public float movementStart { get { return time + stay; } }
    }

    /// <summary>
    /// gameCamera is set in OnEnable from Camera.main and uiCamera in Start from this layer; Update
    /// uses both only when isKeepWorldPosition is set.
    /// </summary>
    private Camera gameCamera;
    private Camera uiCamera;

    #region InspectorProperties

    /// <summary>
    /// OnEnable moves this into trueTypeFont or bitmapFont and nulls it; ambigiousFont returns it
    /// only when both of those are null.
    /// </summary>
    [HideInInspector][SerializeField] private UIFont font;

    /// <summary>
    /// 位图字体
    /// </summary>
    public UIFont bitmapFont;

    /// <summary>
    /// TTF字体
    /// </summary>
    public Font trueTypeFont;

    /// <summary>
    /// 字体风格
    /// </summary>
    public FontStyle fontStyle;

    public int fontSize = 20;

    /// <summary>
    /// 是否启用渐变字体效果
    /// </summary>
    public bool applyGradient;

    /// <summary>
    /// 渐变字体顶部颜色
    /// </summary>
    public Color gradientTop = Color.white;

    /// <summary>
    /// 渐变字体底部颜色
    /// </summary>
    public Color gradienBottom = new Color(0.7f, 0.7f, 0.7f);

    /// <summary>
    /// 字体投影效果类型
    /// </summary>
    public UILabel.Effect effect;

    /// <summary>
    /// 投影效果颜色
    /// </summary>
    public Color effectColor = Color.black;


    /// <summary>
    /// 单个飘动文字运动位置变化曲线
    /// </summary>
    public AnimationCurve offsetCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0, 0), new Keyframe(1, 40) });

    /// <summary>
    /// 单个飘动文字透明度变化曲线
    /// </summary>
    public AnimationCurve alphaCurve = new AnimationCurve(new Keyframe[] { new Keyframe(1, 1), new Keyframe(1, 0) });

    /// <summary>
    /// 单个飘动文字缩放变化曲线
    /// </summary>
    public AnimationCurve scaleCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0, 0), new Keyframe(0.25f, 1) });

    #endregion

    /// <summary>
    /// Gives each newly cloned label a running number as its name; reusing a pooled entry does not
    /// advance it.
    /// </summary>
    private int          counter = 0;
    private bool        mUseDynamicFont = false;
    /// <summary>
    /// Built once from Comparison and shared by all instances, so each sort reuses the same
    /// delegate.
    /// </summary>
    private static BetterList<UnifiedHudText.Entry>.CompareFunc compareFunc = new BetterList<UnifiedHudText.Entry>.CompareFunc(Comparison);

    // Preload related
    public int preloadCount;
    public UILabel template;
    /// <summary>
    /// mList holds active entries in ascending movementStart order; mUnused holds free entries
    /// whose labels remain children of this object.
    /// </summary>
    private BetterList<Entry> mList = new BetterList<Entry>();
    private BetterList<Entry> mUnused = new BetterList<Entry>();

    /// <summary>
    /// 屏幕坐标和世界坐标是否保持一直
    /// 勾选为保持一致的，即怪物血条会跟随怪物移动。
    /// </summary>
    public bool isKeepWorldPosition = true;

    /// <summary>
    /// 飘动文字颜色
    /// </summary>
    public Color defaultColor = Color.white;
    /// <summary>
    /// 单个飘动文字持续时间
    /// </summary>
    public float defaultDuration = 0.1f;
    /// <summary>
    /// 飘动文字字体大小缩放
    /// </summary>
    public float defaultFontScale = 1.0f;

    /// <summary>
    /// 飘动文字队列是否为空
    /// </summary>
    public bool isVisible
    {
        // Returns true while at least one entry is active.
        get { return mList.size != 0; }
    }

    /// <summary>
    /// 飘动文字字体设置
    /// </summary>
    public Object ambigiousFont
    {
        get
        {
            // The getter prefers trueTypeFont, then bitmapFont, then the legacy font.
            if (trueTypeFont != null)
            {
                return trueTypeFont;
            }
            else if (bitmapFont != null)
            {
                return bitmapFont;
            }
            return font;
        }
        set
        {
            // Values that are neither Font nor UIFont leave every field unchanged.
            if (value is Font)
            {
                trueTypeFont = value as Font;
                bitmapFont = null;
                font = null;
            }
            else if (value is UIFont)
            {
                bitmapFont = value as UIFont;
                trueTypeFont = null;
                font = null;
            }
        }
    }

    private void Awake () {
        if (this.template == null) {
            // Create clones this template, so one must exist before the first Add.
            this.template = NGUITools.AddWidget<UILabel>(base.gameObject);
            NGUITools.SetActive(this.template.gameObject, false);
        }
    }

    /// <summary>
    /// A dynamic legacy font becomes trueTypeFont plus style; a static one is copied only if
    /// bitmapFont is still unset.
    /// </summary>
    private void OnEnable () {
        this.gameCamera = Camera.main;
        if (this.font != null) {
            if (this.font.isDynamic) {
                this.trueTypeFont = this.font.dynamicFont;
                this.fontStyle = this.font.dynamicFontStyle;
                this.mUseDynamicFont = true;
            }
            else if (this.bitmapFont == null) {
                this.bitmapFont = this.font;
                this.mUseDynamicFont = false;
            }
            this.font = null;
        }
    }

    void OnValidate ()
    {
        // Clears both fields, then reassigns them. The TTF wins when there is no bitmap font or
        // dynamic mode is already on; a dynamic bitmap font is swapped for its TTF, style and
        // default size.
        var tmpTTF = trueTypeFont;
        var tmpFont = bitmapFont;
        bitmapFont = null;
        trueTypeFont = null;

        // Auto-upgrade
        if (tmpTTF != null && (tmpFont == null || !mUseDynamicFont))
        {
            bitmapFont = null;
            trueTypeFont = tmpTTF;
            mUseDynamicFont = true;
        }
        else
        {
            if (tmpFont != null)
            {
                if (tmpFont.isDynamic)
                {
                    trueTypeFont = tmpFont.dynamicFont;
                    fontStyle = tmpFont.dynamicFontStyle;
                    fontSize = tmpFont.defaultSize;
                    mUseDynamicFont = true;
                }
                else
                {
                    bitmapFont = tmpFont;
                    mUseDynamicFont = false;
                }
            }
            else
            {
                trueTypeFont = tmpTTF;
                mUseDynamicFont = true;
            }
        }
    }

    void Start ()
    {
        uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);

        if (preloadCount > 0)
        {
            // Creates preloadCount entries and deletes them all at once, leaving them pooled for
            // later adds.
            for (int i = 0; i < preloadCount; ++i) Create();
            int index = mList.size;
            while (index > 0) Delete(mList[--index]);
        }
    }

    private Entry Create ()
    {
        // Reuse pops the last pooled entry and resets only time and offset, so its font settings
        // stay as they were when it was created; later font changes reach only new labels.
        if (mUnused.size > 0)
        {
            Entry ent = mUnused[mUnused.size - 1];
            mUnused.RemoveAt(mUnused.size - 1);
            ent.time = Time.realtimeSinceStartup;
            ent.offset = 0;
            mList.Add(ent);
            return ent;
        }

        Entry e = new Entry();
        e.time = Time.realtimeSinceStartup;

        Transform trans = template.transform;
        e.label = (UILabel)Object.Instantiate(template, trans.position, trans.rotation);
        NGUITools.SetActive(e.label.gameObject, true);

        NGUITools.AttachChild(gameObject, e.label.gameObject);
        e.label.name = counter.ToString();
        e.label.ambigiousFont = ambigiousFont;
        e.label.fontSize = fontSize;
        e.label.fontStyle = fontStyle;
        e.label.applyGradient = applyGradient;
        e.label.gradientTop = gradientTop;
        e.label.gradientBottom = gradienBottom;
        e.label.effectStyle = effect;
        e.label.effectColor = effectColor;
        e.label.overflowMethod = UILabel.Overflow.ResizeFreely;
        // Update overwrites this from scaleCurve and never lets scale fall below 0.001.
        e.label.cachedTransform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
        mList.Add(e);
        ++counter;
        return e;
    }

    /// <summary>
    /// Moves the entry from active to pool and keeps its label.
    /// </summary>
    private void Delete (Entry ent)
    {
        ent.label.alpha = 0.004f;
        mList.Remove(ent);
        mUnused.Add(ent);
    }

    /// <summary>
    /// 添加飘动数值
    /// </summary>
    /// <param name="value">数值大小</param>
    /// <param name="c">文字颜色</param>
    /// <param name="fontScale">字体缩放比例</param>
    /// <param name="stayDuration">持续时间</param>
    /// <param name="pos">世界坐标位置</param>
    public void Add(float value, Color c, float fontScale, float stayDuration, Vector3 pos)
    {
        // The value is floored; negatives keep their minus sign and the rest get "+". Example:
        // -12.3 becomes "-13", 7.9 becomes "+7", and 0 becomes "+0".
        string text = value < 0 ? Mathf.FloorToInt(value).ToString() : "+" + Mathf.FloorToInt(value);
        this.AddImpl(text, c, fontScale, stayDuration, pos);
    }

    /// <summary>
    /// 添加飘动文字
    /// </summary>
    /// <param name="text">文字内容</param>
    /// <param name="c">文字颜色</param>
    /// <param name="fontScale">字体缩放比例</param>
    /// <param name="stayDuration">持续时间</param>
    /// <param name="pos">世界坐标位置</param>
    public void Add(string text, Color c, float fontScale, float stayDuration, Vector3 pos)
    {
        this.AddImpl(text, c, fontScale, stayDuration, pos);
    }

    /// <summary>
    /// 添加飘动文字实现
    /// </summary>
    /// <param name="text">文字内容</param>
    /// <param name="c">文字颜色</param>
    /// <param name="fontScale">字体缩放比例</param>
    /// <param name="stayDuration">持续时间</param>
    /// <param name="pos">世界坐标位置</param>
    private void AddImpl(string text, Color c, float fontScale, float stayDuration, Vector3 pos)
    {
        Entry e      = this.Create();
        e.stay       = stayDuration;
        // Scales the base size, so fontSize 20 with fontScale 1.5 gives 30.
        e.label.fontSize = (int)(fontSize * fontScale);
        e.label.color    = c;
        e.label.alpha    = 0.004f;
        e.pos            = pos;
        e.label.text     = text;
        // Re-sorting after each add keeps mList ordered by movementStart, which the stacking pass
        // relies on.
        this.mList.Sort(compareFunc);
    }

    private void OnDisable ()
    {
        // Returns every active entry to the pool, so re-enabling starts with nothing shown.
        int index = mList.size;
        while (index > 0) Delete(mList[--index]);
    }

    private void Update ()
    {
        if (mList.size == 0) return;

        float time = RealTime.time;

        // Extend the animation time in case it's larger than the time offset curve's duration
        // NOTE: This is so that animations use the value of the last keyframe in the curve, instead of defaulting to 0 upon reaching the end of the curve
        float timeOffsetDuration = offsetCurve[offsetCurve.length - 1].time;
        float alphaDuration = alphaCurve[alphaCurve.length - 1].time;
        float scaleDuration = scaleCurve[scaleCurve.length - 1].time;        
        // An entry is deleted once its time past movementStart exceeds the latest final keyframe
        // of the three curves. With the default curves that is 1 second after stay ends.
        float animTotalDuration = Mathf.Max(scaleDuration, Mathf.Max(timeOffsetDuration, alphaDuration));
       
        int index = mList.size;
        while (index > 0)
        {
            Entry ent = mList[--index];

            // Get elapsed animation time
            float pos = time - ent.movementStart;
            // Offset and alpha are measured from movementStart, but scale from creation time, so
            // scale can animate during the stay while offset and alpha wait.
            ent.offset = offsetCurve.Evaluate(pos);
            ent.label.alpha = alphaCurve.Evaluate(pos) + 0.004f;   
            float scale = scaleCurve.Evaluate(time - ent.time);     
            if (scale < 0.001f) scale = 0.001f;
            ent.label.cachedTransform.localScale = new Vector3(scale, scale, scale);

            // Walking from the end means a removal shifts only entries already visited.
            if (pos > animTotalDuration) Delete(ent);
        }

        // Position labels one after another
        float y = 0f;
        // Starts from the newest entry at its own offset, then moves each older one to at least
        // the running height. Example: the newest has offset 0 and height 20, so the next sits at
        // max(20, its offset).
        int size = mList.size;
        while (size > 0)
        {
            Entry ent = mList[--size];
            y = Mathf.Max(y, ent.offset);
            ent.label.cachedTransform.localPosition = new Vector3(0, y, 0);
            y += Mathf.Round(ent.label.cachedTransform.localScale.y * ent.label.fontSize);
        }

        // Snap the HUD text horizontally to the world position projected into the UI camera
        if (isKeepWorldPosition)
        {
            for (int i = 0; i < mList.size; i++)
            {
                Entry entry = mList[i];
                // Projects through the game camera's viewport into UI-camera world space; only x
                // is replaced, so the stacked y survives.
                Vector3 screenPos = gameCamera.WorldToViewportPoint(entry.pos);
                screenPos = uiCamera.ViewportToWorldPoint(screenPos);
                Transform t = entry.label.transform;
                Vector3 oldPosition = t.position;
                oldPosition.x = screenPos.x;
                t.position = oldPosition;

                // When used with dynamic fonts, the coordinates of the HUD text must be integers, otherwise it will look very blurry
                screenPos = t.localPosition;
                screenPos.x = Mathf.FloorToInt(screenPos.x);
                screenPos.y = Mathf.FloorToInt(screenPos.y);
                screenPos.z = 0;
                t.localPosition = screenPos;
            }
        }
    }

    private static int Comparison (Entry a, Entry b)
    {
        // Ascending movementStart; equal values compare as 0.
        if (a.movementStart < b.movementStart) return -1;
        else if (a.movementStart > b.movementStart) return 1;
        return 0;
    }
}
