using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DraviNix.Data;
using DraviNix.GenericData;

namespace DraviNix.BL.Tests
{
    /// <summary>
    /// The sale screen of a till as SalesForm drives SalesTransactionBL: constructed on a local
    /// context, the selected line following the added detail, questions answered and passwords
    /// typed by the cashier, then Initialise(). Parameters set through it are the till's rows,
    /// put back when it is disposed.
    /// </summary>
    public class Till : IDisposable
    {
        public readonly DraviNixContext Context = new DraviNixContext();
        public readonly SalesTransactionBL Sale;
        public readonly List<string> Questions = new List<string>();
        public int Answer = Constants.YesFunctionNumber;
        public string Password;
        private readonly Dictionary<int, string> savedParameters = new Dictionary<int, string>();

        public Till(params (int Id, object Value)[] parameters)
        {
            foreach (var parameter in parameters)
                SetParameter(parameter.Id, parameter.Value);
            if (parameters.Length > 0) ParameterBL.Load();

            Sale = new SalesTransactionBL(Context, "1.0", TillFixture.Logger);
            Sale.SalesTransactionDetailChanged += detail =>
            {
                if (detail != null) Sale.SelectedLineNumber = Sale.SalesTransaction.SalesTransactionDetails.IndexOf(detail);
            };
            Sale.GetFeedback += (message, title) => { Questions.Add(message); return Answer; };
            Sale.GetPassword += (title, expected) => { Questions.Add(title); return Password; };
            Sale.Initialise();
        }

        /// <summary>
        /// Writes a parameter row of the till, as its settings screen does.
        /// </summary>
        private void SetParameter(int id, object value)
        {
            var row = Context.Parameters.Find(id);
            if (row == null)
            {
                row = new Parameter { ParameterID = id, Description = "", IsGlobalParameter = false };
                Context.Parameters.Add(row);
            }
            if (!savedParameters.ContainsKey(id)) savedParameters[id] = row.ParameterValue;
            row.ParameterValue = string.Format(CultureInfo.InvariantCulture, "{0}", value);
            Context.SaveChanges();
        }

        public void Dispose()
        {
            foreach (var saved in savedParameters)
            {
                var row = Context.Parameters.Find(saved.Key);
                if (saved.Value == null) Context.Parameters.Remove(row);
                else row.ParameterValue = saved.Value;
            }
            Context.SaveChanges();
            Context.Dispose();
            ParameterBL.WorkingEnvironment = WorkingEnvironments.Local;
        }

        /// <summary>
        /// A sale of the given entries paid in cash with the remaining balance, as the cashier
        /// does it; returns its ticket number.
        /// </summary>
        public static int SellForCash(params string[] entries)
        {
            using (var till = new Till())
            {
                foreach (var entry in entries) till.Sale.ProcessEntry(entry);
                var result = till.Sale.TryAddPayment("", BackOffice.Current.CashId);
                if (result.HasErrors) throw new InvalidOperationException(result.Message);
                return till.Context.SalesTransactions.Max(st => st.SalesTicketNumber);
            }
        }
    }
}
