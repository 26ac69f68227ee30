/*
 * A mapped record of a commercial action: its state and type codes, its validity dates, its
 * discount, quantity and price values, how it is triggered, its text filters and its linked
 * products. The foreign-key attributes tie each COID integer to its Code navigation property. The
 * interface-typed product list is built lazily from CommercialActionProducts, and IsEnabled
 * combines an in-memory manual override with the stored trigger mode.
 */
using DraviNix.GenericData;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    public class CommercialAction : BaseEntity, ISyncable, ICommercialAction
    {
        [Key]
        public int CommercialActionId { get; set; }

        /// <summary>
        /// The attribute names the navigation property, so CommercialActionStateCOID holds the key
        /// of the Code row loaded into CommercialActionState; the type and trigger-mode pairs work
        /// the same way.
        /// </summary>
        [ForeignKey("CommercialActionState")]
        public int CommercialActionStateCOID { get; set; }
        public Code CommercialActionState { get; set; }

         
        [Required, MaxLength(50)]
        public string Description { get; set; }

        [MaxLength(50)]
        public string DescriptionCustomer { get; set; }

        public DateTime ValidFrom { get; set; }

        public DateTime ValidTo { get; set; }

        [ForeignKey("CommercialActionType")]
        public int CommercialActionTypeCOID { get; set; }
        public Code CommercialActionType { get; set; }

        /// <summary>
        /// Type code 5003 marks a promotion.
        /// </summary>
        public bool IsPromotion { get => CommercialActionTypeCOID == (int)CommercialActionTypes.Promotion; }
        public bool StopProcessing { get; set; }
        public int Priority { get; set; }
        /// <summary>
        /// All eight values are nullable, so each can stay unset on its own without being read as
        /// zero.
        /// </summary>
        public decimal? DiscountRate1 { get; set; }
        public decimal? DiscountRate2 { get; set; }
        public decimal? DiscountAmount1 { get; set; }
        public decimal? DiscountAmount2 { get; set; }
        public decimal? Qty1 { get; set; }
        public decimal? Price1 { get; set; }
        public decimal? Qty2 { get; set; }
        public decimal? Price2 { get; set; }

        [ForeignKey("TriggerMode")]
        public int TriggerModeCOID { get; set; }
        public Code TriggerMode { get; set; }
        public string TriggerBarcode { get; set; }

        public bool ApplyOnNetPrices { get; set; }

        public string CustomerFilter { get; set; }
        public string ProductFilter { get; set; }
        public string WarehouseFilter { get; set; }
        /// <summary>
        /// Built once from CommercialActionProducts and never rebuilt, so later changes to that
        /// list do not show here; a null CommercialActionProducts on first access throws.
        /// </summary>
        public List<DraviNix.GenericData.ICommercialActionProduct> ICommercialActionProducts { get {
                if (_ICommercialActionProducts == null) {
                    _ICommercialActionProducts = new List<GenericData.ICommercialActionProduct>();
                    // The cached list is a new container but holds the same product objects, so
                    // edits to an item show through both lists.
                    _ICommercialActionProducts.AddRange(CommercialActionProducts);
                }
                return _ICommercialActionProducts;
            }  }

        private List<DraviNix.GenericData.ICommercialActionProduct> _ICommercialActionProducts;
        public List<CommercialActionProduct> CommercialActionProducts { get; set; }

        /// <summary>
        /// Entity Framework uses this as a concurrency token, so saving fails if the row changed
        /// after it was read.
        /// </summary>
        [Timestamp]
        public byte[] RowVersion { get; set; }

        public List<DraviNix.GenericData.IProduct> FilteredProducts { get; set; }
        public List<DraviNix.GenericData.ICustomer> FilteredCustomers { get; set; }

        /// <summary>
        /// Worked out at run time for the current shop and not stored.
        /// </summary>
        [NotMapped]
        public bool IsValidInCurrentShop { get; set; }

        /// <summary>
        /// Null means no override, and IsEnabled then follows the trigger mode: with Automatic and
        /// null it is true, while false turns it off even for Automatic. Clone skips this and
        /// IsValidInCurrentShop because they are NotMapped.
        /// </summary>
        [NotMapped]
        public bool? IsManuallyActivated { get; set; }
        /// <summary>
        /// Get whether this Commercial Action could be activated , depending on ManuallyActivated and TriggerMode
        /// </summary>
        public bool IsEnabled { get => IsManuallyActivated ?? (this.TriggerModeCOID == (int)CommercialActionTriggerModes.Automatic); }
    }

}
