using DraviNix.GenericData;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DraviNix.Data
{
    public class Voucher : ISyncable
    {
        public int VoucherId { get; set; }
        public int PosId { get; set; }
        public int? PosVoucherId { get; set; }

        public int? MasterVoucherId { get; set; }
        public DateTime DateCreated { get; set; }

        public DateTime? DateExpiry { get; set; }

        public decimal Amount { get; set; }

        [ForeignKey(nameof(VoucherTypeCode))]
        public int VoucherTypeCOID { get; set; }
        [NotSynced]
        public Code VoucherTypeCode { get; set; }

        [NotMapped]
        public VoucherTypes VoucherType
        {
            get { return (VoucherTypes)this.VoucherTypeCOID; }
            set { this.VoucherTypeCOID = (int)value; }
        }

        public DateTime? DateCollected { get; set; }
        public int? PosIdCollected { get; set; }

        public DateTime? DateProcessed { get; set; }

        [MaxLength(8)]
        public byte[] RowVersion { get; set; }

        /// <summary>
        /// Retourneert long, format xxx -xxxx -xxx(midden gemod 97)
        /// </summary>
        public long VoucherNumber
        {
            get 
            {
                // PosVoucherId is used when set, otherwise VoucherId. For example, PosId 12 and
                // PosVoucherId 345 give 1200345, and 1200345 % 97 = 67.
                long temp = PosId * 100000L + (PosVoucherId ?? VoucherId); //kan offline op kassa gemaakt worden of online in backoffice
                long middle = temp % 97;
                // Two check digits are appended: 120034567 formats as 012-0034-567.
                return temp * 100 + middle;
            }
        }

        /// <summary>
        /// Retourneert string, format xxx -xxxx -xxx(midden gemod 97)
        /// </summary>
        public string VoucherNumberFormatted => VoucherNumber.ToString("000-0000-000");
    }
}
