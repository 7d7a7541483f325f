/// <summary>
/// Passive skill that keeps its buffs in step with the owner's hurt state. Each hurt-state change
/// is tested against the configured flag mask. The buffs are added when the result turns into a
/// match and removed when it turns back. Only transitions act, so repeated events with the same
/// outcome do nothing.
/// </summary>
public class ActorOnHurtStateSkill : PassiveSkill
{
	private ActorOnHurtState _state;
	
	/// <summary>
	/// Gets or sets the state.
	/// </summary>
	/// <value>
	/// The state.
	/// </value>
	public ActorOnHurtState State
	{
		get
		{
			return _state;
		}
		set
		{
			_state = value;
		}
	}

	public ActorOnHurtStateSkill()
	{
		
	}
	
	public ActorOnHurtStateSkill(int id, bool isAwaysAdd, AffectTarget targetType,
		int descId, int nameId, BuffConfig[][] buffList, float delay, 
		ActorOnHurtState state, ActiveType enableType)
		: base(id, isAwaysAdd, targetType, descId, nameId, buffList, delay, enableType)
	{
		if(Global.DEBUG)
		{
			if(TargetType != AffectTarget.Self &&
				TargetType != AffectTarget.Teammates &&
				TargetType != AffectTarget.AllEnemies)
			{
				UnityEngine.Debug.LogWarning(string.Format("ActorOnHurtStateSkill: invalid Target type {0}!", TargetType));
			}
		}
		
		_state = state;
	}
	
	protected ActorOnHurtStateSkill(ActorOnHurtStateSkill source)
		: base(source.Id, source.IsAwaysAdd, source.TargetType,
		source.DescId, source.NameId, source.BuffList, source.Delay, source.EnableType)
	{
		_state = source._state;
	}
	
	public override PassiveSkill DeepClone()
	{
		return new ActorOnHurtStateSkill(this);
	}
	
	protected override void OnEnable()
	{
        _basic.OnHurtStateChangedEvent += OnHurtStateChanged;
	}
	
	protected override void OnDisable()
	{
        _basic.OnHurtStateChangedEvent -= OnHurtStateChanged;
	}

    /// <summary>
    /// Last match result; it starts false, so a first event that does not match is ignored rather
    /// than removing anything.
    /// </summary>
    private bool _isMatched;
    private void OnHurtStateChanged(ActorOnHurtState state)
    {
        bool matched = ((_state & state) != 0);
        // Example: with mask A|B, events A, B, then none give match, match, no match; only the
        // first and third change the buffs.
        if(_isMatched == matched)
        {
            return;
        }

        _isMatched = matched;

        if(_isMatched)
        {
            AddBuff();
        }
        else
        {
            RemoveBuff();
        }
    }

	public override string GetDesc(int level)
	{	
		return string.Format(LanUtil.GetLanStr(DescId), GetBuffDesc(level));
	}
}
