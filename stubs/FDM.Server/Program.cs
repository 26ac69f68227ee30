// Stand-in for the FDM server, the host of the fiscal data module (a device): started on the address
// and port the till's parameters 2109 and 2110 name, until Enter is pressed or the process ends.
using System;
using System.Threading;

namespace FDM.Server
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length > 2 || args.Length == 2 && !int.TryParse(args[1], out _))
            {
                Console.Error.WriteLine("FDM.Server.exe [<address> [<port>]]");
                return 1;
            }
            using (var server = new FdmServer(args.Length > 0 ? args[0] : "127.0.0.1", args.Length > 1 ? int.Parse(args[1]) : 8858))
            {
                Console.WriteLine($"FDM server on http://{server.Address}:{server.Port}/");
                // Without a console to read (started in the background), it runs until it is ended.
                if (Console.In.ReadLine() == null) Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
