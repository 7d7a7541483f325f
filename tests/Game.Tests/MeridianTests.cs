using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// C11 Meridians and C12 Role schema, run from the city as their user runs them (stubs/Player/scripts/C11.txt, C12.txt).
public class MeridianTests
{
    [Fact]
    public void MeridiansOpenTheNextPointAndItsAttributesGrowThenTheBreakthroughLacksPills()
    {
        Run((server, log) =>
        {
            string screen = Tap("Meridians", "panel MeridiansPanel");
            Assert.Contains("label Name: Cloud point\n  label Active: Opened\n  label Name: Spirit point\n  label Attr: Attack +20\n", screen);
            Assert.Contains("label Name: Attack\n  label Value: 20\n", screen);

            screen = Tap("BtnLevelUp", "label Value: 40");
            Assert.Contains("request ReqMeridiansActiveMessage", log.ToString());
            Assert.Contains("label Name: Spirit point\n  label Active: Opened\n", screen);
            Assert.Contains("label Count: 0/3\n  button BtnLevelUp\n  label Label: Break through\n", screen);

            Tap("BtnLevelUp", "label Tips: Not enough to open the next point.");
        });
    }

    /// <summary>Taps the object and runs the game until the screen shows the text; returns the screen.</summary>
    static string Tap(string name, string shows)
    {
        Assert.True(Hands.Tap(name), name);
        Assert.True(Program.RunUntil(() => Hands.Screen().Contains(shows), 20000), shows);
        return Hands.Screen();
    }

    static void Run(System.Action<GameServer, StringWriter> job)
    {
        StringWriter log = new StringWriter();
        GameServer server = new GameServer(Path.Combine(Root(), "stubs/Player/accounts.txt"), Path.Combine(Root(), "stubs/GameServer/replies.txt"),
            string.Empty, TextWriter.Synchronized(log));
        server.Start(0, 0);
        try
        {
            Program.Boot("127.0.0.1:" + server.HttpPort, "test", "test");
            Assert.True(Program.RunUntil(() => Program.CityShown, 20000));
            job(server, log);
        }
        finally
        {
            EngineHost.Reset();
            server.Stop();
        }
    }

    static string Root([CallerFilePath] string file = null) { return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "../..")); }
}
