/*
 * Splits a one-line address into street, house number and number suffix with one regex. The number
 * may come before or after the street name, and input the regex cannot split is returned whole.
 */
using System;
using System.Text.RegularExpressions;

namespace DraviNix.BL.Helper
{
    public class AddressHelper
    {
        public static (string, string, string) SplitAddress(string address)
        {

            // Either digits, suffix, then street; or street, then digits and suffix at the end.
            // "Street 12 bus 3" gives ("Street 12 bus", "3", "") because the greedy street part
            // runs to the last number. "Street 12-14" matches neither form.
            var pattern = @"^(?:(\d+)(\w*)\s+(.*)|(.*)\s+(\d+)(\w*))$";
            var regex = new Regex(pattern);
            var match = regex.Match(address);

            if (match.Success)
            {
                if (!string.IsNullOrEmpty(match.Groups[1].Value))
                {
                    // Pattern with streetnumber-first
                    var streetNumber = match.Groups[1].Value;
                    var numberSuffix = match.Groups[2].Value;
                    var street = match.Groups[3].Value.Trim();
                    return (street, streetNumber, numberSuffix);
                }
                else if (!string.IsNullOrEmpty(match.Groups[4].Value))
                {
                    // Pattern with street-first
                    var street = match.Groups[4].Value.Trim();
                    var streetNumber = match.Groups[5].Value;
                    var numberSuffix = match.Groups[6].Value;
                    return (street, streetNumber, numberSuffix);
                }
            }

            // Also reached when the street part is empty, as in " 12". A null address throws from
            // Regex.Match before this point.
            return (address, "", ""); // Return the original string if no pattern matches
        }
    }
}
