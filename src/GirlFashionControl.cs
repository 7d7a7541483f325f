/*
 * Shows the selected girl's fashion collection, her enhancement texts and her assist-skill icons.
 * Awake subscribes to panel and GirlMgr events, then Init fills two icon caches: assist icons
 * cloned from a template, and the fashion icons already under the grid, the first of which becomes
 * the clone source. ResetFashion rebuilds everything from GirlMgr state, reusing cached icons by
 * index and adding new ones when needed. It runs on open, and on selection or fashion events while
 * the panel is open. Closing asks GirlMgr to apply the selected girl's fashion.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GirlFashionControl : MonoBehaviour
{
    public UILabel hasedFashionNum;
    public UILabel effectDescription;

    public UIGrid fashionGrid;
    public UIGrid assistGrid;
    public GirlsAssistIcon assistTemplet;
    public  UILabel extraEffectLabel;

    private OpenClosePanel _selfOpenClose;
    /// <summary>
    /// Icon i shows the girl's configured fashion i. The list only grows, and unused icons are
    /// hidden.
    /// </summary>
    private List<ItemIconInfo> _cacheFashion = new  List<ItemIconInfo>();
    private List<GirlsAssistIcon> _cacheAssistIcon;
    /// <summary>
    /// This many assist icons are created up front. RefreshAssistStatus adds more when a girl has
    /// more skills.
    /// </summary>
    private const int CACHE_ASSIST_COUNT = 3;

    /// <summary>
    /// Init takes _cacheFashion[0] as the clone source, so fashionGrid must hold at least one
    /// ItemIconInfo, or that index throws.
    /// </summary>
    private ItemIconInfo _fashionTemplet;

    void Awake()
    {
        // When a binding is missing, the event subscriptions and Init are skipped.
        if (hasedFashionNum == null
            || effectDescription == null
            || fashionGrid == null
            || assistTemplet == null 
            || extraEffectLabel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("GirlFashionControl's Widget is miss");
            }
            return;
        }

        _selfOpenClose = GetComponent<OpenClosePanel>();
        _selfOpenClose.OnOpenStartEvent += OnOpenStart;
        _selfOpenClose.OnCloseStartEvent += OnCloseStart;

        GirlMgr mgr = GameManager.Instance.GirlMgr;
        mgr.OnGirlSelectChangeEvent += OnGirlSelectChange;
        mgr.OnFashionChangeEvent += OnFashionChange;
        mgr.OnActivateNewFashionEvent += OnActivateNewFashion;

        Init();
    }

    void OnDestroy()
    {
        if (_selfOpenClose != null)
        {
            _selfOpenClose.OnOpenStartEvent -= OnOpenStart;
            _selfOpenClose.OnCloseStartEvent -= OnCloseStart;
        }
        GameManager mgr = GameManager.Instance;
        if (mgr != null)
        {
            mgr.GirlMgr.OnFashionChangeEvent -= OnFashionChange;
            mgr.GirlMgr.OnGirlSelectChangeEvent -= OnGirlSelectChange;
            mgr.GirlMgr.OnActivateNewFashionEvent -= OnActivateNewFashion;
        }
    }

    private void OnFashionChange(int girlId, int dressId)
    {
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }

        ResetFashion();
    }

    /// <summary>
    /// 激活新的时装
    /// </summary>
    /// <param name="girlId"></param>
    /// <param name="fashionId"></param>
    private void OnActivateNewFashion(int girlId, int fashionId)
    { 
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }

        ResetFashion();
    }

    private void OnGirlSelectChange()
    {
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }

        ResetFashion();
    }
    
    private void OnOpenStart(object param)
    {
         ResetFashion();
         assistGrid.Reposition();

    }

    private void OnCloseStart()
    {
        GirlMgr mgr = GameManager.Instance.GirlMgr;
        // Closing sends a request to use the fashion of whichever girl is selected at that moment.
        mgr.ReqGirlUseFashion(mgr.SelectGirlId);
    }

    private void Init()
    {
        assistTemplet.gameObject.SetActive(false);

        if (_cacheAssistIcon == null)
        {
            _cacheAssistIcon = new List<GirlsAssistIcon>();
            for (int i = 0; i < CACHE_ASSIST_COUNT; ++i)
            {
                // Each clone starts hidden and is parented into the grid. RefreshAssistStatus
                // shows it later.
                GirlsAssistIcon task = Object.Instantiate(assistTemplet) as GirlsAssistIcon;
                task.gameObject.SetActive(false);
                assistGrid.AddChild(task.transform);
                _cacheAssistIcon.Add(task);
            }
        }

        fashionGrid.GetComponentsInChildren<ItemIconInfo>(_cacheFashion);

        for (int i = 0; i < _cacheFashion.Count; ++i)
        {
            _cacheFashion[i].gameObject.SetActive(false);
        }
        
        _fashionTemplet = _cacheFashion[0];
    }

    public void OnFashionItemClick(ItemIconInfo fashionItem)
    { 
        if (fashionItem == null)
        {
            return;
        }

        // 不可替换
        if (!GameManager.Instance.GirlMgr.SelectFashion(fashionItem.ItemId))
        {

            ItemIconInfo.ShowTipsPanel(ItemTipsType.GirlItemTips, fashionItem.ItemId, fashionItem.Validity);
        }
    }

    private void ResetFashion()
    {
        GameManager gameManager = GameManager.Instance;
        GirlMgr mgr = gameManager.GirlMgr;
        GirlEntity entity = mgr.GetGirlInfoById(mgr.SelectGirlId);
        if (entity == null)
        {
            return;
        }

        GirlInfo info = entity.Info;

        ConfigManager configManager = ConfigManager.Instance;

        GirlConfig girlConfig = configManager.GirlConfig.GetConfigById(info.GirlId);
        if (girlConfig == null)
        {
            return;
        }

        ItemManager bag = gameManager.ItemMgr;
        GirlFashionConfigs fasionCfgTable = configManager.GirlFashionConfig;

        // 已获得时装数量
        int totalFashion = girlConfig.Fashion.Length;
        int hasedFashion = info.GetDressIds().Count;
        // The shared builder is cleared before each label because the same instance is reused
        // across all of them.
        System.Text.StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        hasedFashionNum.text = sb.AppendFormat(LanUtil.GetLanStr(2612), hasedFashion, totalFashion).ToString();
 
        // 时装信息
        for (int i = 0; i < girlConfig.Fashion.Length; i++)
        {         
            ItemIconInfo fashion = null;
            // Icons are reused by index. Cached icons past this girl's fashion count are hidden
            // after this loop.
            if (i < _cacheFashion.Count)
            {
                fashion = _cacheFashion[i];
            }
            else
            {
                fashion = Object.Instantiate(_fashionTemplet) as ItemIconInfo;
                fashion.transform.parent = fashionGrid.transform;
                fashion.transform.localScale = Vector3.one;

                _cacheFashion.Add(fashion);
            }
            
            // 初始化时装的Icon信息
            int configId = girlConfig.Fashion[i];

            GirlFashionConfig fashionConfig = fasionCfgTable.GetConfigById(configId);
            int curCount = bag.GetItemCount(configId);
            int needNumber = fashionConfig.NeedNumber;

            bool hasFashion = info.GetDressIds().Contains(configId);
                            
            fashion.IconType = hasFashion ? ItemIconType.Item_No_Click : ItemIconType.Empty;
 
            // An owned fashion shows need/need in full colour. Otherwise it shows the bag count
            // against the amount needed, greyed out. Example: need 5 and hold 2 shows 2/5
            // desaturated.
            fashion.SetItem(IconSystemId.Item, configId, hasFashion ? needNumber : curCount, needNumber);
            fashion.SetDesaturate(!hasFashion);

            fashion.name = i.ToString();
            
            fashion.gameObject.SetActive(true);
        }
        
        for (int i = girlConfig.Fashion.Length; i < _cacheFashion.Count; ++i)
        {
            _cacheFashion[i].gameObject.SetActive(false);
        }

        // 效果描述
        sb.Clear();
        // The text that includes the extra fashion bonus is used only when that bonus is positive.
        if (entity.ExtraFashionEnhence > 0)
        {
            effectDescription.text = sb.AppendFormat(LanUtil.GetLanStr(2614),
                                        entity.BasicEnhence, 
                                        entity.ExtraFashionEnhence,
                                        entity.AssistSkillEnhence).ToString();

        }
        else
        {
            effectDescription.text = sb.AppendFormat(LanUtil.GetLanStr(2613), 
                                        entity.BasicEnhence, 
                                        entity.AssistSkillEnhence).ToString();
        }

        sb.Clear();
        // A negative index means there is no further bonus tier, so the current extra bonus is
        // shown. Otherwise the next tier's count and its value, scaled by INT_TO_FLOAT_FACTOR, are
        // shown.
        if (entity.NextExtraFashionIndex < 0)
        {
            extraEffectLabel.text = sb.AppendFormat(LanUtil.GetLanStr(2634), entity.ExtraFashionEnhence).ToString();
        }
        else
        {
            FashionBenefit nextFashionBenefit = girlConfig.FashionBenefit[entity.NextExtraFashionIndex];
            extraEffectLabel.text = sb.AppendFormat(LanUtil.GetLanStr(2633),
                                                    nextFashionBenefit.count,
                                                    nextFashionBenefit.value * Global.INT_TO_FLOAT_FACTOR).ToString();
        }

        // Setting this flag asks the grid to reposition on its next update rather than
        // immediately.
        fashionGrid.repositionNow = true;

        // 刷新技能状态
        RefreshAssistStatus(info.GirlId);
    }
 
    // 刷新技能状态
    private void RefreshAssistStatus(int girlId)
    {
        if (_cacheAssistIcon == null)
        {
            return;
        }

        // Every cached icon is hidden first so that icons left over from the previous girl stay
        // hidden.
        for (int i = 0 ; i < _cacheAssistIcon.Count; ++i)
        {
            _cacheAssistIcon[i].gameObject.SetActive(false);
        }

        GirlConfig girlConfig = GirlMgr.GetGirlConfig(girlId);
        AssistSkillMgr assistMgr = GameManager.Instance.Assist;
        for (int i = 0; i < girlConfig.Skill.Length ; ++i)
        {
            int skillId = girlConfig.Skill[i];
            AssistSkill skillInfo =  assistMgr.GetAssistSkill(skillId);
            if (skillInfo == null)
            {
                continue;
            }

            // A level of 0 or less marks a girl who has not been met. In that case the icon keeps
            // the configured skill id instead of the id from skillInfo.
            bool noMet = skillInfo.Level <= 0;//判断玩家是否认识该助战技能的姑娘
            if(!noMet)
            {
                skillId = skillInfo.Id;
            } 
            GirlsAssistIcon assist;
            // Slots follow the config index i, so a skill skipped above leaves its slot hidden
            // rather than shifting the later icons.
            if (_cacheAssistIcon.Count > i)
            {
                assist = _cacheAssistIcon[i];
                assist.InitAssistIcon(skillId,noMet);
            }
            else
            {
                assist = Object.Instantiate(assistTemplet) as GirlsAssistIcon; 
                assist.InitAssistIcon(skillId,noMet);
                _cacheAssistIcon.Add(assist);
                assistGrid.AddChild(assist.transform);
            }
            
            // The transform is reset so that both reused and newly cloned icons start from the
            // same spot before the grid lays them out.
            assist.transform.localScale = Vector3.one;
            assist.transform.localPosition = Vector3.zero;
            assist.gameObject.SetActive(true);
            assist.name = i.ToString();
        }
        assistGrid.Reposition();
    }
}
