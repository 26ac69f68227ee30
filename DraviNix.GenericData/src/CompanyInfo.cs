/*
 * Plain settable holder for a company's name, address, contact and tax details, two string
 * settings and a logo image; it has no logic, so each value is whatever the caller assigned, and
 * unset members stay null.
 */
using System.Drawing;

namespace DraviNix.GenericData
{
    public class CompanyInfo
    {
        public string Name
        {
            get;
            set;
        }

        public string Address
        {
            get;
            set;
        }

        public string Zip
        {
            get;
            set;
        }

        public string City
        {
            get;
            set;
        }

        public string Website
        {
            get;
            set;
        }

        public string Email
        {
            get;
            set;
        }

        public string VatNumber
        {
            get;
            set;
        }

        public string Phone
        {
            get;
            set;
        }

        public string CountryName
        {
            get;
            set;
        }

        /// <summary>
        /// Stored as given; this class neither checks nor applies it.
        /// </summary>
        public string MaskAmount
        {
            get;
            set;
        }

        public string MastQuantity
        {
            get;
            set;
        }

        public Image CompanyLogo
        {
            get;
            set;
        }
    }
}
