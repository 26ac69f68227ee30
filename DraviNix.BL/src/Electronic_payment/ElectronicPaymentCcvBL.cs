/*
 * Drives a network payment terminal through SimpleTCP. RequestPayment connects, builds a
 * card-service XML request, prefixes it with a 4-byte length, sends it and returns without
 * waiting. The terminal's answer arrives on the client's DataReceived handler. That handler strips
 * the prefix, deserializes the reply into CardServiceResponse and turns OverallResult into
 * AmountPayed, TerminalState and the base class's progress and outcome events. Cancel sends an
 * abort carrying the id of the running payment. Both senders write to simpleTcpClient, so Connect
 * must have run first.
 */
using SimpleTCP;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace DraviNix.BL.Electronic_payment
{
    // See: https://developer.ccv.eu/docs/en/credit-card-implementation
    public class ElectronicPaymentCcvBL : AbstractElectronicPaymentBL
    {
        /// <summary>
        /// Outgoing link to the terminal. It is replaced only when missing or no longer connected;
        /// a replaced client keeps its earlier handler.
        /// </summary>
        private SimpleTcpClient simpleTcpClient;
        private SimpleTcpServer simpleTcpServer;
        private static XmlSerializer cachedResponseSerializer;

        int lastRequestID = 0;
        string languageCode = "nl";
        int shiftNumber = 0;
        string currencyCode = "EUR";

        /// <summary>
        /// Id of the last payment sent. Cancel reuses it so the abort refers to that request; it is
        /// 0 if no payment was sent yet.
        /// </summary>
        int requestIDForRunningPayment; 
        public ElectronicPaymentCcvBL() : base() { }

        public override void Cancel()
        {
            // Nothing waits for an answer; any reply arrives through SimpleTcpClient_DataReceived.
            TerminalState = TerminalStates.Cancelling;
            sendMessage(GetAbortMessage("POS", requestIDForRunningPayment, languageCode,0));
        }

        public override void RequestPayment(decimal AmountToPay, CardTypes RequestedCardType)
        {
            // Connecting, Connected and Processing are set one after another, firing StateChanged
            // for each before the request is sent.
            TerminalState = TerminalStates.Connecting;
            ReportProgress(Progresses.ConnectionToTerminal, "Connecting ...");

            // An exception thrown while connecting leaves the state at Connecting.
            Connect();
            TerminalState = TerminalStates.Connected;
            ReportProgress(Progresses.RequestSent, "Payment requested");

            TerminalState = TerminalStates.Processing;

            requestIDForRunningPayment = ++lastRequestID;
            string message = GetPaymentRequestMessage("POS", requestIDForRunningPayment, languageCode, shiftNumber, currencyCode, AmountToPay);
            // Returns right after writing; SimpleTcpClient_DataReceived applies the outcome later.
            sendMessage(message);
        }
            
        public override void Connect()
        {
            if (simpleTcpClient != null)
            {
                if (simpleTcpClient.TcpClient != null)
                {
                    if (simpleTcpClient.TcpClient.Connected)
                    {
                        // Be sure when already connected to the terminal to do nothing and don't break the existing connection
                        return;
                    }
                }
            }

            simpleTcpClient = new SimpleTCP.SimpleTcpClient();

            // The host comes from ParameterBL.ElectronicPaymentTerminalPort, on port 4100.
            simpleTcpClient.Connect(ParameterBL.ElectronicPaymentTerminalPort, 4100);
            simpleTcpClient.StringEncoder = Encoding.ASCII;
            simpleTcpClient.DataReceived += SimpleTcpClient_DataReceived;
            if (simpleTcpServer != null)
            {
                simpleTcpServer.Stop();
            }
            simpleTcpServer = new SimpleTcpServer();

            simpleTcpServer.Start(4102, true);
            simpleTcpServer.DataReceived += SimpleTcpServer_DataReceived;      
        }

        public override void Disconnect()
        {
            simpleTcpClient.Dispose();
            simpleTcpServer.Stop();
        }

        /// <summary>
        /// Frames a message as a 4-byte big-endian length followed by the ASCII bytes.
        /// Message.Length counts characters, which equals the byte count because ASCII writes every
        /// character, even a non-ASCII one, as one byte.
        /// </summary>
        private void sendMessage(string Message)
        {
            // On a little-endian host, length 300 gives the bytes 2C 01 00 00, which are reversed
            // to 00 00 01 2C.
            byte[] lengthBytes = BitConverter.GetBytes(Message.Length).Take(4).Reverse().ToArray();
            simpleTcpClient.Write(lengthBytes.Concat(Encoding.ASCII.GetBytes(Message)).ToArray());
        }

        #region Data reading
        // DataReceived event for the simpleTcpClient
        private void SimpleTcpClient_DataReceived(object sender, Message e)
        {
            // Substring(4) skips the four length-prefix characters at the start of the decoded
            // message.
            Debug.WriteLine("Received from client: " + e.MessageString.Substring(4));

            // The root name and namespace must match the reply's root element, or Deserialize
            // throws.
            if (cachedResponseSerializer == null)
            {
                XmlRootAttribute xmlRootAttribute = new XmlRootAttribute();
                xmlRootAttribute.ElementName = "CardServiceResponse";
                xmlRootAttribute.Namespace = "http://www.nrf-arts.org/IXRetail/namespace";
                xmlRootAttribute.IsNullable = true;
                cachedResponseSerializer = new XmlSerializer(typeof(CardServiceResponse), xmlRootAttribute);
            }
            
            try
            {
                var response = (CardServiceResponse)cachedResponseSerializer.Deserialize(new StringReader(e.MessageString.Substring(4)));
                switch (response.OverallResult)
                {
                    // Matched as the exact string "Success"; a different spelling from the terminal
                    // falls through with no state change.
                    case "Success":
                        // The invariant culture reads a dot as the decimal separator, so "12.50"
                        // parses as 12.50 whatever the machine's locale.
                        AmountPayed = decimal.Parse(response.Tender.TotalAmount.Text, CultureInfo.InvariantCulture);
                        // OnSucces then sets Ready, so StateChanged fires for Succes and again for
                        // Ready, and Progress is raised twice.
                        TerminalState = TerminalStates.Succes;
                        ReportProgress(Progresses.RequestSent, "Payment succesfull");
                        OnSucces();
                        break;

                    case "Aborted":
                        AmountPayed = 0;
                        // OnAborted sets Aborted again, which the setter ignores, so StateChanged
                        // fires once here while Progress still fires twice.
                        TerminalState = TerminalStates.Aborted;
                        ReportProgress(Progresses.RequestSent, "Payment aborted");
                        OnAborted();
                        break;
                }
            }
            catch (Exception ex)
            {
                // A parse failure, including a non-numeric amount or a missing Tender, is only
                // logged and leaves AmountPayed and the state unchanged.
                Debug.WriteLine("Exception occurred: " + ex.Message);
                Debug.WriteLine(ex.InnerException);
            } // Only to be deserialized when the message is a response from CCV (can also be a CashClosed message)
        }
        
        // DataReceived event for the simpleTcpServer (listener for CCV terminal)
        private void SimpleTcpServer_DataReceived(object sender, Message e)
        {
            Debug.WriteLine("Received from server: " + e.MessageString.Substring(4));
        }
        #endregion

        #region Help functions
        /// <summary>
        /// Every apostrophe becomes a double quote, including any inside inserted values such as
        /// PosId.
        /// </summary>
        string convertMessage(string message)
        {
            return message.Replace("'", "\""); //Replace single quotations to double quotations since the CCV only works with the latter and Visual Studio uses the former
        }

        string GetPaymentRequestMessage(string PosId, int RequestId, string LanguageCode, int ShiftNumber, string CurrencyCode, decimal AmountToPay)
        {
            
            // The amount is pre-formatted with two decimals and a dot, so 12.5 becomes "12.50".
            // The T in the timestamp format is not a custom specifier, so it is copied literally
            // between date and time.
            var paymentRequest = String.Format(@"<?xml version='1.0' encoding='utf-8'?>
<CardServiceRequest WorkstationID='{0}' RequestID='{1}' RequestType='CardPayment' xmlns='http://www.nrf-arts.org/IXRetail/namespace'>
  <POSdata LanguageCode='{2}'>
    <POSTimeStamp>{3:yyyy-MM-ddTHH:mm:ss}</POSTimeStamp>
    <ShiftNumber>{4}</ShiftNumber>
    <ClerkID>0</ClerkID>
    <PrinterStatus>Available</PrinterStatus>
    <E-JournalStatus>Available</E-JournalStatus>
    <JournalPrinterStatus>Available</JournalPrinterStatus>
  </POSdata>
  <TotalAmount Currency='{5}'>{6}</TotalAmount>
  <CardCircuitCollection>
  </CardCircuitCollection>
</CardServiceRequest>
", PosId, RequestId, LanguageCode, DateTime.Now, ShiftNumber, CurrencyCode, AmountToPay.ToString("0.00", CultureInfo.InvariantCulture));

            return convertMessage(paymentRequest);
        }

        /// <summary>
        /// Same envelope as the payment request, but with RequestType AbortRequest and no
        /// TotalAmount; it goes through convertMessage the same way.
        /// </summary>
        string GetAbortMessage(string PosId, int RequestId, string LanguageCode, int ShiftNumber) {

            // The XML declaration is the first character of the
            // payload.
            var abortMessage = $@"<?xml version='1.0' encoding='utf-8'?>
<CardServiceRequest WorkstationID = '{PosId}' RequestID='{RequestId}' RequestType='AbortRequest' xmlns='http://www.nrf-arts.org/IXRetail/namespace'>
  <POSdata LanguageCode = '{LanguageCode}' >
    <POSTimeStamp>{DateTime.Now:yyyy-MM-ddTHH:mm:ss}</POSTimeStamp>
    <ShiftNumber>{ShiftNumber}</ShiftNumber>
    <ClerkID>0</ClerkID>
    <PrinterStatus>Available</PrinterStatus>
    <E-JournalStatus>Available</E-JournalStatus>
    <JournalPrinterStatus>Available</JournalPrinterStatus>
  </POSdata>
</CardServiceRequest>";
            return convertMessage(abortMessage);
        }

        #endregion
    
        /// <summary>
        /// Only the root attributes and the Tender, which holds the amount paid, are mapped.
        /// </summary>
        public class CardServiceResponse
        {
            [XmlAttribute] public string WorkstationID { get; set; }
            /// <summary>
            /// Parsed as int, so a non-numeric RequestID in a reply makes Deserialize throw into
            /// the handler's catch.
            /// </summary>
            [XmlAttribute] public int RequestID { get; set; }
            [XmlAttribute] public string RequestType { get; set; }
            [XmlAttribute] public string OverallResult { get; set; }
            /// <summary>
            /// The element must use the same namespace as the root, or Tender stays null and
            /// reading its amount throws into the catch.
            /// </summary>
            [XmlElement(Namespace = "http://www.nrf-arts.org/IXRetail/namespace")] public Ccv.Tender Tender { get; set; }

        }
    }
}
