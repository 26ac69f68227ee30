// Stand-in for FDM.Client, the client library of the fiscal data module (not served by any registry):
// the answers of the module and the error it raises on a drawer opening it could not record.
using System;
using System.Collections.Generic;
using System.Linq;

namespace FDM.Client
{
    public class FdmError
    {
        public int ErrorCode { get; }
        public string ErrorMessage { get; }

        public FdmError(int errorCode, string errorMessage)
        {
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }
    }

    public abstract class FdmResult
    {
        public List<FdmError> Errors { get; } = new List<FdmError>();

        public bool HasErrors => Errors.Any();
    }

    public class NoOperationResult : FdmResult
    {
        public bool HasFDM { get; internal set; }
    }

    public class OpenDrawerResult : FdmResult
    {
    }

    /// <summary>
    /// What the module returns for a signed event and what the ticket prints.
    /// </summary>
    public class EventSignature
    {
        public string PrintPluHash { get; internal set; }
        public int TicketNumber { get; internal set; }
        public DateTime SignDateTime { get; internal set; }
        public int TicketCount { get; internal set; }
        public string PrintEventType { get; internal set; }
        public string Signature { get; internal set; }
        public string FDMSerialNumber { get; internal set; }
        public string VSCIdentificationNumber { get; internal set; }
    }

    public class OpenDrawerException : Exception
    {
        public OpenDrawerException(string message, Exception innerException) : base(message, innerException) { }
    }
}
