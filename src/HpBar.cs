/*
 * Draws a world-following health and mana bar for one actor on the HUD. SetActor drops any
 * previous actor, fades the children out and starts the Init coroutine. One frame later Init fills
 * the bars, points the follow component at the actor's attach point, shows the children and picks
 * either a skeleton-stage icon or a restrain icon. The bars then track the actor through its
 * health and mana events until UnInit unsubscribes, clears the follow target and deactivates the
 * object. The initialized flag, shared by Init, UnInit and OnDestroy, lets teardown run only after
 * Init has subscribed.
 */
using UnityEngine;
using System.Collections;

public class HpBar : MonoBehaviour
{
    public UIProgressBar hpBar;
    public UIProgressBar mpBar;
    public Vector3 hpBarOffset;
    public UISprite campSp;
    public UIWidget campSpRestrain;
    public UISprite skeletonBloder;

    /// <summary>
    /// Optional second bar, filled from StaticHp over MaxStaticHp.
    /// </summary>
    public UIProgressBar staticHpBar;

    /// <summary>
    /// Set only once Init has subscribed to the actor's events; UnInit does nothing while it is
    /// false.
    /// </summary>
    private bool initialized = false;

    private ActorBasicState _actor;
    private UIFollowTarget _followTarget;

    public ActorBasicState Actor { get { return _actor; } }

    void Awake()
    {
        if (hpBar == null || mpBar == null)
        {
            Debug.LogError("No Hp bar binded!");
        }
        _followTarget = GetComponent<UIFollowTarget>();
        campSp.gameObject.SetActive(false);
        skeletonBloder.gameObject.SetActive(false);
    }

    void SetActiveChild(bool isActive)
    {
        // The hidden state is a tiny nonzero alpha rather than deactivation, so the child
        // GameObjects stay active and only fade.
        float alpha = isActive ? 1.0f : 0.004f;
        if (hpBar != null)
        {
            hpBar.alpha = alpha;
        }
        if (mpBar != null)
        {
            mpBar.alpha = alpha;
        }
        if (campSp != null)
        {
            campSp.alpha = alpha;
        }
        if (campSpRestrain != null)
        {
            campSpRestrain.alpha = alpha;
        }

        if (skeletonBloder != null)
        {
            skeletonBloder.alpha = alpha;
        }
    }

    public void SetActor(ActorBasicState actor)
    {
        if (_actor != null)
        {
            // UnInit deactivates this GameObject and clears _actor; the SetActive(true) below
            // reactivates it for the new actor.
            UnInit();
        }

        if (actor == null)
        {
            // A null actor leaves the bar torn down and inactive, as long as an earlier Init had
            // finished.
            return;
        }

        _actor = actor;
        gameObject.SetActive(true);
        
        // Children stay nearly invisible until Init has placed the bar, so it does not show at a
        // stale position in the meantime.
        SetActiveChild(false);
        StartCoroutine(Init());
    }

    private IEnumerator Init()
    {
        yield return null;
        initialized = true;
        // Both handlers ignore their delta and read the actor's current values, so a zero delta
        // just refreshes the bars.
        OnHealthChanged(0f, ActorBasicState.HpChangeMiscType.Default);
        OnManaChanged(0f);

        if (_followTarget != null)
        {
            ActorAttachPoint atp = _actor.AttachPoint;
            _followTarget.Target = atp.BaseTransform;
            // The follow offset is the prefab's hpBarOffset plus the actor's floor offset at its
            // attach point.
            _followTarget.targetOffset = hpBarOffset + atp.LocalFloorOffset;
            _followTarget.UpdatePos();
        }

        SetActiveChild(true);

        SystemGlobalConfig config = SystemGlobalConfigs.GetSystemGlobalConfig(GameManager.Instance.Battle.CurBattleSystemType);
        // Restrain display is on only when the current battle system's config has EnableRestrain
        // equal to 1.
        bool isEnabelRestrain = config.EnableRestrain == 1;

        if (campSpRestrain != null)
            campSpRestrain.alpha = isEnabelRestrain ? 1f : 0.004f;

        bool isSkeleton = _actor.FormType == FormType.Skeleton;

        // A skeleton-form actor always gets the skeleton-stage icon, even with restrain enabled;
        // other actors get the restrain icon only when it is enabled.
        if (isSkeleton)
        {
            SetSkeletonImg();
        }
        else if(isEnabelRestrain)
        {
            SetRestrainImg();
        }

        // Subscribing last means the handlers only run once the bars, position and icons are set
        // up.
        _actor.OnHealthChangedEvent += OnHealthChanged;
        _actor.OnManaChangedEvent += OnManaChanged;

    }



    /// <summary>
    /// Looks up the icon for the actor's SkeletonStage, shows it on skeletonBloder, and then hides
    /// the restrain icon so the two never show together.
    /// </summary>
    private void SetSkeletonImg()
    {
        if (skeletonBloder != null)
        {
            ResourceConfig resourceConfig;
            ResourceConfig.Resource resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.SoulSkeletonStage, _actor.SkeletonStage,
                                                                          out resourceConfig);
            if (resourceConfig != null)
            {
                skeletonBloder.atlas = resourceConfig.IconAtlas;
                skeletonBloder.spriteName = resource.iconSprite;
                skeletonBloder.gameObject.SetActive(true);
            }
        }

        campSp.gameObject.SetActive(false);
    }

    /// <summary>
    /// Maps the Restrain value from the actor's character config, through the icon config, to an
    /// icon id. It shows that icon on campSp and hides the skeleton icon.
    /// </summary>
    private void SetRestrainImg()
    {
        if (campSp != null)
        {
            ConfigManager cm = ConfigManager.Instance;
            int id = _actor.Id;
            CharacterConfig config = cm.Character.GetConfigById(id);
            if (config != null)
            {
                int camp = cm.IconConfig.GetIconId(IconSystemId.Restrain, config.Restrain);
                ResourceConfig resourceConfig = null;
                ResourceConfig.Resource resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, camp, out resourceConfig);
                if (resource != null)
                {
                    campSp.atlas = resourceConfig.IconAtlas;
                    campSp.spriteName = resource.iconSprite;
                    campSp.gameObject.SetActive(true);
                }
            }
        }

        skeletonBloder.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reverses Init: removes both event handlers, drops the actor, clears the follow target, hides
    /// the restrain icon and deactivates the bar.
    /// </summary>
    private void UnInit()
    {
        if (!initialized)
        {
            return;
        }

        initialized = false;
        if (_actor != null)
        {
            _actor.OnHealthChangedEvent -= OnHealthChanged;
            _actor.OnManaChangedEvent -= OnManaChanged;
            _actor = null;
        }

        if (_followTarget != null)
        {
            _followTarget.Target = null;
        }

        if (campSp != null)
        {
            campSp.gameObject.SetActive(false);
        }

        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        if (initialized == false) return;
        UnInit();
    }

    private void OnHealthChanged(float delta, ActorBasicState.HpChangeMiscType type)
    {
        // The fill fraction is Health over MaxHealth; for example, 30 of 120 gives 0.25.
        hpBar.value = _actor.Health / _actor.MaxHealth;

        if (staticHpBar != null)
        {
            float maxStaticHp = _actor.MaxStaticHp;
            // A zero MaxStaticHp shows an empty bar instead of dividing by zero.
            staticHpBar.value = maxStaticHp == 0 ? 0 : _actor.StaticHp / _actor.MaxStaticHp;
        }
    }

    private void OnManaChanged(float delta)
    {
        mpBar.value = _actor.Mana / _actor.MaxMana;
    }
}
