// Starts the back-end stand-in by hand: BackEnd.exe <folder> [port]. Prints the base URL; Ctrl+C stops it.
using System;
using System.Threading;

namespace BackEnd
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: BackEnd.exe <folder> [port]");
                return 1;
            }
            ManualResetEvent stopped = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stopped.Set();
            };
            using (BackEndServer server = new BackEndServer(args[0], args.Length > 1 ? int.Parse(args[1]) : 0))
            {
                Console.WriteLine(server.Start());
                stopped.WaitOne();
            }
            return 0;
        }
    }
}
