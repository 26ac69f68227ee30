/*
 * Soft-deletes, checks, creates and reactivates Language rows, and maps three-letter ISO language
 * codes to two-letter ones. Deletion and recovery switch DeleteCOID between the Deleted and Active
 * states instead of removing rows. Because the row stays, a code that once existed can be brought
 * back by TryToRecover. Changes go through the passed master context, whose SaveChanges also
 * commits anything else pending on it.
 */
using DraviNix.GenericData;
using System.Linq;
using DraviNix.MasterData;
using System.Globalization;

namespace DraviNix.BL
{
    public class LanguageBL
    {
        /// <summary>
        /// Marks the row deleted rather than removing it. SaveChanges commits every pending change
        /// on the context, not just this one.
        /// </summary>
        public static void Delete(Language currentEntity, DraviNixMasterContext masterContext)
        {
            currentEntity.DeleteCOID = (int)DeleteStates.Deleted;
            masterContext.SaveChanges();
        }
        public static ActionResult Validate(Language currentEntity)
        {
            ActionResult ar = new ActionResult() { IsSucces = true };
            if (string.IsNullOrEmpty(currentEntity.LanguageCode)) ar.SetError("LanguageCode", "Code mag niet leeg zijn.");
            if (string.IsNullOrEmpty(currentEntity.Name)) ar.SetError("Name", "Naam mag niet leeg zijn.");

            return ar;
        }
        /// <summary>
        /// Returns an unsaved, active language with a default name and no code, so it fails
        /// Validate until a code is filled in.
        /// </summary>
        public static Language Create()
        {
            Language currentEntity = new Language() { Name = "Nieuwe taal" };
            currentEntity.DeleteCOID = (int)DeleteStates.Active;
            return currentEntity;
        }

        /// <summary>
        /// Expects a language with the same code to exist already, since the lookup result is used
        /// without a null check. An active match is reported as an error, while a deleted match is
        /// revived with the new name and saved.
        /// </summary>
        public static ActionResult TryToRecover(Language CurrentEntity, DraviNixMasterContext masterContext)
        {
            var ar = new ActionResult() { IsSucces = true };

            var existentLang = masterContext.Languages.FirstOrDefault(x => x.LanguageCode == CurrentEntity.LanguageCode);

            if (existentLang.DeleteCOID == (int)DeleteStates.Active)
            {
                ar.SetError("Language", $"Taal met deze code bestaat reeds: {existentLang}");
            }
            else
            {
                existentLang.DeleteCOID = (int)DeleteStates.Active;
                existentLang.Name = CurrentEntity.Name;
                masterContext.SaveChanges();
            }

            return ar;
        }

        /// <summary>
        /// Scans every culture and returns the two-letter code of the first one whose three-letter
        /// name matches, ignoring case; for example "NLD" gives "nl". No match returns an empty
        /// string. Cultures that throw CultureNotFoundException are skipped.
        /// </summary>
        public static string GetTwoLetterLanguageCode(string threeLetterCode)
        {
            foreach (var culture in CultureInfo.GetCultures(CultureTypes.AllCultures))
            {
                try
                {
                    if (culture.ThreeLetterISOLanguageName.Equals(threeLetterCode, System.StringComparison.OrdinalIgnoreCase))
                    {
                        return culture.TwoLetterISOLanguageName;
                    }
                }
                catch (CultureNotFoundException)
                {
                }
            }

            return string.Empty;
        }
    }
}
