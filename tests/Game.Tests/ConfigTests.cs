/*
 * Loads the config tables as a release build does and reads a few rows by id to check that each
 * table came through.
 */
using Xunit;

public class ConfigTests
{
    [Fact]
    public void TablesLoadFromResourcesThroughConfigManagerAndRowsComeBackById()
    {
        // As GameInitializer starts a release build: the bundle manager, the preload, then the tables.
        Singleton<AssetBundleManager1>.Instance.Init(new SeparatePathCreater(), "dependency");
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        configMgr.PreloadConfigAsset();
        configMgr.LoadConfigAsset();

        Assert.Equal(1, configMgr.GlobalSetting.GetConfigById(1).GameVersion);
        Assert.Equal(10011, configMgr.LevelDifficulty.GetLevelDifficutyConfig(1001, (int)LevelDifficulty.Normal).Id);
        Assert.NotNull(configMgr.RankingSetting.GetConfigById(1));
        // Language string 53 is a format with one placeholder, filled here with 3.
        Assert.Equal("Server 3", string.Format(LanUtil.GetLanStr(53), 3));
        // An unknown prefab name gives an empty path, not null.
        Assert.Equal(string.Empty, configMgr.ResourcePath.Path.FindPath("NoSuchPrefab"));
    }
}
