using System.ComponentModel.DataAnnotations;


namespace DraviNix.MasterData
{
    /// <summary>
    /// Last minute toevoeging voor deze specifieke klant alleen voor het importeren van kleuren en maten
    /// </summary>
    public class EntityImportedMeasureAndColor
    {
        /// <summary>
        /// Colour and size variant rows to import, keyed by parent product code.
        /// </summary>
        public int EntityImportedMeasureAndColorId
        { get; set; }

        [MaxLength(30)]
        public string ParentProductCode
        { get; set; }

        [MaxLength(30)]
        public string ColorCode
        { get; set; }

        [MaxLength(30)]
        public string MeasureCode
        { get; set; }

        /// <summary>
        /// Every code here is limited to thirty characters.
        /// </summary>
        [MaxLength(30)]
        public string BarCode
        { get; set; }

        /// <summary>
        /// Prices are optional; null means none was given.
        /// </summary>
        public decimal? PurchasePrice
        { get; set; }

        public decimal? SalesPrice
        { get; set; }
    }
}
