/*
 * Shows health and special bars from raw values against stored maximums, plus a trailing health
 * bar that Update moves toward the main bar. Init must store the maximums before the Hp and Sp
 * setters run, because both setters divide by them.
 */
using UnityEngine;

public class IchigoTrialHpBarController : MonoBehaviour
{
    public UIProgressBar hpBar;
    public UIProgressBar hpGradualBar;
    public UIProgressBar spBar;

    /// <summary>
    /// The latest health fraction, which is the target the trailing bar moves toward.
    /// </summary>
    private float _hpPercent = 0f;

    private float _hp;
    private float _sp;

    private float _maxHp;
    private float _maxSp;

    /// <summary>
    /// The fraction of the bar the trailing bar loses per second; with 0.1, a full bar drains in
    /// ten seconds.
    /// </summary>
    public float hpGradualSpeed = 0.1f;

    public float Hp
    {
        set
        {
            if (hpBar == null) return;

            _hp = value;
            // Both values are rounded before dividing, so the bar shows whole points: 7.4 of 15
            // becomes 7/15, about 0.47.
            int curInt = MathUtil.RoundToInt(_hp);
            int maxInt = MathUtil.RoundToInt(_maxHp);
            _hpPercent = (float)curInt / maxInt;
            hpBar.value = _hpPercent;
        }
    }

    public float Sp
    {
        set
        {
            if (spBar == null) return;

            _sp = value;
            int curInt = MathUtil.RoundToInt(_sp);
            int maxInt = MathUtil.RoundToInt(_maxSp);
            // Same whole-point rounding as Hp; this setter leaves _hpPercent, and so the trailing
            // bar, untouched.
            spBar.value = (float)curInt / maxInt;
        }
    }

    /// <summary>
    /// 设置血条上限
    /// </summary>
    public void Init(float hp, float maxHp, float sp, float maxSp)
    {
        if (hpBar == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Hp bar not binded!");
            }
            return;
        }

        _maxHp = maxHp;
        _maxSp = maxSp;
        Hp = hp;
        Sp = sp;
    }

    void Update()
    {
        // The trailing bar drains gradually when health falls. When health rises it snaps up to
        // the main bar so later damage is shown as a trailing drain.
        if (hpGradualBar != null && hpGradualBar.value > _hpPercent)
        {
            hpGradualBar.value = Mathf.Max(hpGradualBar.value - hpGradualSpeed * Time.deltaTime, _hpPercent);
        }
        else if (hpGradualBar != null && hpGradualBar.value < _hpPercent)
        {
            hpGradualBar.value = _hpPercent;
        }
    }
}
