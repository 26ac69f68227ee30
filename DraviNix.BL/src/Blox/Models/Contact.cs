/*
 * Person record implementing ICompany. It carries contact details, an optional parent Company,
 * payment preferences, an Address array and a Property array. vatNumber, accountingEmail and the
 * computed name give it the members that Company also has.
 */
using System;

namespace DraviNix.BL.Blox.Models
{
    public class Contact:ICompany
    {
        public int id { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public CompanyType type { get; set; }
        public Company company { get; set; }
        public string reference { get; set; }
        public string accountingReference { get; set; }
        public string function { get; set; }
        public string email { get; set; }
        public string phone { get; set; }
        public string mobile { get; set; }
        public string fax { get; set; }
        public string migrationId { get; set; }
        public string language { get; set; }
        public DateTime? updateDate { get; set; }
        public DateTime? createDate { get; set; }
        public PaymentPreferences paymentPreferences { get; set; }
        public Address[] addresses { get; set; }
        public Property[] properties { get; set; }

        public string vatNumber { get; set; }

        public string accountingEmail { get; set; }

        /// <summary>
        /// Read-only and built as lastName, a space, then firstName, so lastName "B" and firstName
        /// "A" give "B A". A null part concatenates as empty, so a missing lastName leaves a
        /// leading space.
        /// </summary>
        public string name { get=> lastName + " " + firstName; }
    }
}
