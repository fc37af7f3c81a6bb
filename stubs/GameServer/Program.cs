// Stand-in for the game's web server: runs GameServer on 127.0.0.1 until killed.
using System;
using System.Threading;

namespace GameServerStandIn
{
    static class Program
    {
        /// <summary>Port: first argument, else GAME_SERVER_PORT, else 5080.</summary>
        static int Main(string[] args)
        {
            string arg = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            int port = 5080;
            if (!string.IsNullOrEmpty(arg) && (!int.TryParse(arg, out port) || port < 1 || port > 65535))
            {
                Console.Error.WriteLine("porta inválida: " + arg);
                return 2;
            }
            using var server = new GameServer { Log = Console.WriteLine };
            server.Start(port);
            Console.WriteLine("GameServer stand-in listening on " + server.BaseUrl);
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
            stop.Wait();
            return 0;
        }
    }
}
