/*
 * Defines the scale contract that callers use: connect, query state, read weight, tare and
 * disconnect, with the outcome reported in IsConnected and Weight. The serial base class collects
 * incoming bytes from the port's DataReceived event into one shared buffer. getAnswer clears that
 * buffer's fill count and then polls until the last stored byte is one of the subclass's
 * terminators. A subclass therefore has to set SerialPort and terminators before it calls send
 * followed by getAnswer.
 */
using System;
using System.Linq;
using System.IO.Ports;
using System.Threading;

namespace DraviNix.Peripherals.Scale
{
    public abstract class AbstractScale
    {

        public bool IsConnected { get; internal set; }

        public decimal? Weight { get; internal set; }

        public abstract bool Connect();
       
        public abstract void SetUnitPrice(decimal Price, decimal? Tare = null);

        public abstract void SetToScaleZero();
        
        public abstract ScaleStates GetWeigth();

        public abstract ScaleStates GetState();

        public abstract void DisConnect();

    }

    public abstract class AbstractSerialScale : AbstractScale
    {
        internal byte Enq = (byte)0x05;
        internal byte Dc1 = (byte)0x11;
        internal byte ack = (byte)0x06;
        internal byte eot = (byte)0x04;
        internal byte stx = (byte)0x02;
        internal byte etx = (byte)0x03;
        internal byte esc = (byte)0x1B;
        internal byte nak = (byte)0x15;
        internal byte cr = (byte)0x0D;
        internal byte lf = (byte)0x0A;
        internal byte can = (byte)0x18;
        internal byte nul = (byte)0x00;

        /// <summary>
        /// These bytes mark the end of an answer. getAnswer only compares them with the most
        /// recently stored byte, and a subclass fills them in (ScaleBizerba does so in Connect).
        /// </summary>
        internal byte[] terminators;

        private byte[] receiveBuffer = new byte[1024];
        /// <summary>
        /// This is both the number of bytes stored so far and the next write index in
        /// receiveBuffer. The event handler advances it and getAnswer resets it.
        /// </summary>
        private int receivedDatapointer = 0;

        public string ComPort { get; set; }

        public int BaudRate { get; set; }

        internal SerialPort SerialPort { get; set; }

        /// <summary>
        /// Runs on the port's event thread and drains every available byte, appending it after the
        /// bytes already stored. Any exception is swallowed, which leaves the buffer with whatever
        /// was stored before the failure.
        /// </summary>
        internal void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            SerialPort sp = (SerialPort)sender;

            try
            {
                while (sp.IsOpen && sp.BytesToRead > 0)
                {

                    //Get raw-data
                    var raw = new byte[sp.ReadBufferSize];
                    int BytesIn = sp.Read(raw, 0, raw.Length);
                    //Store raw-data in receive-buffer
                    for (int i = 0; i < BytesIn; i++)
                    {
                        receiveBuffer[receivedDatapointer + i] = raw[i];
                    }
                    receivedDatapointer += BytesIn;
                }
            }
            catch 
            {
            }
        }

    
        /// <summary>
        /// Polls every 100 ms until the newest stored byte is a terminator, so a 500 ms timeout
        /// gives about five checks. It then returns a copy of exactly the stored bytes. If no
        /// terminator arrives in time, it returns null.
        /// </summary>
        internal byte[] getAnswer(int timeOutInMilliSeconds)
        {
            // Resetting here makes the answer start at index 0. Bytes stored before this point are
            // overwritten by later data.
            receivedDatapointer = 0;
            var dte = DateTime.Now;
            var go = true;
            while ((DateTime.Now) < dte.AddMilliseconds(timeOutInMilliSeconds))
            {
                if (receivedDatapointer > 0 && this.terminators.Contains(receiveBuffer[receivedDatapointer - 1]))
                {
                    go = false;
                    break;
                }
                Thread.Sleep(100);
            }
            if (!go)
            {
                var eor = new byte[receivedDatapointer];
                Array.Copy(receiveBuffer, eor, receivedDatapointer);
                return eor;
            }
            else return null;
        }
        /// <summary>
        /// Writes the whole array to the port synchronously. Connect must have created SerialPort
        /// first.
        /// </summary>
        internal void send(byte[] bytesToSend)
        {
            SerialPort.Write(bytesToSend, 0, bytesToSend.Count());
        }

    }

}
