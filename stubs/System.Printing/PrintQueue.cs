// Stand-in for System.Printing (WPF's print queues, ReachFramework; not part of Mono): a queue is the
// printer's folder under DRAVINIX_PRINTER_DIR (else DraviNix.Printers in the temp folder), as the
// stand-in for RawPrint writes it. Its jobs are the paused job files still there; its states are the
// words in the folder's status.txt (DoorOpened, InError, NotAvailable, Offline, OutOfMemory,
// OutOfPaper, PaperJammed).
using System.IO;
using System.Linq;

namespace System.Printing
{
    public class LocalPrintServer
    {
        public PrintQueue GetPrintQueue(string printQueueName)
        {
            if (string.IsNullOrEmpty(printQueueName))
                throw new ArgumentException("No print queue name given", nameof(printQueueName));

            var root = Environment.GetEnvironmentVariable("DRAVINIX_PRINTER_DIR");
            if (string.IsNullOrEmpty(root))
                root = Path.Combine(Path.GetTempPath(), "DraviNix.Printers");
            var folder = Path.Combine(root, string.Concat(printQueueName.Select(c => Path.GetInvalidFileNameChars().Contains(c) || c == ' ' ? '_' : c)));
            Directory.CreateDirectory(folder);
            return new PrintQueue(folder);
        }
    }

    public class PrintQueue
    {
        private readonly string folder;

        internal PrintQueue(string folder)
        {
            this.folder = folder;
        }

        private bool HasStatus(string status)
        {
            var statusFile = Path.Combine(folder, "status.txt");
            return File.Exists(statusFile)
                && File.ReadAllText(statusFile).Split(new[] { ' ', ',', ';', '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries)
                    .Any(s => string.Equals(s, status, StringComparison.OrdinalIgnoreCase));
        }

        public bool IsDoorOpened => HasStatus("DoorOpened");
        public bool IsInError => HasStatus("InError");
        public bool IsNotAvailable => HasStatus("NotAvailable");
        public bool IsOffline => HasStatus("Offline");
        public bool IsOutOfMemory => HasStatus("OutOfMemory");
        public bool IsOutOfPaper => HasStatus("OutOfPaper");
        public bool IsPaperJammed => HasStatus("PaperJammed");

        public int NumberOfJobs => Directory.GetFiles(folder, "*.paused.prn").Length;
    }
}
