using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;
using static Sample;

// Jobs A07 (network: lock, server errors, drop and reconnect) and A04 (loading screen): the game booted as the Player
// boots it, against the server stand-in with the sample replies, from the city.
public class NetworkJobTests
{
    [Fact]
    public void A07_AServerErrorShowsItsTipAReconnectFollowsADropAndARequestLocksUntilItsReply()
    {
        Run((server, log) =>
        {
            // The chat's other speaker, asked about, is offline: the server's error reply shows the chat's tip.
            Hands.Tap("Chat");
            Assert.True(Shows("input Input:"));
            Hands.Type("Input", "Hello");
            Hands.Tap("SendBtn");
            Assert.True(Shows("[u]Mira[/u]"));
            Hands.Tap("Table/1");
            Assert.True(Shows("label Tips: That player is offline or does not exist.\n"));
            Hands.Tap("YesButton");
            Hands.Tap("BtnClose");

            // The server drops the connection: the reconnect notice shows while the client logs in again by itself.
            server.Push("Drop");
            Assert.True(Shows("scene: ReconnectPanel\n  label ConnectingLabel: Connecting...\n"));
            Assert.True(Program.RunUntil(() => !Hands.Screen().Contains("ReconnectPanel") && Program.CityShown, 3000));
            Assert.Equal(2, log.ToString().Split("request ReqLoginMessage").Length - 1);

            // The city works again: entering a level locks the game until the server's reply.
            ToFight();
            Assert.Contains("panel LockMsgPanel", Hands.Screen());
            Assert.True(Program.RunUntil(() => !Hands.Screen().Contains("panel LockMsgPanel"), 300));
            Assert.Contains("reply ResEnterLevelMessage", log.ToString());
        });
    }

    [Fact]
    public void A04_TheLoadingScreenIntoALevelShowsATipAndSendsTheButterfliesScore()
    {
        Run((server, log) =>
        {
            ToFight();
            Assert.True(Shows("scene: LoadingPanel(Clone)\n  label Tips: Tip: tap a button in the city to open its system.\n"));
            // The butterflies take off one a frame on each side.
            Program.RunUntil(() => false, 2);
            Hands.Tap("L1");
            Hands.Tap("R1");
            Hands.Tap("L2");
            // A caught butterfly fading out counts once.
            Hands.Tap("L1");
            Assert.Contains("label Score: 80\n", Hands.Screen());
            Assert.True(Program.RunUntil(() => log.ToString().Contains("request ReqSmallGameScoreMessage"), 300));
            Assert.DoesNotContain("LoadingPanel", Hands.Screen());
        });
    }

    // From the city through the battle gate to story level 1-2, started.
    static void ToFight()
    {
        Hands.Tap("LevelChapter");
        Assert.True(Shows("label Num: Chapter 1\n"));
        Hands.Tap("Chapter1");
        Assert.True(Shows("label Name: Level 1-3\n"));
        Hands.Tap("Level2/LevelItem(Clone)");
        Assert.True(Shows("label LevelName: Level 1-2\n"));
        Fight();
    }
}
