/*
 * Tracks one skill's mana cost, cooldown and readiness for its owner. Tick and OnCastSkill update
 * two flags, mana and cooling. Each flag setter that actually changes value rebuilds SkillState,
 * and the SkillState setter raises SkillStateChangedEvent only when the state differs. Init writes
 * the backing fields directly, so a reused object returns to Ready without raising the event.
 */
using UnityEngine;

public class SkillInstance
{
	private int _id;

	private int _slot;

	private float _manaCost;

	private float _cd;

	private float _additionalTenacity;

	private int _animatorSlot = 1;

	private bool _isCooling;

	private float _lastCastTime;

	private float _damageFactor = 1f;

	private bool _hasEnoughMp = true;

	/// <summary>
	/// Changed only through the SkillState setter, whose change check keeps listeners from seeing
	/// repeated values.
	/// </summary>
	private SkillState _skillState;
	

	public SkillInstance()
	{
	}

	public SkillInstance(int id, int slot, float manaCost, float cd, float damageFactor, float additionalTenacity)
	{
		this._id = id;
		this._slot = slot;
		this._manaCost = manaCost;
		this._cd = cd;
		this._damageFactor = damageFactor;
		this._additionalTenacity = additionalTenacity;
	}

	public event Callback <SkillState> SkillStateChangedEvent;

	public int Id
	{
		get
		{
			return this._id;
		}
	}

	public int Slot
	{
		get
		{
			return this._slot;
		}
	}

	public int AnimatorSlot
	{
		get
		{
			return this._animatorSlot;
		}
		set
		{
			this._animatorSlot = value;
		}
	}


	public bool IsCooling
	{
		get
		{
			return this._isCooling;
		}
		private set
		{
			if (this._isCooling == value)
			{
				return;
			}
			this._isCooling = value;
			this.UpdateSkillState();
		}
	}

	public float ManaCost
	{
		get
		{
			return this._manaCost;
		}
	}

	public float DamageFactor
	{
		get
		{
			return this._damageFactor;
		}
	}

	public float AdditionalTenacity
	{
		get
		{
			return this._additionalTenacity;
		}
	}

	public bool HasEnoughMp
	{
		get
		{
			return this._hasEnoughMp;
		}
		private set
		{
			if (this._hasEnoughMp == value)
			{
				return;
			}
			this._hasEnoughMp = value;
			this.UpdateSkillState();
		}
	}

	private void UpdateSkillState()
	{
		// States combine as flags: cooling while short of mana gives Ready | Cooling |
		// NotEnoughMp.
		SkillState skillState = SkillState.Ready;
		if (this._isCooling)
		{
			skillState |= SkillState.Cooling;
		}
		if (!this._hasEnoughMp)
		{
			skillState |= SkillState.NotEnoughMp;
		}
		this.SkillState = skillState;
	}

	/// <summary>
	/// Sets the state without the flag rebuild; the next change to either flag overwrites it.
	/// </summary>
	public void SetSkillState(SkillState state)
	{
		this.SkillState = state;
	}

	public SkillState SkillState
	{
		get
		{
			return this._skillState;
		}
		private set
		{
			if (this._skillState == value)
			{
				return;
			}
			this._skillState = value;
			if (this.SkillStateChangedEvent != null)
			{
				this.SkillStateChangedEvent(this._skillState);
			}
		}
	}

	public void Init(int id, int slot, float manaCost, float cd, float damageFactor, float additionalTenacity)
	{
		this._id = id;
		this._slot = slot;
		this._manaCost = manaCost;
		this._cd = cd;
		this._damageFactor = damageFactor;
		this._additionalTenacity = additionalTenacity;
		// Backing fields are written directly, which skips UpdateSkillState and the event.
		this._isCooling = false;
		this._lastCastTime = 0f;
		this._hasEnoughMp = true;
		this._skillState = SkillState.Ready;
	}

	public void Tick(float mana, float mpCostRatio)
	{
		// The cost is scaled by the ratio: cost 50 with ratio 0.8 needs 40 mana.
		this.HasEnoughMp = (mana >= this._manaCost * mpCostRatio);
		// Cooling ends once elapsed time strictly exceeds _cd: with cd 5 and a cast at 10, the
		// first tick after 15 clears it.
		if (this._isCooling && Singleton<TimeManager>.Instance.FixedTime - this._lastCastTime > this._cd)
		{
			this.IsCooling = false;
		}
	}

	public float CDLeft
	{
		get
		{
			// Goes negative after the cooldown has passed; before any cast it counts from a cast
			// time of 0.
			return this._cd - (Singleton<TimeManager>.Instance.FixedTime - this._lastCastTime);
		}
	}

	public float CD
	{
		get
		{
			return this._cd;
		}
	}


	public void OnCastSkill(float mana, float mpCostRatio)
	{
		this.HasEnoughMp = (mana >= this._manaCost * mpCostRatio);
		this.IsCooling = true;
		// Uses the same FixedTime clock that Tick and CDLeft compare against.
		this._lastCastTime = Singleton<TimeManager>.Instance.FixedTime;
	}
}
