/*
 * Describes a company record with contact channels, postal addresses, VAT and accounting details,
 * and a nullable last-update time.
 */
using System;

namespace DraviNix.BL.Blox.Models
{
    public interface ICompany
    {
        int id { get; set; }
        /// <summary>
        /// Name and type have no setter here, so callers using the interface can only read them.
        /// </summary>
        string name { get; }
        string email { get; set; }
        string phone { get; set; }
        string mobile { get; set; }
        string fax { get; set; }

        Address[] addresses { get; set; }
        DateTime? updateDate { get; set; }
        CompanyType type { get; }

        string vatNumber { get; set; }

        string accountingEmail { get; set; }
    }
}
