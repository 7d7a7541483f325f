/*
 * Shows the passive, resonance and skeleton skills of one battle side as a row of icons:
 * CharacterPassiveSkillIco drives one icon and CharacterPassiveSkillIcoPanel owns a pool of them.
 * SetSoulSkill rebuilds a list of SkillInfo entries, sorts it by order and hands each entry to a
 * pooled icon through SetSkill, which loads the sprite and looks up an effect name. Init, Clear,
 * SetSkillEffect and SetBuff then switch effects and buff tracking on or off, though InitSkill and
 * UnInitSkill act only on skeleton skills. Every frame the panel's Update ticks each icon, so an
 * icon that tracks a buff redraws its mask fill from the buff's remaining time.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One pooled skill icon, holding a copy of its SkillInfo struct, the effect name found for that
/// skill, and the buff whose timing drives the mask.
/// </summary>
public class CharacterPassiveSkillIco : MonoBehaviour
{
    public UISprite skillImg;
    public OneTimeEffect skillEffect;
    public UISprite imgMask;
    private CharacterPassiveSkillIcoPanel.SkillInfo _skillInfo;
    /// <summary>
    /// Empty means there is no effect to play. SetEffect(false) resets it to empty, so playing
    /// again needs another SetSkill to look the name up.
    /// </summary>
    private string _showEffect = string.Empty;
    /// <summary>
    /// Set only by SetBuff(true), and only when the skeleton setting shows this skill. While it is
    /// null, Tick leaves the mask untouched.
    /// </summary>
    private Buff _buff;
   
    public int Id
    {
        get
        {
            // Because SkillInfo is a struct, an icon that never received SetSkill reports skill id
            // 0 here instead of failing.
            return _skillInfo.skillId;
        }
    }
    void Awake()
    {
        if (skillImg == null || skillEffect == null || imgMask == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("CharacterSoulSkillIco component bit bind!");
            }
        }
    }

    public void Tick()
    {
        if (_buff == null)
        {
            return;
        }
    
        // The fill grows as the buff runs out: with DurationLeft 3 and LeftTime 4 the percent is 1
        // - 0.75 = 0.25.
        float percent = 1.0f - (_buff.DurationLeft / _buff.LeftTime);
        // Only values strictly between 0 and 1 are shown. Anything else, such as a finished buff,
        // empties the mask.
        if (percent < 1.0f && percent > 0)
        {
            imgMask.fillAmount = percent;
        }
        else
        {
            imgMask.fillAmount = 0;
        }
       
    }

    public void InitSkill(ActorBasicState actor)
    {
        // Passive and resonance icons have no triggered state or buff, so only skeleton skills are
        // initialised.
        if (_skillInfo.tipsType != SkillTipsType.SkeletonSkill)
        {
            return;
        }
        //被动技能和骨架技能
        bool inEffect = actor.Attack.IsTriggPassiveSkill(_skillInfo.skillId);
        // The effect plays only if the attacker reports the passive as triggered, but buff
        // tracking is attempted either way.
        if (inEffect)
        {
            SetEffect(true);
        }
        SetBuff(true);
    }

    public void UnInitSkill()
    {
        // Mirrors InitSkill: other skill types were never started, so there is nothing to stop.
        if (_skillInfo.tipsType != SkillTipsType.SkeletonSkill)
        {
            return;
        }
        SetEffect(false);
        SetBuff(false);
    }
    public void SetSkill(CharacterPassiveSkillIcoPanel.SkillInfo info)
    {
        _skillInfo = info;
        // The effect name is fetched when the skill is assigned. An empty result turns every later
        // SetEffect call into a no-op.
        _showEffect = SceneSingleton<MultipleBattleHudManager>.Instance.FindEffect(_skillInfo.skillId);
        ResourceConfig iconAltas;
        ResourceConfig.Resource data = ResourceConfig.GetResource(ResourceConfig.ResourceType.SoulSkill, info.skillId, out iconAltas);

        // If no resource entry exists for the id, a reused icon keeps its previous sprite and
        // atlas.
        if (data != null)
        {
            skillImg.spriteName = data.iconSprite;
            skillImg.atlas = iconAltas.IconAtlas;
            // The mask uses the same atlas and sprite as the icon, so its fill overlays the same
            // image.
            imgMask.atlas = iconAltas.IconAtlas;
            imgMask.spriteName = data.iconSprite;
        }  
        imgMask.fillAmount = 0.0f;
    }
    public void ShowSkillTipsPanel()
    {
        // The tips panel receives this icon's SkillInfo as its open parameter.
        Singleton<UIManager>.Instance.OpenPanel(PanelType.PassiveSkillTips, false, _skillInfo);
    }

    public void SetEffect(bool isPlay)
    {
        if (string.IsNullOrEmpty(_showEffect))
        {
            return;
        }
        
        if (isPlay)
        {          
            skillEffect.ForcePlayEffectEx(_showEffect);           
        }
        else
        {
            // Stopping also clears the mask and forgets the effect name, so a later
            // SetEffect(true) does nothing until SetSkill runs again.
            skillEffect.StopEffect();
            imgMask.fillAmount = 0.0f;
            _showEffect = string.Empty;
        }      
    }

    public void SetBuff(bool isAdd)
    {
        if (isAdd)
        {
            // The buff is looked up by type on the camp's skeleton actor, not by skill id. Only
            // skills the skeleton setting marks as shown get this tracking.
            SpiritSkeletonSetting spiritSkeletonSetting = SoulSkeletonMgr.GetSpiritSkeletonSetting();
            bool isShow = spiritSkeletonSetting.IsShowSkill(_skillInfo.skillId);
            if (isShow)
            {
                ActorBasicState actor = Singleton<LevelManager>.Instance.FindSkeleton(_skillInfo.actorCamp);
                if (actor != null)
                {
                    _buff = actor.Attack.FindBuff(BuffType.FadeToBlackBuff);
                }                
            }           
        }
        else
        {
            _buff = null;
            // The mask is emptied here because Tick stops updating it once _buff is null.
            imgMask.fillAmount = 0.0f;
        }
      
    }
}

/// <summary>
/// Character passive skill ico panel.
/// 被动技能
/// </summary>
public class CharacterPassiveSkillIcoPanel : MonoBehaviour
{
    /// <summary>
    /// Describes one icon. Order is the sort key: passive skills use 100 plus the fighter index,
    /// resonance uses 200 plus its index, and skeleton skills use 300 plus the configured skeleton
    /// type.
    /// </summary>
    public struct SkillInfo
    {
        public SkillTipsType tipsType;        
        public int skillId;
        public int skillLevel;
        public Camp actorCamp;
        public int order;
    }

    public UIGrid skillGrid;
    public CharacterPassiveSkillIco template;
    /// <summary>
    /// Icon pool. Awake puts the template in as element 0, so the template itself shows the first
    /// skill and later icons are clones.
    /// </summary>
    private List<CharacterPassiveSkillIco> _skillList = new List<CharacterPassiveSkillIco>();
    private List<SkillInfo> _skillInfoList = new List<SkillInfo>();

    void Awake()
    {
        if (skillGrid == null || template == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("CharacterSoulSkillIcoPanel component not bind!");
            }
        }
        // The template joins the pool even when bindings are reported missing.
        _skillList.Add(template);
    }

    //设置技能
    public void SetSoulSkill(FighterGroup fighterGroup)
    {
        if (fighterGroup == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Invalid FighterGroup!");
            }
            return;
        }

        _skillInfoList.Clear();
        
        // The two sides call the Add methods in different orders, but the sort at the end of
        // AddSkeletonSkillInfo decides the final placement, so only the order values matter.
        if (fighterGroup.GroupType == FighterGroupType.Self)
        {
           
            AddPassiveSkillInfo(fighterGroup, Camp.Player);
            AddSoulResonaceInfo(fighterGroup, Camp.Player);
            AddSkeletonSkillInfo(Camp.Player);
        }
        else
        {
            AddSoulResonaceInfo(fighterGroup, Camp.Enemy);
            AddPassiveSkillInfo(fighterGroup, Camp.Enemy);
            AddSkeletonSkillInfo(Camp.Enemy);
        }

        UpdateSkillItem();
    }

    //被动技能
    private void AddPassiveSkillInfo(FighterGroup fighterGroup, Camp camp)
    {       
        List<FighterMin> fighterList = fighterGroup.FighterList;
        for (int i = 0; i < fighterList.Count; ++i)
        {           
            FighterMin info = fighterList[i];
            // Example: the third fighter in the list gets order 102.
            _skillInfoList.Add(new SkillInfo()
            {
                actorCamp = camp,
                tipsType = SkillTipsType.PassiveSkill,               
                skillId = info.SupportSkillId,
                skillLevel = info.SupportSkillLevel,
                order = 100 + i
            });           
        }
    }

    //共鸣技
    private void AddSoulResonaceInfo(FighterGroup fighterGroup, Camp camp)
    {       
        List<SoulResonance> soulResonanceList = fighterGroup.SoulResonaceList;

        for (int i = 0; i < soulResonanceList.Count; ++i)
        {
            SoulResonance res = soulResonanceList[i];
            _skillInfoList.Add(new SkillInfo()
            {
                actorCamp = camp,
                tipsType = SkillTipsType.SoulResonance,
                skillId = res.SkillId,
                skillLevel = res.Level,
                order = 200 + i
            });
        }
    }

    //骨架技能
    private void AddSkeletonSkillInfo(Camp camp)
    {

        // Skeleton skills come from the attribute info at index 0 of the camp. If there is none,
        // no skeleton entries are added, but the list is still sorted below.
        CharacterAttributeInfo attributInfo = Singleton<GameManager>.Instance.Battle.GetCharacterAttributeByIndex(camp, 0);
        if (attributInfo != null)
        {
            List<FightSkillInfo> skeletonSkill = attributInfo.GetSkeletonSkill();

            for (int i = 0; i < skeletonSkill.Count; ++i)
            {
                FightSkillInfo data = skeletonSkill[i];
                //order在这里计算，因为需要对独立类型进行特殊处理
                int order = SoulSkeletonMgr.GetSpiritSkeletonSkillsConfig(data.SkillId).Type + 300;                
                _skillInfoList.Add(new SkillInfo()
                {
                    actorCamp = camp,
                    tipsType = SkillTipsType.SkeletonSkill,                  
                    skillId = data.SkillId,
                    skillLevel = data.SkillLevel,
                    order = order                 
                });
            }
        }
        //排序
        if (camp == Camp.Player)
        {
            // This sorts the whole list, so this method must run after the other two Add calls.
            // Player icons go ascending and enemy icons descending. List.Sort is not stable, so
            // entries with equal order may swap.
            _skillInfoList.Sort(SortToLeft);
        }
        else
        {
            _skillInfoList.Sort(SortToRight);
        }
    }

    //从左往右排列
    private int SortToLeft(SkillInfo a, SkillInfo b)
    {
        //被动技能已经骨架灵技都是从小到大排列
        return (a.order < b.order) ? -1 : (a.order > b.order ? 1 : 0);
    }

    //从右往左排列，需要以order为依据做一次反序
    private int SortToRight(SkillInfo a, SkillInfo b)
    {
        // This is the reversed comparison: orders 100, 201 and 302 become 302, 201, 100 for the
        // enemy side.
        return (a.order > b.order) ? -1 : (a.order < b.order ? 1 : 0);
    }

    private void UpdateSkillItem()
    {
        // Each entry goes to the pooled icon at the same index. Icons beyond the entry count are
        // hidden, not destroyed, and keep their last SkillInfo.
        for (int i = 0; i < _skillInfoList.Count; ++i)
        {
            CharacterPassiveSkillIco item = GetItem(i);
            item.SetSkill(_skillInfoList[i]);
            item.gameObject.SetActive(true);
        }
        for (int i = _skillInfoList.Count; i < _skillList.Count; ++i)
        {
            _skillList[i].gameObject.SetActive(false);
        }
        // Repositioning runs after the activation changes so the grid lays out the new set of
        // icons.
        skillGrid.Reposition();
    }

    private CharacterPassiveSkillIco GetItem(int index)
    {
        CharacterPassiveSkillIco item = null;
        if (index < _skillList.Count)
        {
            item = _skillList[index];
        }
        else
        {
            Transform trans = template.transform;
            // New icons are clones of the template, placed under the same parent with its local
            // scale and appended to the pool so later calls reuse them.
            item = GameObject.Instantiate(template, trans.position, trans.rotation) as CharacterPassiveSkillIco;
            item.transform.parent = trans.parent;
            item.transform.localScale = trans.localScale;
            _skillList.Add(item);
        }
        return item;
    }

    public void Clear()
    {
        // Runs over the whole pool, hidden icons included. Non-skeleton icons ignore the call.
        for (int i = 0; i < _skillList.Count; ++i)
        {
            _skillList[i].UnInitSkill();
        }
    }

    public void Init(ActorBasicState actor)
    {
        for (int i = 0; i < _skillList.Count; ++i)
        {
            _skillList[i].InitSkill(actor);
        }
    }

    /// <summary>
    /// Returns false when no pooled icon has this skill id. Only the first matching icon is
    /// changed.
    /// </summary>
    public bool SetSkillEffect(int skillId, bool isAdd)
    {
        CharacterPassiveSkillIco item = GetSkillItem(skillId);
        if (item != null)
        {
            item.SetEffect(isAdd);
            return true;
        }
        return false;
    }

    public bool SetBuff(int skillId, bool isAdd)
    {
        CharacterPassiveSkillIco item = GetSkillItem(skillId);
        if (item != null)
        {
            item.SetBuff(isAdd);            
            return true;
        }       
        return false;
    }

    private CharacterPassiveSkillIco GetSkillItem(int skillId)
    {
        // Linear search over the pool, hidden icons included, returning the first icon whose Id
        // matches.
        for (int i = 0; i < _skillList.Count; ++i)
        {
            CharacterPassiveSkillIco item = _skillList[i];
            if (item.Id == skillId)
            {
                return item;
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find CharacterPassiveSkillIco:{0}", skillId));
        }

        return null;
    }

    void Update()
    {
        if (_skillList.Count == 0)
        {
            return;
        }

        for (int i = 0; i < _skillList.Count; ++i)
        {
            // Every pooled icon is ticked each frame. Icons without a tracked buff return at once.
            _skillList[i].Tick();
        }
    }


}
