/*
 * Shows one skill of the soul skeleton panel. initValue sets the lock overlay, the in-use marker,
 * and the icon, which is grayed when the skill is inactive; it plays the unlock effect when asked
 * and refreshes the prepare effect. A click raises SelectEvent with the skill id.
 */
using UnityEngine;

public class SoulSkeletonSkillItem : MonoBehaviour
{
    public OneTimeEffect activeEffect;
    public OneTimeEffect prepareEffect;
    public GameObject lockRoot;
    public GameObject usedRoot;

    private UIButton _btnSkill;
    private UISprite _icon;
    private int _id;

    void Awake()
    {
        if (lockRoot == null || usedRoot == null || activeEffect == null || prepareEffect == null)
        {
            if (Global.DEBUG)
                Debug.LogError("SoulSkeletonSkillItem component not bind!");
        }

        // The button and the sprite are taken from this item's own GameObject.
        _btnSkill = GetComponent<UIButton>();
        _icon = GetComponent<UISprite>();

        EventDelegate.Add(_btnSkill.onClick, OnSKillClick);
    }

    /// <summary>
    /// SoulSkeletonPanel subscribes here to open the skill detail panel for the given id.
    /// </summary>
    public event Callback<int> SelectEvent;

    public void initValue(int id, bool isUnlock)
    {
        _id = id;
        SoulSkeletonMgr skeletonMgr = GameManager.Instance.SoulSkeletonMgr;

        bool isActive = skeletonMgr.IsSkillActive(_id);
        lockRoot.SetActive(!isActive);
        // The in-use marker comes from IsSkillEnable, separately from the lock state.
        usedRoot.SetActive(skeletonMgr.IsSkillEnable(_id));

        SpiritSkeletonSkillsConfig conf = SoulSkeletonMgr.GetSpiritSkeletonSkillsConfig(_id);

        ResourceConfig resourceConfig = null;
        ResourceConfig.Resource resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.SoulSkill, conf.Icon, out resourceConfig);
        _icon.spriteName = resource.iconSprite;
        _icon.CustomMaterial = isActive ? null : UIManager.Instance.DesaturateMaterial;

        if (isUnlock)
        {
            activeEffect.ForcePlayEffect();
        }

        UpdatePrepareEffect(true);
    }

    public void UpdatePrepareEffect(bool show)
    {
        if (show)
        {
            SoulSkeletonMgr skeletonMgr = GameManager.Instance.SoulSkeletonMgr;
            // The prepare effect plays only for the skill the manager reports as about to
            // activate. All other skills have it stopped.
            if (skeletonMgr.IsWillActiveSkillId(_id))
            {
                prepareEffect.ForcePlayEffect();
            }
            else
            {
                StopEffect();
            }
        }
        else
        {
            StopEffect();
        }
    }

    void StopEffect()
    {
        // The effect is stopped only if it is spawned.
        if (prepareEffect.IsSpawned)
        {
            prepareEffect.StopEffect();
        }
    }

    void OnSKillClick()
    {
        if (SelectEvent != null)
        {
            SelectEvent(_id);
        }
    }
}
