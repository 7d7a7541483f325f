// Stand-in of the game server (not the real server): the login's HTTP files and the TCP protocol, with the game's own message classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using LitJson;

/// <summary>
/// Serves on 127.0.0.1: over HTTP the server list (two servers, both itself: "GameServer" in the
/// Recommend group, and "GameServer 2", a new one, with it in the Common group) and the announcement; over TCP the frames UnityNetWork writes (int length,
/// int id, body). It answers the login handshake from the account file, logs every request by
/// class name and answers any other request with the replies the replies file lists for it.
///
/// Account file, one account a line: name password [player name]; "-" is an empty password. These
/// accounts are on server 1; an unknown account, or one on another server, logs in as a new account
/// with no player.
/// Replies file, one reply a line: RequestClass ReplyClass Property=value ... (values URL-escaped,
/// %20 for a space; a list or a bean as JSON, e.g. Mails=[{"MailId":1}]). The replies of "GameStart"
/// are the player data pushed before ResGameStartMessage; the player's name there is the account's.
/// A line "Key Close" closes the connection after the replies before it. A request class may be
/// keyed by one of its fields: "RequestClass:Field=value" (URL-escaped; a dotted path for a bean's field, e.g.
/// ReqEndBattleMessage:FightResultInfo.Success=4245; "&Field=value" adds a field that must hold its value too); a
/// request whose fields have those values gets those lines, taken before (instead of) the class's plain lines.
///
/// Update folder (optional): the launch update's files. "…GameVersion" answers the version (app 1,
/// resources 1), "update/GameResVersion1.gif" lists the folder's files (name|version|size|crc, the
/// version being the CRC, so a changed file is a new file), "update/NAME_VERSION" serves a file as
/// it is now. The list is read when the server is made.
/// </summary>
public class GameServer
{
    private class Account
    {
        public long id;
        public int serverId = 1;
        public string name;
        public string password;
        public string playerName;
        public long createTime;
    }

    private Protocol _protocol = new Protocol();
    private Dictionary<string, Account> _accounts = new Dictionary<string, Account>();
    private Dictionary<string, List<string[]>> _replies = new Dictionary<string, List<string[]>>();
    private string _announcement;
    private Dictionary<string, string> _updateFiles = new Dictionary<string, string>();
    private byte[] _resourceList;
    private TextWriter _log;
    private long _openTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    private TcpListener _http;
    private TcpListener _tcp;
    private List<NetworkStream> _sessions = new List<NetworkStream>();

    public GameServer(string accountFile, string repliesFile, string announcement, TextWriter log, string updateFolder = null)
    {
        _announcement = announcement;
        _log = log;
        foreach (string[] words in ReadLines(accountFile))
        {
            Account account = new Account();
            account.name = words[0];
            account.password = words.Length > 1 && words[1] != "-" ? words[1] : string.Empty;
            account.playerName = words.Length > 2 ? words[2] : null;
            AddAccount(account);
        }
        foreach (string[] words in ReadLines(repliesFile))
        {
            List<string[]> replies;
            if (!_replies.TryGetValue(words[0], out replies))
            {
                replies = _replies[words[0]] = new List<string[]>();
            }
            replies.Add(words);
        }
        if (updateFolder != null)
        {
            ReadUpdate(updateFolder);
        }
    }

    public int HttpPort
    {
        get { return ((IPEndPoint)_http.LocalEndpoint).Port; }
    }

    public int TcpPort
    {
        get { return ((IPEndPoint)_tcp.LocalEndpoint).Port; }
    }

    /// <summary>
    /// Port 0 takes a free port (see HttpPort, TcpPort).
    /// </summary>
    public void Start(int httpPort, int tcpPort)
    {
        _http = new TcpListener(IPAddress.Loopback, httpPort);
        _tcp = new TcpListener(IPAddress.Loopback, tcpPort);
        _http.Start();
        _tcp.Start();
        Accept(_http, ServeHttp);
        Accept(_tcp, ServeGame);
        Log(string.Format("listening: http 127.0.0.1:{0}, game 127.0.0.1:{1}", HttpPort, TcpPort));
    }

    public void Stop()
    {
        _http.Stop();
        _tcp.Stop();
    }

    private void Accept(TcpListener listener, Action<TcpClient> serve)
    {
        Thread thread = new Thread(() =>
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    // Replies go out as they are written (several small frames in a row would otherwise wait for the client's ack).
                    client.NoDelay = true;
                    Thread session = new Thread(() => Serve(client, serve));
                    session.IsBackground = true;
                    session.Start();
                }
            }
            catch (SocketException)
            {
                // Stop closed the listener.
            }
        });
        thread.IsBackground = true;
        thread.Start();
    }

    private void Serve(TcpClient client, Action<TcpClient> serve)
    {
        try
        {
            using (client)
            {
                serve(client);
            }
        }
        catch (Exception e)
        {
            if (!(e is IOException || e is SocketException || e is ObjectDisposedException))
            {
                Log("error: " + e);
            }
        }
    }

    private void ServeHttp(TcpClient client)
    {
        NetworkStream stream = client.GetStream();
        StreamReader reader = new StreamReader(stream, Encoding.ASCII);
        string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
        string line;
        int length = 0;
        while (!string.IsNullOrEmpty(line = reader.ReadLine()))
        {
            if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
            {
                length = int.Parse(line.Substring(15).Trim());
            }
        }
        // A posted form (the update's version request) is read and not used.
        reader.ReadBlock(new char[length], 0, length);
        string path = request.Length > 1 ? request[1].Split('?')[0] : string.Empty;
        Log(string.Format("http {0} {1}", request[0], path));

        byte[] body = null;
        string file;
        if (path.EndsWith("ServerList.txt"))
        {
            body = Encoding.UTF8.GetBytes(ServerList());
        }
        else if (path.EndsWith("announcement.txt"))
        {
            body = Encoding.UTF8.GetBytes(_announcement);
        }
        else if (path.EndsWith("GameVersion") && _resourceList != null)
        {
            body = Encoding.UTF8.GetBytes(GameVersion());
        }
        else if (path == "/update/GameResVersion1.gif")
        {
            body = _resourceList;
        }
        else if (path.StartsWith("/update/") && _updateFiles.TryGetValue(path.Substring(8), out file))
        {
            body = File.ReadAllBytes(file);
        }
        byte[] content = body ?? new byte[0];
        string head = string.Format("HTTP/1.1 {0}\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: {1}\r\nConnection: close\r\n\r\n",
            body != null ? "200 OK" : "404 Not Found", content.Length);
        byte[] headBytes = Encoding.ASCII.GetBytes(head);
        stream.Write(headBytes, 0, headBytes.Length);
        stream.Write(content, 0, content.Length);
    }

    /// <summary>
    /// The answer the update's version request gets: the app the Player plays (1), so only the
    /// resources update, and the resource list GameResVersion1.gif.
    /// </summary>
    private static string GameVersion()
    {
        Dictionary<string, object> version = new Dictionary<string, object>();
        version["appVersion"] = 1;
        version["resourceVersion"] = 1;
        version["appUrl"] = string.Empty;
        version["isTest"] = 0;
        version["isReleaseAssets"] = 0;
        Dictionary<string, object> answer = new Dictionary<string, object>();
        answer["code"] = 0;
        answer["data"] = JsonMapper.ToJson(version);
        return JsonMapper.ToJson(answer);
    }

    /// <summary>
    /// The resource list of the folder's files as the client reads it: an int (0), the list's
    /// version in 20 bytes, then the zlib-compressed lines.
    /// </summary>
    private void ReadUpdate(string folder)
    {
        string[] files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
        Array.Sort(files, StringComparer.Ordinal);
        StringBuilder lines = new StringBuilder();
        foreach (string file in files)
        {
            string name = Path.GetRelativePath(folder, file).Replace('\\', '/');
            string crc = FileToCRC32.GetFileCRC32(file);
            _updateFiles[name + "_" + crc] = file;
            lines.Append(name).Append('|').Append(crc).Append('|').Append(new FileInfo(file).Length).Append('|').Append(crc).Append('\n');
        }
        MemoryStream list = new MemoryStream();
        list.Write(new byte[4], 0, 4);
        list.Write(Encoding.UTF8.GetBytes("1".PadRight(20)), 0, 20);
        using (ZLibStream zlib = new ZLibStream(list, CompressionLevel.Optimal, true))
        {
            byte[] text = Encoding.UTF8.GetBytes(lines.ToString());
            zlib.Write(text, 0, text.Length);
        }
        _resourceList = list.ToArray();
    }

    private string ServerList()
    {
        ServerInfo first = Server(1, "GameServer", 0);
        ServerInfo second = Server(2, "GameServer 2", 2);
        List<ServerGroupInfo> groups = new List<ServerGroupInfo>();
        groups.Add(Group(1, ServerGroupType.Recommend, first));
        groups.Add(Group(2, ServerGroupType.Common, second, first));
        // The fields of ServerListInfo; a version above the client's (1.00.0000), which takes a
        // client at or above it for a review build and shows it the test groups only.
        Dictionary<string, object> info = new Dictionary<string, object>();
        info["version"] = "9.0.0";
        info["serverGroupList"] = groups;
        return JsonMapper.ToJson(info);
    }

    /// <summary>
    /// Every server is this one (same TCP port); the login names the server, and each server has
    /// its own accounts.
    /// </summary>
    private ServerInfo Server(int id, string name, byte newTag)
    {
        ServerInfo server = new ServerInfo();
        server.id = id;
        server.name = name;
        server.no = id;
        server.ip = "127.0.0.1";
        server.port = TcpPort;
        server.state = (byte)ServerState.Normal;
        server.newTag = newTag;
        return server;
    }

    private static ServerGroupInfo Group(int id, ServerGroupType type, params ServerInfo[] servers)
    {
        ServerGroupInfo group = new ServerGroupInfo();
        group.id = id;
        group.name = type.ToString();
        group.type = (int)type;
        group.serverList = new List<ServerInfo>(servers);
        return group;
    }

    private void ServeGame(TcpClient client)
    {
        // Each reply goes out as it is written (no Nagle delay): a request's later replies must not wait for the client's ack.
        client.NoDelay = true;
        NetworkStream stream = client.GetStream();
        lock (_sessions)
        {
            _sessions.Add(stream);
        }
        Account account = null;
        byte[] head;
        while ((head = ReadBytes(stream, 4)) != null)
        {
            byte[] frame = ReadBytes(stream, SerializeUtils.ReadInt(new MemoryStream(head))) ?? new byte[0];
            MemoryStream body = new MemoryStream(frame);
            int id = SerializeUtils.ReadInt(body);
            Message request = _protocol.CreateMessage(id);
            if (request == null)
            {
                Log("request with unknown id " + id);
                continue;
            }
            try
            {
                request.Deserialize(body);
            }
            catch (IOException)
            {
                Log("request " + request.GetType().Name + " with a short body");
                continue;
            }
            Log("request " + request.GetType().Name);
            foreach (Message reply in Answer(request, ref account))
            {
                Send(stream, reply);
            }
        }
        lock (_sessions)
        {
            _sessions.Remove(stream);
        }
    }

    private void Send(NetworkStream stream, Message reply)
    {
        // A "Close" line: the server closes the connection (the client sees it dropped).
        if (reply == null)
        {
            stream.Socket.Shutdown(SocketShutdown.Both);
            Log("closed");
            return;
        }
        MemoryStream output = new MemoryStream();
        SerializeUtils.WriteInt(output, 0);
        SerializeUtils.WriteInt(output, reply.GetId());
        reply.Serialize(output);
        output.Position = 0;
        SerializeUtils.WriteInt(output, (int)output.Length - 4);
        lock (stream)
        {
            stream.Write(output.GetBuffer(), 0, (int)output.Length);
        }
        Log("reply " + reply.GetType().Name);
    }

    /// <summary>
    /// Sends every connected client the replies the replies file lists under key, as the server
    /// pushes what no request asked for (e.g. "DailyReset" at the day's change).
    /// </summary>
    public void Push(string key)
    {
        List<Message> replies = new List<Message>();
        AddReplies(key, replies);
        lock (_sessions)
        {
            foreach (NetworkStream stream in _sessions)
            {
                try
                {
                    foreach (Message reply in replies)
                    {
                        Send(stream, reply);
                    }
                }
                catch (IOException)
                {
                    // That client has gone.
                }
            }
        }
    }

    private List<Message> Answer(Message request, ref Account account)
    {
        List<Message> replies = new List<Message>();
        bool isGameStart = false;
        if (request is ReqLoginMessage)
        {
            ReqLoginMessage login = (ReqLoginMessage)request;
            ResLoginResultMessage result = new ResLoginResultMessage();
            lock (_accounts)
            {
                Account known;
                if (!_accounts.TryGetValue(login.ServerId + "/" + login.Name, out known))
                {
                    known = new Account();
                    known.serverId = login.ServerId;
                    known.name = login.Name;
                    known.password = login.Password;
                    AddAccount(known);
                }
                account = known.password == login.Password ? known : null;
            }
            result.IsSuccess = (int)(account != null ? LoginResult.GameServerLoginSuccess : LoginResult.AccountOrPasswordInvalid) - 2;
            if (account != null)
            {
                result.HavePlayer = account.playerName != null ? 1 : 0;
                result.AccountId = account.id;
                result.AccountName = account.name;
                result.CreateTime = account.createTime;
                isGameStart = account.playerName != null;
            }
            replies.Add(result);
        }
        else if (request is ReqCreatePlayerMessage)
        {
            string name = ((ReqCreatePlayerMessage)request).Name;
            CreatePlayerResult result = CreatePlayerResult.UnknowError;
            lock (_accounts)
            {
                if (string.IsNullOrEmpty(name) || name.Trim() != name)
                {
                    result = CreatePlayerResult.IllegalCharacter;
                }
                else if (HasPlayerName(name))
                {
                    result = CreatePlayerResult.ExistName;
                }
                else if (account != null && account.playerName == null)
                {
                    account.playerName = name;
                    result = CreatePlayerResult.Success;
                }
            }
            ResCreatePlayerResultMessage reply = new ResCreatePlayerResultMessage();
            reply.ErrId = (int)result;
            replies.Add(reply);
            isGameStart = result == CreatePlayerResult.Success;
        }
        else if (request is ReqServerInfoMessage)
        {
            ResServerInfoMessage reply = new ResServerInfoMessage();
            reply.ServerOpenTime = _openTime;
            replies.Add(reply);
        }
        else if (request is ReqGuestLoginMessage)
        {
            replies.Add(new ResGuestLoginMessage());
        }

        AddReplies(ReplyKey(request), replies);
        if (isGameStart)
        {
            AddReplies("GameStart", replies);
            foreach (Message reply in replies)
            {
                if (reply is ResPlayerBaseInfoMessage)
                {
                    ((ResPlayerBaseInfoMessage)reply).BaseInfo.PlayerName = account.playerName;
                    ((ResPlayerBaseInfoMessage)reply).BaseInfo.AccountId = account.id;
                }
            }
            replies.Add(new ResGameStartMessage());
        }
        return replies;
    }

    /// <summary>
    /// The replies' key of a request: the first "Class:Field=value" key of its class whose field
    /// holds that value (with "&Field=value" more fields that must hold theirs too), else the class name.
    /// </summary>
    private string ReplyKey(Message request)
    {
        string name = request.GetType().Name;
        foreach (string key in _replies.Keys)
        {
            if (key.StartsWith(name + ":") && Array.TrueForAll(key.Substring(name.Length + 1).Split('&'), condition => Holds(request, condition)))
            {
                return key;
            }
        }
        return name;
    }

    /// <summary>Whether the request's field (a dotted path) holds the value of "Field=value".</summary>
    private static bool Holds(Message request, string condition)
    {
        int split = condition.IndexOf('=');
        if (split < 0)
        {
            return false;
        }
        object value = request;
        foreach (string field in condition.Substring(0, split).Split('.'))
        {
            PropertyInfo property = value != null ? value.GetType().GetProperty(field) : null;
            value = property != null ? property.GetValue(value) : null;
        }
        return value != null && Convert.ToString(value, CultureInfo.InvariantCulture) == Uri.UnescapeDataString(condition.Substring(split + 1));
    }

    private void AddReplies(string key, List<Message> replies)
    {
        List<string[]> lines;
        if (!_replies.TryGetValue(key, out lines))
        {
            return;
        }
        foreach (string[] words in lines)
        {
            if (words.Length == 2 && words[1] == "Close")
            {
                replies.Add(null);
                continue;
            }
            Type type = words.Length > 1 ? typeof(Message).Assembly.GetType(words[1]) : null;
            if (type == null || !typeof(Message).IsAssignableFrom(type))
            {
                Log("replies file: no message class " + string.Join(" ", words));
                continue;
            }
            Message reply = (Message)Activator.CreateInstance(type);
            for (int i = 2; i < words.Length; i++)
            {
                int split = words[i].IndexOf('=');
                string value = Uri.UnescapeDataString(words[i].Substring(split + 1));
                if (split <= 0 || !SetMember(reply, words[i].Substring(0, split), memberType => ToValue(value, memberType)))
                {
                    Log(string.Format("replies file: {0} has no property {1}", type.Name, words[i]));
                }
            }
            replies.Add(reply);
        }
    }

    /// <summary>
    /// Sets name on target: a writable property, else a SetName(value) method, else the list GetName() returns.
    /// </summary>
    private static bool SetMember(object target, string name, Func<Type, object> value)
    {
        Type type = target.GetType();
        PropertyInfo property = type.GetProperty(name);
        if (property != null && property.CanWrite)
        {
            property.SetValue(target, value(property.PropertyType));
            return true;
        }
        MethodInfo setter = type.GetMethod("Set" + name);
        if (setter != null && setter.GetParameters().Length == 1)
        {
            setter.Invoke(target, new object[] { value(setter.GetParameters()[0].ParameterType) });
            return true;
        }
        MethodInfo getter = type.GetMethod("Get" + name, Type.EmptyTypes);
        if (getter != null && typeof(IList).IsAssignableFrom(getter.ReturnType))
        {
            IList list = (IList)getter.Invoke(target, null);
            list.Clear();
            foreach (object item in (IList)value(getter.ReturnType))
            {
                list.Add(item);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// A value of the replies file: JSON for a list or a bean, else the plain text of a number, string or enum name.
    /// </summary>
    private object ToValue(string text, Type type)
    {
        if (text.StartsWith("[") || text.StartsWith("{"))
        {
            return FromJson(JsonMapper.ToObject(text), type);
        }
        return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    private object FromJson(JsonData data, Type type)
    {
        if (data.IsArray)
        {
            IList list = (IList)Activator.CreateInstance(type);
            Type itemType = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
            for (int i = 0; i < data.Count; i++)
            {
                list.Add(FromJson(data[i], itemType));
            }
            return list;
        }
        if (data.IsObject)
        {
            object bean = Activator.CreateInstance(type);
            foreach (string key in data.Keys)
            {
                if (!SetMember(bean, key, memberType => FromJson(data[key], memberType)))
                {
                    Log(string.Format("replies file: {0} has no property {1}", type.Name, key));
                }
            }
            return bean;
        }
        object value = data.IsString ? (string)data : data.IsBoolean ? (bool)data : data.IsDouble ? (double)data
            : data.IsLong ? (long)data : (object)(int)data;
        if (type.IsEnum)
        {
            return value is string ? Enum.Parse(type, (string)value) : Enum.ToObject(type, value);
        }
        return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    private void AddAccount(Account account)
    {
        account.id = 10001 + _accounts.Count;
        account.createTime = _openTime;
        _accounts[account.serverId + "/" + account.name] = account;
    }

    private bool HasPlayerName(string name)
    {
        foreach (Account account in _accounts.Values)
        {
            if (account.playerName == name)
            {
                return true;
            }
        }
        return false;
    }

    private void Log(string text)
    {
        lock (_log)
        {
            _log.WriteLine(text);
            _log.Flush();
        }
    }

    /// <summary>
    /// count bytes, or null when the peer closes before the first of them.
    /// </summary>
    private static byte[] ReadBytes(Stream stream, int count)
    {
        byte[] bytes = new byte[count];
        for (int read = 0; read < count; )
        {
            int n = stream.Read(bytes, read, count - read);
            if (n <= 0)
            {
                if (read == 0)
                {
                    return null;
                }
                throw new EndOfStreamException();
            }
            read += n;
        }
        return bytes;
    }

    private static IEnumerable<string[]> ReadLines(string file)
    {
        if (string.IsNullOrEmpty(file))
        {
            yield break;
        }
        foreach (string line in File.ReadAllLines(file))
        {
            string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 0 && !words[0].StartsWith("#"))
            {
                yield return words;
            }
        }
    }
}
