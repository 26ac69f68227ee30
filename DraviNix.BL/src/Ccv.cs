/*
 * Drives a card payment terminal over two TCP channels using XML messages in the IXRetail
 * namespace, each message framed by a four-byte big-endian length. Channel 0 is an outgoing client
 * connection on port 4100; it carries card service requests (payment, ticket reprint, abort) and
 * their responses. Channel 1 is a server on port 4102; the terminal sends device requests with
 * receipt or journal output there, which are passed to the ProcessOutput handler and acknowledged.
 * The public request methods send a message and then block while polling TaskState, which the TCP
 * receive callbacks change. Connect must come before any request, and the Log property must be set
 * before anything logs.
 */
using SimpleTCP;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using static DraviNix.BL.Electronic_payment.AbstractElectronicPaymentBL;

namespace DraviNix.BL
{
    /// <summary>
    /// Holds one session with the terminal: the two channel objects, the request counter and the
    /// state that the waiting loop reads. Dispose only disconnects, and any exception raised while
    /// doing so is swallowed.
    /// </summary>
    public class Ccv:IDisposable
    {
        #region class definitions

        /// <summary>
        /// Body of a message the terminal sends on channel 1. It has no XmlRoot of its own;
        /// SimpleTcpServer_DataReceived supplies the DeviceRequest root name and namespace when it
        /// deserializes.
        /// </summary>
        public class DeviceRequest
        {
            [XmlAttribute]
            public string WorkstationID { get; set; }

            [XmlAttribute]
            public string RequestID { get; set; }

            [XmlAttribute]
            public string RequestType { get; set; }

            [XmlAttribute]
            public string OverallResult { get; set; }

            public Output Output { get; set; }
        }


        /// <summary>
        /// What the terminal wants produced: the target device, the number of receipt copies,
        /// either text lines or an E-Journal record, and flags asking the operator for a signature
        /// or identification.
        /// </summary>
        public class Output
        {
            [XmlAttribute]
            public string OutDeviceTarget { get; set; }

            [XmlAttribute]
            public int ReceiptCopies { get; set; }

            [XmlAttribute]
            public string OutResult { get; set; }

            [XmlElement(ElementName = "TextLine", Namespace = "http://www.nrf-arts.org/IXRetail/namespace")]
            public List<TextLine> TextLine { get; set; }

            [XmlElement(ElementName = "E-Journal", Namespace = "http://www.nrf-arts.org/IXRetail/namespace")]
            public EJournal EJournal { get; set; }

            [XmlAttribute]
            public bool RequestSignature { get; set; }

            [XmlAttribute]
            public bool RequestIdentification { get; set; }

            /// <summary>
            /// Turns the output into lines for the ProcessOutput handler. For the E-Journal target,
            /// the structured record is serialized back to XML and the text is split on CRLF, so
            /// each XML line becomes one display line. For any other target, the Text of each
            /// TextLine is returned in order.
            /// </summary>
            public string[] GenerateLines()
            {
                if (OutDeviceTarget == "E-Journal")
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(EJournal));

                    System.IO.StringWriter textWriter = new System.IO.StringWriter();
                    serializer.Serialize(textWriter, EJournal);

                    // Empty entries are kept, so blank lines stay in place in the result.
                    var lines = textWriter.ToString().Split(new string[] { "\r\n" }, StringSplitOptions.None);
                    return lines;
                }
                else
                {
                    // TextLine must be non-null here. If it is missing, Select throws, the
                    // exception lands in the channel 1 handler's catch, and no DeviceResponse is
                    // sent.
                    return TextLine.Select(x => x.Text).ToArray();
                }
            }
        }


        /// <summary>
        /// Journal record of a transaction with shop, transaction and card details, serialized as
        /// child elements named after its properties.
        /// </summary>
        public class EJournal
        {
            public ShopInfo ShopInfo { get; set; }
            public TransactionInfo TransactionInfo { get; set; }
            public CardInfo CardInfo { get; set; }

        }

        public class ShopInfo
        {
            public string ShopLocation { get; set; }
            public string TerminalIdentifier { get; set; }
            public string MerchantUserIdentifier { get; set; }
        }

        public class TransactionInfo
        {
            public string PeriodNumber { get; set; }
            public string TransactionIdentifier { get; set; }
            public string ServiceLabelName { get; set; }
            public string DateAndTime { get; set; }
            public string AuthorisationCode { get; set; }
            public string DetailedAmount { get; set; }
            public TotalAmount TotalAmount { get; set; }
            public string TransactionResultText { get; set; }
            public string AcquirerIdentifier { get; set; }
            public string TrxTermTreatmentResult { get; set; }
        }

        public class CardInfo
        {
            public string CardLabelName { get; set; }
            public string ApplicationIdentifier { get; set; }
            public string IssuerLabelName { get; set; }
            public string CardNumber { get; set; }
            public string CardSequenceNumber { get; set; }
            public string ExpirationDate { get; set; }
            public string CardHolderName { get; set; }
        }



        /// <summary>
        /// One receipt line: Height and Width are attributes, and the line text is the element
        /// content.
        /// </summary>
        public class TextLine
        {
            [XmlAttribute]
            public string Height { get; set; }

            [XmlAttribute]
            public string Width { get; set; }

            [XmlText]
            public string Text { get; set; }

        }

       

        /// <summary>
        /// Shape of the acknowledgement sent on channel 1. The reply itself is built as a string by
        /// getDeviceResponse, using the same element and attribute names.
        /// </summary>
        [XmlRoot(ElementName = "DeviceResponse", Namespace = "http://www.nrf-arts.org/IXRetail/namespace")]
        public class DeviceResponse
        {
            [XmlElement(ElementName = "Output", Namespace = "http://www.nrf-arts.org/IXRetail/namespace")]
            public Output Output { get; set; }

            [XmlAttribute(AttributeName = "WorkstationID")]
            public string WorkstationID { get; set; }

            [XmlAttribute(AttributeName = "RequestID")]
            public string RequestID { get; set; }

            [XmlAttribute(AttributeName = "RequestType")]
            public string RequestType { get; set; }

            [XmlAttribute(AttributeName = "OverallResult")]
            public string OverallResult { get; set; }

            [XmlAttribute(AttributeName = "xmlns")]
            public string Xmlns { get; set; }
        }
        /// <summary>
        /// Terminal identity in a card service response, carried in the TerminalID and STAN
        /// attributes.
        /// </summary>
        [XmlRoot(ElementName = "Terminal", Namespace = "http://www.nrf-arts.org/IXRetail/namespace")]
        public class Terminal
        {
            [XmlAttribute(AttributeName = "TerminalID")]
            public string TerminalID { get; set; }

            [XmlAttribute(AttributeName = "STAN")]
            public string STAN { get; set; }
        }
        /// <summary>
        /// Amount with a Currency attribute. The amount stays as text, and AmountPayed is parsed
        /// from it with the invariant culture, so a decimal point is expected.
        /// </summary>
        [XmlRoot(ElementName = "TotalAmount", Namespace = "http://www.nrf-arts.org/IXRetail/namespace")]
        public class TotalAmount
        {
            [XmlAttribute(AttributeName = "Currency")]
            public string Currency { get; set; }

            [XmlText]
            public string Text { get; set; }
        }

        /// <summary>
        /// Authorisation details of an approved payment. CardCircuit is the code that ToCardType
        /// maps to a CardTypes value.
        /// </summary>
        [XmlRoot(ElementName = "Authorisation", Namespace = "http://www.nrf-arts.org/IXRetail/namespace")]
        public class Authorisation
        {
            [XmlAttribute(AttributeName = "TimeStamp")]
            public string TimeStamp { get; set; }

            [XmlAttribute(AttributeName = "ApprovalCode")]
            public string ApprovalCode { get; set; }

            [XmlAttribute(AttributeName = "MaskedCardNumber")]
            public string MaskedCardNumber { get; set; }

            [XmlAttribute(AttributeName = "AcquirerBatch")]
            public string AcquirerBatch { get; set; }

            [XmlAttribute(AttributeName = "CardCircuit")]
            public string CardCircuit { get; set; }

            [XmlAttribute(AttributeName = "ReceiptCopies")]
            public string ReceiptCopies { get; set; }
        }

        /// <summary>
        /// Tender part of a payment response, holding the paid TotalAmount and the Authorisation.
        /// </summary>
        [XmlRoot(ElementName = "Tender", Namespace = "http://www.nrf-arts.org/IXRetail/namespace")]
        public class Tender
        {
            [XmlElement(ElementName = "TotalAmount", Namespace = "http://www.nrf-arts.org/IXRetail/namespace")]
            public TotalAmount TotalAmount { get; set; }

            [XmlElement(ElementName = "Authorisation", Namespace = "http://www.nrf-arts.org/IXRetail/namespace")]
            public Authorisation Authorisation { get; set; }

            [XmlAttribute(AttributeName = "LanguageCode")]
            public string LanguageCode { get; set; }
        }

        /// <summary>
        /// Answer on channel 0 to a CardServiceRequest. OverallResult, together with RequestType,
        /// decides the new TaskState in SimpleTcpClient_DataReceived.
        /// </summary>
        [XmlRoot(ElementName = "CardServiceResponse", Namespace = "http://www.nrf-arts.org/IXRetail/namespace")]
        public class CardServiceResponse
        {
            [XmlElement(ElementName = "Terminal", Namespace = "http://www.nrf-arts.org/IXRetail/namespace")]
            public Terminal Terminal { get; set; }

            [XmlElement(ElementName = "Tender", Namespace = "http://www.nrf-arts.org/IXRetail/namespace")]
            public Tender Tender { get; set; }

            [XmlAttribute(AttributeName = "WorkstationID")]
            public string WorkstationID { get; set; }

            [XmlAttribute(AttributeName = "RequestID")]
            public string RequestID { get; set; }

            [XmlAttribute(AttributeName = "RequestType")]
            public string RequestType { get; set; }

            [XmlAttribute(AttributeName = "OverallResult")]
            public string OverallResult { get; set; }

            [XmlAttribute(AttributeName = "xmlns")]
            public string Xmlns { get; set; }
        }
        #endregion

        #region delegates
        /// <summary>
        /// Receives, for each device request from the terminal, the output target, the lines to
        /// show or print and the number of receipt copies.
        /// </summary>
        public delegate void DisplayDelegate(string OutDeviceTarget, string[] DisplayLines, int Copies);
        /// <summary>
        /// Receives a status text meant for the operator.
        /// </summary>
        public delegate void ProgressDelegate(string ProgressText);
        #endregion

        #region Class fields

        /// <summary>
        /// Channel 0: the outgoing connection to the terminal on port 4100, which carries card
        /// service requests and their responses.
        /// </summary>
        private SimpleTcpClient simpleTcpClientChannel0;

        /// <summary>
        /// Channel 1: the listener on port 4102, on which the terminal sends device requests and
        /// expects a DeviceResponse reply.
        /// </summary>
        private SimpleTcpServer simpleTcpServerChannel1;

        /// <summary>
        /// Incremented before each request, so the first request sent carries RequestID 11. An
        /// abort reuses the ID of the request it cancels instead of taking a new one.
        /// </summary>
        private int lastRequestID = 10;
        /// <summary>
        /// Pause in milliseconds before answering the terminal or sending an abort or reprint. At
        /// 0, Thread.Sleep only yields the thread.
        /// </summary>
        private int waitTimeBeforeDeviceResponse = 0;
        private string languageCode = "nl";//nl-NL;nl-BE;
        /// <summary>
        /// Sent as ShiftNumber in every request.
        /// </summary>
        private int shiftNumber = 0;
        private string currencyCode = "EUR";
        /// <summary>
        /// Collects channel 1 bytes until a whole framed message has arrived, and
        /// receiveBufferLength counts the bytes filled. With the four-byte prefix, at most 9996
        /// bytes of XML fit.
        /// </summary>
        private byte[] receiveBuffer = new byte[10000];
        private int receiveBufferLength = 0;
        /// <summary>
        /// Channel 0 text gathered across reads, including the length prefix. It is decoded as
        /// Latin-1, so each character stands for one byte.
        /// </summary>
        private string channel0Received = "";

        /// <summary>
        /// RequestID of the request in progress. The abort message carries it so the terminal knows
        /// which request to cancel.
        /// </summary>
        private int requestIDForRunningPayment;

        /// <summary>
        /// Loop flag of WaitForReactionFromTerminal; only that method sets it.
        /// </summary>
        private bool keepWaiting;
        #endregion//Class fields


        #region Construction/Destructors
        /// <summary>
        /// A new instance starts disconnected, and Connect must be called before anything is
        /// requested.
        /// </summary>
        public Ccv()
        {
            TaskState = TaskStates.DisConnected;
        }

        #endregion //Construction/Destructors
        #region events

        /// <summary>
        /// RequestPayment and AbortRequest invoke Progress without a null check, so a handler must
        /// be attached before they are called.
        /// </summary>
        public event ProgressDelegate Progress;
        /// <summary>
        /// Raised from the channel 1 handler with each device request's output; the reply is only
        /// sent once the handler returns.
        /// </summary>
        public event DisplayDelegate ProcessOutput;
        /// <summary>
        /// Must be assigned before use, because log calls Log.Debug without a null check.
        /// </summary>
        public log4net.ILog Log { get; set; }
        #endregion // events

        #region Properties

        /// <summary>
        /// Written by the request methods, the waiting loop and both receive callbacks. The waiting
        /// loop reads it every 50 ms to decide when to return.
        /// </summary>
        public TaskStates TaskState { get; private set; }

        /// <summary>
        /// Set only after a successful CardPayment response, from the tender's TotalAmount.
        /// </summary>
        public decimal AmountPayed { get; private set; }

        /// <summary>
        /// Set together with AmountPayed, from the authorisation's CardCircuit code.
        /// </summary>
        public CardTypes CardTypeUsed { get; private set; }
        /// <summary>
        /// Set to true when a device request asks for a signature or identification; this class
        /// never sets it back to false.
        /// </summary>
        public bool KeepPaymentDialogOpenAfterSuccessFullPayment { get; set; }
        /// <summary>
        /// Operator hint set along with that flag. When one device request asks for both, the
        /// identification text replaces the signature text.
        /// </summary>
        public string ExtraOperatorMessage { get; set; }
        #endregion //Properties

        #region Class public events and methods
        /// <summary>
        /// Only marks the request for cancelling. The blocked WaitForReactionFromTerminal sees the
        /// new state within about 50 ms and sends the abort message. If no request is waiting,
        /// nothing is sent.
        /// </summary>
        public void AbortRequest()
        {
            this.TaskState = TaskStates.AbortRequestReceived;
            Progress("Annulatie aanvraag ontvangen");
        }

        /// <summary>
        /// Opens channel 0 and starts the channel 1 listener. It ends in Connected, or in
        /// ConnectionFailed on any exception.
        /// </summary>
        public void Connect()
        {
            TaskState = TaskStates.Connecting;
            try
            {
                // An open channel 0 is reused instead of opening a second connection and listener.
                if (simpleTcpClientChannel0 != null && simpleTcpClientChannel0.TcpClient != null)
                    if (simpleTcpClientChannel0.TcpClient.Connected)
                        return;
                simpleTcpClientChannel0 = new SimpleTCP.SimpleTcpClient();
                // The terminal host comes from ParameterBL.ElectronicPaymentTerminalPort, and the
                // port is fixed at 4100.
                simpleTcpClientChannel0.Connect(ParameterBL.ElectronicPaymentTerminalPort, 4100);

                // Code page 28591 is ISO-8859-1, so strings and bytes map one to one, and the
                // length prefix handling relies on that.
                simpleTcpClientChannel0.StringEncoder = System.Text.Encoding.GetEncoding(28591);
                simpleTcpClientChannel0.DataReceived += this.SimpleTcpClient_DataReceived;


                // Started only after channel 0 has connected; if channel 0 fails, the listener is
                // never started.
                simpleTcpServerChannel1 = new SimpleTCP.SimpleTcpServer { StringEncoder = System.Text.Encoding.GetEncoding(28591) };
                simpleTcpServerChannel1.Start(4102, true);
                simpleTcpServerChannel1.DataReceived += this.SimpleTcpServer_DataReceived;
                TaskState = TaskStates.Connected;
            }
            catch (Exception)
            {
                this.TaskState = TaskStates.ConnectionFailed;
            }
        }

        /// <summary>
        /// Closes channel 0 and stops the listener without clearing the fields. Log must be set,
        /// because log is called first.
        /// </summary>
        public void Disconnect()
        {
            log("Disconnecting");
            if (simpleTcpClientChannel0 != null)
            {
                simpleTcpClientChannel0.Disconnect();
                simpleTcpClientChannel0.Dispose();
            }
            if (simpleTcpServerChannel1 != null)
            {
                simpleTcpServerChannel1.Stop();
            }

        }

        /// <summary>
        /// Sends a CardPayment request for the amount and blocks the calling thread until
        /// WaitForReactionFromTerminal sees a final state. Afterwards, the outcome is read from
        /// TaskState, AmountPayed and CardTypeUsed.
        /// </summary>
        public void RequestPayment(decimal AmountToPay, CardTypes RequestedCardType)
        {
            this.Progress("Wacht op antwoord van betaalterminal");
            lastRequestID++;
            requestIDForRunningPayment = lastRequestID;
            // Passing the amount makes GetCardServiceRequestMessage add the TotalAmount element.
            var message = GetCardServiceRequestMessage("POS", requestIDForRunningPayment, "CardPayment", languageCode, shiftNumber, currencyCode, AmountToPay);
            // The state is set before sending, so a quick answer from the terminal is not
            // overwritten.
            TaskState = TaskStates.RequestingPayment;
            sendMessage(message);
            WaitForReactionFromTerminal();
        }

        /// <summary>
        /// Asks the terminal to print the last ticket again and blocks like RequestPayment; success
        /// ends in PrintTicketSuccessFull.
        /// </summary>
        public void RequestTicketData( RequestTypes RequestType)
        {
            lastRequestID++;
            requestIDForRunningPayment = lastRequestID;
            var message = GetCardServiceRequestMessage("POS", requestIDForRunningPayment, "TicketReprint", languageCode, shiftNumber);
            // The state is set before sending, so a quick answer from the terminal is not
            // overwritten.
            TaskState = TaskStates.RequestingPayment;
            sendMessage(message);
            WaitForReactionFromTerminal();
        }

        /// <summary>
        /// Exceptions from disconnecting, including one caused by an unset Log, are swallowed so
        /// disposal does not throw.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Disconnect();
            }
            catch
            {

            }
        }
        #endregion // Class public methods

        #region Class private methods

        /// <summary>
        /// Polls TaskState every 50 ms on the caller's thread until a final state is reached. Two
        /// states make it send a message and keep waiting. An abort request sends AbortRequest with
        /// the running RequestID, and a reprint demand from the terminal sends TicketReprint under
        /// a new RequestID. Each case moves TaskState on before sending, so the message goes out
        /// once.
        /// </summary>
        private void WaitForReactionFromTerminal()
        {
            keepWaiting = true;
            while (keepWaiting)
            {
                System.Threading.Thread.Sleep(50);
                switch (TaskState)
                {
                    case TaskStates.Aborted:
                    case TaskStates.PaymentSuccessfull:
                    case TaskStates.PaymentFailed:
                    case TaskStates.PrintTicketSuccessFull:
                    case TaskStates.DeviceUnavailable:
                    case TaskStates.TimedOut:
                        // wait on return answer. timeout is handled by the terminal itself
                        keepWaiting = false;
                        break;

                    case TaskStates.AbortRequestReceived:
                        // Waits the configured delay, then moves to Aborting before sending, so
                        // the next poll does not send the abort again. The terminal's answer then
                        // sets Aborted.
                        System.Threading.Thread.Sleep(waitTimeBeforeDeviceResponse);
                        var message = GetAbortMessage("POS", requestIDForRunningPayment, languageCode, shiftNumber);
                        TaskState = TaskStates.Aborting;
                        sendMessage(message);
                        Progress("Annulatie verstuurd naar betaalterminal");
                        break;

                    case TaskStates.TerminalRequestsReprint:
                        // When the reprinted ticket is confirmed, the state becomes
                        // PrintTicketSuccessFull and the loop ends; the earlier payment is not
                        // requested again here.
                        System.Threading.Thread.Sleep(waitTimeBeforeDeviceResponse);
                        lastRequestID++;
                        requestIDForRunningPayment = lastRequestID;
                        var reprintMessage = GetCardServiceRequestMessage("POS", requestIDForRunningPayment, "TicketReprint", languageCode, shiftNumber);
                        TaskState = TaskStates.RequestingReprint;
                        sendMessage(reprintMessage);
                        Progress("Eerst ticket van vorige betaling afdrukken");
                        break;
                }
            }
        }
        /// <summary>
        /// Writes the header with a timestamp to the debug output, and both texts to Log at debug
        /// level. LogText is optional.
        /// </summary>
        private void log(string LogHeader, string LogText = null)
        {
            Debug.WriteLine($"{DateTime.Now} {LogHeader}");
            Log.Debug(LogHeader);
            if (LogText != null)
            {
                Debug.WriteLine(LogText ?? "");
                Log.Debug(LogText);
            }
        }


        /// <summary>
        /// Handles a device request from the terminal on channel 1. It assembles the framed
        /// message, deserializes it, hands the output to ProcessOutput, records any signature or
        /// identification demand, and replies with a length-prefixed DeviceResponse.
        /// </summary>
        private void SimpleTcpServer_DataReceived(object sender, Message e)
        {
            // If the new data would overflow the buffer, everything collected so far is dropped
            // together with it, and framing restarts with the next read.
            if (e.Data.Length > this.receiveBuffer.Length - this.receiveBufferLength)
            {
                this.receiveBufferLength = 0;
                this.log("Data from channel 1 exceeds receive buffer, discarded");
                return;
            }
            e.Data.CopyTo(this.receiveBuffer, this.receiveBufferLength);
            this.receiveBufferLength += e.Data.Length;

            // wacht tot voldoende bytes zijn ontvangen 
            if (this.receiveBufferLength < 4)
                return;
            // Reversing the four prefix bytes turns the big-endian length into the order
            // BitConverter reads on a little-endian machine; for example, bytes 00 00 02 00 give
            // 512.
            int length = BitConverter.ToInt32(this.receiveBuffer.Take(4).Reverse().ToArray(), 0);
            // A negative length, or one that cannot fit beside the prefix in 10000 bytes, means
            // the framing is lost, so the buffer is reset.
            if (length < 0 || length > this.receiveBuffer.Length - 4)
            {
                this.receiveBufferLength = 0;
                this.log("Invalid message length received on channel 1, discarded");
                return;
            }
            // With a prefix of 512, decoding waits until at least 516 bytes are buffered.
            if (this.receiveBufferLength < length + 4)
                return;

            // Decodes everything buffered after the prefix and empties the buffer for the next
            // message.
            string xml = Encoding.Default.GetString(this.receiveBuffer.Skip(4).Take(receiveBufferLength - 4).ToArray());
            this.receiveBufferLength = 0;
            this.log("<<<<<<<<<<<<<< Received from channel 1 <<<<<<<<<<<<<<<<<", xml);

            try
            {
                // The root element name and namespace are supplied here because DeviceRequest
                // declares no XmlRoot.
                XmlRootAttribute xRoot = new XmlRootAttribute();
                xRoot.ElementName = "DeviceRequest";
                xRoot.Namespace = "http://www.nrf-arts.org/IXRetail/namespace";
                xRoot.IsNullable = true;
                XmlSerializer serializer = new XmlSerializer(typeof(DeviceRequest), xRoot);
                System.IO.StringReader textReader = new System.IO.StringReader(xml);
                DeviceRequest r = (DeviceRequest)serializer.Deserialize(textReader);

                this.log("Overall result: " + r.OverallResult, r.ToString());

                // Only Aborted changes TaskState here; payment outcomes are left to channel 0.
                switch (r.OverallResult)
                {
                    case "Succes":
                        break;
                    case "Aborted":
                        this.TaskState = TaskStates.Aborted;
                        break;
                }

                if (this.ProcessOutput != null)
                    this.ProcessOutput(r.Output.OutDeviceTarget, r.Output.GenerateLines(), r.Output.ReceiptCopies);

                if (r.Output.RequestSignature)
                {
                    KeepPaymentDialogOpenAfterSuccessFullPayment = true;
                    ExtraOperatorMessage = "Laat de klant het betaalticket ondertekenen.";

                }
                if (r.Output.RequestIdentification)
                {
                    KeepPaymentDialogOpenAfterSuccessFullPayment = true;
                    ExtraOperatorMessage = "Vraag aan de klant een indentiteitsbewijs.";
                }
                System.Threading.Thread.Sleep(this.waitTimeBeforeDeviceResponse);


                // The reply reports Success and echoes the workstation, request ID and output
                // target of the request.
                var response = getDeviceResponse(r.WorkstationID, r.RequestID, "Output", "Success", r.Output.OutDeviceTarget, "Success");
                // The reply goes back on the same connection, framed with the same four-byte
                // length prefix.
                e.Reply(getLengthString(response) + response);

                this.log(">>>>>>>>>>>>>>>>>>>> Sent to channel 1 >>>>>>>>>>>>>>>>>>>>>", response);
            }
            catch (Exception ex)
            {
                // A parse or handler failure is only written to the debug output. No reply is sent
                // for that request, and TaskState stays as it was.
                System.Diagnostics.Debug.WriteLine("Exception occurred: " + ex.Message);
                System.Diagnostics.Debug.WriteLine(ex.InnerException);
            }
        }

        /// <summary>
        /// Handles answers on channel 0. It turns OverallResult (and, for Success, the RequestType)
        /// into a TaskState and a progress text, and the waiting loop reacts to that state.
        /// </summary>
        private void SimpleTcpClient_DataReceived(object sender, Message e)
        {
            // An answer can come in more than one read. The reads are joined until the length in
            // its first four bytes has arrived, as on channel 1.
            channel0Received += e.MessageString;
            // Example: if the first four characters carry 00 00 00 64, the prefix announces 100,
            // so the text is kept until 104 characters have arrived.
            if (channel0Received.Length < 4 || channel0Received.Length < 4 + BitConverter.ToInt32(Encoding.GetEncoding(28591).GetBytes(channel0Received).Take(4).Reverse().ToArray(), 0))
                return;
            // Takes everything after the prefix and clears the gathered text for the next answer.
            string xml = channel0Received.Substring(4);
            channel0Received = "";
            this.log("<<<<<<<<<<<<<< Received from channel 0 <<<<<<<<<<<<<<<<<", xml);

            try
            {
                XmlRootAttribute xRoot = new XmlRootAttribute();
                xRoot.ElementName = "CardServiceResponse";
                xRoot.Namespace = "http://www.nrf-arts.org/IXRetail/namespace";
                xRoot.IsNullable = true;
                XmlSerializer serializer = new XmlSerializer(typeof(CardServiceResponse), xRoot);
                System.IO.StringReader textReader = new System.IO.StringReader(xml);
                CardServiceResponse r = (CardServiceResponse)serializer.Deserialize(textReader);

                this.log("Overall result: " + r.OverallResult, r.ToString());

                // Result values not listed here leave TaskState unchanged, so the waiting loop
                // keeps waiting.
                switch (r.OverallResult)
                {
                    case "Success":
                        switch (r.RequestType)
                        {
                            case "CardPayment":
                                this.TaskState = TaskStates.PaymentSuccessfull;
                                ReportProgress("Betaling geslaagd");

                                // Parsed with the invariant culture so the decimal point is read
                                // the same whatever the machine's culture; for example, 12.50
                                // gives 12.50.
                                AmountPayed = Convert.ToDecimal(r.Tender.TotalAmount.Text, CultureInfo.InvariantCulture);
                                CardTypeUsed = ToCardType(r.Tender.Authorisation.CardCircuit);
                                break;

                            case "AbortRequest":
                                this.TaskState = TaskStates.Aborted;
                                ReportProgress("Betaling geannuleerd op kassa");
                                break;
                            case "TicketReprint":
                                this.TaskState = TaskStates.PrintTicketSuccessFull;
                                ReportProgress("Afdruk betalings ticket");
                                break;
                        }
                        break;
                    case "Aborted":
                        this.TaskState = TaskStates.Aborted;
                        ReportProgress("Aanvraag geannuleerd op terminal");
                        break;
                    case "Failure":
                        this.TaskState = TaskStates.PaymentFailed;
                        ReportProgress("Aanvraag is mislukt");
                        break;
                    // Sets the state that makes the waiting loop send a TicketReprint before
                    // anything else.
                    case "PrintLastTicket":
                        this.TaskState = TaskStates.TerminalRequestsReprint;
                        ReportProgress("Print laatste ticket");
                        break;
                    case "DeviceUnavailable":
                        this.TaskState = TaskStates.DeviceUnavailable;
                        ReportProgress("Terminal niet beschikbaar");
                        break;
                    case "TimedOut":
                        this.TaskState = TaskStates.TimedOut;
                        ReportProgress("Kaarthouder niet gereed");
                        break;
                }
            }
            catch (Exception ex)
            {
                // Failures are only written to the debug output, so a malformed answer leaves the
                // waiting loop waiting for another one.
                System.Diagnostics.Debug.WriteLine("Exception occurred: " + ex.Message);
                System.Diagnostics.Debug.WriteLine(ex.InnerException);

            }
        }


        /// <summary>
        /// Frames the message with its length and writes it to channel 0 if that channel is
        /// connected.
        /// </summary>
        private void sendMessage(string Message)
        {
            if (this.simpleTcpClientChannel0 != null && this.simpleTcpClientChannel0.TcpClient != null)
                if (this.simpleTcpClientChannel0.TcpClient.Connected)
                {
                    var lengthString = getLengthString(Message);
                    this.simpleTcpClientChannel0.Write(lengthString + Message);

                    this.log(">>>>>>>>>>>>>>> Sent to channel 0 >>>>>>>>>>>>>>>>>>>>", Message);
                    // Also clears any partial data collected on channel 1.
                    receiveBufferLength = 0;
                    return;
                }
            // Without a connection no answer can come, so the request ends here.
            TaskState = TaskStates.DeviceUnavailable;
            ReportProgress("Terminal niet beschikbaar");
        }

        /// <summary>
        /// Builds the four-character length prefix. The count is in characters, which matches the
        /// byte count on the wire because both channels encode one byte per character.
        /// </summary>
        private static string getLengthString(string Message)
        {
            // BitConverter.GetBytes returns the length in little-endian order, and reversing it
            // gives the big-endian prefix the terminal reads. For example, a message of 300
            // characters gets the prefix bytes 00 00 01 2C. Latin-1 (as the channels' encoders)
            // keeps a byte of 128 or more as one character, where ASCII made it '?'.
            return System.Text.Encoding.GetEncoding(28591).GetString(BitConverter.GetBytes(Message.Length).Take(4).Reverse().ToArray());
        }

        private string convertMessage(string message)
        {
            // Turns the single quotes used in the message templates into the double quotes written
            // on the wire.
            return message.Replace("'", "\"");
        }


        /// <summary>
        /// Raises Progress only when a handler is attached.
        /// </summary>
        protected void ReportProgress(string ProgressText)
        {
            if (this.Progress != null)
            {
                this.Progress(ProgressText);
            }
        }

        /// <summary>
        /// Maps the terminal's card circuit code to a CardTypes value; any unlisted code, or null,
        /// gives UnKnown.
        /// </summary>
        private CardTypes ToCardType(string CardCircuit)
        {
            switch (CardCircuit)
            {
                case "MAES":
                    return CardTypes.Maestro;
                case "VPAY":
                    return CardTypes.VPay;
                case "ECMC":
                    return CardTypes.MasterCard;
                case "VISA":
                    return CardTypes.Visa;
                case "AMEX":
                    return CardTypes.AMEX;
                case "PRLI":
                    return CardTypes.PrimeLine;
                case "CCV":
                    return CardTypes.CCVCard;
                case "CMFC":
                    return CardTypes.ComfortCard;
                case "JCB":
                    return CardTypes.JapaneseBankCredit;
                case "DC":
                    return CardTypes.Diners;
                case "CUP":
                    return CardTypes.ChinaUnionPay;
                case "BACA":
                    return CardTypes.BasicCard;
                case "VIEL":
                    return CardTypes.VisaElectron;
                case "BCMC":
                    return CardTypes.BancontactMisterCash;
                case "PAYF":
                    return CardTypes.Monizze;
                case "SODX":
                    return CardTypes.Sodexo;
                case "EDRD":
                    return CardTypes.Edenred;
                case "KADZ":
                    return CardTypes.KADOZ;
                case "RES":
                    return CardTypes.RES;
                case "CB":
                    return CardTypes.CartesBancaires;
                case "BWAY":
                    return CardTypes.BayWay;
                case "MP01":
                    return CardTypes.PayconiqQR;
                case "MP02":
                    return CardTypes.BancontactQR;
                default:
                    return CardTypes.UnKnown;
            }
        }


        /// <summary>
        /// Builds a CardServiceRequest with single-quoted attributes, then converts it with
        /// convertMessage. When AmountToPay is given, a TotalAmount with the currency and an empty
        /// CardCircuitCollection fill placeholder 6; otherwise that line stays blank. For example,
        /// 12.5 in EUR is written as 12.50 in a TotalAmount element with Currency EUR.
        /// </summary>
        private string GetCardServiceRequestMessage(string PosId, int RequestId, string RequestType, string LanguageCode, int ShiftNumber, string CurrencyCode = null, decimal? AmountToPay = null)
        {
            string tag = "";
            if (AmountToPay != null)
            {
                tag = 
"  <TotalAmount Currency='" + CurrencyCode + "'>" + ((decimal)AmountToPay).ToString("0.00", CultureInfo.InvariantCulture) + "</TotalAmount>\r\n" +
"  <CardCircuitCollection>\r\n" +
"  </CardCircuitCollection>\r\n";
            }

            // The timestamp is local time in yyyy-MM-ddTHH:mm:ss form, and ClerkID and the printer
            // statuses are fixed values.
            var message = string.Format(
"<?xml version='1.0' encoding='UTF-8'?>\r\n" +
"<CardServiceRequest WorkstationID='{0}' RequestID='{1}' RequestType='{2}' xmlns='http://www.nrf-arts.org/IXRetail/namespace'>\r\n" +
"  <POSdata LanguageCode='{3}'>\r\n" +
"    <POSTimeStamp>{4:yyyy-MM-ddTHH:mm:ss}</POSTimeStamp>\r\n" +
"    <ShiftNumber>{5}</ShiftNumber>\r\n" +
"    <ClerkID>0</ClerkID>\r\n" +
"    <PrinterStatus>Available</PrinterStatus>\r\n" +
"    <E-JournalStatus>Available</E-JournalStatus>\r\n" +
"    <JournalPrinterStatus>Available</JournalPrinterStatus>\r\n" +
"  </POSdata>\r\n" +
"  {6}\r\n"+
"</CardServiceRequest>\r\n"
                ,PosId,RequestId, RequestType, LanguageCode, DateTime.Now, ShiftNumber, tag);

            return this.convertMessage(message);

        }

        /// <summary>
        /// Builds the AbortRequest for the given RequestID; the waiting loop passes the ID of the
        /// request being cancelled. The message carries no amount.
        /// </summary>
        private string GetAbortMessage(string PosId, int RequestId, string LanguageCode, int ShiftNumber)
        {

            var message = string.Format(
@"
<?xml version='1.0' encoding='UTF-8'?>
<CardServiceRequest WorkstationID = '{0}' RequestID='{1}' RequestType='AbortRequest' xmlns='http://www.nrf-arts.org/IXRetail/namespace'>
  <POSdata LanguageCode = '{2}' >
    <POSTimeStamp>{3:yyyy-MM-ddTHH:mm:ss}</POSTimeStamp>
    <ShiftNumber>{4}</ShiftNumber>
    <ClerkID>0</ClerkID>
    <PrinterStatus>Available</PrinterStatus>
    <E-JournalStatus>Available</E-JournalStatus>
    <JournalPrinterStatus>Available</JournalPrinterStatus>
  </POSdata>
</CardServiceRequest>"
                , PosId, RequestId, LanguageCode, DateTime.Now, ShiftNumber);

            return this.convertMessage(message);
        }

        private string getDeviceResponse(string WorkStationID, string RequestId, string RequestType, string OverallResult, string OutDeviceTarget, string OutResult)
        {
            // Concatenates the given values into the acknowledgement template for a channel 1
            // device request; convertMessage then switches it to double quotes.
            string message =
@"
<?xml version='1.0' encoding='UTF-8'?>
<DeviceResponse WorkstationID='" + WorkStationID + @"' RequestID='" + RequestId + @"' RequestType='" + RequestType + @"' OverallResult='" + OverallResult + @"' xmlns='http://www.nrf-arts.org/IXRetail/namespace'>
  <Output OutDeviceTarget='" + OutDeviceTarget + @"' OutResult='" + OutResult + @"'>
  </Output>
</DeviceResponse>";

            return this.convertMessage(message);

        }


        #endregion //Class private methods
    }
}
