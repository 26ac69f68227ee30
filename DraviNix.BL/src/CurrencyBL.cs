/*
 * Manages currencies with soft deletion: Create makes an active currency, Delete only flags a row
 * as deleted, and Get lists just the active ones. Validate checks the required fields and leaves
 * saving to the caller. TryToRecover reuses a deleted row that has the same code, while Delete and
 * TryToRecover save through the passed context.
 */
using System.Collections.Generic;
using System.Linq;
using DraviNix.GenericData;
using DraviNix.MasterData;

namespace DraviNix.BL
{
    public class CurrencyBL
    {
        /// <summary>
        /// The row stays in the table, so TryToRecover can later reactivate its code.
        /// </summary>
        public static void Delete(Currency currentEntity, DraviNixMasterContext masterContext)
        {
            currentEntity.DeleteCOID = (int)DeleteStates.Deleted;
            masterContext.SaveChanges();
        }
        public static ActionResult Validate(Currency currentEntity)
        {
            var result = new ActionResult { IsSucces = true };
            if (string.IsNullOrEmpty(currentEntity.CurrencyCode)) result.SetError("CurrencyCode", "Code mag niet leeg zijn.");
            if (string.IsNullOrEmpty(currentEntity.Name)) result.SetError("Name", "Naam mag niet leeg zijn.");
            return result;
        }
        public static Currency Create()
        {
            var currency = new Currency { Name = "Nieuwe munt" };
            currency.DeleteCOID = (int)DeleteStates.Active;
            return currency;
        }

        public static ActionResult TryToRecover(Currency CurrentEntity , DraviNixMasterContext masterContext)
        {
            ActionResult actionResult = new ActionResult() { IsSucces = true };
            // Matches on code alone, whether the row is deleted or not.
            var CurrencyFound = masterContext.Currencies.FirstOrDefault(c => c.CurrencyCode == CurrentEntity.CurrencyCode);
            // An active match is a real duplicate and is reported. A deleted match is reactivated
            // and given the new name, so the existing row is kept instead of inserting a second
            // row with the same code.
            if (CurrencyFound.DeleteCOID == (int)DeleteStates.Active)
            {
                actionResult.SetError("Currency", $"Munt met deze code bestaat reeds: {CurrencyFound}");
            }
            else
            {
                CurrencyFound.DeleteCOID = (int)DeleteStates.Active;
                CurrencyFound.Name = CurrentEntity.Name;
                masterContext.SaveChanges();
            }
            return actionResult;
        }

        public static List<Currency> Get(DraviNixMasterContext masterContext)
        {
            return masterContext.Currencies.Where(c => c.DeleteCOID == (int)DeleteStates.Active).ToList();
        }

    }
}
