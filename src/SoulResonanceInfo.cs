/*
 * One resonance slot with an icon, a description and empty or filled tags. UpdateSoulResonance
 * fills it from a resonance, and ResetSoulResonanceEmpty switches it to the empty look.
 */
using UnityEngine;

public class SoulResonanceInfo : MonoBehaviour
{
    public SoulResonanceIco soulResonanceIco;
    public UILabel desc;
    public GameObject notEmptyTag;
    public GameObject emptyTag;


    private void Awake()
    {
        if (this.soulResonanceIco == null
            || this.desc == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("SoulResonanceInfo bind error");
            }

            return;
        }
    }

    public void UpdateSoulResonance(SoulResonance soulResonance)
    {
        this.soulResonanceIco.UpdateSoulResonance(soulResonance);
        // The description comes from the manager, keyed by skill id and level.
        this.desc.text = SoulResonanceMgr.GetSoulResonanceDesc(soulResonance.SkillId, soulResonance.Level);

        if (this.emptyTag != null)
        {
            this.emptyTag.gameObject.SetActive(false);
        }
        if (this.notEmptyTag != null)
        {
            this.notEmptyTag.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Only the tags are switched. The icon and description keep whatever they last showed.
    /// </summary>
    public void ResetSoulResonanceEmpty()
    {
        this.emptyTag.gameObject.SetActive(true);
        this.notEmptyTag.gameObject.SetActive(false);
    }
}
