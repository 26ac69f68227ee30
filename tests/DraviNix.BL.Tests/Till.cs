using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using DraviNix.Data;
using DraviNix.GenericData;

namespace DraviNix.BL.Tests
{
    /// <summary>
    /// The sale screen of a till as SalesForm drives SalesTransactionBL: constructed on a local
    /// context, the selected line following the added detail, questions answered and passwords
    /// typed by the cashier, then Initialise(). Parameters set through it are the till's rows,
    /// put back when it is disposed.
    /// </summary>
    public class Till : IDisposable
    {
        public readonly DraviNixContext Context = new DraviNixContext();
        public readonly SalesTransactionBL Sale;
        public readonly List<string> Questions = new List<string>();
        public int Answer = Constants.YesFunctionNumber;
        public string Password;
        private readonly Dictionary<int, string> savedParameters = new Dictionary<int, string>();

        public Till(params (int Id, object Value)[] parameters)
        {
            foreach (var parameter in parameters)
                SetParameter(parameter.Id, parameter.Value);
            if (parameters.Length > 0) ParameterBL.Load();

            Sale = new SalesTransactionBL(Context, "1.0", TillFixture.Logger);
            Sale.SalesTransactionDetailChanged += detail =>
            {
                if (detail != null) Sale.SelectedLineNumber = Sale.SalesTransaction.SalesTransactionDetails.IndexOf(detail);
            };
            Sale.GetFeedback += (message, title) => { Questions.Add(message); return Answer; };
            Sale.GetPassword += (title, expected) => { Questions.Add(title); return Password; };
            Sale.Initialise();
        }

        /// <summary>
        /// Writes a parameter row of the till, as its settings screen does.
        /// </summary>
        private void SetParameter(int id, object value)
        {
            var row = Context.Parameters.Find(id);
            if (row == null)
            {
                row = new Parameter { ParameterID = id, Description = "", IsGlobalParameter = false };
                Context.Parameters.Add(row);
            }
            if (!savedParameters.ContainsKey(id)) savedParameters[id] = row.ParameterValue;
            row.ParameterValue = string.Format(CultureInfo.InvariantCulture, "{0}", value);
            Context.SaveChanges();
        }

        public void Dispose()
        {
            foreach (var saved in savedParameters)
            {
                var row = Context.Parameters.Find(saved.Key);
                if (saved.Value == null) Context.Parameters.Remove(row);
                else row.ParameterValue = saved.Value;
            }
            Context.SaveChanges();
            Context.Dispose();
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;
        }

        /// <summary>
        /// A sale of the given entries paid in cash with the remaining balance, as the cashier
        /// does it; returns its ticket number.
        /// </summary>
        public static int SellForCash(params string[] entries)
        {
            using (var till = new Till())
            {
                foreach (var entry in entries) till.Sale.ProcessEntry(entry);
                var result = till.Sale.TryAddPayment("", BackOffice.Current.CashId);
                if (result.HasErrors) throw new InvalidOperationException(result.Message);
                return till.Context.SalesTransactions.Max(st => st.SalesTicketNumber);
            }
        }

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
        public static string TicketFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "DraviNix.Tickets");

        /// <summary>
        /// The tickets the queue has written, once the jobs sent to it are done.
        /// </summary>
        public static string[] TicketFiles()
        {
            var deadline = DateTime.Now.AddSeconds(60);
            while (DateTime.Now < deadline && Run("lpstat", "-o " + BackOffice.TicketPrinter).Trim().Length > 0)
                Thread.Sleep(250);
            return Directory.Exists(TicketFolder) ? Directory.GetFiles(TicketFolder, "*.pdf") : new string[0];
        }

        /// <summary>
        /// Waits for the queue to write the next job that is not among the given files and returns
        /// its text; the file is removed.
        /// </summary>
        public static string NextTicket(string[] before)
        {
            var deadline = DateTime.Now.AddSeconds(60);
            while (DateTime.Now < deadline)
            {
                var file = TicketFiles().Except(before).OrderBy(File.GetLastWriteTime).FirstOrDefault();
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

        private static string PdfText(string file)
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
