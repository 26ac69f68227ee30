/*
 * Static helpers for product categories: Create builds an active category with a default
 * description and an empty product list, Validate requires a non-empty Description, and Delete
 * marks the row as deleted and saves the given context.
 */
using log4net;
using DraviNix.GenericData;
using DraviNix.GUI;
using DraviNix.MasterData;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity;
using System.IO.Ports;
using SimpleTCP;
using FDM.Client;
using System.Net.Http;
using Newtonsoft.Json;
using System.Data.Entity.Validation;
using DevExpress.Spreadsheet;
using DraviNixFDM;
using DevExpress.XtraEditors;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;
using DraviNix.GUI.Report;

namespace DraviNix.BL
{
    public class ProductCategoryBL
    {
        #region Stateless

        /// <summary>
        /// This is a soft delete: only DeleteCOID changes and the row stays in the database.
        /// SaveChanges commits every pending change tracked by masterContext, not just this entity.
        /// </summary>
        public static void Delete(ProductCategory currentEntity, DraviNixMasterContext masterContext)
        {
            currentEntity.DeleteCOID = (int)DeleteStates.Deleted;
            masterContext.SaveChanges();
        }

        //Every method has to be adopted in order to point to the correct context
        public static ActionResult Validate(ProductCategory currentEntity)
        {
            ActionResult result = new ActionResult() { IsSucces = true };
            if (String.IsNullOrEmpty(currentEntity.Description))
                result.SetError("Description", "Omschrijving mag niet leeg zijn.");
            return result;
        }
        public static ProductCategory Create()
        {
            // The default description is non-empty, so a new category passes Validate without
            // edits. Products is initialised so it is never null on a fresh category.
            ProductCategory result = new ProductCategory() { Description = "Nieuwe collectie" };
            result.DeleteCOID = (int)DeleteStates.Active;
            result.Products = new List<Product>();
            return result;
        }

        #endregion
    }
}
