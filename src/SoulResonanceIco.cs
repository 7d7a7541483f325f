/*
 * Shows one soul resonance icon, with an optional name, level, upgrade notice and lock tag; each
 * optional part is skipped when unbound. The object overload stores the resonance, which the
 * up-info panel and unselect actions later use. The id and level overload does not change the
 * stored resonance.
 */
using System;
using UnityEngine;

public class SoulResonanceIco : MonoBehaviour
{
    public UISprite soulResonanceIco;
    public UILabel nameLab;
    public UILabel levelLab;
    public GameObject upNoticeObj;
    public GameObject lockTagObj;
    public OpenClosePanel soulResonanceUpInfoPanel;

    private SoulResonance _soulResonance;


    private void Awake()
    {
        if (this.soulResonanceIco == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("SoulResonanceIco bind error");
            }
            return;
        }
    }

    /// <summary>
    /// Hides only the sprite. The labels and tags keep their last state.
    /// </summary>
    public void ResetEmptySkill()
    {
        this.soulResonanceIco.gameObject.SetActive(false);
    }

    public void UpdateSoulResonance(SoulResonance soulResonance)
    {
        this._soulResonance = soulResonance;
        this.soulResonanceIco.gameObject.SetActive(true);
        this.UpdateSoulResonance(soulResonance.SkillId, soulResonance.Level);
    }

    public void UpdateSoulResonance(int resonanceId, int resonanceLevel)
    {
        this.soulResonanceIco.gameObject.SetActive(true);

        ResourceConfig config = null;
        // When no resource is found, the sprite name and atlas keep their previous values.
        ResourceConfig.Resource resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.SoulResonance, resonanceId, out config);
        if (resource != null)
        {
            this.soulResonanceIco.spriteName = resource.iconSprite;
            this.soulResonanceIco.atlas = config.IconAtlas;
        }

        if (this.nameLab != null)
        {
            SoulResonanceConfig soulResonanceConfig = Singleton<ConfigManager>.Instance.SoulResonanceConfig.GetConfigById(resonanceId);
            this.nameLab.text = LanUtil.GetLanStr(soulResonanceConfig.Name);
        }

        if (this.levelLab != null)
        {
            this.levelLab.text = string.Format(LanUtil.GetLanStr(102001), resonanceLevel);
        }

        if (upNoticeObj != null)
        {
            // The notice shows when the manager's list of upgradable resonances contains this id.
            upNoticeObj.SetActive(Singleton<GameManager>.Instance.SoulResonanceMgr.CanUpgradeSoulResonanceList.Contains(resonanceId));
        }

        if (lockTagObj != null)
        {
            // Level 0 counts as not yet unlocked.
            lockTagObj.SetActive(resonanceLevel == 0);
        }
    }

    public void OnOpenSoulResonanceUpPanel()
    {
        if (this.soulResonanceUpInfoPanel != null)
        {
            soulResonanceUpInfoPanel.Open();
            SoulResonanceUpInfoPanel panel = soulResonanceUpInfoPanel.GetComponent<SoulResonanceUpInfoPanel>();
            panel.UpdateSoulResonance(this._soulResonance);
        }
    }

    public void OnCancelSelectedSoulResonance()
    {
        Singleton<GameManager>.Instance.SelectSoulResonanceMgr.UnSelect(this._soulResonance.SkillId);
    }
}
