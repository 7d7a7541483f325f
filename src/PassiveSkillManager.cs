/*
 * Keeps passive skill templates by id, parsed from the PassiveSkillConfig text asset with
 * Json.NET. LoadTemplateAsync is a coroutine: it waits for the asset, then hands the text to
 * GameInitializer as an async task whose callback parses it and clears AsyncTaskId. LoadTemplate
 * is the blocking path: it waits on a pending task, otherwise it parses on the spot unless
 * templates already exist. GetTemplate, CreateInstance and GetPassiveSkillDesc read the
 * dictionary, so a load must have finished first. SaveTemplate builds sample templates in code and
 * writes them out in the same JSON form.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;

using UnityEngine;
using UnityEngine.Events;

using Newtonsoft.Json;

public class PassiveSkillManager : Singleton<PassiveSkillManager>
{
	/// <summary>
	/// Null until a load completes; LoadTemplateFromJson never leaves it null.
	/// </summary>
	private Dictionary<int, PassiveSkill> _passiveSkillTemplateDict;

	/// <summary>
	/// 0 means no async parse is pending; otherwise it holds the id returned by AddAsyncTask.
	/// Writes go through Interlocked.Exchange.
	/// </summary>
	private int _asyncTaskId;

	public int AsyncTaskId 
	{
		get { return _asyncTaskId; }
		private set { Interlocked.Exchange(ref _asyncTaskId, value); }
	}

	protected override void Awake()
	{
		base.Awake();
	}

	public IEnumerator LoadTemplateAsync()
	{
		float startTime = Time.realtimeSinceStartup;
		TextAsset textAsset = null;

		var resourcesMgr = Singleton<ResourcesManager>.Instance;
		// The callback only captures the asset; the loop below decides when loading is done by
		// polling IsFinishLoad.
		resourcesMgr.LoadAssetAsyn<TextAsset>("PassiveSkillConfig", (assetName, asset, param) =>
		{
			textAsset = asset;
		}, null);

		while(!resourcesMgr.IsFinishLoad("PassiveSkillConfig"))
		{
			yield return null;
		}

		string serialized = textAsset.text;
		if (Global.LOG)
			Debug.LogFormat("Finish load passive skill text, elapsed: {0}, start async load!", Time.realtimeSinceStartup - startTime);

		// The id is stored before returning, so a LoadTemplate call made in the meantime waits on
		// this task instead of loading a second time.
		AsyncTaskId = Singleton<GameInitializer>.Instance.AddAsyncTask(LoadTemplateCallback, serialized);
		resourcesMgr.UnloadAsset("PassiveSkillConfig");
	}

	private void LoadTemplateCallback(object threadContext)
	{
		string serialized = threadContext as string;
		LoadTemplateFromJson(serialized);
		// Cleared only after parsing, so a later LoadTemplate sees 0 together with a non-null
		// dictionary and returns.
		AsyncTaskId = 0;
	}

	private void LoadTemplateFromJson(string json)
	{
		// Auto type-name handling honours the $type markers written for runtime types that differ
		// from PassiveSkill, so each entry comes back as its own subclass.
		JsonSerializerSettings jsonSetting = new JsonSerializerSettings
		{
			TypeNameHandling = TypeNameHandling.Auto
		};

		_passiveSkillTemplateDict = JsonConvert.DeserializeObject<Dictionary<int, PassiveSkill>>(json, jsonSetting);
		// If the JSON yields null, an empty dictionary is used instead, and lookups then miss
		// rather than throw.
		if (_passiveSkillTemplateDict == null)
		{
			if (Global.DEBUG)
				Debug.LogWarning("Failed to load Passive skill template!");
			_passiveSkillTemplateDict = new Dictionary<int, PassiveSkill>();
		}
	}

	public void LoadTemplate()
	{
		int taskId = AsyncTaskId;
		if (taskId != 0)
		{
			// This returns once the wait ends, without parsing again here.
			Singleton<GameInitializer>.Instance.WaitForAsyncTask(taskId);
			return;
		}

		// Templates already loaded: repeated calls do nothing.
		if (_passiveSkillTemplateDict != null)
			return;

		float startTime = Time.realtimeSinceStartup;
		var resourcesMgr = Singleton<ResourcesManager>.Instance;
		TextAsset textAsset = resourcesMgr.LoadAsset<TextAsset>("PassiveSkillConfig");

		LoadTemplateFromJson(textAsset.text);
		resourcesMgr.UnloadAsset("PassiveSkillConfig");

		if (Global.LOG)
		{
			Debug.Log(string.Format("Finish load passive skill config, elapsed: {0}", Time.realtimeSinceStartup - startTime));
		}
	}

	public PassiveSkill GetTemplate(int id)
	{
		PassiveSkill skill = null;
		// An unknown id returns null; the warning is logged only in debug builds.
		if (!_passiveSkillTemplateDict.TryGetValue(id, out skill))
		{
			if (Global.DEBUG)
				Debug.LogWarning(string.Format("Invalid passive skill {0}!", id));
		}
		return skill;
	}

	public PassiveSkill CreateInstance(int id)
	{
		PassiveSkill template = GetTemplate(id);
		if (template == null)
		{
			// Unknown ids give null, so callers must check the result.
			return null;
		}
		return template.DeepClone();
	}

	public string GetPassiveSkillDesc(int skillId, int level)
	{
		PassiveSkill template = GetTemplate(skillId);
		if (template != null)
		{
			return template.GetDesc(level);
		}
		// Unknown ids give an empty description rather than null.
		return string.Empty;
	}

	private void SaveTemplate()
	{
		// Every skill id added below must be unique, because Dictionary.Add throws on a duplicate
		// key.
		Dictionary<int, PassiveSkill> dict = new Dictionary<int, PassiveSkill>();

		// HitBuff
		BuffConfig[][] buffConfigs = new[]
		{
			new[]
			{
				new BuffConfig(6, 1),
				new BuffConfig(7, 1)
			},
			new[]
			{
				new BuffConfig(6, 2),
				new BuffConfig(7, 2)
			}
		};
		float[] rates = new[] { 0.5f, 0.6f, 0.7f };
		// Ids 1 to 3 differ only in the integer after AttackType.Skill; all share the same buff
		// table and rates.
		HitBuffSkill skill = new HitBuffSkill(1, true, PassiveSkill.AffectTarget.Self, 102, 14015, buffConfigs, 1f, rates, AttackType.Skill, 2, ActorSpecialState.State.None, ActorBaseState.OnHurt, PassiveSkill.ActiveType.None);
		dict.Add(skill.Id, skill);

		skill = new HitBuffSkill(2, true, PassiveSkill.AffectTarget.Self, 102, 14015, buffConfigs, 1f, rates, AttackType.Skill, 3, ActorSpecialState.State.None, ActorBaseState.OnHurt, PassiveSkill.ActiveType.None);
		dict.Add(skill.Id, skill);

		skill = new HitBuffSkill(3, true, PassiveSkill.AffectTarget.Self, 102, 14015, buffConfigs, 1f, rates, AttackType.Skill, 1, ActorSpecialState.State.None, ActorBaseState.OnHurt, PassiveSkill.ActiveType.None);
		dict.Add(skill.Id, skill);

		// attribute buff
		AttributeBuffSkill.AttributeBoundary[] boundaries = new[]
		{
			new AttributeBuffSkill.AttributeBoundary{ minValue = 0.2f, maxValue = 0.7f},
			new AttributeBuffSkill.AttributeBoundary{ minValue = 0.2f, maxValue = 0.7f},
			new AttributeBuffSkill.AttributeBoundary{ minValue = 0.2f, maxValue = 0.7f}
		};

		var attrBuffSkill = new AttributeBuffSkill(
			4, true, PassiveSkill.AffectTarget.Self, 102, 14015, buffConfigs, 1f, 
			AttributeBuffSkill.AttributeType.Hp, boundaries, true, PassiveSkill.ActiveType.None);
		dict.Add(attrBuffSkill.Id, attrBuffSkill);

		// ActorBaseStateSkill
		var actorBaseStateSkill = new ActorBaseStateSkill(
			7, true, PassiveSkill.AffectTarget.Self, 102, 14015, buffConfigs, 1f, ActorBaseState.Attack, false, PassiveSkill.ActiveType.None);
		dict.Add(actorBaseStateSkill.Id, actorBaseStateSkill);

		// ActorMiscStateSkill
		var actorMiscStateSkill = new ActorMiscStateSkill(
			8, true, PassiveSkill.AffectTarget.Self, 102, 14015, buffConfigs, 1f, ActorMiscState.DefendBroken, PassiveSkill.ActiveType.None);
		dict.Add(actorMiscStateSkill.Id, actorMiscStateSkill);

		// ActorOnHurtStateSkill
		var actorOnHurtStateSkill = new ActorOnHurtStateSkill(
			9, true, PassiveSkill.AffectTarget.Self, 102, 14015, buffConfigs, 1f, ActorOnHurtState.Floating, PassiveSkill.ActiveType.None);
		dict.Add(actorOnHurtStateSkill.Id, actorOnHurtStateSkill);

		// ActorPreBaseStateSkill
		var actorPreBaseStateSkill = new ActorPreBaseStateSkill(
			10, true, PassiveSkill.AffectTarget.Self, 102, 14015, buffConfigs, 1f, ActorBaseState.Attack, PassiveSkill.ActiveType.None);
		dict.Add(actorPreBaseStateSkill.Id, actorPreBaseStateSkill);

		// AutomaticSkill
		var automaticSkill = new AutomaticSkill(
			11, true, PassiveSkill.AffectTarget.Self, 102, 14015, buffConfigs, 1f, PassiveSkill.ActiveType.None);
		dict.Add(automaticSkill.Id, automaticSkill);

		// CritDamageSkill
		var critDamageSkill = new CritDamageSkill(
			12, true, PassiveSkill.AffectTarget.Self, 102, 14015, buffConfigs, 1f, PassiveSkill.ActiveType.None);
		dict.Add(critDamageSkill.Id, critDamageSkill);

		// HurtBuffSkill
		var hurtBuffSkill = new HurtBuffSkill(
			13, true, PassiveSkill.AffectTarget.Self, 102, 14015, buffConfigs, 1f, rates, AttackType.Skill, ActorSpecialState.State.None, ActorBaseState.OnHurt, PassiveSkill.ActiveType.None);
		dict.Add(hurtBuffSkill.Id, hurtBuffSkill);

		// Same settings as LoadTemplateFromJson, so the $type markers written here are the ones
		// the loader reads.
		JsonSerializerSettings jsonSetting = new JsonSerializerSettings
		{
			TypeNameHandling = TypeNameHandling.Auto
		};

		string json = JsonConvert.SerializeObject(dict, Formatting.Indented, jsonSetting);
		// Saved under the asset name both loaders request, with a .txt extension.
		ResourceManager.SaveTextFile("PassiveSkillConfig", json, ".txt");
	}
}
