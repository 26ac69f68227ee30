/*
 * Stored report definition: description, comment, layout bytes and a sample PDF. It is tied to an
 * entity type and a report type through Code ids.
 */
namespace DraviNix.MasterData
{
    using GenericData;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public partial class ReportDefinition : BaseEntity
    {
        public ReportDefinition()
        {
        }


        public int ReportDefinitionId { get; set; }

        public string Description { get; set; }

        public string Comment { get; set; }

        public byte[] ReportData { get; set; }

        public byte[] SamplePdf { get; set; }


        [ForeignKey("BaseEntityTypeCode")]
        public int BaseEntityTypeCOID { get; set; }
        public Code BaseEntityTypeCode { get; set; }
        /// <summary>
        /// A plain unmapped auto-property with no link to BaseEntityTypeCOID, so setting one leaves
        /// the other unchanged.
        /// </summary>
        [NotMapped]
        public EntityTypes BaseEntityType { get; set; }


        [ForeignKey("ReportTypeCode")]
        public int ReportTypeCOID { get; set; }
        public Code ReportTypeCode { get; set; }
        /// <summary>
        /// Like BaseEntityType, this is independent of ReportTypeCOID and is not saved.
        /// </summary>
        [NotMapped]
        public ReportTypes ReportType { get; set; }
    }
}
