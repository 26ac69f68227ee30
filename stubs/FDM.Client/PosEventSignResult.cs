// Stand-in for FDM.Client, the client library of the fiscal data module (not served by any registry):
// only the types this project's code uses.
namespace FDM.Client
{
    /// <summary>
    /// The fiscal data module's answer to a signed POS event, kept with the sales transaction.
    /// </summary>
    public class PosEventSignResult : FdmResult
    {
        public EventSignature Signature { get; internal set; }
    }
}
