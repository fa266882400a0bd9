// Start of the TaxServer stand-in (see TaxServer.cs): TaxServer.exe [port], default 18080.
using System;
using System.IO;
using System.Threading;

namespace TaxServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 18080;
            TaxServer server = new TaxServer(port,
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "taxpayers.xml"));
            server.Start();
            Console.WriteLine("TaxServer listening on " + server.Url);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
