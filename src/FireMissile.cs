/*
 * Spawns missile prefabs from a child transform tagged "MissileNode" and hands each one the attack
 * state that fired it. Fire sends one named missile with zeroed attack attributes. PlayAssistSkill
 * looks up the prefab group for the current skill id and fires every prefab in it with that
 * config's attributes. Both go through FireImpl, which spawns through ActorResourceManager and
 * calls Missile.OnFire.
 */
using UnityEngine;

[RequireComponent(typeof(ActorOrienter))]
[RequireComponent(typeof(BaseAttackState))]
[ExecuteInEditMode]
public class FireMissile : MonoBehaviour
{
	private ActorOrienter _orienter;
	private BaseAttackState _attacker;
	private Transform _missileNode;

	private void Start()
	{
		_orienter = GetComponent<ActorOrienter>();
		_attacker = GetComponent<BaseAttackState>();

		Transform t = transform;
		// If no child carries the tag, missiles spawn from the actor's own position and rotation.
		_missileNode = ComponentUtil.FindChildWithTag("MissileNode", t);
		if (_missileNode == null)
		{
			_missileNode = transform;
		}
	}

    void OnDrawGizmosSelected()
    {
        if (this._missileNode == null)
            return;

        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(this._missileNode.position, 0.05f);
    }

	/// <summary>
	/// Uses zero atk and abilityCrit and the default UseParent inheritance, so the missile's stats
	/// come from its owner.
	/// </summary>
	public void Fire(string name)
	{
		AttackAttributes attrs = new AttackAttributes();
		attrs.atk = 0f;
		attrs.abilityCrit = 0f;
		FireImpl(name, attrs);
	}

	private void FireImpl(string name, AttackAttributes attackAttributes, AttributesInheritType inheritType = AttributesInheritType.UseParent)
	{
		Transform missile = Singleton<ActorResourceManager>.Instance.Spawn(name, _missileNode.position, _missileNode.rotation, null, true);
		if (missile == null)
		{
			if (Global.DEBUG)
				Debug.LogWarning ("Failed to fire missile " + name);
			return;
		}
		Missile attack = missile.GetComponent<Missile>();
		if (attack == null)
		{
			if (Global.DEBUG)
				Debug.LogWarning ("Invalid missile prefab! " + name);
			return;
		}
		// A child attack state credits its parent as the owner. Without a parent, this actor's own
		// attacker is passed along with its facing.
		BaseAttackState p = _attacker.Parent;
		attack.OnFire(attackAttributes, p != null ? p : _attacker, inheritType, _orienter.IsFacingRight);
	}

	public void PlayAssistSkill(int index)
	{
		int curSkillId = _attacker.CurSkillId;
		// A skill id of 0 means no skill is active, so there is no config to look up.
		if (curSkillId == 0)
		{
			if (Global.DEBUG)
				Debug.LogWarning("Failed to play assist skill, cur skill id is 0");
			return;
		}
		SkillPrefabConfig assistPrefabs = SceneSingleton<SkillPrefabConfig>.Instance;
		SkillPrefabConfig.PrefabConfig prefabConfig = assistPrefabs.GetPrefabConfig(curSkillId);
		if (prefabConfig != null)
		{
			SkillPrefabConfig.PrefabGroup group = prefabConfig.GetPrefabGroup(index);
			if (group != null)
			{
				// Each prefab in the group is fired separately from the same node, and its
				// attributes are added to the owner's attributes.
				foreach (string prefabName in group.prefabList)
				{
					FireImpl(prefabName, prefabConfig.attributes, AttributesInheritType.Add);
				}
			}
		}
	}
}
