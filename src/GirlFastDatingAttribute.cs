/*
 * Adds up girl attribute bonuses into four totals and shows only the positive ones. In Current
 * mode, Init sums the gain from today's next date for each met girl who can be interacted with. In
 * Total mode, it sums the present attributes of all met girls. Both modes clear the totals first,
 * so each Init reflects current state only. Zero totals hide their labels, and the root is hidden
 * when all four are zero.
 */
using UnityEngine;

public class GirlFastDatingAttribute : MonoBehaviour
{
    public UILabel atked;
    public UILabel defed;
    public UILabel hped;
    public UILabel sped;
    public UIGrid attributeGrid;
    
    /// <summary>
    /// 属性根节点
    /// </summary>
    public GameObject attributeRoot;

    public enum Type
    {
        Current = 0,
        Total = 1,
    }

    /// <summary>
    /// These accumulators are filled by the Update methods and reset by Clear.
    /// </summary>
    private int _atk;
    private int _def;
    private int _hp;
    private int _sp;
    private Type _type;

    void Start()
    {
        if(atked == null || defed == null || hped == null || sped == null || attributeGrid == null || attributeRoot == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogError("GirlsMainPanel component not bind!");
            }
        }
    }

    /// <summary>
    /// 初始化面板数据
    /// </summary>
    /// <param name="type"></param>
    public void Init(Type type)
    {
        _type = type;

        if (_type == Type.Current)
        {
            UpdateCurAttribute();
        }
        else
        {
            UpdateTotalAttribute();
        }

        //更新UI
        bool showUI = false;
        // Only positive totals are shown. Zero and negative totals hide their label.
        if (_atk > 0)
        {
            atked.text = string.Format(LanUtil.GetLanStr(3102), _atk);
            atked.gameObject.SetActive(true);
            showUI = true;
        }
        else
        {
            atked.gameObject.SetActive(false);
        }

        if (_def > 0)
        {
            defed.text = string.Format(LanUtil.GetLanStr(3103), _def);
            defed.gameObject.SetActive(true);
            showUI = true;
        }
        else
        {
            defed.gameObject.SetActive(false);
        }

        if (_hp > 0)
        {
            hped.text = string.Format(LanUtil.GetLanStr(3101), _hp);
            hped.gameObject.SetActive(true);
            showUI = true;
        }
        else
        {
            hped.gameObject.SetActive(false);
        }

        if (_sp > 0)
        {
            sped.text = string.Format(LanUtil.GetLanStr(3104), _sp);
            sped.gameObject.SetActive(true);
            showUI = true;
        }
        else
        {
            sped.gameObject.SetActive(false);
        }

        // The grid is repositioned only when something is visible.
        attributeRoot.SetActive(showUI);
        if (showUI)
        {
            attributeGrid.Reposition();
        }
    }

    // 查找目前绑定妹子的总属性
    private void UpdateTotalAttribute()
    {
        Clear();

        GirlMgr m_Girl = GameManager.Instance.GirlMgr;
        System.Collections.Generic.List<GirlEntity> metGirlList = m_Girl.MetGirlList;

        for (int i = 0; i < metGirlList.Count; ++i)
        {
            GirlEntity entity = metGirlList[i];
            // Each girl's value is rounded up before it is added. Example: two girls with atk 1.2
            // give 2 + 2 = 4, not the 3 that rounding the sum of 2.4 would give.
            _atk += Mathf.CeilToInt(entity.Attributes.atk);
            _def += Mathf.CeilToInt(entity.Attributes.def);
            // The sp total is built from the sta attribute.
            _sp += Mathf.CeilToInt(entity.Attributes.sta);
            _hp += Mathf.CeilToInt(entity.Attributes.hp);
        }
    }

    private void Clear()
    {
        _atk = 0;
        _def = 0;
        _hp = 0;
        _sp = 0;
    }

    // 更新当前属性
    private void UpdateCurAttribute()
    {
        Clear();

        GirlMgr m_Girl = GameManager.Instance.GirlMgr;
        System.Collections.Generic.List<int> canInteractGirls = m_Girl.CanInteractGirlsList;

        for (int i = 0; i < canInteractGirls.Count; ++i)
        {
            int girlId = canInteractGirls[i];

            // Girls who can be interacted with but have not been met add nothing.
            if(!m_Girl.MetGirlIdList.Contains(girlId))
            {
                //没有相遇
                continue;
            }

            GirlEntity entity = m_Girl.GetGirlInfoById(girlId);
            UpdateInfo(entity);
        }
    }

    private void UpdateInfo(GirlEntity entity)
    {
        //更新每日好感加成
        ConfigManager configManager = ConfigManager.Instance;
        GirlConfig girlCfg = configManager.GirlConfig.GetConfigById(entity.Info.GirlId);
        SystemBuffConfig buffCfg = configManager.SystemBuff.GetConfigById(girlCfg.BuffId);
        if (buffCfg == null)
        {
            return;
        }

        GirlSetting girlSetting = configManager.GirlSetting.GetConfigById(1);
        int dating = 0;

        // A capped girl, or one with no dates left, keeps a multiplier of 0, so she adds 0 to
        // every total.
        if (!entity.IsExceedMaxDatingLevel && entity.HasDatingTimes)
        {
            int datingTimes = entity.Info.TodayTimes;
            if (datingTimes >= girlSetting.ContactRatio.Length)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("Girl link times {0} is invalid!", datingTimes));
                }
                dating = girlSetting.ContactRatio[0];
            }
            else
            {
                dating = girlSetting.ContactRatio[datingTimes];
            }
            //显示到满级在具体计算
            if (dating + entity.Info.BuffLevel > girlCfg.MaxDating)
            {
                dating = girlCfg.MaxDating - entity.Info.BuffLevel;
            }
        }

        //更新属性列表
        foreach (AttributeTypeValueEx attributeInfo in buffCfg.Attributes)
        {
            // The result is rounded up for each attribute. Example: growth 1.5 with a multiplier
            // of 3 gives 4.5, which becomes 5.
            int addValue = Mathf.CeilToInt(attributeInfo.growth * dating);
            AttributeType tempType = (AttributeType)attributeInfo.type;
            // These are separate checks; any type other than the four adds nothing.
            if (tempType == AttributeType.Atk)
            {
                _atk += addValue;
            }
            if (tempType == AttributeType.Def)
            {
                _def += addValue;
            }
            if (tempType == AttributeType.Hp)
            {
                _hp += addValue;
            }
            if (tempType == AttributeType.Sp)
            {
                _sp += addValue;
            }
        }
    }
}
