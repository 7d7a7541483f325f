/*
 * Fills the result panel shown after a death power upgrade. The open parameter chooses either the
 * single-attribute text for a normal upgrade or the star cost and gained attributes for a fast
 * one. The close button is hidden while the panel opens and shown once opening finishes. After the
 * panel has closed, a tween is played for the attribute type recorded by the last normal result.
 * Only SetNormal assigns that type.
 */
using UnityEngine;
using System.Text;
using System.Diagnostics;

/// <summary>
/// 死亡能力升阶结果面板
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class DeathPowerUpgradeResultPanel : MonoBehaviour
{
    public GameObject closeBtn;
    public UILabel textLabel;
    public UIPlayTween atkTween;
    public UIPlayTween defTween;
    public UIPlayTween spTween;
    public UIPlayTween hpTween;
    public UIPlayTween mpTween;
    public UIPlayTween criTween;
    public UILabel atked;
    public UILabel defed;
    public UILabel hped;
    public UILabel sped;
    public UILabel crited;
    public UILabel labelStarCost;
    public UIGrid attributeGrid;
    public GameObject fastRoot;

    private OpenClosePanel _selfOpenClosePanel;
    private AttributeType _curAttributeType;

    #region UNITY
    private void Awake()
    {
        // Only closeBtn is checked; if it is missing, no panel events are bound.
        if (
        closeBtn == null
        )
        {
            if (Global.DEBUG)
            {
                // Written out in full because System.Diagnostics also defines a Debug class.
                UnityEngine.Debug.LogWarning("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();

        _selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        _selfOpenClosePanel.OnOpenFinishedEvent += OnPanelOpenFinished;
        _selfOpenClosePanel.OnCloseFinishedEvent += OnPanelCloseFinished;
    }


    private void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
            _selfOpenClosePanel.OnOpenFinishedEvent -= OnPanelOpenFinished;
            _selfOpenClosePanel.OnCloseFinishedEvent -= OnPanelCloseFinished;
        }
    }

    #endregion

    /// <summary>
    /// StartOpen
    /// </summary>
    /// <param name="param">Parameter.</param>
    private void OnPanelStartOpen(object param)
    {
        // param must be a boxed DeathPowerPanel.UpgradeMode, as DeathPowerPanel passes. Unboxing
        // anything else throws InvalidCastException, and null throws NullReferenceException.
        DeathPowerPanel.UpgradeMode mode = (DeathPowerPanel.UpgradeMode)param;

        closeBtn.gameObject.SetActive(false);

        // The fast-only section is visible only in Fast mode.
        fastRoot.SetActive(mode == DeathPowerPanel.UpgradeMode.Fast);

        if (mode == DeathPowerPanel.UpgradeMode.Normal)
        {
            SetNormal();
        }
        else if (mode == DeathPowerPanel.UpgradeMode.Fast) 
        {
            SetFast();
        }
    }

    /// <summary>
    /// 普通解锁
    /// </summary>
    private void SetNormal() 
    {
        // Reads the current id, which after a successful upgrade is the level just reached, and
        // shows the first attribute of its buff.
        int curId = Singleton<GameManager>.Instance.DeathPowerMgr.CurDeathPowerId;
        DeathPowerConfig deathPowerConfig = Singleton<ConfigManager>.Instance.DeathPowerConfig.GetConfigById(curId);
        AttributeTypeValueEx attributeValue = Singleton<ConfigManager>.Instance.SystemBuff.GetConfigById(deathPowerConfig.BuffId).Attributes[0];

        // Stored for PlayTextTween, which runs after the panel closes.
        _curAttributeType = (AttributeType)attributeValue.type;

        // Global.defaultStringBuilder is a shared builder, so it is cleared before use and read
        // out once at the end.
        StringBuilder strBuilder = Global.defaultStringBuilder;
        strBuilder.Clear();

        switch (_curAttributeType) 
        {
            case AttributeType.Atk:
                strBuilder.AppendFormat(LanUtil.GetLanStr(5802), attributeValue.value);
                break;
            case AttributeType.Def:
                strBuilder.AppendFormat(LanUtil.GetLanStr(5805), attributeValue.value);
                break;
            case AttributeType.Sp:
                strBuilder.AppendFormat(LanUtil.GetLanStr(5804), attributeValue.value);
                break;
            case AttributeType.Hp:
                strBuilder.AppendFormat(LanUtil.GetLanStr(5801), attributeValue.value);
                break;
            case AttributeType.Mp:
                strBuilder.AppendFormat(LanUtil.GetLanStr(5803), attributeValue.value);
                break;

            //Crit value现阶段配表都是一位小数, 所以只取一位小数
            case AttributeType.Crit:
                // Crit is scaled by 100 and shown with one decimal: 0.05 becomes "5.0". An
                // unlisted type leaves the builder empty.
                strBuilder.AppendFormat(LanUtil.GetLanStr(5806), (attributeValue.value * 100).ToString("0.0"));
                break;
            default:
                break;
        }

        textLabel.text = string.Format(LanUtil.GetLanStr(5817), strBuilder.ToString());
    }

    /// <summary>
    /// 快速解锁
    /// </summary>
    private void SetFast() 
    {
        //刷新文本
        textLabel.text = LanUtil.GetLanStr(129375);
        // In fast mode the panel shows the manager's current star cost, not a value from config.
        int costStarCount = Singleton<GameManager>.Instance.DeathPowerMgr.CurCostStar;
        labelStarCost.text = string.Format(LanUtil.GetLanStr(129376), costStarCount);

        UpdateAttribute();
    }

    /// <summary>
    /// 刷新属性
    /// </summary>
    private void UpdateAttribute() 
    {
        // Each gain is rounded up and its label is shown only when the result is above 0. Example:
        // atk 0.2 becomes 1 and is shown; atk 0 hides the label.
        CharacterAttributesMin info = Singleton<GameManager>.Instance.DeathPowerMgr.CurUpAttributes;
        int attack = Mathf.CeilToInt(info.atk);
        if (attack > 0)
        {
            atked.text = string.Format(LanUtil.GetLanStr(3102), attack);
            atked.gameObject.SetActive(true);
        }
        else 
        {
            atked.gameObject.SetActive(false);
        }

        int def = Mathf.CeilToInt(info.def);
        if (def > 0)
        {
            defed.text = string.Format(LanUtil.GetLanStr(3103), def);
            defed.gameObject.SetActive(true);
        }
        else
        {
            defed.gameObject.SetActive(false);
        }

        int hp = Mathf.CeilToInt(info.hp);
        if (hp > 0)
        {
            hped.text = string.Format(LanUtil.GetLanStr(3101), hp);
            hped.gameObject.SetActive(true);
        }
        else
        {
            hped.gameObject.SetActive(false);
        }

        int sp = Mathf.CeilToInt(info.sta);
        if (sp > 0)
        {
            sped.text = string.Format(LanUtil.GetLanStr(3104), sp);
            sped.gameObject.SetActive(true);
        }
        else
        {
            sped.gameObject.SetActive(false);
        }

        float crit = info.crit;
        if (crit > 0)
        {
            // The text template depends on the third decimal. Example: crit 0.05 gives 50, and 50
            // % 10 == 0 selects 32; crit 0.055 gives 55 and selects 34.
            int id = Mathf.RoundToInt(crit * 1000f) % 10 == 0 ? 32 : 34;
            crited.text = string.Format(LanUtil.GetLanStr(id), crit).ToString();
            crited.gameObject.SetActive(true);
        }
        else
        {
            crited.gameObject.SetActive(false);
        }

        // Re-lays out the grid after labels have been shown or hidden.
        attributeGrid.Reposition();
    }
    /// <summary>
    /// PanelOpenFinished
    /// </summary>
    private void OnPanelOpenFinished()
    {
        // The close button appears only after opening finishes, so the panel can't be closed
        // mid-animation.
        closeBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// PanelCloseFinished
    /// </summary>
    private void OnPanelCloseFinished()
    {
        // The attribute tween starts only once the result panel has fully closed.
        PlayTextTween();
    }

    /// <summary>
    /// 播放属性增加后的精灵特效
    /// </summary>
    private void PlayTextTween() 
    {
        // Plays the tween for the last type stored by SetNormal; an unlisted type plays nothing.
        switch (_curAttributeType) 
        {
            case AttributeType.Atk:
                atkTween.PlayForward();
                break;
            case AttributeType.Def:
                defTween.PlayForward();
                break;
            case AttributeType.Sp:
                spTween.PlayForward();
                break;
            case AttributeType.Hp:
                hpTween.PlayForward();
                break;
            case AttributeType.Mp:
                mpTween.PlayForward();
                break;
            case AttributeType.Crit:
                criTween.PlayForward();
                break;
            default:
                break;
        }
    }
}
