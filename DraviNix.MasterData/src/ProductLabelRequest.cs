/*
 * Label printing request. It records where the request came from and which layout to use, both as
 * Code ids with enum views, plus an optional product, quantity and warehouse.
 */
using System.ComponentModel.DataAnnotations.Schema;
using DraviNix.GenericData;

namespace DraviNix.MasterData
{
    public partial class ProductLabelRequest
	{
		public int ProductLabelRequestId { get; set; }


        [ForeignKey("LabelRequestSourceCode")]
        public int LabelRequestSourceCOID { get; set; }
        public Code LabelRequestSourceCode { get; set; }

        /// <summary>
        /// Unmapped cast over LabelRequestSourceCOID; setting it writes the integer column, and
        /// queries must use that column.
        /// </summary>
        [NotMapped]
        public LabelRequestSources LabelRequestSource
        {
            get { return (LabelRequestSources)this.LabelRequestSourceCOID; }
            set { this.LabelRequestSourceCOID = (int)value; }
        }
        

        public int? ProductId { get; set; }
        public Product Product { get; set; }


        public int? Quantity { get; set; }
		

        [ForeignKey("LabelLayoutCode")]
        public int LabelLayoutCOID { get; set; }
        public Code LabelLayoutCode { get; set; }

        /// <summary>
        /// Unmapped cast over LabelLayoutCOID, working the same way as LabelRequestSource.
        /// </summary>
        [NotMapped]
        public LabelLayouts LabelLayout
        {
            get { return (LabelLayouts)this.LabelLayoutCOID; }
            set { this.LabelLayoutCOID = (int)value; }
        }
        


        public int? WarehouseId { get; set; }
        public Warehouse Warehouse { get; set; }
    }
}
