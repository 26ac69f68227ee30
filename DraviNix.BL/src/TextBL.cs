/*
 * Turns a key into display text. lookup reads the embedded resource only when the assembly holds
 * it, each GetText overload falls back to its own default when lookup gives null, and format fills
 * in placeholders only when arguments are given. The customer overload first maps the customer's
 * language code to a CultureInfo and uses it for both lookup and formatting.
 */
using DraviNix.MasterData;
using System;
using System.Globalization;
using System.Linq;

namespace DraviNix.BL
{
    /// <summary>
    /// User texts by key from the resource DraviNix.BL.Resources.Text. A key the resource does not
    /// hold gives the default text of the caller (Dutch), or the key itself when there is none.
    /// </summary>
    public static class TextBL
    {
        public enum TextNames
        {
            CannotCancelPartiallyReceivedPurchaseOrder,
            CannotCancelReceivedPurchaseOrderThatAreNotOpen,
            CannotDeliver_NoJournal,
            CannotDeliverSalesQuote,
            CannotReceivePurchaseOrder,
            CanOnlyClosePartiallyReceivedPurchaseOrder,
            CanOnlyOrderOpenOrCancelledPurchaseOrders,
            CaterTableModeNotActive,
            LanmetoWorkOrderAssignedMailBody,
            OnlyOpenPurchaseOrderCanBeModified,
            QuantityDownNotAllowed
        }

        /// <summary>
        /// The resource names are scanned once, on the first lookup. Without the resource, lookup
        /// returns null rather than asking ResourceManager, which would throw.
        /// </summary>
        private static readonly Lazy<bool> resourcePresent = new Lazy<bool>(() =>
            typeof(TextBL).Assembly.GetManifestResourceNames().Contains("DraviNix.BL.Resources.Text.resources"));

        public static string GetText(TextNames TextName, params object[] args)
        {
            // The enum name is both the key and the fallback, so a missing CaterTableModeNotActive
            // returns "CaterTableModeNotActive".
            return format(lookup(TextName.ToString(), null) ?? TextName.ToString(), null, args);
        }

        public static string GetText(string Key, string DefaultText, params object[] args)
        {
            return format(lookup(Key, null) ?? DefaultText, null, args);
        }

        /// <summary>
        /// The text in the language of the customer; without one the current culture is used.
        /// </summary>
        public static string GetText(string Key, string DefaultText, Company Customer, params object[] args)
        {
            CultureInfo culture = getCulture(Customer);
            return format(lookup(Key, culture) ?? DefaultText, culture, args);
        }

        public static string GetText(string Key, string DefaultText, object arg0 = null, object arg1 = null, CultureInfo culture = null)
        {
            // The array always has two elements, even when both are null, so string.Format always
            // runs on the text.
            return format(lookup(Key, culture) ?? DefaultText, culture, new object[] { arg0, arg1 });
        }

        private static string lookup(string key, CultureInfo culture)
        {
            if (key == null || !resourcePresent.Value)
                return null;
            return Resources.Text.ResourceManager.GetString(key, culture);
        }

        private static string format(string text, CultureInfo culture, object[] args)
        {
            // Without arguments the text is returned as is, so braces in it are not parsed.
            if (text == null || args == null || args.Length == 0)
                return text;
            return string.Format(culture ?? CultureInfo.CurrentCulture, text, args);
        }

        private static CultureInfo getCulture(Company customer)
        {
            // A null culture makes GetString use the current UI culture and format use the current
            // culture.
            if (customer?.LanguageId == null)
                return null;
            // When the Language navigation is not loaded, the code is read from the language cache
            // instead.
            string languageCode = customer.Language?.LanguageCode
                ?? Language.Cache.Entities.FirstOrDefault(l => l.LanguageId == customer.LanguageId)?.LanguageCode;
            if (string.IsNullOrEmpty(languageCode))
                return null;
            try
            {
                // A code that is not a valid culture name gives null instead of an exception.
                return CultureInfo.GetCultureInfo(languageCode);
            }
            catch (CultureNotFoundException)
            {
                return null;
            }
        }
    }
}
