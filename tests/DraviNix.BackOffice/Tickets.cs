using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace DraviNix.Testing
{
    /// <summary>
    /// What the ticket printer of the back office's tills (BackOffice.TicketPrinter) printed: the
    /// tickets of its CUPS queue and the drawer pulses the RawPrint stand-in received.
    /// </summary>
    public static class Tickets
    {
        /// <summary>
        /// The jobs the RawPrint stand-in received for the ticket printer: drawer pulses.
        /// </summary>
        public static string[] DrawerPulses()
        {
            var root = Environment.GetEnvironmentVariable("DRAVINIX_PRINTER_DIR");
            if (string.IsNullOrEmpty(root)) root = Path.Combine(Path.GetTempPath(), "DraviNix.Printers");
            var folder = Path.Combine(root, BackOffice.TicketPrinter);
            return Directory.Exists(folder) ? Directory.GetFiles(folder, "*Open_drawer.prn") : new string[0];
        }

        /// <summary>
        /// The folder where the CUPS queue of BackOffice.TicketPrinter (cups-pdf) leaves each job.
        /// </summary>
        public static string Folder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "DraviNix.Tickets");

        /// <summary>
        /// The tickets the queue has written, once the jobs sent to it are done.
        /// </summary>
        public static string[] Files()
        {
            var deadline = DateTime.Now.AddSeconds(60);
            while (DateTime.Now < deadline && Run("lpstat", "-o " + BackOffice.TicketPrinter).Trim().Length > 0)
                Thread.Sleep(250);
            return Directory.Exists(Folder) ? Directory.GetFiles(Folder, "*.pdf") : new string[0];
        }

        /// <summary>
        /// Waits for the queue to write the next job that is not among the given files and returns
        /// its text; the file is removed.
        /// </summary>
        public static string Next(string[] before)
        {
            var deadline = DateTime.Now.AddSeconds(60);
            while (DateTime.Now < deadline)
            {
                var file = Files().Except(before).OrderBy(File.GetLastWriteTime).FirstOrDefault();
                if (file != null)
                {
                    var text = PdfText(file);
                    if (text != null)
                    {
                        File.Delete(file);
                        return text;
                    }
                }
                Thread.Sleep(250);
            }
            throw new TimeoutException("No ticket came out of the printer " + BackOffice.TicketPrinter);
        }

        public static string PdfText(string file)
        {
            var text = Run("pdftotext", $"-layout \"{file}\" -");
            return text.Trim().Length > 0 ? text : null;
        }

        private static string Run(string program, string arguments)
        {
            var info = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var process = Process.Start(info))
            {
                var text = process.StandardOutput.ReadToEnd();
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode == 0 ? text : "";
            }
        }
    }
}
