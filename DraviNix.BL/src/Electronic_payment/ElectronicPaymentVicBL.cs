/*
 * Runs card payments through a Vic.VicTerminal on a serial port. RequestPayment connects, requests
 * a debit and acts directly on the returned result. It sets TerminalState, AmountPayed,
 * CardTypeUsed and TicketData, raises Progress, and disconnects before returning. Cancel asks the
 * terminal to cancel and then marks the payment aborted. Outcomes are reported through
 * TerminalState and Progress only; this class calls neither OnSucces nor OnAborted.
 */
namespace DraviNix.BL.Electronic_payment
{
    /// <summary>
    /// See: https://www.victerminal.be/technical-documentation/serial-connection/vic-07-bancontact-protocol/
    /// </summary>
    public class ElectronicPaymentVicBL : AbstractElectronicPaymentBL
    {
        /// <summary>
        /// Created once per instance for the given port and reused for every payment and cancel.
        /// </summary>
        private Vic.VicTerminal vicTerminal;

        public ElectronicPaymentVicBL(string SerialPort, log4net.ILog Logger)
        {
            // The port name is appended to the identification text.
            this.TerminalIdentification = "Bancontact - Vic protocol on " + SerialPort;

            vicTerminal = new Vic.VicTerminal(SerialPort);

            // Ready is the enum's default value, so this assignment does not change the state and
            // raises no StateChanged.
            this.TerminalState = TerminalStates.Ready;
        }

        /// <summary>
        /// The final state is Aborted whatever RequestCancel returns.
        /// </summary>
        public override void Cancel()
        {
            this.TerminalState = TerminalStates.Cancelling;
            ReportProgress(Progresses.ConnectionToTerminal, "Annulatie aangevraagd...");

            var result = vicTerminal.RequestCancel();

            this.TerminalState = TerminalStates.Aborted;
            ReportProgress(Progresses.ConnectionToTerminal, "Betaling geanuleerd");
        }

        /// <summary>
        /// Both the early return on a connection failure and the normal end disconnect, so no
        /// connection stays open between payments.
        /// </summary>
        public override void RequestPayment(decimal AmountToPay, CardTypes RequestedCardType)
        {
            this.TerminalState = TerminalStates.Connecting;
            ReportProgress(Progresses.ConnectionToTerminal, "Connecting ...");

            var result = vicTerminal.Connect();
            // Any result other than Connected counts as a connection failure.
            if (result != Vic.VicTerminal.ActionResults.Connected)
            {
                this.TerminalState = TerminalStates.ConnectionError;
                ReportProgress(Progresses.ConnectionToTerminal, "Error connecting to terminal");
                vicTerminal.Disconnect();
                return;
            }
            this.TerminalState = TerminalStates.Connected;
            ReportProgress(Progresses.RequestSent, "Payment requested");

            // Connected and Processing are set one after another, so StateChanged fires for both
            // before the debit is requested.
            this.TerminalState = TerminalStates.Processing;

            var payResult = vicTerminal.RequestDebet(AmountToPay, 1);

            // Results not listed below leave TerminalState at Processing and still reach the
            // disconnect.
            switch (payResult)
            {
                case Vic.VicTerminal.ActionResults.PaymentError:
                    // A payment error is reported as Aborted, with the result name as the Progress
                    // text.
                    this.TerminalState = TerminalStates.Aborted;
                    ReportProgress(Progresses.PaymentError, payResult.ToString());
                    break;
                case Vic.VicTerminal.ActionResults.PaymentSuccesfull:
                    // PaymentSuccesfull only means the exchange completed; the payment counts only when the
                    // terminal reports no error code (None).
                    if (vicTerminal.ReceivedData.VicErrorCode == Vic.VicTerminal.VicErrorCodes.None)
                    {
                        // Amount, card type and ticket are copied from the terminal's reply only
                        // on this path; on every other path they keep their previous values.
                        this.AmountPayed = vicTerminal.ReceivedData.AmountPayed;
                        this.CardTypeUsed = ConvertToCardType(vicTerminal.ReceivedData.BrandId);
                        this.TerminalState = TerminalStates.Succes;
                        this.TicketData = vicTerminal.ReceivedData.TicketData;
                        ReportProgress(Progresses.PaymentSuccesFull, payResult.ToString());
                    }
                    else
                    {
                        this.TerminalState = TerminalStates.Aborted;
                        ReportProgress(Progresses.PaymentError, vicTerminal.ReceivedData.VicErrorCode.ToString());
                    }
                    break;

                // Only a communication failure uses Error. A connection failure uses
                // ConnectionError, and a failed payment uses Aborted.
                case Vic.VicTerminal.ActionResults.CommunicationError:
                    this.TerminalState = TerminalStates.Error;
                    ReportProgress(Progresses.CommunicationError, payResult.ToString());
                    break;
            }
            vicTerminal.Disconnect();
        }

        /// <summary>
        /// The base Disconnect is empty, so only the terminal connection is closed.
        /// </summary>
        public override void Disconnect()
        {
            this.vicTerminal.Disconnect();
            base.Disconnect();
        }

        /// <summary>
        /// Maps the terminal's numeric brand id onto CardTypes by exact match; any id not listed,
        /// such as 0, yields UnKnown.
        /// </summary>
        private CardTypes ConvertToCardType(int brandId)
        {
            switch (brandId)
            {
                case 1001:
                    return CardTypes.BancontactMisterCash;
                case 1002:
                    return CardTypes.VisaElectron;
                case 1003:
                    return CardTypes.VPay;
                case 1009:
                    return CardTypes.Maestro;
                case 1011:
                    return CardTypes.WLCompanyCardDomestic;
                case 1012:
                    return CardTypes.WLCompanyCardInternational;
                case 1013:
                    return CardTypes.Bancontact;
                case 1020:
                    return CardTypes.CartesBancaires;
                case 1030:
                    return CardTypes.Payconiq;
                case 1040:
                    return CardTypes.GoodPay;
                case 2002:
                    return CardTypes.Visa;
                case 2003:
                    return CardTypes.MasterCard;
                case 2004:
                    return CardTypes.AMEX;
                case 2005:
                    return CardTypes.DinersDiscover;
                case 2007:
                    return CardTypes.JCB;
                case 2008:
                    return CardTypes.UnionPay;
                case 2009:
                    return CardTypes.Monizze;
                case 2012:
                    return CardTypes.CMFC;
                case 2014:
                    return CardTypes.BasicCard;
                case 3001:
                    return CardTypes.BuyWay;
                case 3002:
                    return CardTypes.PASS;
                case 3003:
                    return CardTypes.Sodexo;
                case 3004:
                    return CardTypes.Edenred;
                case 3013:
                    return CardTypes.CCVCard;
                case 3014:
                    return CardTypes.Travelcard;
                case 3020:
                    return CardTypes.CompanyCard;
                case 3021:
                    return CardTypes.Worldline;
                case 3100:
                    return CardTypes.Equens;
                case 3300:
                    return CardTypes.Giftcard;
                case 3400:
                    return CardTypes.KADOZ;
                case 3401:
                    return CardTypes.RES;


                default:
                    return CardTypes.UnKnown;
            }
        }
    }
}
