// Runs the stand-in for the game's servers on its own: Program <data folder> [port]
using System;
using System.Threading;

namespace OpelBook.Server
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: OpelBookServer <data folder> [port]");
                return 2;
            }
            var server = new OpelBookServer(args[0]);
            Console.WriteLine(server.Start(args.Length > 1 ? int.Parse(args[1]) : 0));
            var done = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => done.Set();
            done.Wait();
            server.Stop();
            return 0;
        }
    }
}
