// Stand-in for RawPrint (sends raw bytes to a printer through the Windows spooler; not served by any
// registry): each job is written as a file to the printer's folder under DRAVINIX_PRINTER_DIR (else
// DraviNix.Printers in the temp folder). A paused job stays in the queue (".paused.prn") until it is
// taken away; the stand-in for System.Printing counts those as the queue's jobs.
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace RawPrint
{
    public interface IPrinter
    {
        void PrintRawStream(string printerName, Stream stream, string documentName, bool paused);
    }

    public class Printer : IPrinter
    {
        private static int jobNumber;

        public void PrintRawStream(string printerName, Stream stream, string documentName, bool paused)
        {
            if (string.IsNullOrEmpty(printerName))
                throw new ArgumentException("No printer name given", nameof(printerName));
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));

            var root = Environment.GetEnvironmentVariable("DRAVINIX_PRINTER_DIR");
            if (string.IsNullOrEmpty(root))
                root = Path.Combine(Path.GetTempPath(), "DraviNix.Printers");
            var folder = Path.Combine(root, SafeName(printerName));
            Directory.CreateDirectory(folder);

            var fileName = $"{DateTime.Now:yyyyMMdd-HHmmss-fff}-{Interlocked.Increment(ref jobNumber)}-{SafeName(documentName ?? "")}{(paused ? ".paused" : "")}.prn";
            using (var file = File.Create(Path.Combine(folder, fileName)))
                stream.CopyTo(file);
        }

        private static string SafeName(string name) =>
            string.Concat(name.Select(c => Path.GetInvalidFileNameChars().Contains(c) || c == ' ' ? '_' : c));
    }
}
