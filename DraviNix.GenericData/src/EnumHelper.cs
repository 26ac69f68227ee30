/*
 * Pairs an enum value, boxed as object, with a display text, and EnumList builds fixed arrays of
 * such pairs for several settings. Each call returns a new array in the order written, which is
 * not always enum order (catering modes come as Local, Master, Off), so callers may change it and
 * must cast EnumValue back to the enum type.
 */
namespace DraviNix.GenericData
{
    public class EnumHelper
    {
        /// <summary>
        /// Neither argument is checked, so any object, null included, may be stored as the value.
        /// </summary>
        public EnumHelper(object EnumValue, string DisplayText)
        {
            this.EnumValue = EnumValue;
            this.DisplayText = DisplayText;
        }

        public object EnumValue { get; set; }

        public string DisplayText { get; set; }
    }

    public class EnumList
    {
        public static EnumHelper[] GetAuthorisationStandards()
        {
            // These texts are fixed strings and are not chosen by UI culture, unlike
            // LocalizedDescription texts.
            return new EnumHelper[] 
                { new EnumHelper(AuthorisationStandard.Allow, "Toegestaan"), 
                    new EnumHelper(AuthorisationStandard.Deny, "Niet toegestaan"),
                    new  EnumHelper(AuthorisationStandard.RoleBased, "Gebruiker gebaseerd")
                };
        }

        public static EnumHelper[] GetCateringTableModes()
        {
            return new EnumHelper[] 
                { new EnumHelper(CateringTableModes.Local, "Actief op deze kassa"), 
                    new EnumHelper(CateringTableModes.Master, "Actief op alle kassa's"),
                    new EnumHelper(CateringTableModes.Off, "Uit")
                };
        }

        public static EnumHelper[] GetLoginModes()
        {
            return new EnumHelper[] 
                { new EnumHelper(LoginModes.LoginForEachSale, "Aanmelden bij elke verkoop"), 
                    new EnumHelper(LoginModes.LoginOnce, "Eén keer aanmelden"),
                    new EnumHelper(LoginModes.NoLoginRequired, "Aanmelden niet nodig")
                };
        }

        public static EnumHelper[] GetButtonEntryModes()
        {
            return new EnumHelper[] 
                { new EnumHelper(ButtonEntryModes.EntryValueIsPrice, "Ingave voor een buttonpress dient als prijs"), 
                    new EnumHelper(ButtonEntryModes.EntryValueIsQuantity, "Ingave voor een buttonpress dient als aantal")
               };
        }

        public static EnumHelper[] GetLogDetails()
        {
            return new EnumHelper[] 
                { new EnumHelper(LogDetails.Debug, "Debug"), 
                    new EnumHelper(LogDetails.Detailed, "Detailed"),
                    new EnumHelper(LogDetails.Standard, "Standaard")
               };
        }

    }
}
