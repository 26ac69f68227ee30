// Stand-in for a CCV payment terminal (a device): it answers the till's CardServiceRequests
// (004 Ccv.cs) on port 4100. Each message is framed by its length in four big-endian bytes. A
// payment or a reprint sends its receipt lines back as a DeviceRequest on the till's port 4102
// (channel 1), waits for the DeviceResponse and then answers the request on channel 0.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace CcvTerminal
{
    public class Terminal
    {
        private const string ns = "http://www.nrf-arts.org/IXRetail/namespace";
        private static readonly Encoding encoding = Encoding.GetEncoding(28591);

        private readonly TcpListener listener;
        private int stan;
        private string[] lastReceipt;

        public string TerminalId { get; } = "CCV00001";

        /// <summary>
        /// Writes a line for each request and answer.
        /// </summary>
        public TextWriter Log { get; set; } = TextWriter.Null;

        /// <summary>
        /// Sends each answer on channel 0 in two parts, a moment apart, as a slow network may.
        /// </summary>
        public bool AnswersInTwoParts { get; set; }

        public Terminal(IPAddress address, int port = 4100)
        {
            listener = new TcpListener(address, port);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var client = listener.AcceptTcpClient();
                        new Thread(() => serve(client)) { IsBackground = true }.Start();
                    }
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop() => listener.Stop();

        /// <summary>
        /// Channel 0: one request after the other on the till's connection, until it closes.
        /// </summary>
        private void serve(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                var till = ((IPEndPoint)client.Client.RemoteEndPoint).Address;
                string request;
                while ((request = read(stream)) != null)
                {
                    Log.WriteLine("<< " + request);
                    var response = answer(XElement.Parse(request.Trim()), till);
                    Log.WriteLine(">> " + response);
                    write(stream, response, AnswersInTwoParts);
                }
            }
        }

        private string answer(XElement request, IPAddress till)
        {
            string workstation = (string)request.Attribute("WorkstationID");
            string requestId = (string)request.Attribute("RequestID");
            string requestType = (string)request.Attribute("RequestType");
            string tender = "";
            string result;

            switch (requestType)
            {
                case "CardPayment":
                    decimal amount = decimal.Parse((string)request.Element(XName.Get("TotalAmount", ns)), CultureInfo.InvariantCulture);
                    string currency = (string)request.Element(XName.Get("TotalAmount", ns)).Attribute("Currency");
                    if (amount <= 0)
                    {
                        result = "Failure";
                        break;
                    }
                    int number = Interlocked.Increment(ref stan);
                    // The approval code is made up from a hash of the terminal id, the transaction
                    // number and the amount, where a real terminal gets it from the card issuer.
                    // String hashes can differ from run to run on .NET Core, so the same payment
                    // need not get the same code twice.
                    string approval = (Math.Abs((TerminalId + number + amount).GetHashCode()) % 1000000).ToString("000000");
                    var now = DateTime.Now;
                    // Every receipt shows the same masked card and the Bancontact brand, whatever
                    // card a customer would use; a real terminal prints the card that was actually
                    // presented.
                    lastReceipt = new[]
                    {
                        "BANCONTACT",
                        $"Terminal {TerminalId}",
                        $"Datum {now:dd-MM-yyyy HH:mm:ss}",
                        $"Transactie {number:000000}",
                        "Kaart ************1234",
                        $"Autorisatiecode {approval}",
                        $"Bedrag {currency} {amount.ToString("0.00", CultureInfo.InvariantCulture)}",
                        "BETALING GELUKT"
                    };
                    result = output(workstation, requestId, till, lastReceipt) ? "Success" : "Failure";
                    tender = $"<Terminal TerminalID='{TerminalId}' STAN='{number}'/>"
                        + $"<Tender><TotalAmount Currency='{currency}'>{amount.ToString("0.00", CultureInfo.InvariantCulture)}</TotalAmount>"
                        + $"<Authorisation TimeStamp='{now:yyyy-MM-ddTHH:mm:ss}' ApprovalCode='{approval}' MaskedCardNumber='************1234' CardCircuit='BCMC' ReceiptCopies='1'/></Tender>";
                    break;

                case "TicketReprint":
                    result = lastReceipt != null && output(workstation, requestId, till, lastReceipt) ? "Success" : "Failure";
                    break;

                case "AbortRequest":
                    // A payment is answered at once, so there is never one running to abort.
                    result = "Failure";
                    break;

                default:
                    result = "Failure";
                    break;
            }

            return $"<?xml version='1.0' encoding='UTF-8'?><CardServiceResponse WorkstationID='{workstation}' RequestID='{requestId}' RequestType='{requestType}' OverallResult='{result}' xmlns='{ns}'>{tender}</CardServiceResponse>".Replace("'", "\"");
        }

        /// <summary>
        /// Channel 1: the receipt lines for the till's printer; true once the till confirms them.
        /// </summary>
        private bool output(string workstation, string requestId, IPAddress till, string[] lines)
        {
            string textLines = string.Concat(lines.Select(l => $"<TextLine>{SecurityElement.Escape(l)}</TextLine>"));
            string request = $"<?xml version='1.0' encoding='UTF-8'?><DeviceRequest WorkstationID='{workstation}' RequestID='{requestId}' RequestType='Output' xmlns='{ns}'><Output OutDeviceTarget='Printer' ReceiptCopies='1'>{textLines}</Output></DeviceRequest>".Replace("'", "\"");
            try
            {
                using (var client = new TcpClient())
                {
                    client.Connect(till, 4102);
                    var stream = client.GetStream();
                    Log.WriteLine(">1 " + request);
                    write(stream, request);
                    string response = read(stream);
                    Log.WriteLine("<1 " + response);
                    return response != null && (string)XElement.Parse(response.Trim()).Attribute("OverallResult") == "Success";
                }
            }
            catch (Exception e) when (e is SocketException || e is IOException || e is System.Xml.XmlException)
            {
                Log.WriteLine("!1 " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// One message: four bytes with its length, then the message; null when the connection closed.
        /// </summary>
        private static string read(NetworkStream stream)
        {
            var prefix = readBytes(stream, 4);
            if (prefix == null) return null;
            int length = (prefix[0] << 24) | (prefix[1] << 16) | (prefix[2] << 8) | prefix[3];
            var message = readBytes(stream, length);
            return message == null ? null : encoding.GetString(message);
        }

        private static byte[] readBytes(NetworkStream stream, int count)
        {
            var buffer = new byte[count];
            int done = 0;
            while (done < count)
            {
                int read = stream.Read(buffer, done, count - done);
                if (read == 0) return null;
                done += read;
            }
            return buffer;
        }

        private static void write(NetworkStream stream, string message, bool inTwoParts = false)
        {
            var body = encoding.GetBytes(message);
            var frame = new byte[] { (byte)(body.Length >> 24), (byte)(body.Length >> 16), (byte)(body.Length >> 8), (byte)body.Length }.Concat(body).ToArray();
            int first = inTwoParts ? frame.Length / 2 : frame.Length;
            stream.Write(frame, 0, first);
            if (first == frame.Length) return;
            Thread.Sleep(200);
            stream.Write(frame, first, frame.Length - first);
        }
    }
}
