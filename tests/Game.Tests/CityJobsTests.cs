using System;
using System.IO;
using UnityEngine;
using Xunit;

public class CityJobsTests
{
    static readonly string SampleReplies = Application.dataPath + "/../stubs/GameServer/replies.txt";

    // Boots into the city with the sample replies and `extra` reply lines, runs `job`, then tears all down.
    static void InCity(string extra, Action<StringWriter> job)
    {
        string replies = Path.GetTempFileName();
        File.WriteAllText(replies, File.ReadAllText(SampleReplies) + extra);
        StringWriter log = new ServerLog();
        GameServer server = new GameServer(Application.dataPath + "/../stubs/Player/accounts.txt", replies, string.Empty, log);
        server.Start(0, 0);
        try
        {
            Program.Boot("127.0.0.1:" + server.HttpPort, "test", "test");
            Assert.True(Program.RunUntil(() => Program.CityShown, 20000));
            Program.RunUntil(() => false, 2);
            job(log);
        }
        finally
        {
            EngineHost.Reset();
            server.Stop();
            File.Delete(replies);
        }
    }

    static bool Opened(PanelType panel)
    {
        return UIManager._instance.IsPanelOpend(panel);
    }

    [Fact]
    public void B01_ASystemButtonOpensItsPanelThroughTheCitysTableAndCloseGoesBack()
    {
        InCity("", log =>
        {
            Hands.Tap("GameSetting");
            Assert.True(Program.RunUntil(() => Opened(PanelType.GameSettingPanel), 100));
            // The settings are exclusive in the table: the city's panel closes under them and opens again after.
            Assert.False(Opened(PanelType.MainPanel));
            Hands.Tap("CloseButton");
            Assert.True(Program.RunUntil(() => Opened(PanelType.MainPanel), 100));
            Assert.False(Opened(PanelType.GameSettingPanel));
        });
    }

    [Fact]
    public void B01_TheCityShowsItsCharactersTheOwnWalksWhereTouchedItsDragMovesTheViewItsWalkReachesTheLevelsAndItsNpcOpensTheShop()
    {
        InCity("", log =>
        {
            // The other players come with the city's sync.
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("character Lv.15 Aki: Kaito x="), 300));
            lock (log) Assert.Contains("request ReqPlayerSyncMessage\n", log.ToString());
            // A finger held on the screen's right half: the own figure runs right while it is held.
            int x = HeroX();
            Hands.Touch(new Vector2(1000f, 300f), 30);
            Assert.True(Program.RunUntil(() => HeroX() > x + 100, 30));
            x = HeroX();
            Assert.True(Hands.Drag("Ground", -100, 0));
            Assert.True(Program.RunUntil(() => HeroX() < x - 300, 100));

            // The walk on to the battle scene pans there, then shows its chapter's levels.
            Hands.Tap("NextScene");
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Name: Level 1-1\n"), 300));
            Hands.Tap("Home");
            Assert.True(Program.RunUntil(() => Opened(PanelType.MainPanel), 300));
            Hands.Tap("ShopNpc");
            Assert.True(Program.RunUntil(() => Opened(PanelType.ShopPanel), 100));
        });
    }

    // Where the player's own character stands on the screen.
    static int HeroX()
    {
        return int.Parse(System.Text.RegularExpressions.Regex.Match(Hands.Screen(), "character Lv.5 Hero: Ichiro x=(-?[0-9]+)").Groups[1].Value);
    }

    [Fact]
    public void B02_ALevelUpPushOpensTheArenaWithItsNoticeAndARedDotGoesWhenItsRewardIsClaimed()
    {
        // The server pushes exp and level 10 (the arena's level) with its answer to the timed stamina refresh.
        InCity("GameStart ResPlayerArenaInfoMessage ArenaInfo={}\nGameStart ResPlayerLimitArenaInfoMessage LimitArenaInfo={}\n" +
            "ReqPlayerHealthRecoverMessage ResPlayerAttrChangeMessage AttrbuteId=1 AttrbuteValue=50\n" +
            "ReqPlayerHealthRecoverMessage ResPlayerAttrChangeMessage AttrbuteId=0 AttrbuteValue=10\n", log =>
        {
            string city = Hands.Screen();
            Assert.DoesNotContain("button Arena\n", city);
            Assert.Contains("button LoginReward\n  dot LoginReward\n", city);
            Assert.True(Program.RunUntil(() => Opened(PanelType.LevelUpPanel), 2000));
            string screen = Hands.Screen();
            Assert.Contains("button Arena\n", screen);
            Assert.Contains("label Level: Lv.10\n", screen);
            Assert.Contains("label Name: New system: Arena\n", screen);
            Hands.Tap("CloseButton");

            // Day 2's login reward claimed: its dot goes.
            Hands.Tap("LoginReward");
            Program.RunUntil(() => Opened(PanelType.LoginRewardPanel), 100);
            Hands.Tap("2/Reward");
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Count: x1\n  label Rewarded: \n"), 2000));
            Hands.Tap("BtnClose");
            Assert.True(Program.RunUntil(() => Opened(PanelType.MainPanel), 100));
            Assert.DoesNotContain("dot LoginReward\n", Hands.Screen());
        });
    }

    [Fact]
    public void B04_TheHeadShowsTheProfileAndARenameReachesTheHud()
    {
        InCity("", log =>
        {
            // The stamina one short of the cap comes back when the refresh the client asks for answers.
            Assert.Contains("label Stamina: 59/60\n", Hands.Screen());
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Stamina: 60/60\n"), 2000));
            // The stamina held shows its tip (pressed as NGUI's camera delivers a press), released it goes.
            UICamera.Notify(GameObject.Find("Stamina"), "OnPress", true);
            Assert.True(Program.RunUntil(() => Opened(PanelType.EnergyTipsPanel), 100));
            Assert.Contains("label NextRecover: Stamina is full\n", Hands.Screen());
            UICamera.Notify(GameObject.Find("Stamina"), "OnPress", false);
            Assert.True(Program.RunUntil(() => !Opened(PanelType.EnergyTipsPanel), 100));
            Hands.Tap("Head");
            Assert.True(Program.RunUntil(() => Opened(PanelType.ViewPlayerInfoPanel), 100));
            Assert.Contains("label Id: 20001\n", Hands.Screen());
            Hands.Tap("CloseBtn");

            Hands.Tap("GameSetting");
            Program.RunUntil(() => Opened(PanelType.GameSettingPanel), 100);
            Hands.Tap("ChangeNameButton");
            Hands.Type("NameInput", "");
            Hands.Tap("OkButton");
            Assert.True(Program.RunUntil(() => Opened(PanelType.AlertMessage), 100));
            Assert.Contains("label Tips: The name contains characters that are not allowed.\n", Hands.Screen());
            Hands.Tap("YesButton");
            Hands.Type("NameInput", "Hero2");
            Hands.Tap("OkButton");
            Assert.True(Program.RunUntil(() => Hands.Screen().Contains("label Tips: Name changed.\n"), 2000));
            lock (log) Assert.Contains("request ReqChangePlayerNameMessage\n", log.ToString().Replace("\r", ""));
            Hands.Tap("YesButton");
            Hands.Tap("ChangeNamePanel/CloseButton");
            Hands.Tap("CloseButton");
            Assert.True(Program.RunUntil(() => Opened(PanelType.MainPanel), 100));
            Assert.Contains("label Name: Hero2\n", Hands.Screen());
        });
    }

    [Fact]
    public void B04_TheStaminaTipShowsTheTimeOfTheServersZone()
    {
        // The server's sign-in info puts it 8 hours ahead of UTC: the tip's server time is that zone's, not the device's.
        InCity("GameStart ResSigninInfoMessage SignInfo={\"TodaySigned\":0,\"MonthSignedNum\":6,\"SystemTime\":1739160000000} TimezoneOffset=8\n", log =>
        {
            UICamera.Notify(GameObject.Find("Stamina"), "OnPress", true);
            Assert.True(Program.RunUntil(() => Opened(PanelType.EnergyTipsPanel), 100));
            string shown = System.Text.RegularExpressions.Regex.Match(Hands.Screen(), @"label ServerTime: Server time (\d\d:\d\d:\d\d)\n").Groups[1].Value;
            double minutes = Math.Abs((TimeSpan.Parse(shown) - DateTime.UtcNow.AddHours(8).TimeOfDay).TotalMinutes);
            Assert.True(minutes < 1 || minutes > 1439, shown);
        });
    }
}
