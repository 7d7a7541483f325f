using System.IO;
using UnityEngine;
using Xunit;
using static Sample;

// Jobs A08 (platform SDK and phone binding) and A10 (recording and share): the game booted as the Player boots it,
// against the server stand-in with the sample replies; the platform's services are not here.
public class ShareTests
{
    [Fact]
    public void A08_NoPlatformLoginKeepsTheNormalLoginAndThePlatformsUncheckedPhoneBindingStaysClosed()
    {
        Run((server, log) =>
        {
            // No SDK connector signs in: the account's own login goes to the server.
            Assert.Contains("request ReqLoginMessage", log.ToString());
            // The server opens the phone binding with its reward; the platform's check does not confirm it, so it closes.
            Assert.Contains("reply ResOpenPhoneRegMessage", log.ToString());
            Assert.Single(Singleton<GameManager>.Instance.MobilePhoneMgr.RewardList);
            Assert.True(Program.RunUntil(() => !Singleton<GameManager>.Instance.SystemUnLockMgr.IsSystemUnlock(SystemType.MobilePhone), 3000));
            Assert.DoesNotContain("button MobilePhone\n", Hands.Screen());
        });
    }

    [Fact]
    public void A10_AShareGoesToTheShareSdkAndTellsTheServer()
    {
        Run((server, log) =>
        {
            Tap("Share", "button BtnQQzone");
            Assert.True(Hands.Tap("BtnQQzone"));
            Assert.True(Program.RunUntil(() => log.ToString().Contains("request ReqSharedMessage"), 3000));
            Tap("BtnClose", "panel MainPanel");
        });
    }
}
