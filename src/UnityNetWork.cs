using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

/// <summary>
/// The TCP connection to the game server. A frame is an int length of what follows, the int
/// message id and the message body (SerializeUtils layout). Frames are read on a background thread
/// and handed to Protocol in Update, so every handler runs on the main thread.
/// Some requests lock the game until their reply comes (LockMsgPanel shows the lock); a reply that
/// is later than LOCK_MSG_TIME_OUT seconds raises OnLockMsgTimeOutEvent with the request's class.
/// </summary>
public class UnityNetWork : Singleton<UnityNetWork>
{
    /// <summary>
    /// Locking request → the reply that unlocks it (ResErrorMessage unlocks any of them).
    /// </summary>
    private static readonly Dictionary<string, string> LOCK_MSG_REPLIES = new Dictionary<string, string>
    {
        { "ReqEnterLevelMessage", "ResEnterLevelMessage" },
        { "ReqEndBattleMessage", "ResEndBattleMessage" },
        { "ReqStartArenaMessage", "ResStartArenaMessage" },
        { "ReqStartButterflyMessage", "ResStartButterflyMessage" },
        { "ReqStartSoulTrialMessage", "ResStartSoulTrialMessage" },
        { "ReqRewardSoulTrialMessage", "ResRewardResultMessage" },
        { "ReqStartUnlimitFightBattleMessage", "ResStartUnlimitFightBattleMessage" },
        { "ReqEnterSpringMessage", "ResEnterSpringMessage" },
        { "ReqStartMemoryRoadBattleMessage", "ResStartMemoryRoadBattleMessage" },
        { "ReqStartTopArenaBattleMessage", "ResStartTopArenaBattleMessage" },
        { "ReqStartAdvanceTrialBattleMessage", "ResStartAdvanceTrialBattleMessage" },
        { "ReqStartLimitArenaBattleMessage", "ResStartLimitArenaBattleMessage" },
        { "ReqStartGangBattleMessage", "ResStartGangBattleMessage" },
        { "ReqDestinyFightMessage", "ResDestinyFightMessage" },
        { "ReqStartPeerlessBattleMessage", "ResStartPeerlessBattleMessage" },
        { "ReqGangInstanceEnterMessage", "ResEnterGangInstanceMessage" },
        { "ReqStartEscortFightMessage", "ResStartEscortMessage" },
        { "ReqEnterWorldBossMapMessage", "ResEnterMapMessage" },
        { "ReqPopExchangeMessage", "ResPopExchangeMessage" },
    };
    private const string ERROR_MESSAGE = "ResErrorMessage";
    private const float LOCK_MSG_TIME_OUT = 10f;

    /// <summary>
    /// One connection: its socket, and the frames and state its reader thread leaves for Update.
    /// </summary>
    private class Link
    {
        public TcpClient client = new TcpClient();
        public Queue<KeyValuePair<int, byte[]>> frames = new Queue<KeyValuePair<int, byte[]>>();
        public volatile bool isConnected;
        public volatile bool isClosed;
    }

    private string _ipAddress = string.Empty;
    private int _port;
    private Protocol _protocol = new Protocol();
    private NetState _curNetState = NetState.Disconnected;
    private Link _link;
    private List<Message> _failedToSendMessages = new List<Message>();
    private int _receivedMessageCount;
    private int _unparsedMessageCount;
    private LockMsgInfo _lockMsgInfo;

    public event Callback OnConnectedEvent;
    public event Callback<bool> OnNetDropedEvent;       // hasFailedToSendMessage
    public event Callback<LockMsgStatus> OnLockMsgStatusChangeEvent;
    public event Callback<LockMsgInfo> OnLockMsgTimeOutEvent;

    public string IPAddress
    {
        get { return _ipAddress; }
        set { _ipAddress = value; }
    }

    public int Port
    {
        get { return _port; }
        set { _port = value; }
    }

    public Protocol Protocol
    {
        get { return _protocol; }
    }

    public NetState CurNetState
    {
        get { return _curNetState; }
    }

    /// <summary>
    /// Frames received since start, parsed or not.
    /// </summary>
    public int ReceivedMessageCount
    {
        get { return _receivedMessageCount; }
    }

    /// <summary>
    /// Frames whose id no message class has, or whose body did not read.
    /// </summary>
    public int UnparsedMessageCount
    {
        get { return _unparsedMessageCount; }
    }

    public int FailedToSendMessageCount
    {
        get { return _failedToSendMessages.Count; }
    }

    /// <summary>
    /// Connects to IPAddress:Port in the background; OnConnectedEvent or OnNetDropedEvent tells
    /// the result from Update.
    /// </summary>
    public void StartNetWork()
    {
        StopNetWork();
        Link link = new Link();
        string ipAddress = _ipAddress;
        int port = _port;
        Thread thread = new Thread(() => Receive(link, ipAddress, port));
        thread.IsBackground = true;
        _link = link;
        _curNetState = NetState.Connecting;
        thread.Start();
    }

    /// <summary>
    /// Closes the connection; frames not yet handed to Protocol are dropped.
    /// </summary>
    public void StopNetWork()
    {
        if (_link != null)
        {
            _link.client.Close();
            _link = null;
        }
        _curNetState = NetState.Disconnected;
    }

    /// <summary>
    /// Sends msg when connected. isKeepIfFailed keeps a message that could not go out for
    /// ResendFailedToSendMessage (the battle result and the cheat report must reach the server).
    /// </summary>
    public void SendMessage(Message msg, bool isKeepIfFailed = false)
    {
        if (_curNetState != NetState.Connected || !Write(msg))
        {
            if (isKeepIfFailed)
            {
                _failedToSendMessages.Add(msg);
            }
            return;
        }
        if (_lockMsgInfo == null && LOCK_MSG_REPLIES.ContainsKey(msg.GetType().Name))
        {
            _lockMsgInfo = new LockMsgInfo(msg.GetType(), Time.realtimeSinceStartup);
            ChangeLockMsgStatus(LockMsgStatus.Lock);
        }
    }

    public void ClearFailedToSendMessage()
    {
        _failedToSendMessages.Clear();
    }

    public void ResendFailedToSendMessage()
    {
        List<Message> messages = new List<Message>(_failedToSendMessages);
        _failedToSendMessages.Clear();
        for (int i = 0; i < messages.Count; i++)
        {
            SendMessage(messages[i], true);
        }
    }

    private bool Write(Message msg)
    {
        MemoryStream frame = new MemoryStream(NetDefine.MAX_SEND_BUFFER_LENGTH);
        SerializeUtils.WriteInt(frame, 0);
        SerializeUtils.WriteInt(frame, msg.GetId());
        msg.Serialize(frame);
        frame.Position = 0;
        SerializeUtils.WriteInt(frame, (int)frame.Length - 4);
        try
        {
            _link.client.GetStream().Write(frame.GetBuffer(), 0, (int)frame.Length);
            return true;
        }
        catch (Exception e)
        {
            // The reader thread sees the broken connection too and the drop follows in Update.
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Failed to send {0}: {1}", msg.GetType().Name, e.Message));
            }
            return false;
        }
    }

    private void Update()
    {
        Link link = _link;
        if (link != null)
        {
            // Read before the frames are taken, so a closed link is dropped only after its last frame.
            bool isClosed = link.isClosed;
            if (_curNetState == NetState.Connecting && link.isConnected)
            {
                _curNetState = NetState.Connected;
                if (OnConnectedEvent != null)
                {
                    OnConnectedEvent();
                }
            }
            // A handler may stop or restart the network; the frames of the old link are dropped.
            while (link == _link)
            {
                KeyValuePair<int, byte[]> frame;
                lock (link)
                {
                    if (link.frames.Count == 0)
                    {
                        break;
                    }
                    frame = link.frames.Dequeue();
                }
                HandleFrame(frame.Key, frame.Value);
            }
            if (link == _link && isClosed)
            {
                link.client.Close();
                _link = null;
                _curNetState = NetState.Droped;
                if (OnNetDropedEvent != null)
                {
                    OnNetDropedEvent(_failedToSendMessages.Count > 0);
                }
            }
        }

        if (_lockMsgInfo != null && Time.realtimeSinceStartup - _lockMsgInfo.LockTime > LOCK_MSG_TIME_OUT)
        {
            LockMsgInfo lockMsgInfo = _lockMsgInfo;
            _lockMsgInfo = null;
            ChangeLockMsgStatus(LockMsgStatus.TimeOut);
            if (OnLockMsgTimeOutEvent != null)
            {
                OnLockMsgTimeOutEvent(lockMsgInfo);
            }
        }
    }

    private void HandleFrame(int id, byte[] body)
    {
        ++_receivedMessageCount;
        Message msg = _protocol.CreateMessage(id);
        if (msg == null)
        {
            ++_unparsedMessageCount;
            if (Global.DEBUG)
            {
                Debug.LogWarning("Unknown message id: " + id);
            }
            return;
        }
        try
        {
            msg.Deserialize(new MemoryStream(body));
        }
        catch (Exception e)
        {
            ++_unparsedMessageCount;
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Failed to read {0}: {1}", msg.GetType().Name, e.Message));
            }
            return;
        }

        if (_lockMsgInfo != null)
        {
            string name = msg.GetType().Name;
            if (name == ERROR_MESSAGE || name == LOCK_MSG_REPLIES[_lockMsgInfo.MsgType.Name])
            {
                _lockMsgInfo = null;
                ChangeLockMsgStatus(LockMsgStatus.Unlock);
            }
        }
        _protocol.Dispatch(msg);
    }

    private void ChangeLockMsgStatus(LockMsgStatus status)
    {
        if (OnLockMsgStatusChangeEvent != null)
        {
            OnLockMsgStatusChangeEvent(status);
        }
    }

    /// <summary>
    /// The reader thread: connects, then cuts the byte stream into frames until it closes. A
    /// frame may arrive over several reads, or several frames in one.
    /// </summary>
    private static void Receive(Link link, string ipAddress, int port)
    {
        try
        {
            link.client.Connect(ipAddress, port);
            NetworkStream stream = link.client.GetStream();
            link.isConnected = true;
            byte[] buffer = new byte[NetDefine.MAX_REVEIVE_BUFFER_LENGTH];
            int count = 0;
            while (count >= 0)
            {
                int read = stream.Read(buffer, count, buffer.Length - count);
                if (read <= 0)
                {
                    break;
                }
                count = SplitFrames(link, buffer, count + read);
            }
        }
        catch (Exception)
        {
            // Refused, reset or closed by StopNetWork: all end the link the same way.
        }
        link.isClosed = true;
    }

    /// <summary>
    /// Queues the whole frames at the start of buffer and moves the rest to its start; returns the
    /// bytes left, or -1 for a length no frame can have.
    /// </summary>
    private static int SplitFrames(Link link, byte[] buffer, int count)
    {
        int offset = 0;
        while (count - offset >= 4)
        {
            int length = ReadInt(buffer, offset);
            if (length < 4 || length > buffer.Length - 4)
            {
                return -1;
            }
            if (count - offset < 4 + length)
            {
                break;
            }
            byte[] body = new byte[length - 4];
            Buffer.BlockCopy(buffer, offset + 8, body, 0, body.Length);
            lock (link)
            {
                link.frames.Enqueue(new KeyValuePair<int, byte[]>(ReadInt(buffer, offset + 4), body));
            }
            offset += 4 + length;
        }
        Buffer.BlockCopy(buffer, offset, buffer, 0, count - offset);
        return count - offset;
    }

    private static int ReadInt(byte[] buffer, int offset)
    {
        return SerializeUtils.ReadInt(new MemoryStream(buffer, offset, 4));
    }

    protected override void OnDestroy()
    {
        StopNetWork();
        base.OnDestroy();
    }
}
