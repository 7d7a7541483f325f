/*
 * Derives one girl's live state from a server GirlInfo and the config tables: current fashion,
 * enhancement values, dating availability, cooldown and buff attributes. Assigning Info, which the
 * constructor also does, recomputes everything through InitGirlInfo and then adds the girl's
 * global buff or updates its level and enhancement. UpdateCDTime has to be called repeatedly to
 * count the cooldown down against system time, while UpdateDatingState refreshes only the daily
 * dating fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class GirlEntity
{
    private GirlInfo _girlInfo;
    private int _curFashion;
    //当前女子加成
    private float _enhence;
    //女子基础加成
    private float _basicEnhence;
    //额外的时装搭配加成
    private float _extraFashionEnhence;
    //辅助技能加成
    private float _assistSkillEnhence;
    //下一个额外加成的index 如果没有则为-1
    private int _nextExtraFashionIndex;
    //是否有邂逅的次数
    private bool _hasDatingTimes;
    //是否已达最大的好感度
    private bool _isExceedMaxDatingLevel;
    //邂逅CD时间
    private float _cdCompleteTime;
    private float _cdTime;
    //属性加成
    private CharacterAttributesMin _attributes = new CharacterAttributesMin();

    public GirlEntity(GirlInfo girl)
    {
        Info = girl;
    }

    public GirlInfo Info
    {
        get { return _girlInfo; }
        set
        {
            // A null value is ignored, so the previous info and every derived value stay as they
            // were.
            if (value==null)
            {
                return;
            }
            bool buffLevelChange = false;
            bool dressChange = false;
            // Changes are only detected against earlier info; on first assignment both flags stay
            // false.
            if (_girlInfo != null)
            {
                // Dress changes are judged by the number of owned dresses alone.
                if (_girlInfo.GetDressIds().Count!= value.GetDressIds().Count)
                {
                    dressChange = true;
                }
                if (_girlInfo.BuffLevel!=value.BuffLevel)
                {
                    buffLevelChange = true;
                }
            }
            _girlInfo = value;
            GirlConfig girlConfig = GirlMgr.GetGirlConfig(_girlInfo.GirlId);
            // With no config, the new info is already stored but the derived fields keep their
            // previous values.
            if (girlConfig==null)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("Invalid girl id " + _girlInfo.GirlId);
                }
                return;
            }
            // The enhancement from before the recompute, so that afterwards only a real change is
            // pushed to the buff.
            float enhence = _enhence;
            InitGirlInfo();
            // Buff levels here start at 1, so BuffLevel 0 becomes buff level 1; the attributes in
            // InitGirlInfo use the same +1.
            int buffLevel = _girlInfo.BuffLevel+1;
            GlobalBuffManager buffManager = Singleton<GameManager>.Instance.BuffMgr;
            bool hasBuffChange = !buffManager.HasBuff(girlConfig.BuffId);
            if (hasBuffChange)
            {
                buffManager.AddBuff(girlConfig.BuffId, buffLevel, _enhence, 0);
            }
            else
            {
                if (buffLevelChange)
                {                    
                    buffManager.BuffLevelUp(girlConfig.BuffId, buffLevel);
                }
                // The buff enhancement is updated only when the dress count changed and the
                // recomputed total differs from the old one.
                if (dressChange && enhence!= _enhence)
                {
                    buffManager.BuffEnhence(girlConfig.BuffId, _enhence);
                }
            }
        }
    }

    private void InitGirlInfo()
    {
        ConfigManager configManager = Singleton<ConfigManager>.Instance;
        GirlConfig girlConfig = configManager.GirlConfig.GetConfigById(_girlInfo.GirlId);

        _curFashion = _girlInfo.NowDress;
        if (_curFashion == 0)
        {
            // A NowDress of 0 falls back to the first fashion listed in the config.
            _curFashion = girlConfig.Fashion[0];
        }
        _enhence = 0;
        _assistSkillEnhence = 0;
        List<int> dressIds = _girlInfo.GetDressIds();
        for (int j = 0; j < dressIds.Count; j++)
        {
            int dressId = dressIds[j];
            GirlFashionConfig fashionConfig = configManager.GirlFashionConfig.GetConfigById(dressId);
            if (fashionConfig != null)
            {
                _enhence += fashionConfig.Effect;
                _assistSkillEnhence += fashionConfig.AssistEffect;
            }
        }
        // Config effects are integers summed first and scaled once here.
        _assistSkillEnhence = _assistSkillEnhence * Global.INT_TO_FLOAT_FACTOR;
        _enhence = _enhence * Global.INT_TO_FLOAT_FACTOR;
        // The basic value is captured before the set bonus is added, so Enhence equals
        // BasicEnhence plus ExtraFashionEnhence.
        _basicEnhence = _enhence;

        int dressCount = _girlInfo.GetDressIds().Count;
        _nextExtraFashionIndex = 0;
        _extraFashionEnhence = 0;
        // Only an entry whose count exactly equals the owned dress count applies. With counts 2, 4
        // and 6 and four dresses owned, the second value is used and the next index is 2; with six
        // dresses it is -1. With no match the bonus is 0 and the index stays 0.
        for (int i = 0; i < girlConfig.FashionBenefit.Length; i++)
        {
            FashionBenefit benefitConfig = girlConfig.FashionBenefit[i];
            if (benefitConfig.count == dressCount)
            {
                _extraFashionEnhence = benefitConfig.value;
                _nextExtraFashionIndex = (i < girlConfig.FashionBenefit.Length - 1 ? i + 1 : -1);                
                break;
            }
        }
        _extraFashionEnhence = _extraFashionEnhence * Global.INT_TO_FLOAT_FACTOR;
        _enhence += _extraFashionEnhence;
        _isExceedMaxDatingLevel = _girlInfo.BuffLevel >= girlConfig.MaxDating;
        GirlSetting girlSetting = configManager.GirlSetting.GetConfigById(1);
        _hasDatingTimes = _girlInfo.TodayTimes < girlSetting.ContactTimes;
        _cdTime = _girlInfo.CdTime;
        // The cooldown end is stored as an absolute system time for UpdateCDTime.
        _cdCompleteTime = Singleton<TimeManager>.Instance.SystemTime + _cdTime;

        // Attributes are rebuilt from scratch on every recompute.
        _attributes.Clear();
        SystemBuffConfig buffConfig = configManager.SystemBuff.GetConfigById(girlConfig.BuffId);
        foreach (AttributeTypeValueEx attributeTypeValue in buffConfig.Attributes)
        {
            _attributes.Add(attributeTypeValue,_girlInfo.BuffLevel+1);
        }
    }

    public void UpdateDatingState(GirlDayRefreshInfo refreshInfo)
    {
        // Only the daily fields change; enhancement and buff are left untouched.
        _girlInfo.TodayTimes = refreshInfo.TodayTimes;
        _girlInfo.Emotion = refreshInfo.Emotion;
        GirlSetting girlSetting = Singleton<ConfigManager>.Instance.GirlSetting.GetConfigById(1);
        _hasDatingTimes = _girlInfo.TodayTimes < girlSetting.ContactTimes;
    }

    public CharacterAttributesMin Attributes
    {
        get { return _attributes; }
    }

    public float Enhence
    {
        get { return _enhence; }
    }

    public float BasicEnhence
    {
        get { return _basicEnhence; }
    }

    public float ExtraFashionEnhence
    {
        get { return _extraFashionEnhence; }
    }

    public float AssistSkillEnhence
    {
        get { return _assistSkillEnhence; }
    }

    public int NextExtraFashionIndex
    {
        get { return _nextExtraFashionIndex; }
    }

    public int CurFashion
    {
        get { return _curFashion; }
        set
        {
            if (_curFashion==value)
            {
                return;
            }
            _curFashion = value;
        }
    }

    public void UpdateCDTime()
    {        
        // Once the cooldown reaches 0 it stays there until Info is assigned again.
        if (_cdTime>0)
        {
            _cdTime = Mathf.Max(0, _cdCompleteTime - Singleton<TimeManager>.Instance.SystemTime);
        }
    }

    public float CDTime
    {
        get { return _cdTime; }
    }

    public bool HasDatingTimes
    {
        get { return _hasDatingTimes; }
    }

    public bool IsExceedMaxDatingLevel
    {
        get { return _isExceedMaxDatingLevel; }
    }
}
