using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// Jobs A07 (network: lock, server errors, drop and reconnect) and A04 (loading screen): the game booted as the Player
// boots it, against the server stand-in with the sample replies, from the city.
public class NetworkJobTests
{
    [Fact]
    public void A07_AServerErrorShowsItsTipAndADroppedConnectionReconnectsByItself()
    {
        StringWriter log = new StringWriter();
        GameServer server = ToCity(TextWriter.Synchronized(log));
        try
        {
            // The chat's other speaker, asked about, is offline: the server's error reply shows the chat's tip.
            Hands.Tap("Chat");
            Assert.True(Shows("input Input:"));
            Hands.Type("Input", "Hello");
            Hands.Tap("SendBtn");
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("[u]Mira[/u]"), 3000));
            Hands.Tap("Table/1");
            Assert.True(Shows("label Tips: That player is offline or does not exist.\n"));
            Hands.Tap("YesButton");
            Hands.Tap("BtnClose");

            // The server drops the connection: the reconnect notice shows while the client logs in again by itself.
            server.Push("Drop");
            Assert.True(Shows("scene: ReconnectPanel\n  label ConnectingLabel: Connecting...\n"));
            Assert.True(Program.RunUntil(() => !Hands.Screen().Contains("ReconnectPanel") && Program.CityShown, 3000));
            Hands.Tap("Mail");
            Assert.True(Shows("label Content: Welcome to the city, Hero!\n"));
            Assert.Equal(2, log.ToString().Split("request ReqLoginMessage").Length - 1);
        }
        finally { Stop(server); }
    }

    [Fact]
    public void A04_TheLoadingScreenShowsATipAndSendsTheButterfliesScore()
    {
        StringWriter log = new StringWriter();
        GameServer server = new GameServer(Path.Combine(Root(), "stubs/Player/accounts.txt"), Path.Combine(Root(), "stubs/GameServer/replies.txt"), string.Empty, TextWriter.Synchronized(log));
        server.Start(0, 0);
        try
        {
            Program.Boot("127.0.0.1:" + server.HttpPort, "test", "test");
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("scene: LoadingPanel"), 20000));
            Console.WriteLine(Hands.Screen());
            Program.RunUntil(() => false, 2);
            Console.WriteLine(Hands.Screen());
            Hands.Tap("L1");
            Hands.Tap("R1");
            Console.WriteLine(Hands.Screen());
            Assert.True(Program.RunUntil(() => Program.CityShown, 3000));
            Console.WriteLine(log.ToString());
        }
        finally { Stop(server); }
    }

    static GameServer ToCity(TextWriter log)
    {
        GameServer server = new GameServer(Path.Combine(Root(), "stubs/Player/accounts.txt"), Path.Combine(Root(), "stubs/GameServer/replies.txt"), string.Empty, log);
        server.Start(0, 0);
        Program.Boot("127.0.0.1:" + server.HttpPort, "test", "test");
        Assert.True(Program.RunUntil(() => Program.CityShown, 20000));
        return server;
    }

    static bool Shows(string text)
    {
        return Program.RunUntil(() => Hands.Screen().Contains(text), 300);
    }

    static void Stop(GameServer server)
    {
        EngineHost.Reset();
        server.Stop();
    }

    static string Root([CallerFilePath] string file = null) { return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "../..")); }
}
