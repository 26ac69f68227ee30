// Stand-in for a CCV payment terminal (a device): starts the terminal on the address given
// (default 127.0.0.1) and port 4100, and logs the messages until Enter or the end of the input.
using System;
using System.Net;
using System.Threading;

namespace CcvTerminal
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var terminal = new Terminal(IPAddress.Parse(args.Length > 0 ? args[0] : "127.0.0.1")) { Log = Console.Out };
            terminal.Start();
            Console.WriteLine($"CCV terminal {terminal.TerminalId} ready on port 4100");
            if (Console.ReadLine() == null) Thread.Sleep(Timeout.Infinite);
            terminal.Stop();
        }
    }
}
