/*
 * Description attribute holding Dutch, French and English texts that picks one on each read from
 * the current thread's UI language: "fr" and "en" get their own text, or the Dutch one when it was
 * not given, and any other language gets Dutch. As it overrides DescriptionAttribute.Description,
 * code reading the standard attribute sees the chosen text.
 */
using System.ComponentModel;
using System.Threading;

namespace DraviNix.GenericData
{
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        public LocalizedDescriptionAttribute(string nl, string fr = null, string en = null)
        {
            DescriptionNL = nl;
            DescriptionFR = fr;
            DescriptionEN = en;
        }

        public string DescriptionNL { get; set; }

        public string DescriptionFR { get; set; }

        public string DescriptionEN { get; set; }

        public override string Description
        {
            get
            {
                switch (Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "fr":
                        return DescriptionFR ?? DescriptionNL;
                    case "en":
                        return DescriptionEN ?? DescriptionNL;
                    default:
                        return DescriptionNL;
                }
            }
        }
    }
}
