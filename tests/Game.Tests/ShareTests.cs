using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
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
    public void A08_ThePlatformsBindingOnOpensThePhoneBindingWhichRefusesABadNumberAndBindsBackToTheCity()
    {
        // The platform's services answer as the platform would: the binding is on (code 0), the code is sent and the phone
        // registered (code 1), and the game's binding is done (code 1).
        using (HttpListener platform = PlatformService(path => path.EndsWith("isReg") ? "{\"code\":0}" : path.EndsWith("reg") ? "{\"code\":1}"
            : "{\"status\":\"1\",\"code\":\"1\",\"info\":\"\",\"uId\":\"u1\"}"))
            Run((server, log) =>
            {
                Assert.True(Program.RunUntil(() => s_platformAnswers > 0, 3000));
                Program.RunUntil(() => false, 30);
                Assert.True(Singleton<GameManager>.Instance.SystemUnLockMgr.IsSystemUnlock(SystemType.MobilePhone));
                string screen = Tap("MobilePhone", "panel MobilePhonePanel");
                Assert.Contains("label Rule: Bind your phone to claim the reward.\n  label Count: x20\n  input Phone: \n  button BtnVerify\n"
                    + "  label Label: Send code\n  input Code: \n  button BtnCommit (off)\n", screen);
                Hands.Type("Phone", "12345");
                Tap("BtnVerify", "label Tips: Please enter a valid phone number.\n");
                Hands.Tap("YesButton");
                Hands.Tap("BtnClose");
                Assert.True(Program.RunUntil(Hands.CityShown, 100));
                // Opened again, a good number gets its code; the code sent, the phone is bound (the server is told), and the
                // city's main panel comes back.
                Tap("MobilePhone", "panel MobilePhonePanel");
                Hands.Type("Phone", "13812345678");
                Hands.Tap("BtnVerify");
                Assert.True(Program.RunUntil(() => Hands.Screen().Contains("button BtnCommit\n"), 300));
                Hands.Type("Code", "123456");
                Hands.Tap("BtnCommit");
                Assert.True(Program.RunUntil(() => log.ToString().Contains("request ReqPhoneRegSuccessMessage"), 300));
                Assert.True(Shows("label Tips: Your phone is bound. The reward is on its way.\n"));
                Assert.True(Program.RunUntil(Hands.CityShown, 100));
                Assert.DoesNotContain("button MobilePhone\n", Hands.Screen());
                // The server answers the binding with the reward's mail (20 of item 2002), the first the city's mail lists and opens.
                Assert.True(Program.RunUntil(() => Singleton<GameManager>.Instance.MailMgr.GetMailInfoById(4) != null, 100));
                ItemInfo reward = Assert.Single(Singleton<GameManager>.Instance.MailMgr.GetMailInfoById(4).GetAttachInfo());
                Assert.Equal((2002, 20), (reward.ItemId, reward.ItemCount));
                Tap("Mail", "button BtnDelAll\n  button Back\n  label Title: Bind your phone to claim the reward.\n");
                Assert.True(Shows("label Content: Your phone is bound. The reward is on its way.\n  label Count: x20\n"));
            });
    }

    [Fact]
    public void A08_ACodeRequestThePlatformFailsLeavesTheBindingToTheUsersNextTryWhichBinds()
    {
        // The platform's first answer to the code request is a server error; its other answers are as above.
        int codeRequests = 0;
        using (HttpListener platform = PlatformService(path => path.EndsWith("isReg") ? "{\"code\":0}" : path.EndsWith("reg") ? "{\"code\":1}"
            : path.EndsWith("SentSms.page") && Interlocked.Increment(ref codeRequests) == 1 ? null
            : "{\"status\":\"1\",\"code\":\"1\",\"info\":\"\",\"uId\":\"u1\"}"))
            Run((server, log) =>
            {
                Assert.True(Program.RunUntil(() => Singleton<GameManager>.Instance.SystemUnLockMgr.IsSystemUnlock(SystemType.MobilePhone) && s_platformAnswers > 0, 3000));
                Tap("MobilePhone", "panel MobilePhonePanel");
                Hands.Type("Phone", "13812345678");
                Hands.Tap("BtnVerify");
                Assert.True(Program.RunUntil(() => codeRequests == 1, 300));
                Program.RunUntil(() => false, 100);
                // No code was sent: the code can be asked for again, and this time it comes and the phone is bound.
                Assert.Contains("  button BtnVerify\n  label Label: Send code\n  input Code: \n  button BtnCommit (off)\n", Hands.Screen());
                Hands.Tap("BtnVerify");
                Assert.True(Program.RunUntil(() => Hands.Screen().Contains("button BtnCommit\n"), 300));
                Hands.Type("Code", "123456");
                Hands.Tap("BtnCommit");
                Assert.True(Program.RunUntil(() => log.ToString().Contains("request ReqPhoneRegSuccessMessage"), 300));
                Assert.True(Shows("label Tips: Your phone is bound. The reward is on its way.\n"));
            });
    }

    static int s_platformAnswers, s_platformPort;

    /// <summary>Answers the platform's requests (its hosts, sent here) with the answer to each path (null: a server error).</summary>
    static HttpListener PlatformService(System.Func<string, string> answer)
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        s_platformPort = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + s_platformPort + "/");
        listener.Start();
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    string text = answer(context.Request.Url.AbsolutePath);
                    if (text == null) context.Response.StatusCode = 500;
                    byte[] body = Encoding.UTF8.GetBytes(text ?? string.Empty);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                    Interlocked.Increment(ref s_platformAnswers);
                }
            }
            catch (HttpListenerException) { }
            catch (System.ObjectDisposedException) { }
        }) { IsBackground = true }.Start();
#pragma warning disable SYSLIB0014
        WebRequest.RegisterPrefix("http://mg-api.example/", new ToPlatformService());
        WebRequest.RegisterPrefix("http://sdk-api.example/", new ToPlatformService());
#pragma warning restore SYSLIB0014
        return listener;
    }

    class ToPlatformService : IWebRequestCreate
    {
#pragma warning disable SYSLIB0014
        public WebRequest Create(System.Uri uri) { return WebRequest.Create("http://127.0.0.1:" + s_platformPort + uri.PathAndQuery); }
#pragma warning restore SYSLIB0014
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
