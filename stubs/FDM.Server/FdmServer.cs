// Stand-in for the FDM server, the host of the fiscal data module (a device): for the module whose
// key file FDM.Client's KeyFile.DownloadFromServer made for this address and port, it answers GET /client/XZReports/yyyyMMdd, with basic authentication, with the X and the Z report of
// that day made from the journal the FDM.Client stand-in keeps of the signed events: one JSON text
// whose value holds the report's records as lines of fields separated by ';', as
// DraviNixFDM.FiscalData.ParseCSVData reads them (amounts with a decimal point, dates as dd/MM/yyyy).
// GET / is its report page: a link to the reports of each day in the journal.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using FDM.Client;

namespace FDM.Server
{
    /// <summary>
    /// A background thread started by the constructor takes each request from the HttpListener and
    /// passes it to Answer, and an exception from Answer is answered with status 500 and its
    /// message; Dispose closes the listener, so the waiting GetContext throws and the thread
    /// returns. For a report, Journal decodes the basic credentials and hands them to
    /// KeyFile.DownloadFromServer for this address and port, and only when that gives a key file
    /// does it read the journal of that key file's serial number into JournalEvent objects. Report
    /// keeps the events of the asked day and yields the records, with Turnover, Payments and Record
    /// building the lines and Amount writing two decimals with a point. The Z report's number
    /// counts the distinct journal days up to and including the asked day, so events on two earlier
    /// days and on that day give Z 3; the X report leaves that field empty.
    /// </summary>
    public class FdmServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Thread thread;

        public string Address { get; }
        public int Port { get; }

        public FdmServer(string address, int port)
        {
            Address = address;
            Port = port;
            listener.Prefixes.Add($"http://{address}:{port}/");
            listener.Start();
            thread = new Thread(Listen) { IsBackground = true };
            thread.Start();
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Reply(context.Response, 500, "text/plain", e.Message);
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath;
            var report = Regex.Match(path, @"^/client/XZReports/(\d{8})$");
            if (report.Success)
            {
                var journal = Journal(context.Request.Headers["Authorization"]);
                if (journal == null)
                {
                    context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"FDM\"");
                    Reply(context.Response, 401, "text/plain", "Unauthorized");
                    return;
                }
                var day = DateTime.ParseExact(report.Groups[1].Value, "yyyyMMdd", CultureInfo.InvariantCulture);
                var events = journal.Events.Where(e => e.Time.Date <= day).ToList();
                var records = Report("X", null, journal.FdmSerialNumber, day, events)
                    .Concat(Report("Z", events.Select(e => e.Time.Date).Distinct().Count(), journal.FdmSerialNumber, day, events));
                // ParseCSVData skips the 31 characters up to the value and the 2 after it.
                Reply(context.Response, 200, "application/json", "{\"XZReportCsvDataForTerminal\":\"" + string.Join("\\r\\n", records) + "\"}");
            }
            else if (path == "/")
            {
                var journalPath = JournalPath();
                var days = File.Exists(journalPath) ? File.ReadAllLines(journalPath).Select(l => l.Substring(0, 10)).Distinct() : Enumerable.Empty<string>();
                Reply(context.Response, 200, "text/html", "<html><body><h1>FDM X- en Z-rapporten</h1>"
                    + string.Concat(days.Select(d => $"<p><a href=\"/client/XZReports/{d.Replace("-", "")}\">{d}</a></p>")) + "</body></html>");
            }
            else
                Reply(context.Response, 404, "text/plain", "Not found");
        }

        private static void Reply(HttpListenerResponse response, int status, string contentType, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = contentType + "; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        /// <summary>
        /// The journal of the module whose key this server gave out to the user of the credentials;
        /// null when they are not its user's.
        /// </summary>
        private JournalFile Journal(string authorization)
        {
            if (authorization == null || !authorization.StartsWith("basic ", StringComparison.OrdinalIgnoreCase) || !File.Exists(KeyPath()))
                return null;
            var credentials = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim())).Split(new[] { ':' }, 2);
            var keyFile = credentials.Length == 2 ? KeyFile.DownloadFromServer(Address, Port, credentials[0], credentials[1], null) : null;
            if (keyFile == null)
                return null;
            var path = KeyFile.JournalPath(keyFile.FdmSerialNumber);
            return new JournalFile
            {
                FdmSerialNumber = keyFile.FdmSerialNumber,
                Events = File.Exists(path) ? File.ReadAllLines(path).Where(l => l.Length > 0).Select(JournalEvent.Parse).ToList() : new List<JournalEvent>()
            };
        }

        private string KeyPath() => KeyFile.PathFor(Address, Port);

        private string JournalPath() => File.Exists(KeyPath()) ? KeyFile.JournalPath(File.ReadAllLines(KeyPath())[1]) : "";

        /// <summary>
        /// The records of an X or a Z report of the day: the financial part (turnover per product
        /// group, payments, VAT, counts) and the part per operator.
        /// </summary>
        private static IEnumerable<string> Report(string xz, int? number, string fdmSerialNumber, DateTime day, List<JournalEvent> journal)
        {
            var events = journal.Where(e => e.Time.Date == day).ToList();
            var receipts = events.Where(e => e.Type[0] == 'N').ToList();
            var now = DateTime.Now;
            var title = xz == "X" ? "X" : "Z {0}";
            yield return Record(1, "", xz, number, fdmSerialNumber, $"{title} financieel rapport", $"{title} gebruikersrapport", Date(now), Time(now));
            yield return Record(10, "", "Terminal", "Periode");
            foreach (var terminal in events.GroupBy(e => e.TerminalId))
                yield return Record(11, terminal.First().PosSerial, terminal.Key, terminal.First().TerminalName, Date(terminal.First().Time), Time(terminal.First().Time), Date(terminal.Last().Time), Time(terminal.Last().Time));

            yield return Record(20, "", "Omzet", "Verkoop", "Terugbetaling", "Totaal");
            foreach (var record in Turnover(21, receipts))
                yield return record;
            yield return Record(22, $"Totaal {Amount(receipts.Sum(e => e.Total))}");

            yield return Record(30, "", "Betaalwijze", "Bedrag");
            foreach (var record in Payments(31, receipts))
                yield return record;
            yield return Record(32, $"Totaal {Amount(receipts.SelectMany(e => e.Payments).Sum(p => p.Amount))}");

            yield return Record(40, "", "Btw-tarief", "Basis verkoop", "Basis terugbetaling", "Btw", "Totaal");
            var vats = receipts.SelectMany(e => e.Products.Select(p => (p.VatRate, Percentage: e.VatPercentage(p.VatRate), p.Net, e.IsRefund)));
            foreach (var vat in vats.GroupBy(v => (v.VatRate, v.Percentage)).OrderBy(v => v.Key.VatRate))
            {
                decimal vatBase(bool refund) => Math.Round(vat.Where(v => v.IsRefund == refund).Sum(v => v.Net) * 100 / (100 + vat.Key.Percentage), 2);
                decimal total = vat.Sum(v => v.Net), sales = vatBase(false), refunds = vatBase(true);
                yield return Record(41, $"{vat.Key.VatRate} {vat.Key.Percentage.ToString(CultureInfo.InvariantCulture)}%", Amount(sales), Amount(refunds), Amount(total - sales - refunds), Amount(total));
            }
            yield return Record(42, $"Totaal {Amount(receipts.Sum(e => e.Total))}");

            var voids = receipts.Where(e => !e.IsRefund).SelectMany(e => e.Products).Where(p => p.Quantity < 0).ToList();
            yield return Record(60, "Aantal btw-bonnen", receipts.Count);
            yield return Record(61, "Aantal terugbetalingen", receipts.Count(e => e.IsRefund));
            yield return Record(62, "Aantal lade-openingen", events.Count(e => e.Type == "OD" || e.Type[0] == 'N' && e.DrawerOpen));
            yield return Record(63, "Geschrapte lijnen", voids.Count, Amount(voids.Sum(p => p.Net)));
            yield return Record(64, "Pro forma", events.Count(e => e.Type[0] == 'P'), Amount(events.Where(e => e.Type[0] == 'P').Sum(e => e.Total)));
            yield return Record(65, "Training", events.Count(e => e.Type[0] == 'T'), Amount(events.Where(e => e.Type[0] == 'T').Sum(e => e.Total)));

            foreach (var operatorEvents in events.GroupBy(e => e.OperatorId).Where(o => !string.IsNullOrEmpty(o.Key)))
            {
                var sales = operatorEvents.Where(e => e.Type[0] == 'N').ToList();
                yield return Record(100, operatorEvents.First().OperatorName, operatorEvents.Key);
                yield return Record(110, "", "Dienst", "Eerste btw-bon", "Laatste btw-bon");
                if (sales.Any())
                {
                    DateTime? clockOn = operatorEvents.FirstOrDefault(e => e.Type == "CI")?.Time, clockOff = operatorEvents.LastOrDefault(e => e.Type == "CO")?.Time;
                    yield return Record(111, Date(clockOn), Time(clockOn), Date(clockOff), Time(clockOff), Date(sales.First().Time), Time(sales.First().Time), Date(sales.Last().Time), Time(sales.Last().Time));
                }
                yield return Record(120, "", "Omzet", "Verkoop", "Terugbetaling", "Totaal");
                foreach (var record in Turnover(121, sales))
                    yield return record;
                yield return Record(130, "", "Betaalwijze", "Bedrag");
                foreach (var record in Payments(131, sales))
                    yield return record;
            }
        }

        private static IEnumerable<string> Turnover(int recordType, List<JournalEvent> receipts) =>
            receipts.SelectMany(e => e.Products.Select(p => (p, e.IsRefund))).GroupBy(l => (l.p.GroupId, l.p.GroupName)).OrderBy(g => g.Key.GroupId)
                .Select(g => Record(recordType, g.Key.GroupId, g.Key.GroupName, Amount(g.Where(l => !l.IsRefund).Sum(l => l.p.Net)), Amount(g.Where(l => l.IsRefund).Sum(l => l.p.Net))));

        private static IEnumerable<string> Payments(int recordType, List<JournalEvent> receipts) =>
            receipts.SelectMany(e => e.Payments).GroupBy(p => (p.Id, p.Name)).OrderBy(g => g.Key.Id)
                .Select(g => Record(recordType, g.Key.Id, g.Key.Name, Amount(g.Sum(p => p.Amount))));

        private static string Record(int recordType, params object[] fields) => recordType + ";" + string.Join(";", fields);

        private static string Amount(decimal amount) => amount.ToString("0.00", CultureInfo.InvariantCulture);

        private static string Date(DateTime? time) => time?.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) ?? "";

        private static string Time(DateTime? time) => time?.ToString("HH:mm:ss", CultureInfo.InvariantCulture) ?? "";

        public void Dispose()
        {
            listener.Close();
        }

        private class JournalFile
        {
            public string FdmSerialNumber;
            public List<JournalEvent> Events;
        }

        /// <summary>
        /// A line of the FDM.Client stand-in's journal: time, event type, count, POS serial, terminal
        /// id and name, operator id and name, transaction number, signature, then the signed data of
        /// a POS event: products (code, description, quantity, amount, VAT rate, group id and name),
        /// each followed by its discounts (id, type, amount), payments (id, name, type, quantity,
        /// amount), each ended by '|', and last the VAT percentages A/B/C/D and whether the drawer
        /// opened.
        /// </summary>
        private class JournalEvent
        {
            public DateTime Time;
            public string Type, PosSerial, TerminalId, TerminalName, OperatorId, OperatorName;
            public bool DrawerOpen;
            public List<(string GroupId, string GroupName, decimal Quantity, string VatRate, decimal Net)> Products = new List<(string, string, decimal, string, decimal)>();
            public List<(string Id, string Name, decimal Amount)> Payments = new List<(string, string, decimal)>();
            private decimal[] vatPercentages = new decimal[4];

            public bool IsRefund => Type[1] == 'R';

            public decimal Total => Products.Sum(p => p.Net);

            public decimal VatPercentage(string vatRate) => "ABCD".IndexOf(vatRate) is int i && i >= 0 ? vatPercentages[i] : 0;

            public static JournalEvent Parse(string line)
            {
                var columns = line.Split(new[] { ';' }, 11);
                var journalEvent = new JournalEvent
                {
                    Time = DateTime.ParseExact(columns[0], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                    Type = columns[1],
                    PosSerial = columns[3],
                    TerminalId = columns[4],
                    TerminalName = columns[5],
                    OperatorId = columns[6],
                    OperatorName = columns[7]
                };
                if (journalEvent.Type.Length != 2 || "NPT".IndexOf(journalEvent.Type[0]) < 0 || "SR".IndexOf(journalEvent.Type[1]) < 0)
                    return journalEvent;

                var parts = columns[10].Split('|');
                foreach (var part in parts.Take(parts.Length - 1).Select(p => p.Split(';')))
                {
                    if (part.Length == 7)
                        journalEvent.Products.Add((part[5], part[6], Number(part[2]), part[4], Number(part[3])));
                    else if (part.Length == 3 && journalEvent.Products.Any())
                    {
                        var product = journalEvent.Products.Last();
                        product.Net -= Number(part[2]);
                        journalEvent.Products[journalEvent.Products.Count - 1] = product;
                    }
                    else if (part.Length == 5)
                        journalEvent.Payments.Add((part[0], part[1], Number(part[4])));
                }
                var last = parts.Last().Split(';');
                journalEvent.vatPercentages = last[0].Split('/').Select(Number).ToArray();
                journalEvent.DrawerOpen = last.Length > 1 && bool.Parse(last[1]);
                return journalEvent;
            }

            private static decimal Number(string text) => decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
