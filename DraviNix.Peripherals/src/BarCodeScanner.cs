/*
 * Rewrites a scanned code one character at a time, turning each character from a fixed
 * ten-character set into a digit and copying all other characters unchanged.
 */
using System.Linq;
using System.Text;

namespace DraviNix.Peripherals
{
    public class BarCodeScanner
    {
        public static string ProcessScan(string ScannedCode)
        {
            var CorrectedCode = new StringBuilder();
            foreach (char character in ScannedCode.ToArray<char>())
            {
                // The position found in the lookup set picks the digit at the same position in
                // "1234567890". For example, '&' at index 0 becomes '1' and 'à' at index 9 becomes
                // '0'. A result of -1 means the character is copied as it is.
                var POS = "&é\"'(§è!çà".IndexOf(character);
                if (POS != -1)
                {
                    CorrectedCode.Append("1234567890".Substring(POS, 1));
                }
                else
                {
                    CorrectedCode.Append(character);
                }
            }
            return CorrectedCode.ToString();
        }
    }
}
