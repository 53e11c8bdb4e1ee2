// Device stand-in: serves a reader description as a reader's web interface until Ctrl+C.
using System;
using System.Threading;

namespace Impinj.Atlas.Device
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: Impinj.Atlas.Device <description.json> [port, default 8080] [host, default 127.0.0.1]");
                return 2;
            }

            using (AtlasDevice device = AtlasDevice.Start(args[0], args.Length > 1 ? int.Parse(args[1]) : 8080,
                                                          args.Length > 2 ? args[2] : "127.0.0.1"))
            {
                Console.WriteLine($"Serving {device.BaseUrl} (Ctrl+C stops).");
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                stop.Wait();
            }

            return 0;
        }
    }
}
