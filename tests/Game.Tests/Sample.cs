using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// A run that logs an exception does not work: every test fails when the game logged one while it ran (Sample.Run's check).
[assembly: NoLoggedException]

/// <summary>What the job tests share: the sample server stand-in (stubs/Player/accounts.txt, stubs/GameServer/replies.txt)
/// and the game booted into the city as the Player boots it.</summary>
public static class Sample
{
    public static string Root([CallerFilePath] string file = null) { return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "../..")); }

    public static GameServer StartServer(TextWriter log)
    {
        GameServer server = new GameServer(Path.Combine(Root(), "stubs/Player/accounts.txt"), Path.Combine(Root(), "stubs/GameServer/replies.txt"), string.Empty, log);
        server.Start(0, 0);
        return server;
    }

    public static void BootToCity(GameServer server)
    {
        Program.Boot("127.0.0.1:" + server.HttpPort, "test", "test");
        Assert.True(Program.RunUntil(() => Program.CityShown, 20000));
    }

    public static GameServer ToCity(TextWriter log)
    {
        GameServer server = StartServer(log);
        BootToCity(server);
        return server;
    }

    public static void Stop(GameServer server)
    {
        EngineHost.Reset();
        server.Stop();
    }

    /// <summary>Boots into the city against the sample server, runs the job, then stops both.</summary>
    public static void Run(System.Action<GameServer, StringWriter> job)
    {
        ServerLog log = new ServerLog();
        GameServer server = StartServer(log);
        try
        {
            BootToCity(server);
            job(server, log);
        }
        finally { Stop(server); }
    }

    /// <summary>As Run, with reply lines added to the sample's (e.g. a push of the test's own).</summary>
    public static void Run(string extra, System.Action<GameServer, StringWriter> job)
    {
        RunWithReplies(File.ReadAllText(Path.Combine(Root(), "stubs/GameServer/replies.txt")) + extra, job);
    }

    /// <summary>As Run, against a server with these replies in place of the sample's.</summary>
    public static void RunWithReplies(string replies, System.Action<GameServer, StringWriter> job)
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, replies);
        ServerLog log = new ServerLog();
        GameServer server = new GameServer(Path.Combine(Root(), "stubs/Player/accounts.txt"), file, string.Empty, log);
        server.Start(0, 0);
        File.Delete(file);
        try
        {
            BootToCity(server);
            job(server, log);
        }
        finally { Stop(server); }
    }

    /// <summary>Runs the game until the screen shows the text.</summary>
    public static bool Shows(string text)
    {
        return Program.RunUntil(() => Hands.Screen().Contains(text), 3000);
    }

    /// <summary>Taps a story fight's Fight and declines the question about free assist slots (C05) as a player would.</summary>
    public static void Fight()
    {
        Tap("Fight", "label Tips: Assist slots are free. Choose assist characters?\n");
        Assert.True(Hands.Tap("NoButton"));
    }

    /// <summary>From a fight's preparation, chooses Ichiro, Hana and Goro in the character selection (tapping the heads of
    /// those not yet picked, where the selection's order puts them) and confirms them.</summary>
    public static void ChooseTeamOfThree()
    {
        Tap("BtnChange", "panel CharacterSelectPanel");
        SelectCharacterMgr selection = GameManager.Instance.SelectCharacterMgr;
        foreach (int id in new[] { 1, 4, 5 })
        {
            if (!selection.IsCharacterSelected(id)) Assert.True(Hands.Tap("Grid/" + selection.CharacterList.FindIndex(c => c.CharId == id) + "/Head"));
        }
        Tap("BtnConfirm", "label Fighter1: Ichiro\n  label Fighter2: Hana\n  label Fighter3: Goro\n");
    }

    /// <summary>In a fight, presses the attack button again and again (the character strikes the opponents who come at him;
    /// a hit he takes breaks his combo) until the screen shows the text (the fight's result).</summary>
    public static void Strike(string shows, int frames = 3000)
    {
        for (int run = 0; run < frames && !Hands.Screen().Contains(shows); run += 20)
        {
            bool pressed = Hands.Press("Attack");
            Program.RunUntil(() => false, 20);
            if (pressed) Hands.Release("Attack");
        }
        Assert.True(Hands.Screen().Contains(shows), shows);
    }

    /// <summary>A fight of teams, watched: the team HUD shows the player's team and the opponent's, and both teams' fighters
    /// (named as the screen names them, in order of name) are on the field at once, fought by the characters' AI with no
    /// joystick; runs, hands off, until the screen shows the text (the fight's result).</summary>
    public static void TeamFight(string opponent, string team, string opponents, string shows)
    {
        Assert.True(Shows("scene: SelfTeam\n  label Name: Hero's team\n"));
        Assert.Contains("scene: EnemyTeam\n  label Name: " + opponent + "'s team\n", Hands.Screen());
        Assert.True(Program.RunUntil(() => Side(LevelManager.Instance.PlayerList) == team && Side(LevelManager.Instance.EnemyList) == opponents, 300),
            Side(LevelManager.Instance.PlayerList) + " | " + Side(LevelManager.Instance.EnemyList));
        Assert.DoesNotContain("panel BattleMainHudPanel", Hands.Screen());
        Assert.True(Program.RunUntil(() => Hands.Screen().Contains(shows), 3000), shows);
    }

    static string Side(System.Collections.Generic.List<ActorBasicState> side)
    {
        System.Collections.Generic.List<string> names = side.ConvertAll(actor => Regex.Replace(actor.name, @"\(Clone\)\d*$", ""));
        names.Sort(System.StringComparer.Ordinal);
        return string.Join(" ", names);
    }

    /// <summary>Taps the object and runs the game until the screen shows the text; returns the screen.</summary>
    public static string Tap(string name, string shows)
    {
        Assert.True(Hands.Tap(name), name);
        Assert.True(Program.RunUntil(() => Hands.Screen().Contains(shows), 20000), shows);
        return Hands.Screen();
    }

    /// <summary>Raises the player to level 10 with the GM command in the chat (the sample answers it with level 10), back in the city.</summary>
    public static void ToLevel10()
    {
        Hands.Tap("Chat");
        Assert.True(Shows("input Input:"));
        Hands.Type("Input", "&level 10");
        Hands.Tap("SendBtn");
        Assert.True(Shows("panel LevelUpPanel"));
        Hands.Tap("CloseButton");
        Hands.Tap("BtnClose");
        Assert.True(Program.RunUntil(() => Program.CityShown, 300));
    }

    static readonly System.Collections.Generic.List<string> s_exceptions = new System.Collections.Generic.List<string>();

    /// <summary>Hears what the engine logs: an exception (Debug.LogException, a script message's throw) or an error that
    /// carries one (Debug.LogError of an exception); not what the objects' teardown between tests logs (EngineHost.Reset).</summary>
    static void OnLog(string text, string stackTrace, LogType type)
    {
        if ((type == LogType.Exception || type == LogType.Error && Regex.IsMatch(text, @"\w+Exception\b"))
            && !new System.Diagnostics.StackTrace().ToString().Contains("EngineHost.Reset"))
            lock (s_exceptions) s_exceptions.Add(text + "\n" + stackTrace);
    }

    internal static void HearExceptions()
    {
        lock (s_exceptions) s_exceptions.Clear();
        Application.logMessageReceived -= OnLog;
        Application.logMessageReceived += OnLog;
    }

    /// <summary>Fails when the run logged an exception.</summary>
    internal static void AssertNoLoggedException()
    {
        Application.logMessageReceived -= OnLog;
        lock (s_exceptions)
            if (s_exceptions.Count > 0)
                throw new Xunit.Sdk.XunitException("The run logged " + s_exceptions.Count + " exception(s); the first:\n" + s_exceptions[0]);
    }
}

/// <summary>Each test (Sample.Run and every other boot) hears the exceptions its run logs and fails on one.</summary>
[System.AttributeUsage(System.AttributeTargets.Assembly)]
public class NoLoggedExceptionAttribute : Xunit.Sdk.BeforeAfterTestAttribute
{
    public override void Before(System.Reflection.MethodInfo methodUnderTest) { Sample.HearExceptions(); }
    public override void After(System.Reflection.MethodInfo methodUnderTest) { Sample.AssertNoLoggedException(); }
}
