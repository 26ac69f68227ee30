/*
 * Checks shared helpers of the generic data library in isolation. These cover culture-dependent
 * attribute text, the list of special barcodes, the modulo-97 check, week arithmetic, weight units
 * and the ActionResult message collector. Only DescriptionIn touches shared state, the current
 * thread's UI culture, and it restores the previous culture before returning.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using DraviNix.GenericData;
using Xunit;

namespace DraviNix.GenericData.Tests
{
    public class GenericDataTests
    {
        /// <summary>
        /// Private sample type carrying only a Dutch and a French text, so any other UI language
        /// must fall back.
        /// </summary>
        [LocalizedDescription(nl: "Kassa", fr: "Caisse")]
        private class Described { }

        /// <summary>
        /// Swaps the thread's UI culture, then reads the attribute's Description under it. The
        /// culture is restored in finally, so a failing lookup cannot leave later tests on this
        /// thread in another language.
        /// </summary>
        private static string DescriptionIn(string culture)
        {
            var previous = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
                var attribute = (LocalizedDescriptionAttribute)Attribute.GetCustomAttribute(typeof(Described), typeof(LocalizedDescriptionAttribute));
                return attribute.Description;
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = previous;
            }
        }

        [Fact]
        public void LocalizedDescriptionFollowsUiCultureAndFallsBackToDutch()
        {
            // French (Belgium) gets the French text. English and German have no text of their own,
            // so both get the Dutch one.
            Assert.Equal("Caisse", DescriptionIn("fr-BE"));
            Assert.Equal("Kassa", DescriptionIn("en-GB"));
            Assert.Equal("Kassa", DescriptionIn("de-DE"));
        }

        [Fact]
        public void SpecialBarcodesCarryQuantityAndCommandPrefixes()
        {
            // With these four flags the list holds 21 entries. The checks pin the 29001 prefix,
            // one entry's text and its description for quantity codes, and the 29002 prefix on the
            // final entry.
            var codes = BarCode.GetSpecialBarcodes(true, true, false, true);
            Assert.Equal(21, codes.Count);
            Assert.Equal("2900100000050", codes[4].BarCodeText);
            Assert.Equal("2900100000900", codes[17].BarCodeText);
            Assert.Equal("90 stuks", codes[17].Description);
            Assert.StartsWith("29002", codes.Last().BarCodeText);
        }

        [Fact]
        public void Mod97ChecksTheLastTwoDigits()
        {
            // A valid ten-digit number passes, and the same number with its last digit changed
            // fails. A fourteen-digit input fails, and null returns false instead of throwing.
            Assert.True(Validation.Mod97("1234567894"));
            Assert.False(Validation.Mod97("1234567890"));
            Assert.False(Validation.Mod97("12345678901234"));
            Assert.False(Validation.Mod97(null));
        }

        [Fact]
        public void WeeksStartOnMonday()
        {
            // 13 December 2026 is a Sunday, so its week began on Monday the 7th, and the time of
            // day is dropped; a Monday maps to its own midnight. 31 December 2026 is a Thursday in
            // a year that starts on a Thursday, which gives it week 53 as in ISO 8601 numbering.
            Assert.Equal(new DateTime(2026, 12, 7), new DateTime(2026, 12, 13, 15, 30, 0).StartOfWeek());
            Assert.Equal(new DateTime(2026, 12, 14), new DateTime(2026, 12, 14, 8, 0, 0).StartOfWeek());
            Assert.Equal(53, Week.GetWeek(new DateTime(2026, 12, 31)));
        }

        [Fact]
        public void OnlyMassUnitsAreWeights()
        {
            // IsWeight accepts the enum, its int value and a nullable enum; a null unit counts as
            // no weight.
            Assert.True(UnitsHelper.IsWeight(Units.KiloGram));
            Assert.True(UnitsHelper.IsWeight((int)Units.Gram));
            Assert.False(UnitsHelper.IsWeight(Units.Piece));
            Assert.False(UnitsHelper.IsWeight((Units?)null));
        }

        [Fact]
        public void ActionResultKeepsErrorAboveWarning()
        {
            // A fresh result is neither successful nor failed nor warned, so IsSucces is not true
            // by default.
            var result = new ActionResult();
            Assert.False(result.IsSucces || result.HasErrors || result.HasWarnings);

            // Messages keep their order of arrival whatever their level, joined with CRLF. An
            // error added after a warning makes HasErrors true, and a later warning does not undo
            // it.
            result.SetWarning("Veld", "Let op");
            Assert.True(result.HasWarnings);
            result.SetError("Veld", "Fout");
            result.SetWarning("Veld", "Nog een");
            Assert.True(result.HasErrors);
            Assert.Equal("Let op\r\nFout\r\nNog een", result.Message);

            // Combining an erroneous result into a successful one carries its errors over. All
            // three messages land in ErrorMessages, warnings included, and assigning false to
            // IsSucces afterwards is expected to throw.
            var combined = new ActionResult();
            combined.IsSucces = true;
            combined.Combine(result);
            Assert.True(combined.HasErrors);
            Assert.Equal(3, combined.ErrorMessages.Count);
            Assert.Throws<Exception>(() => combined.IsSucces = false);
        }
    }
}
