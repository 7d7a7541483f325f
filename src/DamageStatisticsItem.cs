/*
 * Fills one row of a damage statistics list, either for a character or for a soul press entry, and
 * animates its damage bar. Both setup overloads work out the row's share of the group damage,
 * start the rolling damage and percent texts, and reset the bar to zero. Update then advances a
 * progress value each frame, moving the bar until it reaches that share and showing the injury
 * label once progress reaches 1. Rows with no damage skip the animation.
 */
using UnityEngine;

public class DamageStatisticsItem : MonoBehaviour 
{
    public CharacterHeadIcon            head;
    public UILabel                      labelName;
    public UISlider                     damageSlider;
    public TextRoll                     labelDamage;
    public TextRoll                     labelDamagePercent;
    public UILabel                      labelInjured;
    public UISprite                     soulPressImg;
    public UILabel                      labelSoulPressDisable;

    /// <summary>
    /// The share of the group damage that this row's bar grows to; for example, damage 300 of 1200
    /// gives 0.25.
    /// </summary>
    private float                       _damagePct;
    /// <summary>
    /// Animation clock advanced in Update and reset to 0 by each setup call.
    /// </summary>
    private float                       _progress;

    public float                        progressSpeed = 1.0f;

    /// <summary>
    /// When false, Update does not animate; each setup overload sets it.
    /// </summary>
    private bool _hasDamage = true;

	// Use this for initialization
	private void Awake () 
    {


        // Missing bindings are only logged, and only when Global.DEBUG is set.
        if (labelName == null
            || damageSlider == null
            || labelDamage == null
            || labelDamagePercent == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("DamageRankItem component not bind!");
            }

        }
         
    }

    // 设置角色的信息
    public void SetCharacterInfo(DamageStatisticsPanel.DamageInfo damageInfo, float groupDamage, bool isWin)
    {
        CharacterConfig charcfg = Singleton<ConfigManager>.Instance.Character.GetConfigById(damageInfo.charId);

        // An unknown character id leaves the row unchanged.
        if (charcfg == null)
        {
            return;
        }

        head.UpdateHead(damageInfo.charId, damageInfo.charStage, damageInfo.charGrowthLevel, true);

        labelName.text = string.Format( LanUtil.GetLanStr(2450),LanUtil.GetLanStr(charcfg.Name),damageInfo.charLevel);

        // A group damage of zero gives 0 instead of a division by zero.
        float damagePct = groupDamage != 0.0f ? damageInfo.damage/groupDamage : 0.0f;

        labelDamagePercent.UpdateAttibute(damagePct,LanUtil.GetLanStr(2543), progressSpeed, 0f );

        labelDamage.UpdateAttibute(damageInfo.damage, LanUtil.GetLanStr(2542), progressSpeed, 0f);

        damageSlider.value = 0.0f;
        _damagePct = groupDamage != 0.0f ? ( damageInfo.damage / groupDamage ) : 0.0f;
        _progress = 0f;

        // 设置死亡文字
        ColorConfig colorConfig = SceneSingleton<ColorConfig>.Instance;
        string injuredTxt = string.Empty;
        // For a dead character, the survival time is formatted into the injury text and the head
        // colour depends on the battle result; a living one gets the plain description and colour
        // 0.
        if (!damageInfo.isLive)
        {
            string timeStr = StringBuilderExtension.TimeToString6(damageInfo.liveTime);
            injuredTxt = string.Format(LanUtil.GetLanStr(damageInfo.injuryDescription), timeStr);

            int colorIndex = isWin ? 0 : 30;
            Color injuredColor = colorConfig.GetColor(colorIndex);
            head.SetHeadColor(injuredColor);
        }
        else
        {
            injuredTxt = LanUtil.GetLanStr(damageInfo.injuryDescription);
            Color injuredColor = colorConfig.GetColor(0);
            head.SetHeadColor(injuredColor);
        }
        labelInjured.text = injuredTxt;
        // The injury text stays hidden until Update finishes the bar animation.
        labelInjured.gameObject.SetActive(false);

        _hasDamage = true;
    }

    // 设置魂压信息
    public void SetCharacterInfo(DamageStatisticsPanel.SoulPressDamageInfo damageInfo, float groupDamage)
    {
        // 默认为绿色
        int colorIndex = 0; 
        
        bool hasDamage = false;

        bool isSoulPressSkillEnable = SoulPressMgr.EnableSkill(damageInfo.soulPressStage);

        string noDamageResaon = string.Empty;
        
        // 是否激活
        if (!isSoulPressSkillEnable)
        {
            // When the skill is not enabled for this stage, the row is greyed out and shows a
            // reason instead of damage.
            labelName.text = string.Format(LanUtil.GetLanStr(101044), LanUtil.GetLanStr(101045), damageInfo.soulPressStage);
            colorIndex = 30;
            soulPressImg.CustomMaterial = Singleton<UIManager>.Instance.DesaturateMaterial;
            labelSoulPressDisable.gameObject.SetActive(true);
            noDamageResaon = LanUtil.GetLanStr(101046);
        }
        else
        {
            // 显示伤害 
            labelName.text = string.Format(LanUtil.GetLanStr(101044), GetSoulPressState(damageInfo.state), damageInfo.soulPressStage);
            colorIndex = damageInfo.state == DamageStatisticsPanel.SoulPressDamageInfo.SoulPressState.Suppress ? 13 : 30;
            soulPressImg.CustomMaterial = null;

            // 伤害相同显示为平局
            if (damageInfo.state == DamageStatisticsPanel.SoulPressDamageInfo.SoulPressState.Equally && damageInfo.damage == 0)
            {
                // A draw with zero damage and the invincible state both show a reason; any other
                // enabled state counts as having damage.
                labelSoulPressDisable.gameObject.SetActive(true);

                noDamageResaon = LanUtil.GetLanStr(101047);
            }
            else if (damageInfo.state == DamageStatisticsPanel.SoulPressDamageInfo.SoulPressState.Invincible)
            {
                labelSoulPressDisable.gameObject.SetActive(true);

                noDamageResaon = LanUtil.GetLanStr(101048);
            }
            else
            {
                labelSoulPressDisable.gameObject.SetActive(false);

                hasDamage = true;
            }
        }

        ColorConfig colorConfig = SceneSingleton<ColorConfig>.Instance;

        // Rows with no damage show the reason text and hide both rolling texts.
        if (!hasDamage)
        {
            labelSoulPressDisable.text = noDamageResaon;
            labelSoulPressDisable.color = colorConfig.GetColor(14);
        }

        labelName.color = SceneSingleton<ColorConfig>.Instance.GetColor(colorIndex);
        
        labelDamagePercent.gameObject.SetActive(hasDamage);
        labelDamage.gameObject.SetActive(hasDamage);

        if (hasDamage)
        {
            float damagePct = groupDamage != 0.0f ? damageInfo.damage / groupDamage : 0.0f;

            labelDamagePercent.UpdateAttibute(damagePct, LanUtil.GetLanStr(2543), progressSpeed, 0f);

            labelDamage.UpdateAttibute(damageInfo.damage, LanUtil.GetLanStr(2542), progressSpeed, 0f);
        }
        
        damageSlider.value = 0.0f;
        // The share is reset even when there is no damage, but Update does not animate such rows.
        _damagePct = groupDamage != 0.0f ? damageInfo.damage/groupDamage : 0.0f;
        _progress = 0f;

        _hasDamage = hasDamage;
    }

    /// <summary>
    /// Maps the state to its display text; any state other than draw or suppress uses the third
    /// string.
    /// </summary>
    private static string GetSoulPressState(DamageStatisticsPanel.SoulPressDamageInfo.SoulPressState state)
    {
        string strState = string.Empty;
        if (state == DamageStatisticsPanel.SoulPressDamageInfo.SoulPressState.Equally)
        {
            strState = LanUtil.GetLanStr(101049);
        }
        else if (state == DamageStatisticsPanel.SoulPressDamageInfo.SoulPressState.Suppress)
        {
            strState = LanUtil.GetLanStr(101050);
        }
        else
        {
            strState = LanUtil.GetLanStr(101051);
        }

        return strState;
    }

    private void Update () 
    {
        // 已经达到目标值或者没有伤害, 不进行更新
	    if (_progress >= 1.0f || !_hasDamage)
	    {
            return;
	    }
        
        float deltaTime = Time.deltaTime * progressSpeed;
	    _progress += deltaTime;
        // The bar moves only while progress is below the share, so it stops at the last value
        // under it; at speed 1 with a share of 0.25, it stops after about a quarter second.
        if (_progress < _damagePct)
	    {
            damageSlider.value = _progress;
	    }

        // 进度完成后, 显示死亡日期
	    if (_progress >= 1.0f && labelInjured != null)
	    {
            labelInjured.gameObject.SetActive(true);
	    }
	}
}
