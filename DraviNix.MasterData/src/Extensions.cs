/*
 * String helpers for cutting text to a length, picking a singular or plural word, and turning
 * blank text into null.
 */
using System.Data.Entity;
using System.Data.SqlClient;

namespace DraviNix.MasterData
{
    public static class Extensions
    {
        public static string Truncate(this string str, int MaxLength)
        {
            if (str == null) return null;
            // Returns the first MaxLength characters; shorter strings are returned as they are.
            return str.Length > MaxLength ? str.Substring(0, MaxLength) : str;
        }

        public static string Pluralize(this string SingularForm, int Count, string PluralForm)
        {
            // Only a count of exactly 1 gives the singular, so 0 and negatives take the plural.
            return Count == 1 ? SingularForm : PluralForm;
        }

        public static string MakeNullIfEmpty(this string SourceString)
        {
            // Whitespace-only text such as "  " also becomes null.
            return string.IsNullOrEmpty(SourceString) || string.IsNullOrWhiteSpace(SourceString) ? null : SourceString;
        }
    }
}
