using System;
using System.Linq;

namespace DraviNix.BL.Electronic_payment
{
    public abstract class AbstractElectronicPaymentBL
    {
        public string TerminalIdentification { get; internal set; }
        public decimal AmountPayed { get; set; }

        public CardTypes CardTypeUsed { get; set; }

        public string TicketData { get; set; }

        private TerminalStates _terminalState;
        /// <summary>
        /// StateChanged fires only on a real change; setting the same state twice raises nothing.
        /// </summary>
        public TerminalStates TerminalState
        {
            get { return _terminalState; }
            internal set
            {
                if (_terminalState != value)
                {
                    this._terminalState = value;
                    if (StateChanged != null)
                        StateChanged();
                }
            }
        }

        // Generic events 
        /// <summary>
        /// Trigger if ther TerminalState changes. The new status can be found in most cases in the "TerminalState"-property
        /// </summary>
        public event Action StateChanged;
        /// <summary>
        /// Trigger when the payment is aborted by the terminal
        /// </summary>
        public event Action Aborted;
        /// <summary>
        /// Raise the Aborted event, specific data can be found in AmountPayed ( 0 on abort ), CardTypeUsed and TicketData
        /// </summary>
        protected virtual void OnAborted()
        {
            // Progress is reported before the state change, so Progress listeners still see the
            // old state.
            ReportProgress(Progresses.RequestSent, "Betaling afgebroken op terminal");
            this.TerminalState = TerminalStates.Aborted;
            if (Aborted != null)
                Aborted();
        }
        /// <summary>
        /// Trigger when the payment is succesfull executed
        /// </summary>
        public event Action Succes;
        /// <summary>
        /// Raise the Succes event, specific data can be found in AmountPayed, CardTypeUsed and TicketData
        /// </summary>
        protected virtual void OnSucces()
        {
            ReportProgress(Progresses.RequestSent, "Betaling uitgevoerd.");
            // Success ends in Ready, not Succes, so listeners watching for Succes never see it
            // from this path.
            TerminalState = TerminalStates.Ready;

            if (Succes != null)
                Succes();
        }

        /// <summary>
        /// Trigger when the progress of dialoging with the terminal changes e.g. from connecting into payment requested.
        /// </summary>
        public event ProgressDelegate Progress; public delegate void ProgressDelegate(Progresses CurrentProgress, string ProgressText);
        /// <summary>
        /// Raise the progress event with the new progress and a string with text about the progress.
        /// </summary>
        /// <param name="CurrentProgress"></param>
        /// <param name="ProgressText"></param>
        protected void ReportProgress(Progresses CurrentProgress, string ProgressText)
        {
            // Raised synchronously; with no subscribers the report is dropped.
            if ( Progress != null)
            {
                Progress(CurrentProgress, ProgressText);
            }
        }

        /// <summary>
        /// Hold the backgroundworker of the depended project or application. Is used for showing some wait-dialog on the screen while the payment is being processed
        /// </summary>
        public System.ComponentModel.BackgroundWorker BackGroundWorker { get; set; }

        public abstract void RequestPayment(decimal AmountToPay, CardTypes RequestedCardType);

        public abstract void Cancel();

        public virtual void Connect() { }

        public virtual void Disconnect() { }

        /// <summary>
        /// Values 1–31 match the brands ConvertToCardType maps; 998 and above are not produced by
        /// that mapping except UnKnown.
        /// </summary>
        public enum CardTypes : int
        {
            BancontactMisterCash = 1,
            VisaElectron = 2,
            VPay = 3,
            Maestro = 4,
            WLCompanyCardDomestic = 5,
            WLCompanyCardInternational = 6,
            Bancontact = 7,
            CartesBancaires = 8,
            Payconiq = 9,
            GoodPay = 10,
            Visa = 11,
            MasterCard = 12,
            AMEX = 13,
            DinersDiscover = 14,
            JCB = 15,
            UnionPay = 16,
            Monizze = 17,
            CMFC = 18,
            BasicCard = 19,
            BuyWay = 20,
            PASS = 21,
            Sodexo = 22,
            Edenred = 23,
            CCVCard = 24,
            Travelcard = 25,
            CompanyCard = 26,
            Worldline = 27,
            Equens = 28,
            Giftcard = 29,
            KADOZ = 30,
            RES = 31,

            UnSpecified = 998,
            UnKnown = 999,
            PrimeLine = 1000,
            ComfortCard = 1001,
            JapaneseBankCredit = 1002,
            Diners = 1003,
            ChinaUnionPay = 1004,
            BayWay = 1005,
            PayconiqQR = 1006,
            BancontactQR = 1007,
        }

        public enum RequestTypes : int
        {
            RequestPayment,
            ReprintTicket,
            ReprintEJournal
        }
        
        public enum TerminalStates : int
        {
            Ready,
            Processing,
            ConnectionError,
            Cancelling,
            Aborted,
            Connecting, Connected,
            Succes,
            Error,

        }

        public enum Progresses : int
        {
            ConnectionToTerminal,
            RequestSent,
            PaymentError,
            PaymentSuccesFull,
            CommunicationError
        }

    }
}
