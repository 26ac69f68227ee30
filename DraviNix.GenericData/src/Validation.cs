using System;
using System.Linq;

namespace DraviNix.GenericData
{
    public class Validation
    {
        /// <summary>
        /// Treats the last two digits as the check value: "1234567890" gives 12345678 mod 97 = 3
        /// and 97 - 3 = 94, so it fails, while a trailing 94 would pass.
        /// </summary>
        public static bool  Mod97(string NumberToValidate)
        {
            //First we separate the validation number from the number to test
            //The valdiation number is the last 2 digits

            bool returnValue = false;
            try
            {
                // int.Parse limits the body to about ten digits; longer, non-numeric, short or
                // null input throws and yields false.
                int number = int.Parse(NumberToValidate.Substring(0,NumberToValidate.Length-2));
                int validationNumber = int.Parse(NumberToValidate.Substring(NumberToValidate.Length-2));
                // A body divisible by 97 needs check digits 97, not 00.
                returnValue = (97-(number % 97)) == validationNumber;
            }
            catch (Exception ex)
            {
                returnValue = false;
            }
            return returnValue;
        }
    }
}
