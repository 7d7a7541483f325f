/*
 * Shows a character's HP, MP and SP as bars with value/max labels, plus a trailing HP bar that
 * drains toward the HP bar over time. Init stores the maximums before setting the current values,
 * because each setter divides by its rounded maximum.
 */
using UnityEngine;

public class CharacterHpBarController : MonoBehaviour
{
    public UIProgressBar hpBar;
    public UIProgressBar hpGradualBar;
    public UIProgressBar mpBar;
    public UIProgressBar spBar;
    public UILabel hpLabel;
    public UILabel mpLabel;
    public UILabel spLabel;

    public float hpGradualSpeed = 0.1f;

    float _hpPercent;

    float _hp;
    float _mp;
    float _sp;

    float _maxHp;
    float _maxMp;
    float _maxSp;

    public float Hp
    {
        set
        {
            if (hpBar == null)
            {
                return;
            }
            _hp = value;
            // Both values go through MathUtil.RoundToInt before dividing, so the bar fraction
            // matches the label. Setting Hp alone reuses the last maximum given to Init.
            int curHp = MathUtil.RoundToInt(_hp);
            int maxHp = MathUtil.RoundToInt(_maxHp);
            _hpPercent = (float)curHp / (float)maxHp;
            hpBar.value = _hpPercent;
            if (hpLabel != null)
            {
                hpLabel.text = string.Format("{0}/{1}", curHp , maxHp);
            }
        }
    }

    public float Mp
    {
        set
        {
            if (mpBar == null)
            {
                return;
            }
            _mp = value;
            int curMp = MathUtil.RoundToInt(_mp);
            int maxMp = MathUtil.RoundToInt(_maxMp);
            mpBar.value = (float)curMp / (float)maxMp;
            if (mpLabel != null)
            {
                mpLabel.text = string.Format("{0}/{1}", curMp, maxMp);
            }
        }
    }

    public float Sp
    {
        set
        {
            if (spBar == null)
            {
                return;
            }
            _sp = value;
            int curSp = MathUtil.RoundToInt(_sp);
            int maxSp = MathUtil.RoundToInt(_maxSp);
            spBar.value = (float)curSp / (float)maxSp;
            if (spLabel != null)
            {
                spLabel.text = string.Format("{0}/{1}", curSp, maxSp);
            }
        }
    }

    public void Init(float hp, float maxHp , float mp, float maxMp, float sp, float maxSp)
    {
        // Init returns early only when the HP bar is missing; missing MP or SP bars are skipped by
        // their own setters.
        if (hpBar == null)
        {
            if(Global.DEBUG)Debug.LogWarning("Hp bar not binded!");
            return;
        }
        _maxHp = maxHp;
        _maxMp = maxMp;
        _maxSp = maxSp;
        Hp = hp;
        Mp = mp;
        Sp = sp;
    }

    void Update()
    {
        // The trailing bar only moves down, at hpGradualSpeed per second, and stops at the HP
        // fraction; when HP rises, it stays where it is.
        if (hpGradualBar != null && hpGradualBar.value > _hpPercent)
        {
            hpGradualBar.value = Mathf.Max(hpGradualBar.value - hpGradualSpeed * Time.deltaTime, _hpPercent);
        }
    }
}
