/*
 * Declares a callback signature for reporting busy state and the connection and pin-pad payment
 * states a task can be in.
 */
using System.Xml.Serialization;

namespace DraviNix.BL
{
    public delegate void BusyDelegate(bool IsBusy);
    
    /// <summary>
    /// Members have no explicit values, so their order sets their integers, starting with
    /// DisConnected as 0.
    /// </summary>
    public enum TaskStates
    {
        // Common
        DisConnected,
        Connecting,
        Connected,
        ConnectionFailed,

        // PinPad
        RequestingPayment,
        AbortRequestReceived,
        Aborting,
        Aborted,
        PaymentSuccessfull,
        PaymentFailed,
        TerminalRequestsReprint,
        RequestingReprint,
        PrintTicketSuccessFull,
        DeviceUnavailable,
        TimedOut
    };
}
