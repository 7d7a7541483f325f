using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using CodeStage.AntiCheat.Detectors;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static Sample;

// Jobs A03 (asset loading and pools), A09 (logs and anti-cheat), A11 (music and sound): the game booted as the Player
// boots it, against the server stand-in.
public class PlatformTests
{
    [Fact]
    public void AssetsLoadThroughTheLoadersActorsArePooledAndFreedOnLevelChange()
    {
        GameServer server = StartServer(TextWriter.Null);
        try
        {
            Boot(server);
            ResourcesManager assets = Singleton<ResourcesManager>.Instance;
            Assert.True(assets.HaveAsset("UIManager"));
            Assert.NotNull(Singleton<ConfigManager>.Instance.ResourcePath);

            Assert.True(SpawnedAgainAfterDespawn("Battle"));
            WeakReference prefab = Loaded("Battle");
            // The game goes on from the login to the city: a level change.
            LevelManager levels = Singleton<LevelManager>.Instance;
            Assert.True(Program.RunUntil(() => levels.IsMainLevel && levels.IsLoaded, 600));

            Assert.False(assets.HaveAsset("Battle"));
            Assert.Null(assets.FindSpawnPool("Battle"));
            // Nothing holds it once the level has changed: a collection (the game's own come at moments of the load that the
            // test's frames don't fix) frees it.
            Assert.True(Program.RunUntil(() => { GC.Collect(); return !prefab.IsAlive; }, 300));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void ANonReleaseBuildLoadsItsAssetsToo()
    {
        GameServer server = StartServer(TextWriter.Null);
        AppConst.IsReleaseVer = false;
        try
        {
            Boot(server);
            Assert.True(Singleton<ResourcesManager>.Instance.HaveAsset("UIManager"));
        }
        finally
        {
            AppConst.IsReleaseVer = true;
            server.Stop();
        }
    }

    [Fact]
    public void LogIsWrittenAndUploadedOnPauseAndASpeedHackIsReported()
    {
        StringWriter requests = new ServerLog();
        GameServer server = StartServer(requests);
        TcpListener ftp = new TcpListener(IPAddress.Loopback, 0);
        EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "PlatformTests-" + Guid.NewGuid().ToString("N"));
        try
        {
            Boot(server);
            Program.RunUntil(() => false, 40);
            Assert.Contains("CreateInstance: UIManager", File.ReadAllText(Application.persistentDataPath + "/OutLog.txt"));

            // No FTP server here: the upload reaches the address its setting names on this machine, which drops it.
            ftp.Start();
            Task<TcpClient> upload = ftp.AcceptTcpClientAsync();
            upload.ContinueWith(t => t.Result.Close());
            Object.FindObjectOfType<OutputLog>().ftpUri = "ftp://127.0.0.1:" + ((IPEndPoint)ftp.LocalEndpoint).Port + "/";
            EngineHost.Pause(true);
            EngineHost.Pause(false);
            Assert.True(upload.IsCompletedSuccessfully);

            SpeedHackDetector.Detect();
            Assert.True(Program.RunUntil(() => requests.ToString().Contains("request ReqPlayerHackTypeMessage"), 100));
            CheatDetectedPanel panel = Object.FindObjectOfType<CheatDetectedPanel>();
            Assert.True(panel != null && panel.GetComponent<OpenClosePanel>().IsOpened);
        }
        finally
        {
            ftp.Stop();
            server.Stop();
            Directory.Delete(Application.persistentDataPath, true);
            EngineHost.PersistentDataPath = null;
        }
    }

    [Fact]
    public void LevelMusicStartsAndAButtonSoundPlays()
    {
        GameServer server = StartServer(TextWriter.Null);
        try
        {
            Boot(server);
            PlaylistController music = PlaylistController.InstanceByName("BackgroundMusicPlaylistController");
            Assert.Equal("Background playlist", music.PlaylistName);
            Assert.Equal("Login", music.ClipName);
            // The Player pressed the login button, whose sound plays in the UI sound group.
            Assert.Single(MasterAudio.GrabGroup("UIFx").Played);
        }
        finally { server.Stop(); }
    }

    /// <summary>The game as the Player starts it, run until the account has logged in and the game started.</summary>
    static void Boot(GameServer server)
    {
        Program.Boot("127.0.0.1:" + server.HttpPort, "test", "test");
        Assert.True(Program.RunUntil(() => LoginManager._instance != null && LoginManager._instance.State == LoginState.GameStart, 1500));
    }

    /// <summary>An actor spawned, despawned and spawned again comes back as the same pooled instance.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static bool SpawnedAgainAfterDespawn(string prefab)
    {
        ActorResourceManager actors = Singleton<ActorResourceManager>.Instance;
        Transform first = actors.Spawn(prefab, Vector3.zero);
        actors.Despawn(first);
        return first != null && actors.Spawn(prefab, Vector3.one) == first;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static WeakReference Loaded(string prefab) { return new WeakReference(Resources.Load<GameObject>(prefab)); }
}
