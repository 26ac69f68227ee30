/*
 * Same pattern for product families: Create gives an active family with an empty ProductCategories
 * list, Validate requires a non-empty Description, and Delete sets DeleteCOID to Deleted and saves
 * the context.
 */
using DraviNix.GenericData;
using DraviNix.GUI;
using DraviNix.MasterData;
using System;
using System.Collections.Generic;
using System.ComponentModel;


namespace DraviNix.BL
{
    public class ProductFamilyBL
    {
        #region Stateless

        /// <summary>
        /// The entity must be tracked by masterContext, otherwise the flag change is not written by
        /// SaveChanges.
        /// </summary>
        public static void Delete(ProductFamily currentEntity, DraviNixMasterContext masterContext)
        {
            currentEntity.DeleteCOID = (int)DeleteStates.Deleted;
            masterContext.SaveChanges();
        }

        //Every method has to be adopted in order to point to the correct context
        public static ActionResult Validate(ProductFamily currentEntity)
        {
            ActionResult result = new ActionResult() { IsSucces = true };
            if (String.IsNullOrEmpty(currentEntity.Description))
                result.SetError("Description", "Omschrijving mag niet leeg zijn.");
            return result;
        }
        public static ProductFamily Create()
        {
            // A non-empty default description lets a new family pass Validate straight away.
            ProductFamily result = new ProductFamily() { Description = "Nieuw ProductFamily" };
            result.DeleteCOID = (int)DeleteStates.Active;
            result.ProductCategories = new List<ProductCategory>();
            return result;
        }

        #endregion
    }
}
