/*
 * Holds a warehouse or shop: its code, names, address, languages, company, logo and the child
 * lists of POS devices, zones and attributes. DisplayName and ToString build labels from the code
 * and name. AsCompanyInfo copies the name and address into a CompanyInfo. SalesJournalId and
 * SalesInvoiceReportDefinitionId have no columns of their own and are read from and written to the
 * JSON data of BaseEntity. The static Cache is shared by the whole process.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using DraviNix.GenericData;

namespace DraviNix.MasterData
{
    /// <summary>
    /// Warehouse or shop (IsShop). Sync copies it by property name to the local Warehouse.
    /// </summary>
    public class Warehouse : BaseEntity, IShop, ISyncable
    {
        public int WarehouseId { get; set; }

        /// <summary>
        /// The code is required, at most 10 characters, and has a unique index, so no two
        /// warehouses can be stored with the same code.
        /// </summary>
        [MaxLength(10), Required, Index(IsUnique = true)]
        public string WarehouseCode { get; set; }
        [MaxLength(50)]
        public string Description { get; set; }
        [MaxLength(50), Required]
        public string Name { get; set; }
        [MaxLength(50)]
        public string Name2 { get; set; }
        [MaxLength(50)]
        public string Address { get; set; }
        [MaxLength(50)]
        public string Address2 { get; set; }
        [MaxLength(15)]
        public string Zip { get; set; }
        [MaxLength(50)]
        public string City { get; set; }
        public int? CountryId { get; set; }
        public Country Country { get; set; }
        [MaxLength(50)]
        public string Phone { get; set; }
        [MaxLength(50)]
        public string Fax { get; set; }
        [MaxLength(50)]
        public string Email { get; set; }
        [MaxLength(50)]
        public string ContactName { get; set; }
        public int? LanguageId { get; set; }
        public Language Language { get; set; }
        /// <summary>
        /// Two Language navigations sit on this class, so the ForeignKey attribute ties Language2Id
        /// to Language2 and keeps it apart from LanguageId and Language.
        /// </summary>
        [ForeignKey("Language2")]
        public int? Language2Id { get; set; }
        public Language Language2 { get; set; }
        public bool IsShop { get; set; }
        public int? CompanyId { get; set; }
        public Company Company { get; set; }
        public string Comment { get; set; }
        [MaxLength(20)]
        public string VatNumber { get; set; }
        /// <summary>
        /// The logo is optional; a null LogoId means no picture.
        /// </summary>
        [ForeignKey("Logo")]
        public int? LogoId { get; set; }
        public Picture Logo { get; set; }
        [Timestamp]
        public byte[] RowVersion { get; set; }
        [MaxLength(20)]
        public string WarehouseIdExternal { get; set; }

        public List<Pos> Pos { get; set; }
        public List<WarehouseZone> WarehouseZones { get; set; }
        public List<EntityAttribute> WarehouseAttributes { get; set; }

        /// <summary>
        /// For example, code "W01" and name "Central" give "W01 Central".
        /// </summary>
        public string DisplayName => $"{WarehouseCode} {Name}";

        /// <summary>
        /// For example, code "W01", name "Central", city "Town" and id 3 give "W01 Central - Town
        /// #3". The id keeps two warehouses with the same name apart.
        /// </summary>
        public override string ToString()
        {
            return $"{WarehouseCode} {Name} - {City} #{WarehouseId}";
        }

        /// <summary>
        /// The warehouse's own name and address, for documents that show them instead of the company's.
        /// </summary>
        [NotMapped]
        public CompanyInfo AsCompanyInfo => new CompanyInfo
        {
            Name = Name,
            Address = Address,
            Zip = Zip,
            City = City,
            Email = Email,
            VatNumber = VatNumber,
            Phone = Phone,
            CountryName = Country?.Name ?? ""
        };

        #region JSON mapped fields
        /// <summary>
        /// NotMapped: the getter and setter go through JSONDataAsDynamic, so the value is stored
        /// with the entity's other JSON data.
        /// </summary>
        [NotMapped]
        public int? SalesJournalId
        {
            get { return JSONDataAsDynamic.SalesJournalId; }
            set { JSONDataAsDynamic.SalesJournalId = value; }
        }
        [NotMapped]
        public int? SalesInvoiceReportDefinitionId
        {
            get { return JSONDataAsDynamic.SalesInvoiceReportDefinitionId; }
            set { JSONDataAsDynamic.SalesInvoiceReportDefinitionId = value; }
        }
        #endregion

        /// <summary>
        /// Static, so every part of the process that uses it reads from the same warehouse cache.
        /// </summary>
        public static CachedEntity<Warehouse> Cache = new CachedEntity<Warehouse>();
    }
}
