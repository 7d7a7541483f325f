using Newtonsoft.Json;

/// <summary>
/// The game's JSON helpers (Newtonsoft), over the text files of ResourceManager: a path such as
/// "Cache/DebugMode" is read from the persistent data folder, else from Resources. A missing or
/// empty file gives default(T).
/// </summary>
public static class JsonUtility
{
    public static T Load<T>(string path)
    {
        return DeserializeObject<T>(ResourceManager.LoadTextFile(path));
    }

    public static void Save<T>(string path, T obj)
    {
        ResourceManager.SaveTextFile(path, JsonConvert.SerializeObject(obj));
    }

    public static T LoadObjectFromJsonFile<T>(string path)
    {
        return Load<T>(path);
    }

    public static T DeserializeObject<T>(string json)
    {
        return string.IsNullOrEmpty(json) ? default(T) : JsonConvert.DeserializeObject<T>(json);
    }
}
