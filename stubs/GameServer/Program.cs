// Stand-in for the game's web server: the program that runs it.
using System;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// Stand-in for the game's web server: runs Server until killed.
    /// Arguments: [port] [data file] (default port 8931).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Server server = new Server(args.Length > 0 ? int.Parse(args[0]) : 8931, args.Length > 1 ? args[1] : null);
            server.start();
            Console.WriteLine("listening on " + server.url);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
