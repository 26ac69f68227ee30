/*
 * Plain address record. IsEmpty is true when street, streetNumber, zipCode and city are all null
 * or empty, so an address that has only a country, remark, flags or isPrimary still counts as
 * empty.
 */
using System.Collections.Generic;

namespace DraviNix.BL.Blox.Models
{
    public class Address
    {
        public string street { get; set; }
        public string streetNumber { get; set; }
        public string zipCode { get; set; }
        public string city { get; set; }
        public string country { get; set; }
        public string remark { get; set; }
        public List<string> flags { get; set; }
        public bool isPrimary { get; set; }
        public bool IsEmpty => string.IsNullOrEmpty(street) && string.IsNullOrEmpty(streetNumber) && string.IsNullOrEmpty(zipCode) && string.IsNullOrEmpty(city);
    }
}
