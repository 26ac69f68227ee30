/*
 * Company record that implements ICompany, as Contact does. It holds identity, contact channels,
 * accounting fields, nested PaymentPreferences, an Address array and a List of Property trees.
 * createDate and updateDate are nullable, so an unset date stays null rather than
 * DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

namespace DraviNix.BL.Blox.Models
{
    public class Company: ICompany
    {
        public int id { get; set; }
        public string name { get; set; }
        public string vatNumber { get; set; }
        public CompanyType type { get; set; }
        public string reference { get; set; }
        public string accountingReference { get; set; }
        public string accountingEmail { get; set; }
        public string email { get; set; }
        public string phone { get; set; }
        public string mobile { get; set; }
        public string fax { get; set; }
        public string language { get; set; }
        public PaymentPreferences paymentPreferences { get; set; }
        public Address[] addresses { get; set; }
        public List<Property> properties { get; set; }
        public DateTime? createDate { get; set; }
        public DateTime? updateDate { get; set; }
    }
}
