/*
 * On start, fetches the config manager singleton instance and does nothing else with it.
 */
using UnityEngine;

public class TestLoadConfig : MonoBehaviour
{
    private void Start()
    {
        ConfigManager cfgMgr = Singleton<ConfigManager>.Instance;
    }
}
