/*
 * Business rules for warehouses: soft deletion through DeleteCOID, field validation, building a
 * default warehouse, reactivating a deleted warehouse with the same code, and assembling the
 * company details shown for a warehouse. Delete and TryToRecover write through the passed context
 * with SaveChanges. New and CreateZone only build objects in memory, so the caller must attach and
 * save them.
 */
using System.Collections.Generic;
using System.Linq;
using DraviNix.GenericData;
using DraviNix.MasterData;

namespace DraviNix.BL
{
    public class WarehouseBL
    {
        public static void Delete(Warehouse currentEntity, DraviNixMasterContext masterContext)
        {
            // This is a soft delete: the row stays in the database and only its state changes.
            // That is what lets TryToRecover find it again by code.
            currentEntity.DeleteCOID = (int)DeleteStates.Deleted;
            masterContext.SaveChanges();
        }

        public static ActionResult Validate(Warehouse currentEntity)
        {
            // Both checks run, so an entity missing both code and name gets an error on each
            // field.
            ActionResult actionResult = new ActionResult() { IsSucces = true };

            if (string.IsNullOrEmpty(currentEntity.WarehouseCode))
                actionResult.SetError("WarehouseCode", "Code mag niet leeg zijn.");

            if (string.IsNullOrEmpty(currentEntity.Name))
                actionResult.SetError("Name", "Naam mag niet leeg zijn.");

            return actionResult;
        }

        public static Warehouse New()
        {
            Warehouse newWarehouse = new Warehouse 
            {  
                Description = "Nieuwe magazijn"  
            };
            
            newWarehouse.DeleteCOID = (int)DeleteStates.Active;
            newWarehouse.Pos = new List<Pos>();

            return newWarehouse;
        }

        public static ActionResult TryToRecover(Warehouse CurrentEntity, DraviNixMasterContext masterContext)
        {
            ActionResult actionResult = new ActionResult() { IsSucces = true };
            // The lookup matches on code only. An active match is reported as a duplicate, while a
            // deleted one is reactivated and takes the new description.
            Warehouse warehouse = masterContext.Warehouses.FirstOrDefault(b => b.WarehouseCode == CurrentEntity.WarehouseCode);

            if (warehouse.DeleteCOID == (int)DeleteStates.Active)
            {
                actionResult.SetError("Warehouse", "Magazijn met deze code bestaat reeds: " + warehouse);
            }
            else
            {
                warehouse.DeleteCOID = (int)DeleteStates.Active;
                warehouse.Description = CurrentEntity.Description;
                masterContext.SaveChanges();
            }

            return actionResult;
        }

        internal static WarehouseZone CreateZone(Warehouse warehouse)
        {
           WarehouseZone warehouseZone = new WarehouseZone();
           warehouse.WarehouseZones.Add(warehouseZone);
           return warehouseZone;
        }

        public static CompanyInfo GetCompanyInfo(Warehouse SelectedWarehouse)
        {
            CompanyInfo companyInfo = ParameterBL.CompanyInfo;
            // When this warehouse flag is set, the warehouse's own details replace the global
            // company info, but the global logo is kept. A LogoId below then overrides the logo
            // either way.
            if (SelectedWarehouse.JSONDataAsDynamic.UseWarehousesInfoAsCompanyInfo ?? false)
            {
                companyInfo = SelectedWarehouse.AsCompanyInfo;
                companyInfo.CompanyLogo = ParameterBL.CompanyInfo.CompanyLogo;
            }

            if (SelectedWarehouse.JSONDataAsDynamic.LogoId != null)
            {
                DraviNixMasterContext draviNixMasterContext = new DraviNixMasterContext();
                int logoId = System.Convert.ToInt32(SelectedWarehouse.JSONDataAsDynamic.LogoId);
                // An id with no matching picture leaves the logo as it was.
                Picture storeLogo = draviNixMasterContext.Pictures.FirstOrDefault(x => x.PictureId == logoId);
                if (storeLogo != null)
                    companyInfo.CompanyLogo = storeLogo.ToImage();
            }

            return companyInfo;
        }
    }
}
