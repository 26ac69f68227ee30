/*
 * Manages POS records: soft deletion, creation with a creation timestamp, and lookup of a POS by
 * number. A POS number maps to a fixed GUID, and an unknown number creates both a warehouse and a
 * POS for it, which are saved at once.
 */
using DraviNix.GenericData;
using DraviNix.MasterData;
using System;
using System.Linq;

namespace DraviNix.BL
{
    public class PosBL
    {
        public static void Delete(Pos currentEntity, DraviNixMasterContext masterContext)
        {
            // Delete deactivates the entity
            currentEntity.DeleteCOID = (int)DeleteStates.Deleted;
            masterContext.SaveChanges();

        }

        /// <summary>
        /// No rules are checked, so every POS passes validation.
        /// </summary>
        public static ActionResult Validate(Pos currentEntity)
        {
            ActionResult result = new ActionResult { IsSucces = true };

            return result;
        }

        public static Pos Create()
        {
            var newEntity = new Pos { CreationDate = DateTime.Now };
            // New entity is AVAILABLE...
            newEntity.DeleteCOID = (int)DeleteStates.Active;
            return newEntity;
        }
        /// <summary>
        /// Puts the number, zero-padded, into the last GUID group, e.g. 7 gives
        /// 00000000-0000-0000-0000-000000000007, so the same number always yields the same GUID.
        /// </summary>
        internal static Guid CreateGuidFromPosNumber(int PosNumber)
        {
            return new Guid($"00000000-0000-0000-0000-{PosNumber:000000000000}");
        }

        public static Pos GetPosByGuid(int PosNumber, DraviNixMasterContext masterContext)
        {
            Guid PosGuid = CreateGuidFromPosNumber(PosNumber);

            var existingPos = masterContext.Pos.FirstOrDefault(x => x.PosGuid == PosGuid);
            // An unknown POS gets a warehouse named after its number with a three-digit code, e.g.
            // 7 gives "Winkel #7" and "007", and the new POS is linked to that warehouse.
            if (existingPos == null)
            {
                // new pos!
                Warehouse warehouse = WarehouseBL.New();
                warehouse.Name = $"Winkel #{PosNumber}";
                warehouse.Description = "Aangemaak door de sync met V6";
                warehouse.WarehouseCode = $"{PosNumber:000}";
                masterContext.Warehouses.Add(warehouse);

                existingPos = PosBL.Create();
                existingPos.PosGuid = PosGuid;
                masterContext.Pos.Add(existingPos);
                warehouse.Pos.Add(existingPos);
                // save pos
                masterContext.SaveChanges();
            }
            return existingPos;
        }
    }
}
