// Stand-in for FDM.Client, the client library of the fiscal data module (not served by any registry):
// the events a POS hands to the module, with the lines of a ticket.
using System;
using System.Collections.Generic;
using System.Linq;

namespace FDM.Client
{
    public abstract class FdmEvent
    {
        public string PosSerial { get; }
        public string TerminalId { get; }
        public string TerminalName { get; }
        public string OperatorId { get; }
        public string OperatorName { get; }
        public int TransactionNumber { get; }
        public DateTime EventDateTime { get; }

        protected FdmEvent(string posSerial, string terminalId, string terminalName, string operatorId, string operatorName, int transactionNumber, DateTime eventDateTime)
        {
            PosSerial = posSerial;
            TerminalId = terminalId;
            TerminalName = terminalName;
            OperatorId = operatorId;
            OperatorName = operatorName;
            TransactionNumber = transactionNumber;
            EventDateTime = eventDateTime;
        }

        /// <summary>
        /// Belgian national register (INSZ) or BIS number: 11 digits, the last two being 97 minus
        /// the first nine modulo 97 (with a leading 2 for those born from 2000 on).
        /// </summary>
        internal static bool IsSocialSecurityNumber(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
                return false;
            var digits = new string(number.Where(c => !" .-".Contains(c)).ToArray());
            if (digits.Length != 11 || !digits.All(char.IsDigit))
                return false;
            long body = long.Parse(digits.Substring(0, 9));
            int check = int.Parse(digits.Substring(9, 2));
            return 97 - body % 97 == check || 97 - (2000000000L + body) % 97 == check;
        }
    }

    public class NoOperationEvent : FdmEvent
    {
        public NoOperationEvent(string posSerial, string terminalId, string terminalName, DateTime eventDateTime)
            : base(posSerial, terminalId, terminalName, null, null, 0, eventDateTime) { }
    }

    public class ClockOnOffEvent : FdmEvent
    {
        public ClockingTypes ClockingType { get; }

        public ClockOnOffEvent(string posSerial, string terminalId, string terminalName, string operatorId, string operatorName, int transactionNumber, DateTime eventDateTime, ClockingTypes ClockingType)
            : base(posSerial, terminalId, terminalName, operatorId, operatorName, transactionNumber, eventDateTime)
        {
            if (!IsSocialSecurityNumber(operatorId))
                throw new ArgumentException($"'{operatorId}' is not a valid social security number", "OperatorId");
            this.ClockingType = ClockingType;
        }
    }

    public class OpenDrawerEvent : FdmEvent
    {
        public OpenDrawerEvent(string posSerial, string terminalId, string terminalName, DateTime eventDateTime, string operatorId, string operatorName)
            : base(posSerial, terminalId, terminalName, operatorId, operatorName, 0, eventDateTime) { }
    }

    public class PosEvent : FdmEvent
    {
        public bool IsRefund { get; set; }
        public bool IsTrainingMode { get; set; }
        public bool IsFinalized { get; set; }
        public bool DrawerOpen { get; set; }
        public List<ProductLine> Products { get; } = new List<ProductLine>();
        public List<PaymentLine> Payments { get; } = new List<PaymentLine>();
        internal float[] VatRatePercentages { get; private set; } = new float[4];

        public PosEvent(string posSerial, string terminalId, string terminalName, string operatorId, string operatorName, int transactionNumber, DateTime eventDateTime)
            : base(posSerial, terminalId, terminalName, operatorId, operatorName, transactionNumber, eventDateTime) { }

        public void SetVatRate(float rateA, float rateB, float rateC, float rateD)
        {
            VatRatePercentages = new[] { rateA, rateB, rateC, rateD };
        }
    }

    public class ProductLine
    {
        public string ProductCode { get; }
        public string Description { get; }
        public int Quantity { get; }
        public decimal Amount { get; }
        public VatRates VatRate { get; }
        public List<DiscountLine> Discounts { get; } = new List<DiscountLine>();
        public string ProductGroupName { get; set; }
        public string ProductGroupId { get; set; }

        public ProductLine(string productCode, string description, int quantity, decimal amount, VatRates vatRate)
        {
            ProductCode = productCode;
            Description = description;
            Quantity = quantity;
            Amount = amount;
            VatRate = vatRate;
        }
    }

    public class DiscountLine
    {
        public string DiscountId { get; set; }
        public string DiscountName { get; set; }
        public decimal DiscountAmount { get; set; }
        public DiscountTypes DiscountType { get; set; }
    }

    public class PaymentLine
    {
        public string PaymentId { get; }
        public string PaymentName { get; }
        public PaymentTypes PaymentType { get; }
        public int Quantity { get; }
        public decimal Amount { get; }

        public PaymentLine(string paymentId, string paymentName, PaymentTypes paymentType, int quantity, decimal amount)
        {
            PaymentId = paymentId;
            PaymentName = paymentName;
            PaymentType = paymentType;
            Quantity = quantity;
            Amount = amount;
        }
    }
}
