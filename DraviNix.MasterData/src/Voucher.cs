/*
 * Point-of-sale voucher with an amount, a type and created, expiry, collected and processed dates.
 * It is identified across devices by the creating POS id together with that device's own sequence
 * number. From that pair it derives a printable number with two check digits. Its Comment lives in
 * the base entity's JSON data rather than in a column.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using DraviNix.GenericData;

namespace DraviNix.MasterData
{
    public partial class Voucher : BaseEntity, ISyncable
    {
        public int VoucherId { get; set; }

        /// <summary>
        /// The PosId where the voucher was created on
        /// </summary>
        public int Posid { get; set; }

        /// <summary>
        /// The POS-device specific VoucherId-sequence.
        /// Every POS-device maintains a separate incremental voucherId-sequence
        /// </summary>
        public int PosVoucherId { get; set; }

        public DateTime DateCreated { get; set; }

        public DateTime? DateExpiry { get; set; }

        public decimal Amount { get; set; }

        [ForeignKey("VoucherTypeCode")]
        public int VoucherTypeCOID { get; set; }
        public Code VoucherTypeCode { get; set; }

        /// <summary>
        /// Unmapped cast over VoucherTypeCOID; setting it writes the integer column.
        /// </summary>
        [NotMapped]
        public VoucherTypes VoucherType
        {
            get { return (VoucherTypes)this.VoucherTypeCOID; }
            set { this.VoucherTypeCOID = (int)value; }
        }

        public DateTime? DateCollected { get; set; }

        /// <summary>
        /// Collection may happen on a different POS than the one that created the voucher.
        /// </summary>
        public int? PosIdCollected { get; set; }

        public DateTime? DateProcessed { get; set; }

        [Timestamp]
        public byte[] RowVersion { get; set; }


        /// <summary>
        /// The creating POS and its sequence number, the pair that stays unique across devices.
        /// </summary>
        public Tuple<int,int> PosIdPosVoucherId { get { return new Tuple<int, int>(this.Posid, this.PosVoucherId); } }

        /// <summary>
        /// VoucherNumber is unique among all POS-devices (see PosVoucherId).
        /// The number PosId * 100000 + PosVoucherId is followed by
        /// 2 check-digits: that number modulo 97.
        /// </summary>
        public long VoucherNumber
        {
            get
            {
                // Example: Posid 12 and PosVoucherId 345 give 1200345. 1200345 mod 97 is 67, so
                // the voucher number is 120034567.
                long nrToTest = (this.Posid * 100000L + this.PosVoucherId);
                long mod = nrToTest % 97;
                return (nrToTest * 100 + mod);
            }
        }

        /// <summary>
        /// Pads to ten digits with dashes, so 120034567 shows as 012-0034-567. Longer numbers widen
        /// the first group.
        /// </summary>
        public string VoucherNumberFormatted { get { return this.VoucherNumber.ToString("000-0000-000"); } }


        /// <summary>
        /// AmountIn, AmountOut and Shop are not stored and hold values for display only.
        /// </summary>
        [NotMapped]
        public decimal AmountIn { get; set; }

        [NotMapped]
        public decimal AmountOut { get; set; }

        [NotMapped]
        public string Shop { get; set; }

        /// <summary>
        /// Reads and writes a Comment member of JSONDataAsDynamic, so it is saved with that JSON
        /// data.
        /// </summary>
        [NotMapped]
        public string Comment
        {
            get { return JSONDataAsDynamic.Comment; }
            set { JSONDataAsDynamic.Comment = value; }
        }
    }
}
