/*
 * Provides static helpers for price lists: soft deletion, validation, and default construction of
 * new lists and of new price entries.
 */
using FDM.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DraviNix.GenericData;
using DraviNix.MasterData;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace DraviNix.BL
{
    public class PriceListBL
    {
        public static void Delete(PriceList currentEntity, DraviNixMasterContext masterContext)
        {
            // This is a soft delete: the row stays in the database and is only marked as deleted.
            currentEntity.DeleteCOID = (int)DeleteStates.Deleted;
            masterContext.SaveChanges();
        }

        public static ActionResult Validate(PriceList currentEntity)
        {
            ActionResult result = new ActionResult() { IsSucces = true };
            if (String.IsNullOrEmpty(currentEntity.Description)) result.SetError("Description", "Omschrijving mag niet leeg zijn.");
            if (currentEntity.IsVatIncluded && !currentEntity.CountryId.HasValue)
                result.SetError("CountryId", "Voor een prijslijst inclusief BTW moet een land gekozen worden.");
            // The currency error can only occur together with the country error, so a list without
            // a currency passes when it excludes VAT or has a country.
            if (currentEntity.IsVatIncluded && !currentEntity.CountryId.HasValue && !currentEntity.CurrencyId.HasValue)
                result.SetError("CurrencyId", "Geef de munt op voor deze prijslijst");

            return result;
        }

        /// <summary>
        /// New lists start active and not deleted, with the configured currency and an empty
        /// product list.
        /// </summary>
        public static PriceList New()
        {
            var model = new PriceList { Description = "Nieuwe prijslijst" };
            model.DeleteCOID = (int)DeleteStates.Active;
            model.PriceListStateCOID = (int)PriceListStates.Active;
            model.CurrencyId = ParameterBL.CurrencyId;
            model.PriceListProducts = new List<PriceListProduct>();
            return model;
        }

        public static PriceListProduct NewPrice()
        {
            // New prices start as not net.
            return new PriceListProduct { IsPriceNet = false }; 
        }
    }
}
