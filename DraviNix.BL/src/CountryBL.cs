/*
 * Manages country master records: new countries start active, validation needs a code and a name,
 * deletion is a soft delete, and a soft-deleted country can be revived by entering its code again.
 * LoadFromWeb opens its own context and imports a fixed set of countries from the restcountries
 * service, together with any languages and currencies not yet stored. Lists loaded into memory act
 * as lookup caches during the import. Afterwards it fills the company country and currency
 * parameters when they are still unset.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DraviNix.GenericData;
using DraviNix.MasterData;
using System;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Text;

namespace DraviNix.BL
{
    public class CountryBL
    {
        public static Country Create()
        {
            // A new country starts in the active delete state, so it counts as live until Delete
            // marks it.
            return new Country { DeleteCOID = (int)DeleteStates.Active };
        }

        public static ActionResult Validate(Country SelectedCountry)
        {
            // Validation starts as a success, and each empty field adds an error keyed by its
            // property name, so a missing code and a missing name are both reported in one pass.
            var result = new ActionResult() { IsSucces = true };

            if (String.IsNullOrEmpty(SelectedCountry.CountryCode)) result.SetError("CountryCode", "Code mag niet leeg zijn.");
            if (String.IsNullOrEmpty(SelectedCountry.Name)) result.SetError("Name", "Naam mag niet leeg zijn.");

            return result;
        }

        public static void Delete(Country currentEntity, DraviNixMasterContext masterContext)
        {
            // The row stays in the table and only its delete state changes, so currentEntity must
            // be tracked by masterContext for SaveChanges to write it.
            currentEntity.DeleteCOID = (int)DeleteStates.Deleted;
            masterContext.SaveChanges();
        }

        public static ActionResult TryToRecover(Country CurrentEntity, DraviNixMasterContext masterContext)
        {
            var result = new ActionResult() { IsSucces = true };

            // Searches every row with the same code, deleted or not.
            var recovered = masterContext.Countries.FirstOrDefault(c => c.CountryCode == CurrentEntity.CountryCode);
            // An active match means the code is a real duplicate and is reported as an error.
            // Otherwise the deleted row is revived and overwritten with the values just entered.
            if (recovered.DeleteCOID == (int)DeleteStates.Active)
            {
                result.SetError("Country", $"Land met deze code bestaat reeds: {recovered}");
            }
            else
            {
                recovered.DeleteCOID = (int)DeleteStates.Active;
                recovered.IsIntraComm = CurrentEntity.IsIntraComm;
                recovered.Name = CurrentEntity.Name;
                recovered.NameLocal = CurrentEntity.NameLocal;
                recovered.Region = CurrentEntity.Region;
                recovered.CurrencyId = CurrentEntity.CurrencyId;
                masterContext.SaveChanges();
                // The caller's entity takes the revived row's id, so later work refers to the
                // existing record.
                CurrentEntity.CountryId = recovered.CountryId;
            }

            return result;
        }

        public static ActionResult LoadFromWeb()
        {
            DraviNixMasterContext context = new DraviNixMasterContext();
            // The whole tables are read once, and every row added later is also appended to these
            // lists. A language or currency shared by several countries, such as EUR, is then
            // found in memory and not added twice.
            var dbCountries = context.Countries.ToList();
            var dbLanguages = context.Languages.ToList();
            var dbCurrencies = context.Currencies.ToList();

            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                var json = client.DownloadString("https://restcountries.com/v3.1/all?fields=name,cca2,currencies,languages,translations,flag,region");

                dynamic parsedCountriesJson = JsonConvert.DeserializeObject(json);

                // Only countries with these codes are imported, and all others in the response are
                // skipped.
                var activeCountries = new string[] { "BE", "NL", "FR", "LU", "ES", "UT", "DK", "DE", "IE", "IT", "CH", "GB", "US" };

                foreach (var dbCountryJson in parsedCountriesJson)
                {
                    string countryCode = dbCountryJson.cca2;
                    if (!activeCountries.Contains(countryCode)) continue;

                    if (dbCountryJson.languages != null)
                    {
                        foreach (var lang in dbCountryJson.languages)
                        {
                            // Each language entry is a JSON property. Its key goes through
                            // LanguageBL.GetTwoLetterLanguageCode, and its value becomes the name
                            // of a new Language. Codes that are still three letters long after
                            // that call are skipped.
                            string fullName = lang.Name;
                            if (String.IsNullOrEmpty(fullName)) continue;
                            string languageCode = LanguageBL.GetTwoLetterLanguageCode(fullName).ToUpper();
                            if (languageCode.Length == 3) continue;

                            var language = dbLanguages.FirstOrDefault(l => l.LanguageCode == languageCode);
                            if (language == null)
                            {
                                language = new Language() { LanguageCode = languageCode, DeleteCOID = (int)DeleteStates.Active, Name = lang.Value.ToString() };
                                context.Languages.Add(language);
                                dbLanguages.Add(language);
                            }
                        }
                    }

                    Currency firstCurrency = null;
                    if (dbCountryJson.currencies != null)
                    {
                        foreach (var cur in dbCountryJson.currencies)
                        {
                            // Currency keys are upper-cased, and keys longer than three characters
                            // are skipped. The nested object supplies the name and symbol for a
                            // new currency.
                            string currencyCode = cur.Name;
                            if (String.IsNullOrEmpty(currencyCode)) continue;
                            currencyCode = currencyCode.ToUpper();
                            if (String.IsNullOrEmpty(currencyCode) || currencyCode.Length > 3) continue;

                            var currency = dbCurrencies.FirstOrDefault(c => c.CurrencyCode == currencyCode);

                            if (currency == null)
                            {
                                currency = new Currency()
                                {
                                    CurrencyCode = currencyCode,
                                    DeleteCOID = (int)DeleteStates.Active,
                                    Name = cur.Value.name.ToString(),
                                    Symbol = cur.Value.symbol.ToString()
                                };
                                context.Currencies.Add(currency);
                                dbCurrencies.Add(currency);
                            }

                            // The first currency listed becomes the country's currency, and it is
                            // used only when a new country is created.
                            if (firstCurrency == null) firstCurrency = currency;
                        }
                    }
                    // Saving here gives the newly added currencies their database ids before
                    // firstCurrency.CurrencyId is read below.
                    context.SaveChanges();

                    var country = dbCountries.FirstOrDefault(c => c.CountryCode == countryCode);
                    if (country == null)
                    {
                        string name = dbCountryJson.name.common.ToString();
                        JObject translations = JObject.Parse(dbCountryJson.translations.ToString());
                        // The local name is the Dutch translation under nld.common, or the common
                        // name when there is none. Both names are cut to 50 characters.
                        string nameLocal = translations.SelectToken("nld.common")?.ToString() ?? name;

                        country = new Country()
                        {
                            CountryCode = countryCode,
                            Name = name.Truncate(50),
                            NameLocal = nameLocal.Truncate(50),
                            Flag = dbCountryJson.flag,
                            Region = dbCountryJson.region,
                            DeleteCOID = (int)DeleteStates.Active
                        };

                        if (firstCurrency != null) country.CurrencyId = firstCurrency.CurrencyId;
                        context.Countries.Add(country);
                        dbCountries.Add(country);
                    }
                    //Recover if marked as deleted
                    else if (country.IsDeleted)
                    {
                        // A soft-deleted country is only reactivated here, and its name, flag and
                        // currency are not refreshed from the download.
                        country.DeleteCOID = (int)DeleteStates.Active;
                    }
                }
                context.SaveChanges();
            }

            //Check Parameters if set
            var result = new ActionResult();
            // A value of 0 means the parameter is unset. If no BE row exists, the value stays 0,
            // but the warning is still added.
            if (ParameterBL.CompanyCountryId == 0)
            {
                ParameterBL.CompanyCountryId = dbCountries.FirstOrDefault(c => c.CountryCode == "BE")?.CountryId ?? 0;
                result.SetWarning("", "Default land werd ingesteld op BE");
            }
            if (ParameterBL.CurrencyId == 0)
            {
                ParameterBL.CurrencyId = dbCurrencies.FirstOrDefault(c => c.CurrencyCode == "EUR")?.CurrencyId ?? 0;
                result.SetWarning("", "Default munt werd ingesteld op EUR");
            }
            // The parameters are saved only when at least one default was applied.
            if (result.HasWarnings) ParameterBL.Save();

            return result;
        }
    }
}
