// Stand-in of the game server (not the real server): its command line.
using System;
using System.Threading;

static class Program
{
    /// <summary>
    /// GameServer --http PORT --tcp PORT [--accounts FILE] [--replies FILE] [--announcement TEXT] [--update FOLDER]
    /// </summary>
    public static int Main(string[] args)
    {
        int httpPort = -1, tcpPort = -1;
        string accounts = null, replies = null, update = null, announcement = "GameServer stand-in on 127.0.0.1";
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--http": httpPort = int.Parse(args[i + 1]); break;
                case "--tcp": tcpPort = int.Parse(args[i + 1]); break;
                case "--accounts": accounts = args[i + 1]; break;
                case "--replies": replies = args[i + 1]; break;
                case "--announcement": announcement = args[i + 1]; break;
                case "--update": update = args[i + 1]; break;
            }
        }
        if (httpPort < 0 || tcpPort < 0)
        {
            Console.Error.WriteLine("usage: GameServer --http PORT --tcp PORT [--accounts FILE] [--replies FILE] [--announcement TEXT] [--update FOLDER]");
            return 2;
        }
        GameServer server = new GameServer(accounts, replies, announcement, Console.Out, update);
        server.Start(httpPort, tcpPort);
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }
}
