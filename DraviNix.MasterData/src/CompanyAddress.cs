/*
 * Links a company to another company record that carries an address, tagged with an address type
 * code. The Display properties read name, address and city from that linked company, so the
 * address text lives on AddressCompany rather than on this row.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.MasterData
{
    public class CompanyAddress : BaseEntity
    {
        [Key]
        public int CompanyAddressId
        { get; set; }

        [ForeignKey("Company")]
        public int CompanyId
        { get; set; }
        public Company Company
        { get; set; }

        [ForeignKey("AddressType")]
        public int AddressTypeCOID { get; set; }
        public virtual Code AddressType { get; set; }


        [ForeignKey("AddressCompany")]
        public int AddressCompanyId
        { get; set; }
        public Company AddressCompany
        { get; set; }

         

        [Timestamp]
        public byte[] RowVersion
        { get; set; }

        /// <summary>
        /// AddressCompany must be loaded before any Display property is read.
        /// </summary>
        public string DisplayName => AddressCompany.Name;
        public string DisplayAddress => AddressCompany.Address;

        public string DisplayCity => AddressCompany.City;
    }
}
