/*
 * Returns the warehouses flagged as shops whose DeleteCOID equals the Active delete state, as a
 * list loaded from the master context.
 */
using System.Collections.Generic;
using System.Linq;

using DraviNix.GenericData;
using DraviNix.MasterData;

namespace DraviNix.BL
{
    public class ShopBL
    {
        public static List<Warehouse> Get(DraviNixMasterContext masterContext)
        {
            return masterContext.Warehouses.Where(wh => wh.IsShop && wh.DeleteCOID == (int)DeleteStates.Active).ToList();
        }
    }
}
