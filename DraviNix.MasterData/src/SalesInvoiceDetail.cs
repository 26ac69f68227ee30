/*
 * Holds one invoice line as an Entity Framework entity, with quantity, unit prices excluding and
 * including VAT, discounts, VAT and profit centre links, and free info fields. The NotMapped
 * properties derive amounts from these fields in a fixed chain. Net unit prices subtract the
 * discount amounts, and PriceExVatActual reduces either price to an ex-VAT unit price. The Amount
 * properties multiply by quantity, apply DiscountRate or else the parent invoice's
 * GlobalDiscountRate, and round to Parameter.AmountDecimals. When DiscountRate is null, the
 * SalesInvoice navigation must be loaded, because it is dereferenced.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;
using DraviNix.GenericData;

namespace DraviNix.MasterData
{
    public class SalesInvoiceDetail : BaseEntity
    {
        [Key]
        public int SalesInvoiceDetailId { get; set; }

        public int SalesInvoiceId { get; set; }
        [XmlIgnore]
        public virtual SalesInvoice SalesInvoice { get; set; }

        public int? DeliveryDetailId { get; set; }
        [XmlIgnore]
        public DeliveryDetail DeliveryDetail { get; set; }

        public int? SalesOrderDetailId { get; set; }
        [XmlIgnore]
        public SalesOrderDetail SalesOrderDetail { get; set; }
        public int? ProductId { get; set; }
        [XmlIgnore]
        public Product Product { get; set; }
        [StringLength(200)]
        public string Description { get; set; }
        public string Comment { get; set; }
        public decimal? Quantity { get; set; }

        [ForeignKey("Unit")]
        public int? UnitCOID { get; set; }
        [XmlIgnore]
        public virtual Code Unit { get; set; }
        public decimal? PriceExVat { get; set; }  //Is net if there are discounts, unit net price of product
        public decimal? PriceIncVat { get; set; }  //Is net if there are discounts, unit net price of product

        public decimal? DiscountRate { get; set; }
        public decimal? DiscountAmountExVat { get; set; }
        public decimal? DiscountAmountIncVat { get; set; }

        /// <summary>
        /// VatRate is used as a percentage: every formula divides it by 100, and a missing Vat
        /// counts as a rate of 0.
        /// </summary>
        public int? VatId { get; set; }
        public virtual Vat Vat { get; set; }

        [ForeignKey("ProfitCentre")]
        public int? ProfitCentreId { get; set; }
        [XmlIgnore]
        public virtual CostCentre ProfitCentre { get; set; }

        [ForeignKey("ProfitType")]
        public int? ProfitTypeId { get; set; }
        [XmlIgnore]
        public virtual CostType ProfitType { get; set; }

        [StringLength(50)]
        public string AdditionalInfo1 { get; set; }
        [StringLength(50)]
        public string AdditionalInfo2 { get; set; }
        [StringLength(50)]
        public string AdditionalInfo3 { get; set; }


        /// <summary>
        /// PriceExVat after global Discount has been calculated
        /// </summary>
        [NotMapped]
        public decimal PriceNetExVat => PriceExVat.GetValueOrDefault() -
                                        DiscountAmountExVat.GetValueOrDefault();

        /// <summary>
        /// PriceIncVat after global discount has been calculated
        /// </summary>
        [NotMapped]
        public decimal PriceNetIncVat => PriceIncVat.GetValueOrDefault() -
                                         DiscountAmountIncVat.GetValueOrDefault();

        /// <summary>
        /// Getter calculates the Price Ex based on either IncVat or ExVat Amount
        /// </summary>
        [NotMapped]
        public decimal PriceExVatActual => PriceIncVat != null
                    ? PriceNetIncVat / (1M + (Vat?.VatRate ?? 0M) / 100M)
                    : PriceNetExVat;

        /// <summary>
        /// Same as above but rounded to 6 decimals
        /// <remarks>XML has fixed decimals with 6 decimals</remarks>
        /// </summary>
        [NotMapped]
        public decimal PriceExVatActualRounded6 => PriceExVatActual.Afronden(6);

        /// <summary>
        /// Worked example: Quantity 2, PriceIncVat 12.10, VatRate 21 and no discount amounts give
        /// PriceExVatActual 10. With DiscountRate null and a global rate of 10, the result is 2 ×
        /// 10 × 0.9 = 18. A DiscountRate of 0 overrides the global rate, because ?? only replaces
        /// null.
        /// </summary>
        [NotMapped]
        public decimal AmountExVatUnRounded => Quantity.GetValueOrDefault() * PriceExVatActual * (1M - ((DiscountRate ?? SalesInvoice.GlobalDiscountRate.GetValueOrDefault())  / 100));
        /// <summary>
        /// Multiplies quantity by the 6-decimal unit price and applies Afronden(6) to the product.
        /// No percentage discount factor is applied here, unlike in AmountExVatUnRounded.
        /// </summary>
        [NotMapped]
        public decimal AmountExVatRounded6 => (Quantity.GetValueOrDefault() * PriceExVatActualRounded6)
                                                                .Afronden(6);
        /// <summary>
        /// standard rounded to 2 decimals for SQL and Screen
        /// </summary>
        [NotMapped]
        public decimal AmountExVat => Math.Round(AmountExVatUnRounded, Parameter.AmountDecimals,
                                                                MidpointRounding.AwayFromZero);
        /// <summary>
        /// Derived from the two rounded amounts, so AmountExVat + AmountVat always equals
        /// AmountIncVat exactly.
        /// </summary>
        [NotMapped]
        public decimal AmountVat => AmountIncVat - AmountExVat;
        /// <summary>
        /// When PriceIncVat is set, the net inc-VAT price is used as it is. Otherwise the net
        /// ex-VAT price is grossed up by the VAT rate: Quantity 3, PriceExVat 10, VatRate 21 and
        /// DiscountRate 0 give 3 × 10 × 1.21 = 36.30.
        /// </summary>
        [NotMapped]
        public decimal AmountIncVatUnRounded => (PriceIncVat != null
            ? Quantity.GetValueOrDefault() * PriceNetIncVat * (1M - ((DiscountRate ?? SalesInvoice.GlobalDiscountRate.GetValueOrDefault())  /100))
                                             : Quantity.GetValueOrDefault() * PriceNetExVat * (1M + ((Vat?.VatRate ?? 0M) / 100M)) * (1M - ((DiscountRate ?? SalesInvoice.GlobalDiscountRate.GetValueOrDefault()) / 100)));

        /// <summary>
        /// AwayFromZero makes midpoints round up in magnitude. With two decimals, 18.005 becomes
        /// 18.01, not the banker's-rounding result 18.00.
        /// </summary>
        [NotMapped]
        public decimal AmountIncVat => Math.Round(AmountIncVatUnRounded, Parameter.AmountDecimals,
                        MidpointRounding.AwayFromZero);

    }
}
