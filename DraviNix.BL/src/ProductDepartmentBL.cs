/*
 * Same pattern for product departments: Create gives an active department with an empty
 * ProductFamilies list, Validate requires a non-empty Description, and Delete sets DeleteCOID to
 * Deleted and saves the context.
 */
using DraviNix.GenericData;
using DraviNix.GUI;
using DraviNix.MasterData;
using System;
using System.Collections.Generic;
using System.ComponentModel;


namespace DraviNix.BL
{
    public class ProductDepartmentBL
    {
        #region Stateless

        /// <summary>
        /// The entity must be tracked by masterContext, otherwise the flag change is not written by
        /// SaveChanges.
        /// </summary>
        public static void Delete(ProductDepartment currentEntity, DraviNixMasterContext masterContext)
        {
            currentEntity.DeleteCOID = (int)DeleteStates.Deleted;
            masterContext.SaveChanges();
        }

        //Every method has to be adopted in order to point to the correct context
        public static ActionResult Validate(ProductDepartment currentEntity)
        {
            ActionResult result = new ActionResult() { IsSucces = true };
            if (String.IsNullOrEmpty(currentEntity.Description))
                result.SetError("Description", "Omschrijving mag niet leeg zijn.");
            return result;
        }
        public static ProductDepartment Create()
        {
            // A non-empty default description lets a new department pass Validate straight away.
            ProductDepartment result = new ProductDepartment() { Description = "Nieuw ProductDepartment" };
            result.DeleteCOID = (int)DeleteStates.Active;
            result.ProductFamilies = new List<ProductFamily>();
            return result;
        }

        #endregion
    }
}
