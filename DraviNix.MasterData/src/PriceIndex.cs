using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    /// <summary>
    /// Bruto indices die op verkoopsprijzen toegepast worden
    /// </summary>
    public class PriceIndex
    {
        /// <summary>
        /// Index applied to gross sales prices from Date onward, with Rate as the factor.
        /// </summary>
        public int PriceIndexId { get; set; }

        public DateTime Date { get; set; }

        public decimal Rate { get; set; }
    }
}
