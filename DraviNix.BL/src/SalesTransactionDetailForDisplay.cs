using System;

using DraviNix.Data;

using DraviNix.GenericData;

namespace DraviNix.BL
{
    /// <summary>
    ///     Use this class to format the saleTransactionDetail screen fields
    /// </summary>
    public class SalesTransactionDetailForDisplay : SalesTransactionDetail
    {
        // Display fields - Read only
        // --------------------------
        /// <summary>
        ///     DisplayName - Product code/Narrative
        /// </summary>
        public string DisplayReference => Product == null
            ? null
            : Product.ProductCode;

        /// <summary>
        ///     Displayname - Narrative
        /// </summary>
        public string DisplayDescription => Description;

        /// <summary>
        ///     DisplayName - Quantity
        /// </summary>
        public decimal? DisplayQuantity => Quantity;

        /// <summary>
        ///     DisplayName - Unit-price
        /// </summary>
        public decimal? DisplayPrice => Price;

        /// <summary>
        ///     DisplayName - SubTotal
        /// </summary>
        public decimal? DisplaySubTotal
        {
            get
            {
                switch (SalesTransactionDetailType)
                {
                    case SalesTransactionDetailTypes.Product:
                        return LineTotal;

                    case SalesTransactionDetailTypes.Payment:
                        return AmountPayed;

                    case SalesTransactionDetailTypes.GlobalDiscountAmount:
                        return GlobalDiscountAmount;

                    case SalesTransactionDetailTypes.GlobalDiscountRate:
                        return GlobalDiscountAmount;

                    case SalesTransactionDetailTypes.RoundingUnbalance:
                        break;

                    default:
                        break;
                }

                // if we have to return something, default value returned is null
                return null;
            }
        }
        // lineTotal
        /// <summary>
        ///     The row Total
        /// </summary>
        public decimal LineTotal => Price.GetValueOrDefault() * Quantity.GetValueOrDefault();

        /// <summary>
        ///     The Discount of the current row
        /// </summary>
        public decimal LineDiscount => decimal.Round(((Quantity ?? 0) * (Price ?? 0) * (DiscountRate ?? 0) / 100) + (DiscountAmount ??
                                                     0) + (DiscountAmountAssigned ?? 0), 2, MidpointRounding.AwayFromZero);

        // Helpers
        // -------
        /// <summary>
        ///     Amount of global discount that has been added to this particular rownumber
        /// </summary>
        public decimal GlobalDiscountAmount { get; set; }
    }
}
