/*
 * Drives UnityNetWork directly, without the game's screens: one test logs in against a GameServer,
 * the other plays the server with a TcpListener and writes a frame by hand. Handlers are added to
 * the shared Singleton's Protocol and removed in finally, so later tests do not receive them.
 * StepUntil advances the engine while it waits, and the handler's thread id is compared with the
 * test's own to show that messages reach handlers on the thread that steps.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class NetworkTests
{
    [Fact]
    public void LoginRequestIsAnsweredThroughProtocolOnTheMainThread()
    {
        string accounts = Path.GetTempFileName();
        File.WriteAllText(accounts, "tester secret Hero\n");
        GameServer server = new GameServer(accounts, null, string.Empty, TextWriter.Null);
        server.Start(0, 0);
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        ResLoginResultMessage result = null;
        int handlerThread = -1;
        MessageEvent.MessageDelegate handler = msg =>
        {
            result = msg as ResLoginResultMessage;
            handlerThread = Thread.CurrentThread.ManagedThreadId;
        };
        network.Protocol.OnResLoginResultMessage += handler;
        try
        {
            network.IPAddress = "127.0.0.1";
            network.Port = server.TcpPort;
            network.StartNetWork();
            StepUntil(() => network.CurNetState == NetState.Connected);
            ReqLoginMessage req = new ReqLoginMessage();
            req.ServerId = 1;
            req.Name = "tester";
            req.Password = "secret";
            req.MsgCount = -1;
            network.SendMessage(req);
            StepUntil(() => result != null);

            Assert.Equal(Thread.CurrentThread.ManagedThreadId, handlerThread);
            // IsSuccess 0 marks a successful login and HavePlayer 1 the account's existing
            // character.
            Assert.Equal(0, result.IsSuccess);
            Assert.Equal(1, result.HavePlayer);
            Assert.Equal("tester", result.AccountName);
        }
        finally
        {
            network.Protocol.OnResLoginResultMessage -= handler;
            network.StopNetWork();
            server.Stop();
            File.Delete(accounts);
        }
    }

    [Fact]
    public void FrameSplitAcrossTwoReadsIsDecodedWhole()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        ResServerInfoMessage info = null;
        MessageEvent.MessageDelegate handler = msg => info = msg as ResServerInfoMessage;
        network.Protocol.OnResServerInfoMessage += handler;
        try
        {
            network.IPAddress = "127.0.0.1";
            network.Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            network.StartNetWork();
            using (TcpClient peer = listener.AcceptTcpClient())
            {
                MemoryStream frame = new MemoryStream();
                // The length field counts the body after it: 4 bytes of message id plus 8 of the
                // long make 12, and with the 4-byte length itself the frame is 16 bytes.
                SerializeUtils.WriteInt(frame, 4 + 8);
                SerializeUtils.WriteInt(frame, new ResServerInfoMessage().GetId());
                SerializeUtils.WriteLong(frame, 1234567890123L);
                byte[] bytes = frame.ToArray();
                NetworkStream stream = peer.GetStream();
                StepUntil(() => network.CurNetState == NetState.Connected);

                // The length and half the id, then a pause long enough for the reader to take them.
                stream.Write(bytes, 0, 6);
                for (int i = 0; i < 10; i++)
                {
                    EngineHost.Step();
                    Thread.Sleep(10);
                }
                // No message may come out of the partial 6 bytes, even after the pause.
                Assert.Null(info);
                // The remaining 10 bytes complete the frame.
                stream.Write(bytes, 6, bytes.Length - 6);
                StepUntil(() => info != null);

                Assert.Equal(1234567890123L, info.ServerOpenTime);
            }
        }
        finally
        {
            network.Protocol.OnResServerInfoMessage -= handler;
            network.StopNetWork();
            listener.Stop();
        }
    }

    private static void StepUntil(Func<bool> isDone)
    {
        // At most 500 rounds of one step and a 10 ms sleep, about 5 seconds, before the final
        // check fails the test.
        for (int i = 0; i < 500 && !isDone(); i++)
        {
            EngineHost.Step();
            Thread.Sleep(10);
        }
        Assert.True(isDone());
    }
}
