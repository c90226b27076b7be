// Replacement of the studio's promotion server: serves until Enter or Ctrl+C.
using System;
using System.IO;
using System.Threading;

namespace PromotionServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string prefix = args.Length > 0
                ? "http://127.0.0.1:" + args[0] + "/"
                : Environment.GetEnvironmentVariable("PROMOTION_SERVER_URL") ?? Server.DefaultPrefix;
            using (Server server = new Server(prefix, Path.Combine(AppContext.BaseDirectory, "catalogue.json")))
            {
                server.Start();
                Console.WriteLine("Promotion server listening on " + server.Prefix + " (Enter or Ctrl+C stops it)");
                ManualResetEventSlim stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                // Without a terminal (input at its end) only Ctrl+C or a signal stops it.
                new Thread(() => { if (Console.ReadLine() != null) stop.Set(); }) { IsBackground = true }.Start();
                stop.Wait();
            }
        }
    }
}
