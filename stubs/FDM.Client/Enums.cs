// Stand-in for FDM.Client, the client library of the fiscal data module (not served by any registry):
// the enumerations this project's code names.
namespace FDM.Client
{
    public enum Languages
    {
        None,
        Nederlands
    }

    public enum VatRates
    {
        NotSet,
        A,
        B,
        C,
        D
    }

    public enum DiscountTypes
    {
        Line,
        Tot
    }

    public enum PaymentTypes
    {
        Cash
    }

    public enum ClockingTypes
    {
        Clockon,
        Clockoff
    }
}
