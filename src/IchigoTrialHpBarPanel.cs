/*
 * Ties the trial's main-character HUD panel to one actor. Health comes from the trial manager's
 * player HP event, subscribed in Awake for the panel's whole life. Stamina comes from the bound
 * actor's stamina event, added in Init and removed in UnInit. SetActor swaps the bound actor and
 * passes its identity and the given level to the character info display.
 */
using UnityEngine;

public class IchigoTrialHpBarPanel : MonoBehaviour
{
    public CharacterInfoController characterInfo;
    public IchigoTrialHpBarController hpBarController;

    private OpenClosePanel _openClosePanel;
    private ActorBasicState _actor;

    private bool _initialized = false;

    /// <summary>
    /// Starting and maximum health for the bar, so it begins full until the trial manager reports a
    /// change.
    /// </summary>
    private const float MAX_HP = 15f;
   

    void Awake()
    {
        if (characterInfo == null || hpBarController == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("CharacterHpBarPanel component not bind!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();

        GameManager.Instance.TrialMgr.OnRecieveHpChangedEvent += OnHpChanged;
    }

    public bool IsOpen
    {
        get
        {
            return _openClosePanel.IsOpened;
        }
        set
        {
            // OpenPanel or ClosePanel is called only when the state really changes.
            if (_openClosePanel.IsOpened==value)
            {
                return;
            }
            if (value)
            {
                _openClosePanel.OpenPanel();
            }
            else
            {
                _openClosePanel.ClosePanel();
            }
        }
    }

    public void SetActor(ActorBasicState actor,int level)
    {
        if (_actor != null)
        {
            UnInit();
        }

        if (actor == null)
        {
            // Passing null only unbinds, which is how the HUD manager's UnBindActor releases the
            // actor.
            return;
        }

        _actor = actor;
        Init(level);
    }

    void OnDestroy()
    {
        UnInit();

        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            gameMgr.TrialMgr.OnRecieveHpChangedEvent -= OnHpChanged;
        }
    }

    private void UnInit()
    {
        if (!_initialized)
        {
            return;
        }

        _initialized = false;
        if (_actor != null)
        {
            _actor.OnStaminaChangedEvent -= OnStaminaChanged;
            _actor = null;
        }
    }

    private void Init(int level)
    {
        _initialized = true;
        

        _actor.OnStaminaChangedEvent += OnStaminaChanged;

        characterInfo.SetCharacter(_actor.Id, _actor.Stage, _actor.GrowthLevel, level);
        hpBarController.Init(MAX_HP, MAX_HP, _actor.Stamina, _actor.MaxStamina);
    }



    private void OnStaminaChanged(float delta)
    {
        hpBarController.Sp = _actor.Stamina;
    }

    private void OnHpChanged()
    {
        // Health is read from the trial manager's PlayerHp, not from the actor.
        hpBarController.Hp = GameManager.Instance.TrialMgr.PlayerHp;
    }
}
