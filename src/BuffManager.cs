/*
 * Holds the buff templates parsed from the BuffConfig JSON text asset and hands out buff instances
 * built from them, reusing released instances. Templates load in one of two ways.
 * LoadTemplateAsync waits over frames for the asset, then queues LoadTemplateCallback as a
 * GameInitializer async task whose id stays in AsyncTaskId until the parse ends. LoadTemplate
 * loads synchronously, or waits on that pending task instead of parsing a second time.
 * GetTemplate, IsNegativeBuff and CreateInstance all read _buffTemplateDict, so one loader must
 * have run first, and released instances sit in _cachedBuffList until the next level starts
 * loading.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

using Newtonsoft.Json;

public class BuffManager : Singleton<BuffManager>
{
    /// <summary>
    /// Pool of released instances; CreateInstance takes the first entry whose runtime type equals
    /// the requested template's type.
    /// </summary>
    private List<Buff> _cachedBuffList = new List<Buff>();

    /// <summary>
    /// Template id to template buff; null until LoadTemplateFromJson runs, and LoadTemplate uses
    /// that null to decide whether loading is still needed.
    /// </summary>
    private Dictionary<int, Buff> _buffTemplateDict;

    private int _curBuffId;

    public int CurBuffId
    {
        get { return _curBuffId; }
        set { _curBuffId = value; }
    }

    protected override void Awake()
    {
        base.Awake();
        // Every level load empties the pool, so pooled instances never outlive the level they were
        // released in.
        Singleton<LevelManager>.Instance.LevelStartLoadingEvent += new Callback<string>(OnLevelUnload);
    }

    protected override void OnDestroy()
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        // The LevelManager singleton may already be gone during teardown, so the handler is
        // removed only when it still exists; a new delegate for the same method and target still
        // matches the subscribed one.
        if (levelMgr != null)
        {
            levelMgr.LevelStartLoadingEvent -= new Callback<string>(OnLevelUnload);
        }
        base.OnDestroy();
    }

    private void OnLevelUnload(string newLevel)
    {
        _cachedBuffList.Clear();
    }

    /// <summary>
    /// Id of the pending async parse task, 0 when none; LoadTemplateCallback writes it back to 0
    /// from the task, and the setter uses Interlocked.Exchange for that write.
    /// </summary>
    private int _asyncTaskId;
    public int AsyncTaskId
    {
        get { return _asyncTaskId; }
        set { Interlocked.Exchange(ref _asyncTaskId, value); }
    }

    /// <summary>
    /// Coroutine: starts the asset load, yields one frame at a time until ResourcesManager reports
    /// BuffConfig finished, then queues the parse as an async task and unloads the asset.
    /// </summary>
    public IEnumerator LoadTemplateAsync()
    {
        float startTime = Time.realtimeSinceStartup;

        TextAsset textAsset = null;
        Singleton<ResourcesManager>.Instance.
            LoadAssetAsyn<TextAsset>("BuffConfig", (assetName, asset, param) => { textAsset = asset; }, null);

        while (!Singleton<ResourcesManager>.Instance.IsFinishLoad("BuffConfig"))
        {
            yield return null;
        }

        // The text is taken out before UnloadAsset below, so the task receives only the string.
        string serialized = textAsset.text;

        if (Global.LOG)
        {
            Debug.Log(string.Format("Finish load buff text, elapsed: {0}, start async load!",
                                     Time.realtimeSinceStartup - startTime));
        }

        // Storing the task id lets a later LoadTemplate call wait on this parse rather than load
        // and parse the file again.
        AsyncTaskId = Singleton<GameInitializer>.Instance.AddAsyncTask(LoadTemplateCallback, serialized);
        Singleton<ResourcesManager>.Instance.UnloadAsset("BuffConfig");
    }

    /// <summary>
    /// Runs as the async task; the context object is the JSON string passed to AddAsyncTask.
    /// Resetting AsyncTaskId afterwards marks the templates as ready.
    /// </summary>
    private void LoadTemplateCallback(object threadContext)
    {
        string serialized = threadContext as string;
        LoadTemplateFromJson(serialized);

        AsyncTaskId = 0;
    }

    private void LoadTemplateFromJson(string json)
    {
        // TypeNameHandling.Auto reads the type names stored in the JSON, so each entry becomes its
        // concrete Buff subclass rather than the base type; SaveTemplateConfig writes with the
        // same setting.
        JsonSerializerSettings settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

        _buffTemplateDict = JsonConvert.DeserializeObject<Dictionary<int, Buff>>(json, settings);

        // When deserialization yields null, an empty dictionary is used instead, so GetTemplate
        // just misses rather than failing.
        if (_buffTemplateDict == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Failed to load buff template!");
            }
            _buffTemplateDict = new Dictionary<int, Buff>();
        }

        foreach (KeyValuePair<int, Buff> pair in _buffTemplateDict)
        {
            Buff buff = pair.Value;
            // Encrypt is called once on every template right after parsing, before any instance is
            // made from it.
            buff.Encrypt();
        }
    }

    /// <summary>
    /// Three cases: an async parse is pending, so this waits for that task and returns; templates
    /// already exist, so nothing happens; otherwise the asset is loaded, parsed on the calling
    /// thread and unloaded.
    /// </summary>
    public void LoadTemplate()
    {
        int taskId = AsyncTaskId;
        if (taskId != 0)
        {
            Singleton<GameInitializer>.Instance.WaitForAsyncTask(taskId);
            return;
        }

        if (_buffTemplateDict != null)
        {
            return;
        }

        float startTime = Time.realtimeSinceStartup;
		ResourcesManager resMgr = Singleton<ResourcesManager>.Instance;
		TextAsset textAsset = resMgr.LoadAsset<TextAsset>("BuffConfig");
        LoadTemplateFromJson(textAsset.text);
		resMgr.UnloadAsset("BuffConfig");

        if (Global.LOG)
        {
            Debug.Log(string.Format("Finish load buff config, elapsed: {0}", Time.realtimeSinceStartup - startTime));
        }
    }

    /// <summary>
    /// Returns null, with a debug warning, for an id not in the table; templates must already be
    /// loaded, because _buffTemplateDict is null before that.
    /// </summary>
    public Buff GetTemplate(int id)
    {
        Buff buff = null;
        if (!_buffTemplateDict.TryGetValue(id, out buff))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Invlalid buff {0}!", id));
            }
        }
        return buff;
    }

    /// <summary>
    /// Tests bit value 2 of the template's Flag; an unknown id gives false.
    /// </summary>
    public bool IsNegativeBuff(int id)
    {
        Buff buff = GetTemplate(id);
        if (buff == null)
        {
            return false;
        }

        return (buff.Flag & 2) != 0;
    }

    /// <summary>
    /// Reuses a pooled instance of the same concrete type when there is one, otherwise clones the
    /// template. Example: the pool holds a SlowDownBuff with id 18; CreateInstance(18) returns it
    /// as it is, while a request for another id whose template is also a SlowDownBuff first runs
    /// template.DeepClone(buff) on it.
    /// </summary>
    public Buff CreateInstance(int id)
    {
        Buff template = GetTemplate(id);
        if (template == null)
        {
            return null;
        }

        Type buffType = template.GetType();
        int cachedCount = _cachedBuffList.Count;
        for (int i = 0; i < cachedCount; ++i)
        {
            var buff = _cachedBuffList[i];
            if (buff.GetType() == buffType)
            {
                if (buff.Id != id)
                {
                    template.DeepClone(buff);
                }

                // The method returns right after RemoveAt, so the count taken before the loop is
                // never used on the shortened list.
                _cachedBuffList.RemoveAt(i);

                return buff;
            }
        }

        return template.DeepClone();
    }

    /// <summary>
    /// Puts the instance back in the pool for CreateInstance to hand out again; the pool is emptied
    /// on the next level load.
    /// </summary>
    public void ReleaseInstance(Buff buff)
    {
        _cachedBuffList.Add(buff);
    }

    /// <summary>
    /// Builds 25 sample templates with ids 1 to 25, all with descId 102, fxId 1 and flag 0, and
    /// writes them as indented JSON with type names, the format LoadTemplateFromJson reads.
    /// Dictionary.Add throws on a repeated id, so every id must be unique.
    /// </summary>
    private void SaveTemplateConfig()
    {
        Dictionary<int, Buff> buffDict = new Dictionary<int, Buff>();
        float[] values = new float[]
        {
            0.04f, 0.05f, 0.06f,
        };
        Buff buff;
        // id 1
        buff = new BasisManaHurtRecoverBuff(1, null, 102, 1, 0, values);
        buffDict.Add(buff.Id, buff);
        // id 2
        buff = new BasisManaHitRecoverBuff(2, null, 102, 1, 0, values);
        buffDict.Add(buff.Id, buff);
        // id 3
        buff = new BasisManaRecoverBuff(3, null, 102, 1, 0, values, true, 2.0f, 1.0f);
        buffDict.Add(buff.Id, buff);

        // id 4
        float[] durations = new float[]
        {
            4.0f, 5.0f, 6.0f,
        };
        // HoldBuff, FreezeBuff and StunBuff get the per-level durations array where the other
        // samples pass null.
        buff = new HoldBuff(4, durations, 102, 1, 0);
        buffDict.Add(buff.Id, buff);
        // id 5
        buff = new FreezeBuff(5, durations, 102, 1, 0);
        buffDict.Add(buff.Id, buff);
        // id 6
        buff = new StunBuff(6, durations, 102, 1, 0);
        buffDict.Add(buff.Id, buff);
        // id 7
        HpBuff.Values[] values2 = new HpBuff.Values[]
        {
            new HpBuff.Values(4, 0), new HpBuff.Values(5, 0), new HpBuff.Values(6, 0),
        };
        // Ids 7 and 8 differ only in ValueChangeType: Absolute with 4, 5 and 6 against Relative
        // with 0.4, 0.5 and 0.6.
        buff = new HpBuff(7, null, 102, 1, 0, values2, ValueChangeType.Absolute, 1);
        buffDict.Add(buff.Id, buff);
        // id 8
        HpBuff.Values[] values3 = new HpBuff.Values[]
        {
            new HpBuff.Values(0.4f, 0), new HpBuff.Values(0.5f, 0), new HpBuff.Values(0.6f, 0),
        };
        buff = new HpBuff(8, null, 102, 1, 0, values3, ValueChangeType.Relative, 1);
        buffDict.Add(buff.Id, buff);
        // id 9
        buff = new AttributeChangeBuff(9, null, 102, 1, 0, new float[] { 4, 5, 6 }, AttributeChangeBuff.AttributeType.Atk);
        buffDict.Add(buff.Id, buff);
        // id 10
        buff = new AttributeChangeBuff(10, null, 102, 1, 0, values, AttributeChangeBuff.AttributeType.AtkPct);
        buffDict.Add(buff.Id, buff);
        // id 11
        buff = new AttributeChangeBuff(11, null, 102, 1, 0, new float[] { 4, 5, 6 }, AttributeChangeBuff.AttributeType.Def);
        buffDict.Add(buff.Id, buff);
        // id 12
        buff = new AttributeChangeBuff(12, null, 102, 1, 0, values, AttributeChangeBuff.AttributeType.DefPct);
        buffDict.Add(buff.Id, buff);
        // id 13
        buff = new StaRecoverSpeedBuff(13, null, 102, 1, 0, values);
        buffDict.Add(buff.Id, buff);
        // id 14
        buff = new ManaRecoverSpeedBuff(14, null, 102, 1, 0, new float[] { 4, 5, 6 });
        buffDict.Add(buff.Id, buff);
        // id 15
        BuffValue[] values4 = new BuffValue[3];
        values4[0] = new BuffValue(0.3f, 0.3f, 20);
        values4[1] = new BuffValue(0.3f, 0.3f, 21);
        values4[2] = new BuffValue(0.3f, 0.3f, 22);
        buff = new MpCostRatioBuff(15, null, 102, 1, 0, values4);
        buffDict.Add(buff.Id, buff);
        // id 16
        buff = new StaCostRatioBuff(16, null, 102, 1, 0, values);
        buffDict.Add(buff.Id, buff);
        // id 17
        buff = new TenacityBuff(17, null, 102, 1, 0, values);
        buffDict.Add(buff.Id, buff);
        // id 18
        buff = new SlowDownBuff(18, null, 102, 1, 0, values);
        buffDict.Add(buff.Id, buff);
        // id 19
        buff = new FinalDamagePctBuff(19, null, 102, 1, 0, values4);
        buffDict.Add(buff.Id, buff);
        // id 20
        buff = new CritDamagePctBuff(20, null, 102, 1, 0, values4);
        buffDict.Add(buff.Id, buff);
        // id 21
        buff = new HpRecoverEnhancementBuff(21, null, 102, 1, 0, values4);
        buffDict.Add(buff.Id, buff);
        // id 22
        buff = new FinalMitigationPctBuff(22, null, 102, 1, 0, values4);
        buffDict.Add(buff.Id, buff);
        // id 23
        buff = new AttributeChangeBuffEx(23, null, 102, 1, 0, values4, AttributeChangeBuffEx.Type.Atk, ValueChangeType.Absolute);
        buffDict.Add(buff.Id, buff);
        // id 24
        HitRecoverHpBuff.Type hitRecoverTypes = HitRecoverHpBuff.Type.Hit;
        // The two Type values are OR-ed together, so both the Hit and the DOT bits are set.
        hitRecoverTypes |= HitRecoverHpBuff.Type.DOT;
        buff = new HitRecoverHpBuff(24, null, 102, 1, 0, values4, hitRecoverTypes);
        buffDict.Add(buff.Id, buff);

        // id 25
        DOTBuff.Values[] values5 = new DOTBuff.Values[]
        {
            new DOTBuff.Values
            {
                abs = 100.0f,
                relative = 0.1f,
                max = 400.0f,
            },
            new DOTBuff.Values
            {
                abs = 200.0f,
                relative = 0.2f,
                max = 500.0f,
            },
            new DOTBuff.Values
            {
                abs = 300.0f,
                relative = 0.3f,
                max = 600.0f,
            }
        };
        buff = new DOTBuff(25, null, 102, 1, 0, values5, ValueChangeType.Absolute, 1);
        buffDict.Add(buff.Id, buff);

        JsonSerializerSettings settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
        string serialized = JsonConvert.SerializeObject(buffDict, Formatting.Indented, settings);
        // Saved under the same BuffConfig name that both loaders request, with a .txt extension.
        ResourceManager.SaveTextFile("BuffConfig", serialized, ".txt");
    }
}
