using log4net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Vic
{
    /// <summary>
    /// Drives one terminal over one serial port. Requests go out as frames of STX, sequence,
    /// byte-stuffed message, ETX and two CRC bytes, and every frame is answered with an ACK or
    /// NACK. The class keeps per-instance state (sequence, counters, last reply), so calls must not
    /// overlap.
    /// </summary>
    public class VicTerminal
    {
        #region ENUMERATIONS

        // this is the used serial port

        private SerialPort serialPort;

        public enum ActionResults
        {
            Connected,
            ConnectionError,
            PaymentSuccesfull,
            PaymentError,
            DisConnected,
            CommunicationError,
            Canceled,
            RebootSuccesFull
        }

        /// <summary>
        /// Values 1, 2 and 9 are handshake outcomes and the 3000 range are failures. Every failure
        /// path in Send and readData returns one of these values unchanged.
        /// </summary>
        private enum CommunicationResults
        {
            AckReceived = 1,
            DataReceived = 2,
            Nack = 9,
            TimeOut = 3001,
            InvalidReply = 3002,
            CrcError = 3003,
            AckError = 3004,
            Undefined = 3005
        }

        #endregion ENUMERATIONS

        #region CONSTANTS

        private const byte STX = 0x02;
        private const byte ETX = 0x03;
        private const byte DLE = 0x10;
        private const byte ACK = 0x06;
        private const byte NACK = 0x15;

        private const byte VicVersion = 0x13;

        public enum VicErrorCodes
        {
            None = 0,
            NoMorePaper = 2001,
            MandatoryTickPending = 2002,
            TimeoutCustomerNoCard = 4001,
            TimeoutCustomerNovalidation = 4002,
            BalanceTooLow = 4005,
            BadValueInField = 4006,
            InvalidMessage = 4008,
            TerminalNotReady = 4009,
            TimeoutCustomerOnCardReadingRetry = 4011,
            TechnicalProblem = 5001,
            TransactionRefusedByHost = 5002,
            DuplicateTransaction = 5003,
            TechnicalProblemOnHost = 5004,
            StopCustomer = 5006,
            InvalidCurrency = 5008,
            TransactionRefusedByTerminal = 5009,
            CommunicationProblem = 5010,
            LimitExceeded = 5012,
            TransactionRefusedByTerminal2 = 5013,
            TransactionRefusedByCard = 5014,
            ProblemLinkedToCard = 5024,
            CardBlocked = 5025,
            CardNotAllowed = 5026,
            IncorrectPIN = 5027,
            ProductNotAllowed = 5028,
            ProductNotAvailable = 5029,
            CardInformationNotAvailable = 5030
        }

        public enum VicMessageCodes
        {
            vmc_debit_request = 5644,   // hex digits of 'V' 'D'
            vmc_cancel = 5643,   // hex digits of 'V' 'C'
            pdv_debit_result = 5044,   // hex digits of 'P' 'D'
            pdv_error = 5045,   // hex digits of 'P' 'E'
            undocumented = 5053,   // hex digits of 'P' 'S'
        }

        /// <summary>
        /// Each value is the field tag, which is the 1-based bit position in the message bitmap.
        /// The encoder clears bit tag-1, and the decoder rebuilds FieldId as bit position + 1.
        /// </summary>
        private enum fieldIndexes
        {
            vic_tx_amt = 3,
            tx_type = 12,
            vic_card_ind = 16,
            vic_to = 20,
            vic_tx_id = 21,
            curcy = 23,
            vic_cust_ind = 25,
            vmc_type = 31,
            operator_nr = 143,
            vic_version = 179
        }

        #endregion CONSTANTS

        #region PROPERTIES

        private byte[] ReceivedDataRaw { get; set; }
        public string ErrorMessage { get; private set; }
        public ILog Logger { get; set; }
        public ActionResults ActionResult { get; private set; }
        public DataFromTerminal ReceivedData { get; set; }

        #endregion PROPERTIES

        #region CONSTRUCTORS

        /// <summary>
        /// Defaults to 9600 baud, 8 data bits, no parity and one stop bit.
        /// </summary>
        public VicTerminal(string PortName) : this(PortName, 9600, Parity.None, StopBits.One, 8)
        {
        }

        private int transactionCounter = 1;
        private byte sequence = 1;
        private string crcTable;

        public VicTerminal(string PortName, int BaudRate, Parity Parity, StopBits StopBits, int DataBits)
        {
            Logger = Logger;

            serialPort = new SerialPort();
            serialPort.BaudRate = BaudRate;
            serialPort.PortName = PortName;
            serialPort.Parity = Parity;
            serialPort.StopBits = StopBits;
            serialPort.DataBits = DataBits;

            Logger = LogManager.GetLogger("Electronic payment");

            // build crc table

            crcTable = "00 0x0000 01 0xc0c1 02 0xc181 03 0x0140 04 0xc301 05 0x03c0 06 0x0280 07 0xc241 08 0xc601 09 0x06c0 0A 0x0780 0B 0xc741 0C 0x0500 0D 0xc5c1 0E 0xc481 0F 0x0440 10 0xcc01 11 0x0cc0 12 0x0d80 13 0xcd41 14 0x0f00 15 0xcfc1 16 0xce81 17 0x0e40 18 0x0a00 19 0xcac1 1A 0xcb81 1B 0x0b40 1C 0xc901 1D 0x09c0 1E 0x0880 1F 0xc841 20 0xd801 21 0x18c0 22 0x1980 23 0xd941 24 0x1b00 25 0xdbc1 26 0xda81 27 0x1a40 28 0x1e00 29 0xdec1 2A 0xdf81 2B 0x1f40 2C 0xdd01 2D 0x1dc0 2E 0x1c80 2F 0xdc41 30 0x1400 31 0xd4c1 32 0xd581 33 0x1540 34 0xd701 35 0x17c0 36 0x1680 37 0xd641 38 0xd201 39 0x12c0 3A 0x1380 3B 0xd341 3C 0x1100 3D 0xd1c1 3E 0xd081 3F 0x1040 40 0xf001 41 0x30c0 42 0x3180 43 0xf141 44 0x3300 45 0xf3c1 46 0xf281 47 0x3240 48 0x3600 49 0xf6c1 4A 0xf781 4B 0x3740 4C 0xf501 4D 0x35c0 4E 0x3480 4F 0xf441 50 0x3c00 51 0xfcc1 52 0xfd81 53 0x3d40 54 0xff01 55 0x3fc0 56 0x3e80 57 0xfe41 58 0xfa01 59 0x3ac0 5A 0x3b80 5B 0xfb41 5C 0x3900 5D 0xf9c1 5E 0xf881 5F 0x3840 60 0x2800 61 0xe8c1 62 0xe981 63 0x2940 64 0xeb01 65 0x2bc0 66 0x2a80 67 0xea41 68 0xee01 69 0x2ec0 6A 0x2f80 6B 0xef41 6C 0x2d00 6D 0xedc1 6E 0xec81 6F 0x2c40 70 0xe401 71 0x24c0 72 0x2580 73 0xe541 74 0x2700 75 0xe7c1 76 0xe681 77 0x2640 78 0x2200 79 0xe2c1 7A 0xe381 7B 0x2340 7C 0xe101 7D 0x21c0 7E 0x2080 7F 0xe041 80 0xa001 81 0x60c0 82 0x6180 83 0xa141 84 0x6300 85 0xa3c1 86 0xa281 87 0x6240 88 0x6600 89 0xa6c1 8A 0xa781 8B 0x6740 8C 0xa501 8D 0x65c0 8E 0x6480 8F 0xa441 90 0x6c00 91 0xacc1 92 0xad81 93 0x6d40 94 0xaf01 95 0x6fc0 96 0x6e80 97 0xae41 98 0xaa01 99 0x6ac0 9A 0x6b80 9B 0xab41 9C 0x6900 9D 0xa9c1 9E 0xa881 9F 0x6840 A0 0x7800 A1 0xb8c1 A2 0xb981 A3 0x7940 A4 0xbb01 A5 0x7bc0 A6 0x7a80 A7 0xba41 A8 0xbe01 A9 0x7ec0 AA 0x7f80 AB 0xbf41 AC 0x7d00 AD 0xbdc1 AE 0xbc81 AF 0x7c40 B0 0xb401 B1 0x74c0 B2 0x7580 B3 0xb541 B4 0x7700 B5 0xb7c1 B6 0xb681 B7 0x7640 B8 0x7200 B9 0xb2c1 BA 0xb381 BB 0x7340 BC 0xb101 BD 0x71c0 BE 0x7080 BF 0xb041 C0 0x5000 C1 0x90c1 C2 0x9181 C3 0x5140 C4 0x9301 C5 0x53c0 C6 0x5280 C7 0x9241 C8 0x9601 C9 0x56c0 CA 0x5780 CB 0x9741 CC 0x5500 CD 0x95c1 CE 0x9481 CF 0x5440 D0 0x9c01 D1 0x5cc0 D2 0x5d80 D3 0x9d41 D4 0x5f00 D5 0x9fc1 D6 0x9e81 D7 0x5e40 D8 0x5a00 D9 0x9ac1 DA 0x9b81 DB 0x5b40 DC 0x9901 DD 0x59c0 DE 0x5880 DF 0x9841 E0 0x8801 E1 0x48c0 E2 0x4980 E3 0x8941 E4 0x4b00 E5 0x8bc1 E6 0x8a81 E7 0x4a40 E8 0x4e00 E9 0x8ec1 EA 0x8f81 EB 0x4f40 EC 0x8d01 ED 0x4dc0 EE 0x4c80 EF 0x8c41 F0 0x4400 F1 0x84c1 F2 0x8581 F3 0x4540 F4 0x8701 F5 0x47c0 F6 0x4680 F7 0x8641 F8 0x8201 F9 0x42c0 FA 0x4380 FB 0x8341 FC 0x4100 FD 0x81c1 FE 0x8081 FF 0x4040 ";
        }

        #endregion CONSTRUCTORS

        #region EXTERNAL METHODS

        public ActionResults Connect()
        {
            byte[] message;

            try
            {
                serialPort.Open();
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                Logger.Error("Error connecting to payment terminal", ex);
                return ActionResults.ConnectionError;
            }
            // Discards bytes left over in the receive buffer so that stale data is not read as the
            // reply to the first frame.
            serialPort.ReadExisting();

            message = new byte[0];
            // An empty message still gives a full frame: STX, sequence, ETX and CRC. It is sent
            // with no wait for data, so only the ACK is awaited.
            if (Send(GenerateKissFrame(message)) != CommunicationResults.DataReceived)
            {
                serialPort.Close();
                return ActionResults.ConnectionError;
            }

            return ActionResults.Connected;
        }

        public Task<ActionResults> ConnectAsync()
        {
            Task<ActionResults> panelConnect = new Task<ActionResults>(() => Connect());
            panelConnect.Start();
            return panelConnect;
        }

        public ActionResults Disconnect()
        {
            serialPort.Close();
            return ActionResults.DisConnected;
        }

        public ActionResults RequestDebet(decimal Amount, int OperatorID)
        {
            Logger.Info(string.Format("Request debet - Amount:{0} Operator:{1}", Amount, OperatorID));
            byte[] message = GenerateKissFrame(DebitRequest(Amount, OperatorID));
            // Waits up to 35000 ms for the reply after the ACK. Reading can be interrupted through
            // the token stored by RequestDebetAsync.
            CommunicationResults requestresult = Send(message, 35000, true);
            Logger.Info(string.Format("Request debet - requestresult: {0}", requestresult));
            bool FirstTime = false;
            // Replies other than a debit result or an error, such as 'P''S', are acknowledged and
            // skipped. Reading then continues with a fresh 35000 ms window until a final reply
            // arrives or a read fails.
            while (requestresult == CommunicationResults.DataReceived && FirstTime == false)
            {
                ReceivedData = new DataFromTerminal(ReceivedDataRaw);
                switch (ReceivedData.MessageCode)
                {
                    case VicMessageCodes.pdv_debit_result:
                        FirstTime = true;
                        break;

                    case VicMessageCodes.pdv_error:
                        FirstTime = true;
                        break;

                    default:
                        requestresult = readData(35000, Int32.MaxValue, true);
                        break;
                }
            }

            if (requestresult == CommunicationResults.DataReceived)
            {
                if (ReceivedData.MessageCode == VicMessageCodes.pdv_debit_result)
                {
                    Logger.Info("Request debet - Payment succesfull");
                    return ActionResults.PaymentSuccesfull;
                }
                else
                {
                    Logger.Info("Request debet - Payment error");
                    return ActionResults.PaymentError;
                }
            }
            else
            {
                Logger.Info("Request debet - Communication error");
                return ActionResults.CommunicationError;
            }
        }

        public ActionResults RequestDebet(object Parameters)
        {
            var TypedParameters = (Tuple<decimal, int>)Parameters;
            return RequestDebet(TypedParameters.Item1, TypedParameters.Item2);
        }

        private CancellationToken requestDebetCt;

        public Task<ActionResults> RequestDebetAsync(decimal Amount, int OperatorID, CancellationToken ct)
        {
            requestDebetCt = ct;
            // The token is kept in a field because getSerialBuffer checks it while it polls the
            // port. It is also given to the Task, so a token that is already cancelled stops the
            // task before it starts.
            Task<ActionResults> requestDebetTask = new Task<ActionResults>((param) => RequestDebet(param), new Tuple<decimal, int>(Amount, OperatorID), ct);
            requestDebetTask.Start();
            return requestDebetTask;
        }

        public ActionResults RequestCancel()
        {
            Logger.Info("Request cancel");
            // The cancel is given 2000 ms to produce a reply after its ACK. A reply is parsed but
            // not checked for its message code.
            CommunicationResults response = Send(GenerateKissFrame(VmcCancel()), 2000);
            if (response == CommunicationResults.DataReceived)
            {
                ReceivedData = new DataFromTerminal(ReceivedDataRaw);
                return ActionResults.Canceled;
            }
            else
                return ActionResults.CommunicationError;
        }

        public Task<ActionResults> RequestCancelAsync()
        {
            Task<ActionResults> requestCancelTask = new Task<ActionResults>(() => RequestCancel());
            requestCancelTask.Start();
            return requestCancelTask;
        }

        public ActionResults Reboot()
        {
            // A reboot counts as successful on any CRC-valid reply that arrives within 900 ms
            // after the ACK.
            CommunicationResults response = Send(GenerateKissFrame(RebootVMC()), 900);
            if (response == CommunicationResults.DataReceived)
            {
                return ActionResults.RebootSuccesFull;
            }
            else
                return ActionResults.CommunicationError;
        }

        #endregion EXTERNAL METHODS

        #region INTERNAL METHODS

        private CommunicationResults Send(byte[] KissMessage, int? TimeOutToWaitForAnwser = null, bool AllowCancellation = false)
        {
            CommunicationResults Result = CommunicationResults.Undefined;
            // Sends the same frame, with the same sequence byte, up to 3 times. Each attempt waits
            // for a 2-byte ACK and pauses 1000 ms when none arrives. If all attempts fail, the
            // last result, such as TimeOut or Nack, is returned.
            for (int i = 0; i < 3; i++)
            {
                Logger.Debug("Vic: Send kiss message:\r\n" + GetReadable(KissMessage));
                serialPort.Write(KissMessage, 0, KissMessage.Length);
                Result = readData(2000, 2);
                if (Result == CommunicationResults.AckReceived)
                {
                    Logger.Debug("Vic: Ack received");
                    break;
                }
                else
                {
                    Logger.Debug("Vic: No ACK received - waiting 1 second");
                    System.Threading.Thread.Sleep(1000);
                }
            }
            if (Result != CommunicationResults.AckReceived)
                return Result;

            // Without a reply timeout only the ACK is expected, and DataReceived is reported even
            // though ReceivedDataRaw stays null.
            if (TimeOutToWaitForAnwser == null)
            {
                return CommunicationResults.DataReceived;
            }
            else
            {
                var response = readData(TimeOutToWaitForAnwser.Value, Int32.MaxValue, AllowCancellation);
                return response;
            }
        }

        private static void Log(byte[] KissMessage, string title)
        {
            Debug.WriteLine(string.Format("{0:HH:mm:ss.fff} {1}:", DateTime.Now, title));
            Debug.WriteLine(GetReadable(KissMessage));
        }

        private CommunicationResults readData(int TimeOut, int MaxLength = Int32.MaxValue, bool AllowCancellation = false)
        {
            CommunicationResults Result = CommunicationResults.Undefined;
            // Reads up to 4 times. Every read that is neither data nor an ACK is answered with a
            // NACK, which asks the terminal to send again. A timeout therefore also sends a NACK.
            for (int i = 0; i < 4; i++)
            {
                Result = getSerialBuffer(TimeOut, MaxLength, AllowCancellation);
                bool BreakCountingLoop = false;
                switch (Result)
                {
                    case CommunicationResults.DataReceived:
                        // The ACK must echo the sequence byte of the frame being acknowledged.
                        // That byte is at index 1, right after STX, and unstuffing never changes
                        // it.
                        byte ReceivedSequence = ReceivedDataRaw[1];
                        SendHandShake(new byte[] { ACK, ReceivedSequence }, "Ack");
                        BreakCountingLoop = true;
                        break;

                    case CommunicationResults.AckReceived:
                        BreakCountingLoop = true;
                        break;

                    default:
                        SendHandShake(new byte[] { NACK }, "Nack");
                        break;
                }
                if (BreakCountingLoop)
                {
                    break;
                }
            }
            return Result;
        }

        private void SendHandShake(byte[] message, string title)
        {
            serialPort.Write(message, 0, message.Length);

            Logger.Debug("Vic: send handshake " + title);
        }

        private CommunicationResults getSerialBuffer(int TimeOutInMilliSeconds, int MaxLength = Int32.MaxValue, bool AllowCancellation = false)
        {
            // A frame is collected into this fixed 4096-byte buffer. Reading stops at MaxLength
            // bytes, a lone NACK, a 2-byte ACK or the end of a frame.
            byte[] buffer = new byte[4096];
            int readPtr = 0;
            DateTime Timeout = DateTime.Now;

            // Clears the previous reply first, so on any failure path callers see null instead of
            // stale data.
            ReceivedDataRaw = null;
            ErrorMessage = "";
            ReceivedData = null;

            Debug.WriteLine(string.Format("Start read {0} :", MaxLength));
            while (DateTime.Now < Timeout.AddMilliseconds(TimeOutInMilliSeconds) && readPtr < MaxLength)
            {
                var CancelToken = requestDebetCt;
                // Only reads that allow cancellation stop on the token. Handshake reads in Send
                // always run to completion.
                if (CancelToken.IsCancellationRequested & AllowCancellation)
                {
                    Logger.Debug("Vic: Read canceled by host");
                    break;
                }
                else if (serialPort.BytesToRead == 0)
                {
                }
                else
                {
                    byte data = Convert.ToByte(serialPort.ReadByte());
                    buffer[readPtr] = data;
                    readPtr++;

                    // A NACK is a single byte, so reading stops at once when it is the first byte.
                    if (readPtr == 1 && buffer[0] == NACK)
                    {
                        break;
                    }
                    // An ACK is two bytes, ACK and sequence, so reading stops after the second
                    // byte.
                    if (readPtr == 2 && buffer[0] == ACK)
                    {
                        break;
                    }
                    if (readPtr >= 5)
                    {
                        // look for the 'end of frame': an ETX not preceded by a DLE,
                        // followed by the two crc bytes

                        if (buffer[readPtr - 4] != DLE && buffer[readPtr - 3] == ETX)
                        {
                            break;
                        }
                    }
                }
            }

            byte[] Response = buffer.Take(readPtr).ToArray();
            Logger.Debug("Vic: Received: \r\n" + GetReadable(Response));

            // give terminal some time to put new character onto the serial port !
            Thread.Sleep(250);

            if (Response.Length == 1 && Response[0] == NACK)
            {
                return CommunicationResults.Nack;
            }
            else if (Response.Length == 2 && Response[0] == ACK && Response[1] == sequence)
            {
                return CommunicationResults.AckReceived;
            }
            else if (Response.Length == 0)
            {
                ErrorMessage = "Timeout";
                return CommunicationResults.TimeOut;
            }
            else if (Response.Length < 6)
            {
                ErrorMessage = "Invalid or unexpected reply from the terminal";
                return CommunicationResults.InvalidReply;
            }

            // check CRC :
            byte lsb;
            byte msb;
            // The CRC covers everything between STX and the CRC bytes, in the stuffed form as
            // sent, so the check runs before unstuffing. Example: a 10-byte reply gives CRC over
            // bytes 1..7 (Skip 1, Take 7), compared with bytes 8 and 9.
            calculateCRC(Response.Skip(1).Take(Response.Length - 3).ToArray(), out lsb, out msb);
            if ((Response[Response.Length - 2] != lsb) || (Response[Response.Length - 1] != msb))
            {
                ErrorMessage = "CRC error";
                return CommunicationResults.CrcError;
            }
            else
            {
                ReceivedDataRaw = doByteUnstuff(Response);
                return CommunicationResults.DataReceived;
            }
        }

        private List<byte> vic_message;
        private BitArray vic_bitmap;

        private void NewVicMessage(int bitMapLength)
        {
            // Create local variables to store the toplevel message format we want to send.
            // the start and end sequence is not created by this function

            vic_message = new List<byte>();                 // create a fresh message encapsulator
            vic_bitmap = new BitArray(bitMapLength * 8);    // reset appropriate nr of bits

            // When the bitmap runs past 8 and 16 bytes, extension bits 0 and 64 are set. With the
            // 24-byte bitmap used here, both are set. The decoder skips fields 1 and 65 for this
            // reason.
            if (bitMapLength > 8)
                vic_bitmap[0] = true;                   // first extra bit map byte starts with 1 bit

            if (bitMapLength > 16)
                vic_bitmap[64] = true;                  // second extra bit map byte starts with 1 bit
        }

        // for the moment the VicMessage only supports 2 byte messages although more would be possible

        private byte[] getVicMessage(byte[] vic_msg_code)
        {
            int BitMapLength = vic_bitmap.Length / 8;
            byte[] BitMapData = new byte[BitMapLength];

            for (int i = 0; i < BitMapLength; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    // Bits are packed most significant first. Bit i*8+j adds 2^(7-j) to byte i.
                    // Example: tag 3 sets bit 2, which makes the first byte 0x20.
                    BitMapData[i] += (byte)(vic_bitmap.Get(i * 8 + j) ? Math.Pow(2, (7 - j)) : 0);
                }
            }

            // The layout is 1, 7, a 2-byte code, the bitmap, then the fields. The fixed offsets 2
            // and 4 only hold for a 2-byte code. A DebitRequest is 2 + 2 + 24 + 18 field bytes =
            // 46 bytes.
            byte[] TotalVicMessage =
                new byte[vic_msg_code.Length +          // vic message code
                             BitMapLength +             // bit map
                             vic_message.Count +        // the variable vic fields
                             2];                        // 2 field header bytes

            TotalVicMessage[0] = (byte)1;        // the first 2 fields are fixed
            TotalVicMessage[1] = (byte)7;         // tag 1 + length 7

            vic_msg_code.CopyTo(TotalVicMessage, 2);
            BitMapData.CopyTo(TotalVicMessage, 4);
            vic_message.ToArray().CopyTo(TotalVicMessage, BitMapLength + 4);

            return TotalVicMessage;
        }

        private void addFieldToVicMessage(fieldIndexes fieldIndex, int fieldValue, int Length)
        {
            addFieldToVicMessage(fieldIndex, ConvertToBinary(fieldValue, Length));
        }

        private void addFieldToVicMessage(fieldIndexes fieldIndex, byte fieldValue)
        {
            addFieldToVicMessage(fieldIndex, new byte[] { fieldValue });
        }

        private void addFieldToVicMessage(fieldIndexes fieldIndex, byte[] fieldValues)
        {
            // Field bytes are appended in call order, with no tag or length of their own. Callers
            // must add fields in ascending tag order, the same order the decoder walks the bitmap.
            vic_message.AddRange(fieldValues);          // add the values to the vic message
            int fieldIndexLocal = (int)fieldIndex - 1;  // the fieldindex is the tag minus 1
            vic_bitmap[fieldIndexLocal] = true;
        }

        private byte[] DebitRequest(decimal AmountInEuro, int OperatorID)
        {
            // message DEBIT_REQUEST

            NewVicMessage(24);      // this message has a 24 byte long bitmap

            // add fields

            addFieldToVicMessage(fieldIndexes.vic_tx_amt, Convert.ToInt32(AmountInEuro * 100), 3);

            addFieldToVicMessage(fieldIndexes.tx_type, 0x4);

            addFieldToVicMessage(fieldIndexes.vic_card_ind, 0x1);

            addFieldToVicMessage(fieldIndexes.vic_to, new byte[] { 0, 30 });

            // Post-increment, so the first request carries 1. The counter lives per instance and
            // is not persisted.
            addFieldToVicMessage(fieldIndexes.vic_tx_id, transactionCounter++, 4);

            // Read as BCD, these two bytes are 0978, the same 4i form the decoder uses for field
            // 23.
            addFieldToVicMessage(fieldIndexes.curcy, new byte[] { 0x9, 0x78 });

            addFieldToVicMessage(fieldIndexes.vic_cust_ind, 0x1);

            addFieldToVicMessage(fieldIndexes.operator_nr, OperatorID, 2);

            addFieldToVicMessage(fieldIndexes.vic_version, VicVersion);

            byte[] TotalMessage = getVicMessage(new byte[] { (byte)'V', (byte)'D' });

            return TotalMessage;
        }

        private byte[] VmcCancel()
        {
            // message VMC CANCEL

            NewVicMessage(24);

            addFieldToVicMessage(fieldIndexes.vmc_type, 0, 3);

            addFieldToVicMessage(fieldIndexes.vic_version, VicVersion);

            byte[] TotalMessage = getVicMessage(new byte[] { (byte)'V', (byte)'C' });

            return TotalMessage;
        }

        private byte[] RebootVMC()
        {
            // message VMC_REBOOT

            NewVicMessage(24);

            addFieldToVicMessage(fieldIndexes.vmc_type, 0, 3);

            addFieldToVicMessage(fieldIndexes.vic_version, VicVersion);

            byte[] TotalMessage = getVicMessage(new byte[] { (byte)'V', (byte)'C' });

            return TotalMessage;
        }

        private byte[] ConvertToBinary(int Number, int StringLength)
        {
            // BitConverter yields little-endian bytes on the usual x86/x64 platforms. The low
            // StringLength bytes are kept and then reversed into big-endian order. Example: 1250
            // with 3 gives E2 04 00, then 00 04 E2.
            return BitConverter.GetBytes(Number).Take(StringLength).Reverse().ToArray();
        }

        private static Int16 ConvertBinaryToInt16(byte[] binaryData, int offset)
        {
            byte[] usefulData = new byte[2];
            Array.Copy(binaryData, offset, usefulData, 0, 2);

            return BitConverter.ToInt16(usefulData.Reverse().ToArray(), 0);
        }

        private static string ConvertBinaryToString(byte[] binaryData, int offset, int length)
        {
            byte[] usefulData = new byte[length];
            Array.Copy(binaryData, offset, usefulData, 0, length);
            return usefulData.ToString();
        }

        private static byte[] GetSubArray(byte[] Data, int Offset, int Length, bool Reverse = false)
        {
            // extracts a subpart from the data at a certain offset

            byte[] subarray = new byte[Length];
            Array.Copy(Data, Offset, subarray, 0, Length);

            if (Reverse)
                return subarray.Reverse().ToArray();
            else
                return subarray;
        }

        private static int ConvertToInt(byte[] data, int Offset, string FormatLength)
        {
            // FormatLength is a string in the form 6x for a binary field written as hex digits
            // or 4i for a BCD field. 6x has 6 hex digits or a length of 3 bytes,
            // 4i has 4 decimal digits or a length of 2 bytes

            // first convert the string to the data length

            int Length = 0;
            int Result = 0;

            int Digits = Convert.ToInt32(FormatLength.Substring(0, FormatLength.Length - 1));
            string Format = FormatLength.Substring(FormatLength.Length - 1);

            // if BCD then every byte has 2 half bytes with a value between 0..9

            switch (Format)
            {
                case "x":
                    Length = Digits / 2;

                    for (int i = 0, j = Length - 1; i < Length; i++, j--)
                    {
                        // "x" is unsigned big-endian binary of Digits/2 bytes. Example: 6x over 00
                        // 04 E2 gives 1250.
                        Result += (data[Offset + i] * Convert.ToInt32(Math.Pow(256, j)));
                    }

                    break;

                case "i":
                    Length = Digits;

                    // "i" is BCD with two digits per byte, high nibble first. Example: 4i over
                    // 0x50 0x02 gives 5002. An odd Digits value drops the last half byte.
                    for (int i = 0, j = Length - 1; i < Length / 2; i++)
                    {
                        int Left = data[Offset + i] / 16;
                        int Right = data[Offset + i] - Left * 16;

                        Result +=
                            Left * Convert.ToInt32(Math.Pow(10, j--)) +
                            Right * Convert.ToInt32(Math.Pow(10, j--));
                    }

                    break;
            }

            return Result;
        }

        private static string ConvertToString(byte[] data, int Offset, int FormatBytes)
        {
            return Encoding.Default.GetString(data, Offset, FormatBytes);
        }

        private byte[] GenerateKissFrame(byte[] vicMessage)
        {
            // build kiss frame which needs :
            // stx, sequence, message, etx, crc, crc

            sequence++;

            byte crc_lsb;
            byte crc_msb;

            // do byte stuffing with the message

            byte[] StuffedVicMessage = doByteStuff(vicMessage);

            // copy the stuffed message
            // just for being safe : we assume ETX is after all the vicmessage data

            byte[] KissFrame = new byte[StuffedVicMessage.Length + 2];
            KissFrame[0] = sequence;                    // set the incremental sequence number
            StuffedVicMessage.CopyTo(KissFrame, 1);     // copy the message after the sequence number
            KissFrame[KissFrame.Length - 1] = ETX;      // end of frame is ETX

            // calculate CRC on kiss frame
            // crc is calculated on data after STX + the kiss frame itself

            calculateCRC(KissFrame, out crc_lsb, out crc_msb);

            // define byte array to hold a complete kiss frame

            byte[] StuffedKissFrame = new byte[KissFrame.Length + 3];

            // build the kiss frame

            StuffedKissFrame[0] = STX;              // define frame as active
            KissFrame.CopyTo(StuffedKissFrame, 1);  // copy the complete kiss frame into the stuffed structure
            StuffedKissFrame[StuffedKissFrame.Length - 2] = crc_lsb;    // copy the crc lsb at the end if the kiss frame
            StuffedKissFrame[StuffedKissFrame.Length - 1] = crc_msb;    // copy the crc msb at the end if the kiss frame

            return StuffedKissFrame;
        }

        private byte[] doByteStuff(byte[] message)
        {
            // byte staffing :

            // The following 2 byte sequences ('10' is called the DLE byte) stand for a data byte
            // when they are not sent in the beginning or the end of the frame :

            // 2 bytes  | meaning                          | second byte
            // ---------+----------------------------------+------------
            // 1002     | data byte with value 02h (2)     | stx
            // 1003     | data byte with value 03h (3)     | etx
            // 1010     | data byte with value 10h (16)    | dle

            // if data contains the STX, ETX or DLE then a DLE byte must be added before it.
            // when sending a command that doesn't contain any of these 3 bytes then the result
            // is the same as our input. In this way we are sure we can capture all bytes

            ArrayList s = new ArrayList(message); // make an arraylist of the message

            for (int i = 0; i < s.Count; i++)   // search for any occurance of STX, ETX or DLE
            {
                if ((byte)s[i] == DLE || (byte)s[i] == STX || (byte)s[i] == ETX)
                {
                    // The DLE goes in front of the special byte. Stepping past it keeps the
                    // original byte from being matched again, so a DLE in the data becomes 10 10,
                    // not an endless run.
                    s.Insert(i, (byte)DLE);     // insert a DLE before every occurance of any of these bytes
                    i++;                        // and advance over the just inserted DLE
                }
            }

            byte[] StuffedMessage = new byte[s.Count];      // define an array to hold the message

            for (int i = 0; i < s.Count; i++)       // copy the ArrayList back into the array
            {
                StuffedMessage[i] = (byte)s[i];
            }

            return StuffedMessage;
        }

        public static byte[] doByteUnstuff(byte[] message)
        {
            byte[] UnstuffedMessage = new byte[message.Length];         // room for the first char to arrive is the same
            int WritePtr = 0;                                       // start writing at the 0th element in the destination array

            for (int i = 0; i < message.Length; i++)                // start at the first character in the source array 'message'
            {
                // check if outside the start sequence
                // and check if within the inner 2 bytes of the content

                if ((i > 1 && i < (message.Length - 3)) && (message[i] == DLE))
                    i++;

                UnstuffedMessage[WritePtr++] = message[i];
            }

            byte[] tmp = new byte[WritePtr];                            // make array just large enough to hold the valid bytes
            Array.Copy(UnstuffedMessage, tmp, WritePtr);
            return tmp;
        }

        private void calculateCRC(byte[] data, out byte lsb, out byte msb)
        {
            lsb = 0x00; // the low order byte of the 16 bit result, we start with value 0
            msb = 0x00; // the high order byte of the 16 bit result, we start with value 0

            for (int i = 0; i < data.Length; i++)
            {
                // we have a (16bit number) result stored in msb and lsb
                // for every new byte we xor it with the low order byte of the result

                byte NewByte = data[i];
                byte XorResult = Convert.ToByte(lsb ^ NewByte);

                // after that get the 16bit number stored in the CRC table at the specified index: XOR_RESULT

                string CrcString = crcTable.Substring(XorResult * 10, 10);
                byte CrcPart1 = Convert.ToByte(int.Parse(CrcString.Substring(5, 2), System.Globalization.NumberStyles.HexNumber));  // this the msb (left) byte
                byte CrcPart2 = Convert.ToByte(int.Parse(CrcString.Substring(7, 2), System.Globalization.NumberStyles.HexNumber));  // this the lsb (right) byte

                // the resulting new number has as right byte the xor result of the old result left byte (old_msb) and the crc right byte
                // the resulting new number has as left byte the crc left byte

                // update lsb for assembling new (16bit) number in next iteration

                lsb = Convert.ToByte(msb ^ CrcPart2);

                // update msb for assembling new (16bit) number in next iteration

                msb = Convert.ToByte(0 ^ CrcPart1);
            }
        }

        public static string GetReadable(byte[] KissMessage)
        {
            string Readable = string.Empty;
            for (int i = 0; i < KissMessage.Length; i++)
            {
                byte b = KissMessage[i];
                // Prints 16 bytes per line, with an extra gap after the eighth.
                Readable += b.ToString("X").PadLeft(2, '0') + " ";
                if ((i % 16) == 15)
                    Readable += "\r\n";
                else if ((i % 8) == 7)
                    Readable += "    ";
            }

            return Readable + "\r\n";
        }

        #endregion INTERNAL METHODS

        /// <summary>
        /// Parses one unstuffed reply frame. Field sizes are fixed per tag, so an unknown tag set
        /// in the bitmap leaves ReadPtr short and every field after it is read from the wrong
        /// offset.
        /// </summary>
        public class DataFromTerminal
        {
            public DataFromTerminal()
            {
            }

            public DataFromTerminal(byte[] ReceivedData)
            {
                // Skips STX, the sequence and the fixed 1, 7 header bytes to reach the 2-byte
                // message code.
                int ReadPtr = 4;

                // The code is the hex text of the two bytes read as decimal. Example: 'P' 'D' is
                // 0x50 0x44, which gives "5044" and pdv_debit_result.
                MessageCode = (VicMessageCodes)Convert.ToInt32(ReceivedData[ReadPtr].ToString("X") + ReceivedData[ReadPtr + 1].ToString("X"));
                ReadPtr += 2;

                byte[] BitMap = new byte[24];
                Array.Copy(ReceivedData, ReadPtr, BitMap, 0, 24);
                ReadPtr += 24;

                for (int i = 0; i < 24; i++)
                {
                    string BitMapOfByte = Convert.ToString(BitMap[i], 2).PadLeft(8, '0');

                    for (int j = 0; j < 8; j++)
                    {
                        if (BitMapOfByte.Substring(j, 1) == "0")
                        {
                            continue;
                        }

                        // Fields are numbered from 1, most significant bit first. Example: byte 0
                        // equal to 0x20 sets j=2, which is field 3.
                        int FieldId = (i * 8 + j + 1);

                        // the bitmap extension bits carry no data
                        if (FieldId == 1 || FieldId == 65)
                        {
                            continue;
                        }

                        switch (FieldId)
                        {
                            case 2: // Terminal identifier
                                TerminalIdentifier = ConvertToString(ReceivedData, ReadPtr, 8);
                                ReadPtr += 8;
                                break;

                            case 3: //  Amount requested
                                // A 3-byte binary amount in cents. Example: 00 04 B0 is 1200,
                                // which gives 12.00.
                                AmountRequested = Convert.ToDecimal(ConvertToInt(ReceivedData, ReadPtr, "6x")) / 100;
                                ReadPtr += 3;
                                break;

                            case 4: //  Result of transaction
                                // 2-byte BCD. Example: 0x50 0x02 is 5002, which is
                                // TransactionRefusedByHost.
                                VicErrorCode = (VicErrorCodes)ConvertToInt(ReceivedData, ReadPtr, "4i");
                                ReadPtr += 2;
                                break;

                            case 5: // language of the card used for bank direct
                                LanguageOfCardUsed = ConvertToInt(ReceivedData, ReadPtr, "2i");
                                ReadPtr += 1;
                                break;

                            case 9: // Authorisation code
                                ReadPtr += 4;
                                break;

                            case 11: // card number
                                CardNumber = ConvertToString(ReceivedData, ReadPtr, 24);
                                ReadPtr += 24;
                                break;

                            case 21: // Transaction identification
                                TransactionIdInternal = ConvertToInt(ReceivedData, ReadPtr, "8x");
                                ReadPtr += 4;
                                break;

                            case 22: // Merchant number
                                ReadPtr += 1;
                                break;

                            case 23: // currency
                                CurrencyId = ConvertToInt(ReceivedData, ReadPtr, "4i");
                                ReadPtr += 2;
                                break;

                            case 35: // pdv data to vmc
                                // A 2-byte BCD length followed by that many data bytes, which are
                                // skipped.
                                int len = ConvertToInt(ReceivedData, ReadPtr, "4i");
                                ReadPtr += 2 + len;
                                break;

                            case 36: // data from acquirer
                                len = ConvertToInt(ReceivedData, ReadPtr, "4i");
                                DataFromAcquirer = ConvertToString(ReceivedData, ReadPtr + 2, len);
                                ReadPtr += 2 + len;
                                break;

                            case 125: // amount of transaction
                                AmountPayed = Convert.ToDecimal(ConvertToInt(ReceivedData, ReadPtr, "6x")) / 100;
                                ReadPtr += 3;
                                break;

                            case 126: // message delivery status to terminal
                                ReadPtr += 2;
                                break;

                            case 145:
                                len = ConvertToInt(ReceivedData, ReadPtr, "4i");
                                TicketData = ConvertToString(ReceivedData, ReadPtr + 2, len);
                                ReadPtr += 2 + len;
                                break;

                            case 159: // display data
                                len = ConvertToInt(ReceivedData, ReadPtr, "4i");
                                DisplayData = ConvertToString(ReceivedData, ReadPtr + 2, len);
                                ReadPtr += 2 + len;
                                break;

                            case 167: // transaction internal id with acquirer
                                ReadPtr += 4;
                                break;

                            case 170: // transaction protocol
                                TransactionProtocol = ConvertToInt(ReceivedData, ReadPtr, "4i");
                                ReadPtr += 2;
                                break;

                            case 171: // application identifier
                                ApplicationIdentifier = ConvertToString(ReceivedData, ReadPtr, 16);
                                ReadPtr += 16;
                                break;

                            case 172: // transaction id external
                                TransactionIdExternal = ConvertToInt(ReceivedData, ReadPtr, "8i");
                                ReadPtr += 4;
                                break;

                            case 173: // date/time of the transaction

                                string YYYYMMDD = ConvertToString(ReceivedData, ReadPtr, 14);
                                // 7 BCD bytes: the year in two bytes, then one byte each for
                                // month, day, hour, minute and second. A value out of range throws
                                // from the DateTime constructor.
                                TransactionDateTime = new DateTime(ConvertToInt(ReceivedData, ReadPtr, "4i"), ConvertToInt(ReceivedData, ReadPtr + 2, "2i"), ConvertToInt(ReceivedData, ReadPtr + 3, "2i"), ConvertToInt(ReceivedData, ReadPtr + 4, "2i"), ConvertToInt(ReceivedData, ReadPtr + 5, "2i"), ConvertToInt(ReceivedData, ReadPtr + 6, "2i"));

                                ReadPtr += 7;
                                break;

                            case 174: // brand ID
                                BrandId = ConvertToInt(ReceivedData, ReadPtr, "4i");
                                ReadPtr += 2;
                                break;

                            case 176: // currency value, not used?
                                ReadPtr += 2;
                                break;

                            case 178: // error description
                                // The length here is a single BCD byte, unlike the 2-byte lengths
                                // of fields 35 and 36.
                                len = ConvertToInt(ReceivedData, ReadPtr, "2i");
                                ReadPtr += 1 + len;
                                break;

                            case 179: // ICS Tag
                                ReadPtr += 1;
                                break;

                            case 182: // Fallback status
                                ReadPtr += 2;
                                break;

                            default:
                                Debug.WriteLine(FieldId.ToString());
                                break;
                        }
                    }
                }
            }

            public VicMessageCodes MessageCode { get; private set; }
            public VicErrorCodes VicErrorCode { get; private set; }
            public string TerminalIdentifier { get; private set; }
            public decimal AmountRequested { get; private set; }
            public int TransactionResult { get; private set; }
            public int LanguageOfCardUsed { get; private set; }
            public string CardNumber { get; private set; }
            public long TransactionIdInternal { get; private set; }
            public int CurrencyId { get; private set; }
            public string DataFromAcquirer { get; private set; }
            public decimal AmountPayed { get; private set; }
            public string TicketData { get; private set; }
            public string DisplayData { get; private set; }
            public int TransactionProtocol { get; private set; }
            public string ApplicationIdentifier { get; private set; }
            public int TransactionIdExternal { get; private set; }
            public DateTime TransactionDateTime { get; private set; }
            public int BrandId { get; private set; }
        }
    }
}
