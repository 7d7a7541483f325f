/*
 * Shows combat warnings for one bound actor: a low-health overlay, defence-broken feedback, and
 * stacked notices when a skill is cooling or lacks MP, or when a dash fails. SetActor subscribes
 * to the actor and its attack component. UnBindPlayer removes those subscriptions and runs on a
 * new actor, on death, when the panel starts closing, and on destroy. Notices are kept in order of
 * their last trigger and restacked vertically.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class WarningPanel : MonoBehaviour 
{
	public UIPlayTween mpLowTween;
	public UIPlayTween spLowTween;
	public UIPlayTween skillCDTween;
	public UIPlayTween hpLowTween;
	public UIWidget hpLowRoot;
	public UIPlayTween defenceBrokenTween;

	public UILabel spLowLable;
	
	public float offsetY;
	public float initPosY;
	
	/// <summary>
	/// Notice widgets ordered by most recent trigger, with the newest last; each widget appears at
	/// most once.
	/// </summary>
	List<UIWidget> _activeStateList = new List<UIWidget>();
	UIWidget mpLowWidget;
	UIWidget spLowWidget;
	UIWidget skillCDWidget;
	
	ActorBasicState _actor;
	ActorAttackState _attacker;
	
	/// <summary>
	/// The last applied low-health state; the setter only touches the overlay when this value
	/// changes.
	/// </summary>
	bool _isHpLowTriggered = false;
	float _lowHpTrigger;

	OpenClosePanel _selfOpenClosePanel;
	
	void Awake()
	{
		// If any binding is missing, setup stops here, so _selfOpenClosePanel stays null and
		// OnDestroy has to check it.
		if(mpLowTween == null || spLowTween == null || skillCDTween == null || hpLowTween == null || defenceBrokenTween == null ||
           spLowLable == null || hpLowRoot == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogError("Bind Error: bind objects can not be null.");
			}
			return;
		}
		
		mpLowWidget = mpLowTween.GetComponent<UIWidget>();
		spLowWidget = spLowTween.GetComponent<UIWidget>();
		skillCDWidget = skillCDTween.GetComponent<UIWidget>();

		_selfOpenClosePanel = GetComponent<OpenClosePanel>();
		_selfOpenClosePanel.OnCloseStartEvent += OnPanelCloseStart;
	}
	
	void Start()
	{
		var configData = ConfigManager.Instance.GlobalSetting.GetConfigById(1);
		// Converts the configured integer threshold into a health fraction, which is compared
		// against current over max health.
		_lowHpTrigger = configData.LowHp * Global.INT_TO_FLOAT_FACTOR; // 10000
		// The overlay starts almost transparent rather than hidden, using the same value applied
		// whenever low health clears.
		hpLowRoot.alpha = 0.004f;
	}
	
	void OnDestroy()
	{
		if (_selfOpenClosePanel != null)
        	_selfOpenClosePanel.OnCloseStartEvent -= OnPanelCloseStart;
		UnBindPlayer();
	}

	void OnPanelCloseStart()
	{
		UnBindPlayer();
	}

	public void SetActor(ActorBasicState actor)
	{
		// Any previous actor is released first so its events no longer reach this panel.
		UnBindPlayer();
		if (actor == null)
		{
			return;
		}
		_actor = actor;
		_attacker = actor.Attack;
		if (_actor != null)
		{
			_actor.OnHealthChangedEvent += OnHealthChanged;
			_actor.OnDashFailedEvent += OnDashFailed;
			_actor.OnDefenceBrokenEvent += OnDefenceBroken;
			_actor.OnDeadEvent += OnPlayerDead;
			// Evaluates the low-health state immediately for the new actor instead of waiting for
			// its first health change.
			OnHealthChanged(0f, ActorBasicState.HpChangeMiscType.Default);
		}
		if (_attacker != null)
		{
			_attacker.OnCastSkillFailedEvent += OnCastSkillFailed;
		}
	}
	
	void OnPlayerDead(ActorBasicState actor)
	{
		UnBindPlayer();
	}
	
	void OnHealthChanged(float delta, ActorBasicState.HpChangeMiscType type)
	{
		// if health change trigger warning
		int curVal = Mathf.CeilToInt(_actor.Health);
		float totalVal = _actor.MaxHealth;
		float triggerVal = curVal / totalVal;
		IsHpLowTriggered = triggerVal < _lowHpTrigger;
		// At zero health the overlay is dimmed even though the low state stays set.
		if (_actor.Health == 0f) hpLowRoot.alpha = 0.004f;
	}
	
	bool IsHpLowTriggered
	{
		set
		{
			if (_isHpLowTriggered == value)
			{
				return;
			}
			_isHpLowTriggered = value;
			if (_isHpLowTriggered) 
			{
				hpLowRoot.alpha = 1f;
				hpLowTween.Play(true);
			}
			else
			{
				hpLowRoot.alpha = 0.004f;
			}
		}
	}
	
	void OnCastSkillFailed(SkillState skillState)
	{
		// Cooldown is checked first, so a state carrying both flags shows only the cooldown
		// notice.
		if ((skillState & SkillState.Cooling) != 0)
		{
			// skill CD
			skillCDTween.Play(true);
			CreateState(skillCDWidget);
			return;
		}
		
		if ((skillState & SkillState.NotEnoughMp) != 0)
		{
			// mp not enough
			mpLowTween.Play(true);
			CreateState(mpLowWidget);
			return;
		}
	}
	
	void OnDashFailed(DashFailedType failedType)
	{
		string str = string.Empty;
		if (failedType == DashFailedType.Cooling)
		{
			// dash cd
			str = LanUtil.GetLanStr(3851);
		}
		else if (failedType == DashFailedType.NotEnoughSp)
		{
			// sp not enough
			str = LanUtil.GetLanStr(3852);
		}

		// Failure types other than these two still play the notice, with empty text.
		spLowLable.text = str;
		spLowTween.Play(true);
		CreateState(spLowWidget);
	}

	void OnDefenceBroken(bool isBroken)
	{
		if (isBroken && !_actor.IsDying)
		{
			defenceBrokenTween.Play(true);
		}
	}
	
	void UnBindPlayer()
	{
		if (_actor != null)
		{
			_actor.OnHealthChangedEvent -= OnHealthChanged;
			_actor.OnDashFailedEvent -= OnDashFailed;
			_actor.OnDefenceBrokenEvent -= OnDefenceBroken;
			_actor.OnDeadEvent -= OnPlayerDead;
			_actor = null;
		}
		if (_attacker != null)
		{
			_attacker.OnCastSkillFailedEvent -= OnCastSkillFailed;
			_attacker = null;
		}
	}
	
	void CreateState(UIWidget widget)
	{
		var index = _activeStateList.IndexOf(widget);
		if (index >= 0)
		{
			_activeStateList.RemoveAt(index);
		}
		_activeStateList.Add(widget);
		Reposition();
	}
	
	/// <summary>
	/// Stacks notices upward from initPosY: the newest sits at initPosY and each older one is
	/// offsetY further. With three notices, index 0 goes to initPosY + 2*offsetY and index 2 to
	/// initPosY. A single notice keeps its current position.
	/// </summary>
	void Reposition()
	{
		if (_activeStateList.Count <= 1)
		{
			return;
		}
		
		var count = _activeStateList.Count;
		for (int i = 0; i < count; i++)
		{
			var widget = _activeStateList[i];
			widget.transform.localPosition = new UnityEngine.Vector3(0f, initPosY + offsetY * (count - i - 1), 0);
		}
	}
}
