/*
 * Loads conversation records keyed by integer id from the ConversationConfig text asset. The
 * asynchronous path is a coroutine that loads the asset and then hands the JSON parse to a
 * GameInitializer background task. The synchronous path loads and parses on the spot. While the
 * background parse is pending, AsyncTaskId is nonzero, and LoadTemplate waits on that task instead
 * of parsing a second time. GetConfigById returns null until a load has finished or after
 * UnloadConfig.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
public class ConversationConfigs {
	private Dictionary<int, Conversation> _conversationDict;
    /// <summary>
    /// Zero means no background parse is pending.
    /// </summary>
    private int _asyncTaskId = 0;
	public int AsyncTaskId
	{
		get { return _asyncTaskId; }
		set
		{
			// Both the coroutine and the background callback set this, so the write is done
			// atomically.
			Interlocked.Exchange(ref _asyncTaskId, value);
		}
	}

    public System.Collections.IEnumerator LoadTemplateAsync()
    {
        var startTime = Time.realtimeSinceStartup;
        TextAsset configTextAsset = null;
        Singleton<ResourcesManager>.Instance.LoadAssetAsyn<TextAsset>("ConversationConfig", (string assetName, UnityEngine.TextAsset asset, object param) =>
            {
                configTextAsset = asset;
            }, null);
        // Polls once per frame, and the load callback above fills configTextAsset before this loop
        // ends.
        while (!Singleton<ResourcesManager>.Instance.IsFinishLoad("ConversationConfig")) { yield return null; }
        string text = configTextAsset.text;
        if (Global.LOG) { Debug.Log(string.Format("Finish load conversation text, elapsed: {0}, start async load!", Time.realtimeSinceStartup - startTime)); }
        // The text goes in as the task context, and the task id is kept so LoadTemplate can block
        // on it.
        AsyncTaskId = Singleton<GameInitializer>.Instance.AddAsyncTask(LoadTemplateCallback, text);
        // The string has already been taken from the asset, so the asset can be released before
        // parsing starts.
        Singleton<ResourcesManager>.Instance.UnloadAsset("ConversationConfig");
    }

    private void LoadTemplateCallback(object threadContext)
    {
        string text = threadContext as string;
        LoadTemplateFromJson(text);
        // Runs only after the dictionary is assigned, so a nonzero id always means the data is not
        // ready yet.
        AsyncTaskId = 0;
    }

    private void LoadTemplateFromJson(string json)
    {
        var settings = new Newtonsoft.Json.JsonSerializerSettings();
        // With Auto, $type entries in the JSON can pick derived types for abstract or base-typed
        // members.
        settings.TypeNameHandling = Newtonsoft.Json.TypeNameHandling.Auto;
        _conversationDict = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<int, Conversation>>(json, settings);
        if (_conversationDict == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Failed to load conversation config!");
            }
            // A null parse result, such as the JSON text null, becomes an empty map, so lookups
            // return null instead of throwing.
            _conversationDict = new Dictionary<int, Conversation>();
        }
    }

    public void LoadTemplate()
    {
        var taskId = AsyncTaskId;
        if (taskId != 0)
        {
            // Returns after the wait and relies on the task to have filled the dictionary.
            Singleton<GameInitializer>.Instance.WaitForAsyncTask(taskId);
            return;
        }

        // Already loaded, so reloading is skipped; after UnloadConfig this is null again and the
        // asset is read anew.
        if (_conversationDict != null) return;
        float startTime = Time.realtimeSinceStartup;
        ResourcesManager RMInstance = Singleton<ResourcesManager>.Instance;
        var configTextAsset = RMInstance.LoadAsset<TextAsset>("ConversationConfig");
        this.LoadTemplateFromJson(configTextAsset.text);
        RMInstance.UnloadAsset("ConversationConfig");

        if (Global.LOG)
        {
            Debug.Log(string.Format("Finish load conversation config, elapsed: {0}", Time.realtimeSinceStartup - startTime));
        }
    }

    public void UnloadConfig()
    {
        _conversationDict = null;
    }

    public Conversation GetConfigById(int id)
    {
        if (_conversationDict == null) return null;
        Conversation conversation = null;
        // A missing id leaves conversation null, which is what the caller gets.
        if (!_conversationDict.TryGetValue(id, out conversation))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Failed to find conversation: {0}.", id));
            }
        }
        return conversation;
    }
}
