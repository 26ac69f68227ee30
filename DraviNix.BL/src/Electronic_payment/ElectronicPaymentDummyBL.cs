using System;

namespace DraviNix.BL.Electronic_payment
{
    public class ElectronicPaymentDummyBL : AbstractElectronicPaymentBL
    {

        /// <summary>
        /// Both simulations default to Random; the state starts at Ready, the enum's zero value.
        /// </summary>
        public ElectronicPaymentDummyBL ()
        {
            this.TerminalIdentification = "Dummy electronic payment terminal";

            this.ConnectionErrorSimulation = ConnectionErrorSimulations.Random;
            this.AbortSimulation = AbortSimulations.Random;
        }


        #region Visual settings
        public enum ConnectionErrorSimulations : int
        {
            Yes,
            No,
            Random
        }

        /// <summary>
        /// In the Dummy class some connection errors are simulated.\n
        /// This property enables or disables the simulation or allow the simulation to choose a random value\n
        /// Default value is Random
        /// </summary>
        public ConnectionErrorSimulations ConnectionErrorSimulation { get; set; }

        public enum AbortSimulations : int
        {
            Yes,
            No,
            Random
        }

        /// <summary>
        /// In the Dummy class the aborting of a transaction can be simulated.\n
        /// This property enables or disables the simulation or allow the simulation to choose a random value\n
        /// Default value is Random
        /// </summary>
        public AbortSimulations AbortSimulation { get; set; }

        #endregion 

        #region Public actions

        /// <summary>
        /// Only moves to Cancelling while Processing; in any other state the call does nothing.
        /// </summary>
        public override void Cancel()
        {
            if ( this.TerminalState == TerminalStates.Processing)
            {
                this.TerminalState = TerminalStates.Cancelling;

                ReportProgress(Progresses.RequestSent, "Annuleer betaling");
            }
        }


        /// <summary>
        /// Always throws, so callers cannot take a payment through this terminal.
        /// </summary>
        public override void RequestPayment(decimal AmountToPay, CardTypes RequestedCardType)
        {
            throw new NotSupportedException("Payment requests are not supported by the dummy terminal.");
        }
        #endregion
    }
}
