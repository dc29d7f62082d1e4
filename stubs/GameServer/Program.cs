// Stand-in for the game's web server: the program that runs it.
using System;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// Stand-in for the game's web server: runs Server until killed.
    /// Arguments: [port] [data file]; the port may also come from GAME_SERVER_PORT (default 8931).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            Server server = new Server(string.IsNullOrEmpty(port) ? 8931 : int.Parse(port), args.Length > 1 ? args[1] : null);
            server.start();
            Console.WriteLine("listening on " + server.url);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
