using System.Collections.Generic;
using DraviNix.GenericData;

namespace DraviNix.MasterData
{
    public partial class ProductStockHistory
    {
        /// <summary>
        /// Transaction types whose quantity goes into the physical stock (received, misc in, transfer in).
        /// </summary>
        public static readonly List<StockTransactionTypes> StockTransactionTypesRaiseThePhysicalStock = new List<StockTransactionTypes>
        {
            StockTransactionTypes.Reception, StockTransactionTypes.MiscStockIn, StockTransactionTypes.TransferIn
        };

        /// <summary>
        /// Transaction types whose quantity leaves the physical stock (misc out, transfer out, delivered, sold at the till).
        /// </summary>
        public static readonly List<StockTransactionTypes> StockTransactionTypesLowerThePhysicalStock = new List<StockTransactionTypes>
        {
            StockTransactionTypes.MiscStockOut, StockTransactionTypes.TransferOut, StockTransactionTypes.Delivery, StockTransactionTypes.PosSale
        };
    }
}
