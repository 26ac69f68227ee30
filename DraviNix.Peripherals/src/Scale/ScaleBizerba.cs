/*
 * Talks to a serial scale under one of several dialog schemes chosen by _Dialogscheme, which is 11
 * by default. Connect uses the scheme to create the port with its baud rate and parity, opens it,
 * hooks the receive handler and sets the answer terminators. Because of that, Connect must run
 * before any other call. GetWeigth, GetState and SetToScaleZero each send a scheme-specific
 * command, wait up to 500 ms for the answer and translate it into a ScaleStates value. Any weight
 * that is read is stored in Weight.
 */
using System;
using System.Globalization;
using System.IO.Ports;
using System.Text;

namespace DraviNix.Peripherals.Scale
{
    public class ScaleBizerba : AbstractSerialScale
    {
        /// <summary>
        /// No setter is shown, so scheme 11 is the active one: 2400 baud, even parity, 7 data bits,
        /// and LF as the only terminator.
        /// </summary>
        int _Dialogscheme = 11;

        /// <summary>
        /// Holds the exception from a failed open. In that case Connect returns false and
        /// IsConnected stays false.
        /// </summary>
        public Exception Exception;

        public override bool Connect()
        {

            var res = false;

            switch (this._Dialogscheme)
            {
                case 3:
                    this.SerialPort = new SerialPort(this.ComPort, 4800, Parity.Odd, 7, StopBits.One);
                    break;
                case 5:
                    this.SerialPort = new SerialPort(this.ComPort, 4800, Parity.Odd, 7, StopBits.One);
                    break;
                case 6:
                    this.SerialPort = new SerialPort(this.ComPort, 9600, Parity.Odd, 7, StopBits.One);
                    break;
                case 9:
                    this.SerialPort = new SerialPort(this.ComPort, 2400, Parity.Even, 7, StopBits.One);
                    break;
                case 11:
                    this.SerialPort = new SerialPort(this.ComPort, 2400, Parity.Even, 7, StopBits.One);
                    break;
            }
            
            // Synchronisationsart festlegen
            this.SerialPort.Handshake = Handshake.None;
            try
            {
                this.SerialPort.Open();
                this.SerialPort.DiscardInBuffer();
                this.SerialPort.DiscardOutBuffer();

                // The handler is attached only after both buffers have been discarded, so stale
                // bytes never reach the receive buffer.
                this.SerialPort.DataReceived += this.SerialPort_DataReceived;
                
                res = true;

            }
            catch (Exception ex)
            {
                this.Exception = ex;
            }

            // Terminators are set even when opening the port failed. Schemes 3, 5 and 6 assign
            // none here.
            switch (this._Dialogscheme)
            {
                case 3:
                    break;
                case 5:
                    break;
                case 6:
                    break;
                case 9:
                    this.terminators = new byte[] { ack, nak, etx, can, cr };
                    break;
                case 11:
                    this.terminators = new byte[] { lf };
                    break;
            }

            this.IsConnected = res;
            return res;

        }

        public override void DisConnect()
        {
            // The port is only drained and closed when it is open, but IsConnected is cleared in
            // every case.
            if (this.SerialPort.IsOpen)
            {
                this.SerialPort.DiscardInBuffer();
                // Unsubscribing before Close stops the handler from writing into the shared
                // receive buffer once the port is closed.
                this.SerialPort.DataReceived -= this.SerialPort_DataReceived;
                this.SerialPort.Close();
            }
            this.IsConnected = false;
            
        }

        public override ScaleStates GetWeigth()
        {
            var state = ScaleStates.NoError;

            try
            {
                
                switch (this._Dialogscheme)
                {
                    case 3:
                        this.send(new byte[] { (byte)this.ack, (byte)this.cr, (byte)this.lf });
                        byte[] anser = this.getAnswer(500);
                        break;
                    case 6:
                        byte[] aanser = this.sendEnquery();
                        break;
                    case 9:
                        // Scheme 9 asks for the status first. Only on NoError does it send DC1 and
                        // echo the scale's reply back.
                        state = this.GetState();
                        if (state == ScaleStates.NoError)
                        {
                            this.send(new byte[] { (byte)this.Dc1 });
                            var m2 = this.getAnswer(500);
                            this.send(m2);
                            var m = this.getAnswer(500);

                            // Takes five characters starting at index 2 of the first reply and
                            // treats them as thousandths. For example, "01250" gives 1.25.
                            // Convert.ToDecimal uses the current culture.
                            this.Weight = Convert.ToDecimal(Encoding.ASCII.GetString(m2).Substring(2, 5)) / 1000.0M;
                        }
                        else if (state == ScaleStates.NoMotionSinceLastOperation)
                        {
                        }
                        else
                        {
                            this.Weight = null;
                        }

                        break;
                    case 11:
                        // Only the single 'S' byte is sent. The inline comment shows the framed
                        // form of that command.
                        this.send(new byte[] { 0x53 });    //<STX> <S> <ETX>
                        byte[] ans = this.getAnswer(500);  // <STX> <B/I/G> <L/T> <>^^^^^^ <ETX>    
                        // A timeout (null) or an answer shorter than 5 bytes yields GeneralError,
                        // and the break leaves the switch.
                        if (ans == null || ans.Length < 5)
                        {
                            state = ScaleStates.GeneralError; break;
                        }
                        // If byte 1 is ASCII 'I', the result is reported as an overload and the
                        // weight is not parsed.
                        if (ans[1] == 0x49) state = ScaleStates.ScaleOverload;
                        else
                        {
                            decimal x = 0;
                            // Parses six characters starting at index 6 with the invariant
                            // culture. For example, " 1.234" gives 1.234. An answer shorter than
                            // 12 bytes makes Substring throw, which the outer catch turns into
                            // GeneralError.
                            if (decimal.TryParse(Encoding.ASCII.GetString(ans).Substring(6, 6), NumberStyles.Number, CultureInfo.InvariantCulture, out x))
                            {
                                this.Weight = x;
                                break;
                            }
                            state = ScaleStates.GeneralError;

                        }
                        break;
                }
            }
            catch
            {
                // Any exception counts as GeneralError, including parse failures and a null reply
                // in scheme 9.
                state = ScaleStates.GeneralError;
            }
            // Every state other than NoError or NoMotionSinceLastOperation forces Weight to 0,
            // which also replaces the null set in scheme 9. NoMotionSinceLastOperation keeps the
            // previous weight.
            if (state != ScaleStates.NoError)
            {
                if (state != ScaleStates.NoMotionSinceLastOperation)
                {
                    var x = 0.0M;
                    this.Weight = x;
                }
            }
            return state;

        }

        /// <summary>
        /// Only scheme 9 interprets the reply. Schemes 3 and 6 send a request and read the answer
        /// but still return NoError, and scheme 11 always returns NoError.
        /// </summary>
        public override ScaleStates GetState()
        {

            var state = ScaleStates.NoError;

            switch (this._Dialogscheme)
            {
                case 3:
                    this.send(new byte[] { this.ack, this.cr, this.lf });
                    var xx = this.getAnswer(500);
                    break;
                case 6:
                    this.send(new byte[] { this.eot, this.stx, 0x30, 0x38, this.etx });
                    var yx = this.getAnswer(500);
                    break;
                case 9:
                    this.send(new byte[] { this.Enq });
                    var x = this.getAnswer(500);
                    Console.WriteLine(string.Format("Status: length={0}", (x != null ? x.Length : -1)));
                    
                    // The first reply byte decides the state: NAK gives GeneralError, CAN gives
                    // NoMotionSinceLastOperation, NUL gives ScaleInMotion, ACK gives NoError, and
                    // anything else gives GeneralError.
                    if (x == null) state = ScaleStates.GeneralError;
                    else if (x.Length == 0) state = ScaleStates.GeneralError;
                    else if (x[0] == this.nak) state = ScaleStates.GeneralError;
                    else if (x[0] == this.can) state = ScaleStates.NoMotionSinceLastOperation;
                    else if (x[0] == this.nul) state = ScaleStates.ScaleInMotion;
                    else if (x[0] == this.ack) state = ScaleStates.NoError;
                    else state = ScaleStates.GeneralError;

                    break;
                case 11:
                    state = ScaleStates.NoError;
                    break;
            }

            return state;
        }

        /// <summary>
        /// Sends EOT followed by ENQ and returns the reply, or null on timeout.
        /// </summary>
        byte[] sendEnquery()
        {
            this.send(new byte[] { this.eot, this.Enq });
            return this.getAnswer(500);
        }

        public override void SetUnitPrice(decimal Price, decimal? Tare = null)
        { }

        /// <summary>
        /// Only scheme 11 does anything: it sends the 'T' byte and reads the answer, which is then
        /// ignored.
        /// </summary>
        public override void SetToScaleZero()
        {
            switch (this._Dialogscheme)
            {
                case 11:
                    this.send(new byte[] { 0x54 });  //<STX> <T> <ETX>
                    var ans = this.getAnswer(500);
                    break;
            }
        }
    }
}
